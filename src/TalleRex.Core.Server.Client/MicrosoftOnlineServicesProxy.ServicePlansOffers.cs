/*
 * Forwards Microsoft 365 licence, service plan, domain DNS record, subscription quantity, offer,
 * price list and app usage requests to a remote service as POST requests. Most operations come as
 * a pair: a synchronous method that waits on the request through AsyncHelpers.RunSync, and an
 * async method that awaits it. Both methods of a pair post the same payload to the same relative
 * path, which EnviromentHelper.GetUri resolves. Each call passes its inputs as the payload, either
 * as an anonymous object or as a lone string. It then checks IsSuccess on the result, throws the
 * exception the result supplies on failure, and otherwise returns the result's Data. No fields are
 * declared here, so the methods share no state and need no particular call order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using System;
using TalleRex.Base.BaseProxy.Helpers;
using System.Threading.Tasks;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.Core.Server.Client
{
    //O365 Extended Members
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Fetches licence data for one user and one SKU. All four arguments go into the payload
        /// unchanged, with no local null or format checks, so whatever the caller passes reaches
        /// the remote side as it is.
        /// </summary>
        public O365UserLicense GetUserO365LicenseExtra(string userPrincipalName, string azureObjectId, string skuId, OrganizationO365Settings orgSettings)
        {
            //sync 
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<O365UserLicense, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365LicenseExtra"),
                new
                {
                    userPrincipalName = userPrincipalName,
                    azureObjectId = azureObjectId,
                    skuId = skuId,
                    orgSettings = orgSettings
                }));

            // A failed request surfaces only as the exception taken from the result, so a caller
            // never receives Data from a request that reported failure.
            if (!result.IsSuccess)
                throw result.GetException();

            // Data is handed back exactly as the result holds it, with no copy or default value
            // put in its place.
            return result.Data;
        }


        /// <summary>
        /// This is the awaitable form of GetUserO365LicenseExtra, using the same path string and
        /// property names. A change to either method's endpoint or payload must be repeated in the
        /// other to keep them equivalent.
        /// </summary>
        public async Task<O365UserLicense> GetUserO365LicenseExtraAsync(string userPrincipalName, string azureObjectId, string skuId, OrganizationO365Settings orgSettings)
        {
            //async
            var result = await SendPostRequestAsync<O365UserLicense, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365LicenseExtra"),
                new
                {
                    userPrincipalName = userPrincipalName,
                    azureObjectId = azureObjectId,
                    skuId = skuId,
                    orgSettings = orgSettings
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Sends the whole users array in a single request rather than one request per user. This
        /// code does not match the returned array's length or order against users.
        /// </summary>
        public O365UserLicense[] GetUsersO365LicensesExtra(OrganizationUser[] users, OrganizationO365Settings orgSettings)
        {
            //sync 
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<O365UserLicense[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUsersO365LicensesExtra"),
                new
                {
                    users = users,
                    orgSettings = orgSettings
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// This is the awaitable form of GetUsersO365LicensesExtra, posting the same users and
        /// orgSettings members to the same path.
        /// </summary>
        public async Task<O365UserLicense[]> GetUsersO365LicensesExtraAsync(OrganizationUser[] users, OrganizationO365Settings orgSettings)
        {
            //async
            var result = await SendPostRequestAsync<O365UserLicense[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUsersO365LicensesExtra"),
                new
                {
                    users = users,
                    orgSettings = orgSettings
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Returns the DNS records the remote side gives for one domain. Here the settings member
        /// is named settings, not orgSettings as in the licence calls.
        /// </summary>
        public DnsRecord[] GetO365DomainDnsRecords(string domain, OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<DnsRecord[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365DomainDnsRecords"),
                new
                {
                    domain = domain,
                    settings = settings
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetO365DomainDnsRecords with the identical path and payload shape.
        /// </summary>
        public async Task<DnsRecord[]> GetO365DomainDnsRecordsAsync(string domain, OrganizationO365Settings settings)
        {
            var result = await SendPostRequestAsync<DnsRecord[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365DomainDnsRecords"),
                new
                {
                    domain = domain,
                    settings = settings
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// skuId is a Guid here, while GetUserO365LicenseExtra takes it as a string. The Guid value
        /// goes into the payload as it is.
        /// </summary>
        public O365LicenseServicePlan[] GetUserO365ServicePlans(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings, Guid skuId)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<O365LicenseServicePlan[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365ServicePlans"),
                new
                {
                    userPrincipalName = userPrincipalName,
                    azureObjectId = azureObjectId,
                    orgSettings = orgSettings,
                    skuId = skuId
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetUserO365ServicePlans. The payload members and the path match the
        /// synchronous form exactly.
        /// </summary>
        public async Task<O365LicenseServicePlan[]> GetUserO365ServicePlansAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings, Guid skuId)
        {
            var result = await SendPostRequestAsync<O365LicenseServicePlan[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365ServicePlans"),
                new
                {
                    userPrincipalName = userPrincipalName,
                    azureObjectId = azureObjectId,
                    orgSettings = orgSettings,
                    skuId = skuId
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Takes the same arguments as GetUserO365ServicePlans but posts to the ByPartnerAPI path.
        /// It names the settings member o365Settings instead of orgSettings, so the two payloads
        /// differ in shape even when the values are the same.
        /// </summary>
        public O365LicenseServicePlan[] GetUserO365ServicePlansByPartnerAPI(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, Guid skuId)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<O365LicenseServicePlan[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365ServicePlansByPartnerAPI"),
                new
                {
                    userPrincipalName = userPrincipalName,
                    azureObjectId = azureObjectId,
                    o365Settings = o365Settings,
                    skuId = skuId
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetUserO365ServicePlansByPartnerAPI, keeping the o365Settings member
        /// name.
        /// </summary>
        public async Task<O365LicenseServicePlan[]> GetUserO365ServicePlansByPartnerAPIAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, Guid skuId)
        {
            var result = await SendPostRequestAsync<O365LicenseServicePlan[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365ServicePlansByPartnerAPI"),
                new
                {
                    userPrincipalName = userPrincipalName,
                    azureObjectId = azureObjectId,
                    o365Settings = o365Settings,
                    skuId = skuId
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Sends a set of licences for one user and returns nothing. Success is known only because
        /// no exception is thrown.
        /// </summary>
        public void UpdateUserLicensesServicePlans(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings, O365UserLicense[] licenses)
        {
            // Uses the SendPostRequestAsync overload without type arguments because no response
            // data is read; only IsSuccess is inspected.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateUserLicensesServicePlans"),
               new
               {
                   userPrincipalName = userPrincipalName,
                   azureObjectId = azureObjectId,
                   orgSettings = orgSettings,
                   licenses = licenses
               }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of UpdateUserLicensesServicePlans. Awaiting the returned Task is the only
        /// way to observe the exception when the request fails.
        /// </summary>
        public async Task UpdateUserLicensesServicePlansAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings, O365UserLicense[] licenses)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateUserLicensesServicePlans"),
               new
               {
                   userPrincipalName = userPrincipalName,
                   azureObjectId = azureObjectId,
                   orgSettings = orgSettings,
                   licenses = licenses
               });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// The return type is Guid?, so callers must allow for a null value even when the request
        /// succeeds. Success only means that no exception was thrown.
        /// </summary>
        public Guid? UpdateOfferSubscriptionsQuantity(OrganizationO365Settings orgSettings, O365Offer offer, int quantity, SubscriptionStateAction subscriptionAction)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<Guid?, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateOfferSubscriptionsQuantity"),
                new
                {
                    orgSettings = orgSettings,
                    offer = offer,
                    quantity = quantity,
                    subscriptionAction = subscriptionAction
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of UpdateOfferSubscriptionsQuantity, with the same four payload members
        /// and the same nullable Guid result.
        /// </summary>
        public async Task<Guid?> UpdateOfferSubscriptionsQuantityAsync(OrganizationO365Settings orgSettings, O365Offer offer, int quantity, SubscriptionStateAction subscriptionAction)
        {
            var result = await SendPostRequestAsync<Guid?, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateOfferSubscriptionsQuantity"),
                new
                {
                    orgSettings = orgSettings,
                    offer = offer,
                    quantity = quantity,
                    subscriptionAction = subscriptionAction
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Targets one subscription by its id and sends maxAllowedValue alongside quantity
        /// unchanged. The two values are not compared here: for example, quantity 12 with
        /// maxAllowedValue 10 is still posted as given.
        /// </summary>
        public void UpdateSubscriptionQuantity(OrganizationO365Settings orgSettings, string subscriptionId, int quantity, SubscriptionStateAction subscriptionAction, int maxAllowedValue)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSubscriptionQuantity"),
                new
                {
                    orgSettings = orgSettings,
                    subscriptionId = subscriptionId,
                    quantity = quantity,
                    subscriptionAction = subscriptionAction,
                    maxAllowedValue = maxAllowedValue
                }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of UpdateSubscriptionQuantity; it also passes maxAllowedValue through
        /// without any local check.
        /// </summary>
        public async Task UpdateSubscriptionQuantityAsync(OrganizationO365Settings orgSettings, string subscriptionId, int quantity, SubscriptionStateAction subscriptionAction, int maxAllowedValue)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSubscriptionQuantity"),
                new
                {
                    orgSettings = orgSettings,
                    subscriptionId = subscriptionId,
                    quantity = quantity,
                    subscriptionAction = subscriptionAction,
                    maxAllowedValue = maxAllowedValue
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Posts the bare offerId string as the payload instead of wrapping it in an anonymous
        /// object, unlike most calls in this class.
        /// </summary>
        public O365Offer GetO365OfferDetail(string offerId)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<O365Offer, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365OfferDetail"), offerId));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetO365OfferDetail, also sending the unwrapped offerId string.
        /// </summary>
        public async Task<O365Offer> GetO365OfferDetailAsync(string offerId)
        {
            var result = await SendPostRequestAsync<O365Offer, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365OfferDetail"), offerId);

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// An empty anonymous object fills the payload argument because this operation takes no
        /// inputs.
        /// </summary>
        public O365Offer[] GetO365OffersDetail()
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<O365Offer[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365OffersDetail"), new { }));
            
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetO365OffersDetail with the same empty payload.
        /// </summary>
        public async Task<O365Offer[]> GetO365OffersDetailAsync()
        {
            var result = await SendPostRequestAsync<O365Offer[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365OffersDetail"), new { });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// year and month are posted as plain integers with no range check. For example, month 13
        /// is sent as 13 and any rejection is left to the remote side.
        /// </summary>
        public NewCommerceOffer[] GetNewCommerceOffers(int year, int month)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<NewCommerceOffer[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetNewCommerceOffers"), new { year = year, month = month }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetNewCommerceOffers, posting the same year and month members.
        /// </summary>
        public async Task<NewCommerceOffer[]> GetNewCommerceOffersAsync(int year, int month)
        {
            var result = await SendPostRequestAsync<NewCommerceOffer[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetNewCommerceOffers"), new { year = year, month = month });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// market is posted as a bare string payload, like offerId in GetO365OfferDetail.
        /// </summary>
        public NewCommercePrice[] GetNewCommercePriceList(string market)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<NewCommercePrice[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetNewCommercePriceList"), market));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetNewCommercePriceList with the same unwrapped market string.
        /// </summary>
        public async Task<NewCommercePrice[]> GetNewCommercePriceListAsync(string market)
        {
            var result = await SendPostRequestAsync<NewCommercePrice[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetNewCommercePriceList"), market);

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Waits synchronously through AsyncHelpers.RunSync, like the other non-async members. The
        /// period value goes into the payload unchanged next to settings.
        /// </summary>
        public M365AppUserDetail[] GetM365AppUsages(OrganizationO365Settings settings, M365AppUsagePeriod period)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<M365AppUserDetail[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365AppUsages"), new
            {
                settings = settings,
                period = period,
            }));

            // This follows the same rule as every other member: the exception from the result is
            // thrown, and Data is returned only on success.
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }
    }
}
