/*
 * Exposes remote MicrosoftOnlineServices operations on users, tenant tokens, domains,
 * subscriptions, orders and licenses as client methods. Each method builds a request body from its
 * arguments and posts it to a route that EnviromentHelper.GetUri builds from a fixed
 * "MicrosoftOnlineServices/..." path. Every method then follows the same sequence: call the base
 * class's SendPostRequestAsync, throw the exception from GetException when IsSuccess is false, and
 * otherwise return Data or nothing. Most operations come as a pair: the synchronous form runs the
 * call through AsyncHelpers.RunSync, and the Async form awaits it, with both sending the same body
 * to the same route. The methods here read and write no fields, so each call is independent of the
 * others.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    /// <summary>
    /// The user, the new principal name and the settings are bundled into one anonymous object
    /// whose properties take the parameter names, so renaming a parameter also renames the field
    /// that is posted. The ResultObject is returned without being examined; only a response whose
    /// IsSuccess is false raises an exception.
    /// </summary>
    public async Task<ResultObject> SetO365UserPrincipalNameAsync(OrganizationUser user, string newUserPrincipalName, OrganizationO365Settings o365Settings)
    {
        // The first type argument is the type that Data is read as. The second, dynamic, is the
        // body type, which lets the same call accept an anonymous object.
        var response = await SendPostRequestAsync<ResultObject, dynamic>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/SetO365UserPrincipalName"),
            new
            {
                user,
                newUserPrincipalName,
                o365Settings
            });

        if (!response.IsSuccess)
        {
            // A failed response never reaches the return statement, so callers see failures as
            // exceptions and never as a default Data value.
            throw response.GetException();
        }

        // Data is passed back without a null check. Whatever the reply yields, including nothing,
        // reaches the caller.
        return response.Data;
    }

    /// <summary>
    /// This is the synchronous twin of SynchronizeO365UsersAsync, using the same route and the same
    /// three-field body. RunSync turns the Task into the response, so the method can inspect
    /// IsSuccess and return the result directly. deleteUnmatchedUsers is forwarded unchanged;
    /// nothing here decides which users count as unmatched.
    /// </summary>
    public SynchronizeO365UsersResult SynchronizeO365Users(OrganizationO365Settings orgSettings, OrganizationUser[] o365DbUsers, bool deleteUnmatchedUsers)
    {
        var response = 
            TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<SynchronizeO365UsersResult, dynamic>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/SynchronizeO365Users"),
                    new
                    {
                        orgSettings,
                        o365DbUsers,
                        deleteUnmatchedUsers
                    })
            );

        if (!response.IsSuccess)
        {
            // Both forms of the synchronize call throw the same way, so swapping the synchronous
            // form for the async one does not change the error contract.
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This awaits the same request that SynchronizeO365Users runs synchronously. Keep the route,
    /// the field names and the o365DbUsers array in step between the two forms so that both send
    /// identical bodies.
    /// </summary>
    public async Task<SynchronizeO365UsersResult> SynchronizeO365UsersAsync(OrganizationO365Settings orgSettings, OrganizationUser[] o365DbUsers, bool deleteUnmatchedUsers)
    {
        var response = await
            SendPostRequestAsync<SynchronizeO365UsersResult, dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SynchronizeO365Users"),
                new
                {
                    orgSettings,
                    o365DbUsers,
                    deleteUnmatchedUsers
                });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The method takes no inputs, so a property-less object is sent as the body. The IntResult
    /// from the reply is returned without its value being read here.
    /// </summary>
    public IntResult VerifyServiceSettings()
    {
        var response = 
            TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<IntResult, dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifyServiceSettings"),
                new object())
            );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This awaits the same route and empty body as VerifyServiceSettings, with the same
    /// throw-on-failure rule.
    /// </summary>
    public async Task<IntResult> VerifyServiceSettingsAsync()
    {
        var response = await
            SendPostRequestAsync<IntResult, dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifyServiceSettings"),
                new object());

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// A false return means the request succeeded and the reply carried false. Any failed response
    /// throws instead, so a caller cannot read false as "the call failed".
    /// </summary>
    public bool VerifyRefreshToken()
    {
        var response = 
            TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<bool, dynamic>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifyRefreshToken"),
                    new object())
            );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        // Data here is a plain bool read from the reply, so there is no null state to test.
        return response.Data;
    }

    public async Task<bool> VerifyRefreshTokenAsync()
    {
        var response = await
            SendPostRequestAsync<bool, dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifyRefreshToken"),
                new object());

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Unlike the methods that take several arguments, tenantId is posted as the bare string body
    /// rather than as a named field inside an object.
    /// </summary>
    public bool VerifyTenantRefreshToken(string tenantId)
    {
        var response = 
            TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<bool, dynamic>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifyTenantRefreshToken"),
                    tenantId)
            );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This sends the same bare tenantId body as VerifyTenantRefreshToken, awaited instead of run
    /// through RunSync.
    /// </summary>
    public async Task<bool> VerifyTenantRefreshTokenAsync(string tenantId)
    {
        var response = await 
            SendPostRequestAsync<bool, dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifyTenantRefreshToken"),
                tenantId);

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The settings object itself is the body, not a wrapper that holds it. The reply is read as an
    /// O365DomainInfo array.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainInfo[] GetO365AllTenantDomains(OrganizationO365Settings orgSettings)
    {
        var response = 
            TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainInfo[], dynamic>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365AllTenantDomains"),
                    orgSettings)
            );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This keeps the same bare-settings body as the synchronous form. Wrapping it in an anonymous
    /// object in only one of the two forms would make them send different shapes.
    /// </summary>
    public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainInfo[]> GetO365AllTenantDomainsAsync(OrganizationO365Settings orgSettings)
    {
        var response = await
            SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainInfo[], dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365AllTenantDomains"),
                orgSettings);

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This is parameterless like VerifyServiceSettings, so it posts a property-less object. The
    /// contracts result is returned as read from the reply.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365ContractsResult GetResellerContracts()
    {
        var response = 
            TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365ContractsResult, dynamic>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetResellerContracts"),
                    new object())
            );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365ContractsResult> GetResellerContractsAsync()
    {
        var response = await
            SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365ContractsResult, dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetResellerContracts"),
                new object());

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// orgSettings and offer travel together in one object with those two field names. The Simplify
    /// variant below posts activeSubscriptionsOnly in place of offer, to a different route.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[] GetMosSubscriptions(OrganizationO365Settings orgSettings,
        TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offer)
    {
        var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[], dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMosSubscriptions"),
                new
                {
                    orgSettings,
                    offer
                })
        );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This awaits the same two-field body and route as GetMosSubscriptions.
    /// </summary>
    public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[]> GetMosSubscriptionsAsync(
        OrganizationO365Settings orgSettings, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offer)
    {
        var response = await
            SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[], dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMosSubscriptions"),
                new
                {
                    orgSettings,
                    offer
                });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// activeSubscriptionsOnly is passed through as a bool field. No filtering happens in this
    /// method; the reply array is returned untouched.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[] GetMosSubscriptionsSimplify(
        OrganizationO365Settings orgSettings, bool activeSubscriptionsOnly)
    {
        var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[], dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMosSubscriptionsSimplify"),
                new
                {
                    orgSettings,
                    activeSubscriptionsOnly
                })
        );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        // The array read from the reply goes straight back; it is neither copied nor filtered
        // here.
        return response.Data;
    }

    public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[]> GetMosSubscriptionsSimplifyAsync(
        OrganizationO365Settings orgSettings, bool activeSubscriptionsOnly)
    {
        var response = await
            SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[], dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMosSubscriptionsSimplify"),
                new
                {
                    orgSettings,
                    activeSubscriptionsOnly
                });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Here the parameter is named settings and is posted bare, so no field name is involved. The
    /// reply is read as MosSubscriptionExtra[] rather than MosSubscription[].
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscriptionExtra[] GetMosSubscriptionsExtra(
        OrganizationO365Settings settings)
    {
        var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscriptionExtra[], dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMosSubscriptionsExtra"),
                settings)
        );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The bare settings body matches the synchronous form, and only the await differs.
    /// </summary>
    public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscriptionExtra[]> GetMosSubscriptionsExtraAsync(OrganizationO365Settings settings)
    {
        var response = await
            SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscriptionExtra[], dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMosSubscriptionsExtra"),
                settings);

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This uses the SendPostRequestAsync overload without type arguments because no reply data is
    /// read; success is signalled only by returning normally. quantity is forwarded as given with
    /// no range check, so zero or negative values are sent unchanged.
    /// </summary>
    public void CreatMosOrder(OrganizationO365Settings orgSettings, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offer,
        int quantity)
    {
        var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreatMosOrder"),
                new
                {
                    orgSettings,
                    offer,
                    quantity
                }));

        if (!response.IsSuccess)
        {
            // With no Data to return, this throw is the method's only outcome other than a normal
            // return.
            throw response.GetException();
        }
    }

    /// <summary>
    /// This posts the same three fields, orgSettings, offer and quantity, to the same route as
    /// CreatMosOrder.
    /// </summary>
    public async Task CreatMosOrderAsync(OrganizationO365Settings orgSettings, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offer,
        int quantity)
    {
        var response = await
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreatMosOrder"),
                new
                {
                    orgSettings,
                    offer,
                    quantity
                });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// tenantId is a string here and is posted bare. The suspend methods below take a Guid tenantId
    /// inside an object, so the order calls and the subscription calls send differently shaped
    /// bodies.
    /// </summary>
    public void CancelPendingOrders(string tenantId)
    {
        var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelPendingOrders"),
                tenantId));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This awaits the bare tenantId post used by CancelPendingOrders, with no reply data read.
    /// </summary>
    public async Task CancelPendingOrdersAsync(string tenantId)
    {
        var response = await
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelPendingOrders"),
                tenantId);

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// The trailing comma after orderId is allowed in an anonymous object initializer and adds no
    /// field, so the body has exactly tenantId and orderId.
    /// </summary>
    public void CancelOrder(string tenantId, string orderId)
    {
        var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelOrder"),
                new
                {
                    tenantId,
                    orderId,
                }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This sends the same two-field body as CancelOrder, awaited.
    /// </summary>
    public async Task CancelOrderAsync(string tenantId, string orderId)
    {
        var response = await
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelOrder"),
                new
                {
                    tenantId,
                    orderId,
                });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// tenantId is a Guid here, so callers holding the string tenant id that the order methods take
    /// must convert it first. The Guid goes into the body next to subscriptionId.
    /// </summary>
    public void SuspendSubscription(Guid tenantId, string subscriptionId)
    {
        var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SuspendSubscription"),
                new
                {
                    tenantId,
                    subscriptionId
                }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This is the awaited form of SuspendSubscription, with the same Guid and string fields.
    /// </summary>
    public async Task SuspendSubscriptionAsync(Guid tenantId, string subscriptionId)
    {
        var response = await
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SuspendSubscription"),
                new
                {
                    tenantId,
                    subscriptionId
                });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This mirrors SuspendSubscription in body shape and error handling; only the route differs.
    /// Keeping the field names identical across both lets one caller use them symmetrically.
    /// </summary>
    public void UnsuspendSubscription(Guid tenantId, string subscriptionId)
    {
        var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UnsuspendSubscription"),
                new
                {
                    tenantId,
                    subscriptionId
                }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This awaits the same tenantId and subscriptionId body as UnsuspendSubscription.
    /// </summary>
    public async Task UnsuspendSubscriptionAsync(Guid tenantId, string subscriptionId)
    {
        var response = await
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UnsuspendSubscription"),
                new
                {
                    tenantId,
                    subscriptionId
                });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// The method returns the Guid read from the reply's Data. It checks only IsSuccess, so
    /// whatever Guid a successful reply yields is passed back without further checking.
    /// </summary>
    public Guid AssignLicenseToUser(OrganizationUser user, OrganizationO365Settings orgSettings, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offer)
    {
        var response =
            TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<Guid, dynamic>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignLicenseToUser"),
                    new
                    {
                        user,
                        orgSettings,
                        offer
                    })
            );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This sends the same user, orgSettings and offer fields as AssignLicenseToUser and returns
    /// the Guid from the reply.
    /// </summary>
    public async Task<Guid> AssignLicenseToUserAsync(OrganizationUser user, OrganizationO365Settings orgSettings, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offer)
    {
        var response = await
            SendPostRequestAsync<Guid, dynamic>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignLicenseToUser"),
                new
                {
                    user,
                    orgSettings,
                    offer
                });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The whole users array goes out in one request together with settings and offer, and the
    /// outcome comes back as a single BulkAssignResult. Only a failed response throws. The settings
    /// field is named settings here, not orgSettings as in AssignLicenseToUser.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.BulkAssignResult AssignLicenseToUsers(OrganizationUser[] users, OrganizationO365Settings settings, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offer)
    {
        var response =
            TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.BulkAssignResult, dynamic>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignLicenseToUsers"),
                    new
                    {
                        users,
                        settings,
                        offer
                    })
            );

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        // The bulk result is returned as read, with no check on its contents at this point.
        return response.Data;
    }
}
