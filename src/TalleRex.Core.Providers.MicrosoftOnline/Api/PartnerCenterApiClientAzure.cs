/*
 * Partner Center client for Azure-related work. It reads a customer's subscription and the partner
 * billing profile and maps them onto the provider-level PartnerSubscription and
 * PartnerBillingProfile types, and it checks whether a customer allows delegated access. It also
 * finds the Azure plan catalog item id for the partner's billing country and creates, checks or
 * deletes a self-serve policy that lets a customer tenant buy Azure reserved instances. Reads use
 * the base GetObjectByUriAsync with relative paths, while the POST and DELETE calls build absolute
 * URLs from RootUrl. The catalog id cache is static, so all instances share it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Customers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Invoices;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Products;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.SelfServePolicies;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using System.Net.Http;
using ProvidersPartnerCenter = TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using SubscriptionStatus = TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions.SubscriptionStatus;
using BillingType = TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Invoices.BillingType;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class PartnerCenterApiClientAzure : PartnerCenterRestApiClientBase
    {
        /// <summary>
        /// Static, so every instance in the process shares it. Entries are keyed by billing country
        /// alone and hold an absolute UTC expiry, and ConcurrentDictionary allows concurrent
        /// readers and writers without extra locking.
        /// </summary>
        private static readonly ConcurrentDictionary<string, (string CatalogItemId, DateTime ExpiresAt)> _azurePlanCatalogItemIdCache = new ConcurrentDictionary<string, (string, DateTime)>();
        private static readonly TimeSpan AzurePlanCatalogItemIdCacheTtl = TimeSpan.FromHours(24);
        protected readonly string PartnerId;
        private const string PurchaseAction = "Purchase";
        private const string AzureReservedInstancesResource = "AzureReservedInstances";

        /// <summary>
        /// partnerId goes to the base class and is also kept here, because it becomes the Grantor
        /// TenantID in new self-serve policies.
        /// </summary>
        public PartnerCenterApiClientAzure(string cspApplicationId, string cspApplicationSecret, string partnerId, string refreshToken, IHttpClientFactory httpClientFactory) : base(partnerId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        {
            PartnerId = partnerId;
        }

        public async Task<PartnerSubscription> GetCustomerSubscription(string customerId, string subscriptionId)
        {
            var partnerCenterSubscription =
                await GetObjectByUriAsync<Subscription>(
                    $"customers/{customerId}/subscriptions/{subscriptionId}");

            return Convert(partnerCenterSubscription);
        }

        /// <summary>
        /// Maps the status explicitly: Active, Suspended and Deleted keep their names, and any
        /// other value becomes Unknown. Billing type License and Usage map directly, and every
        /// other value becomes Hybrid.
        /// </summary>
        PartnerSubscription Convert(Subscription subscription)
        {
            return new PartnerSubscription
            {
                Id = subscription.Id,
                OfferId = subscription.OfferId,
                OfferName = subscription.OfferName,
                FriendlyName = subscription.FriendlyName,
                Quantity = subscription.Quantity,
                UnitType = subscription.UnitType,
                CreationDate = subscription.CreationDate,
                EffectiveStartDate = subscription.EffectiveStartDate,
                CommitmentEndDate = subscription.CommitmentEndDate,
                Status = subscription.Status == SubscriptionStatus.Active ? ProvidersPartnerCenter.SubscriptionStatus.Active :
                    subscription.Status == SubscriptionStatus.Suspended ? ProvidersPartnerCenter.SubscriptionStatus.Suspended :
                        subscription.Status == SubscriptionStatus.Deleted ? ProvidersPartnerCenter.SubscriptionStatus.Deleted :
                            ProvidersPartnerCenter.SubscriptionStatus.Unknown,
                AutoRenewEnabled = subscription.AutoRenewEnabled,
                BillingType = subscription.BillingType == BillingType.License ? ProvidersPartnerCenter.BillingType.License :
                    subscription.BillingType == BillingType.Usage ? ProvidersPartnerCenter.BillingType.Usage :
                        ProvidersPartnerCenter.BillingType.Hybrid,
                OrderId = subscription.OrderId
            };
        }

        public async Task<PartnerBillingProfile> GetPartnerBillingProfile()
        {
            var billingProfile = await GetObjectByUriAsync<TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Partners.BillingProfile>("profiles/billing");

            return Convert(billingProfile);
        }

        /// <summary>
        /// The country comes from the nested Address, and GetAzurePlanCatalogItemId uses it both as
        /// its cache key and as a query parameter.
        /// </summary>
        PartnerBillingProfile Convert(TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Partners.BillingProfile profile)
        {
            return new PartnerBillingProfile
            {
                Country = profile.Address.Country,
                CompanyName = profile.CompanyName,
                BillingCurrency = profile.BillingCurrency
            };
        }

        private async Task<Customer> GetCustomerDetails(string customerId)
        {
            return await GetObjectByUriAsync<Customer>(
                $"customers/{customerId}");
        }

        public async Task<bool> IsAllowedDelegateAccessForCustomer(string customerId)
        {
            var customer = await GetCustomerDetails(customerId);

            // A customer whose AllowDelegatedAccess is null counts as not allowed.
            return customer.AllowDelegatedAccess != null && customer.AllowDelegatedAccess.Value;
        }

        public async Task<string> GetAzurePlanCatalogItemId()
        {
            // The billing profile is fetched on every call, even on a cache hit, because the
            // country it supplies is the cache key.
            var billingProfile = await GetPartnerBillingProfile();
            var country = billingProfile.Country;

            // An entry whose expiry has passed is ignored, and the lookup below then overwrites it
            // with a fresh value and a new 24-hour expiry.
            if (_azurePlanCatalogItemIdCache.TryGetValue(country, out var cached) && cached.ExpiresAt > DateTime.UtcNow)
            {
                return cached.CatalogItemId;
            }

            var products =
                await GetObjectByUriAsync<ResourceCollection<Product>>(
                    $"products?country={country}&targetView=MicrosoftAzure");

            // The lookup has three steps: product, then SKU under that product, then availability
            // under that SKU. Each step picks the first item whose title matches "Azure plan"
            // through EqualsCI.
            var azurePlanProduct = products.Items.FirstOrDefault(p => p.Title.EqualsCI("Azure plan"));

            // An empty string means no match and is never cached, so later calls repeat the whole
            // lookup until a match appears.
            if (azurePlanProduct == null) return string.Empty;

            var skus = await GetObjectByUriAsync<ResourceCollection<Sku>>(
                    $"products/{azurePlanProduct.Id}/skus?country={country}");

            var azurePlanSku = skus.Items.FirstOrDefault(p => p.Title.EqualsCI("Azure plan"));

            if (azurePlanSku == null) return string.Empty;

            var skuAvailabilities = await GetObjectByUriAsync<ResourceCollection<Availability>>(
                    $"products/{azurePlanProduct.Id}/skus/{azurePlanSku.Id}/availabilities?country={country}");

            // Availabilities are matched on the title of their nested Product rather than on a
            // title of their own.
            var availableSku = skuAvailabilities.Items.FirstOrDefault(p => p.Product.Title.EqualsCI("Azure plan"));

            var result = availableSku?.CatalogItemId ?? string.Empty;

            // Only a non-empty id is stored. For example, a result found at time T stays valid
            // until T plus 24 hours.
            if (!string.IsNullOrEmpty(result))
            {
                _azurePlanCatalogItemIdCache[country] = (result, DateTime.UtcNow.Add(AzurePlanCatalogItemIdCacheTtl));
            }

            return result;
        }

        public async Task<bool> IsAzureReservationPurchasePermissionExists(Guid tenantId)
        {
            var existingPolicies = await GetObjectByUriAsync<ResourceCollection<SelfServePolicy>>(
                $"SelfServePolicy?entity_Id={tenantId:D}");

            // Returns true if any policy for the tenant holds any permission whose action matches
            // Purchase and whose resource matches AzureReservedInstances.
            return existingPolicies.Items.Any(policy => policy.Permissions.Any(p =>
                p.Action.EqualsCI(PurchaseAction) && p.Resource.EqualsCI(AzureReservedInstancesResource)));
        }

        public async Task CreateAzureReservationPurchasePermission(Guid tenantId)
        {
            // The customer tenant id uses the "D" format, which is 32 hex digits in hyphenated
            // groups without braces, matching the entity_Id query used by the check and delete
            // methods.
            var newPolicy = new SelfServePolicy
            {
                SelfServeEntity = new SelfServeEntity
                {
                    SelfServeEntityType = "customer",
                    TenantID = tenantId.ToString("D")
                },
                Grantor = new Grantor
                {
                    GrantorType = "billToPartner",
                    TenantID = PartnerId
                },
                Permissions = new[]
                {
                    new Permission{Action = PurchaseAction, Resource = AzureReservedInstancesResource}
                }
            };

            
            // The policy is posted to an absolute URL under RootUrl, and nothing from the response
            // is returned. Calling this twice does not check first for an existing policy.
            await RestApiCalls.PostAsync(
                $"{RootUrl}/SelfServePolicy", newPolicy);
        }

        public async Task DeleteAzureReservationPurchasePermission(Guid tenantId)
        {
            var existingPolicies = await GetObjectByUriAsync<ResourceCollection<SelfServePolicy>>(
                $"SelfServePolicy?entity_Id={tenantId:D}");

            // Only the first policy holding the purchase permission is selected, so if several
            // match, the rest are left in place.
            var existingPolicy = existingPolicies.Items.FirstOrDefault(policy => policy.Permissions.Any(p =>
                p.Action.EqualsCI(PurchaseAction) && p.Resource.EqualsCI(AzureReservedInstancesResource)));

            // When no matching policy exists, the method returns without making any request.
            if (existingPolicy != null)
            {
                await RestApiCalls.DeleteAsync(
                    $"{RootUrl}/SelfServePolicies/{existingPolicy.Id}");
            }
        }
    }
}
