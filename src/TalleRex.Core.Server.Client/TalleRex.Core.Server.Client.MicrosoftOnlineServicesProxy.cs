/*
 * Forwards each operation to a remote endpoint by HTTP POST, pairing a blocking method with an
 * awaitable one for most operations. Each method builds the endpoint address with
 * EnviromentHelper.GetUri from "MicrosoftOnlineServices/" plus the operation name, packs its
 * arguments into a request body, and hands both to SendPostRequestAsync inherited from
 * ServiceProxy. The blocking forms wrap that call in AsyncHelpers.RunSync, and the async forms
 * await it directly. Every method then checks IsSuccess and throws the exception from
 * GetException, or else returns Data, or nothing for the void operations. No fields are declared
 * here, so calls need no set order and share no state beyond the base proxy.
 */
namespace TalleRex.Core.Server.Client
{
    using System;
    using System.Threading.Tasks;

    public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Blocking form of the entitlement cancel: the three ids go to the server unchanged and
        /// the updated subscription comes back as the result.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription CancelAzurePlanEntitlement(System.String customerId,System.String azurePlanSubscriptionId,System.String entitlementId)
        {
            // The anonymous object is the whole request body and is typed as object through the
            // second generic argument, so renaming a member changes the body handed to
            // SendPostRequestAsync. For example, ("c1", "s1", "e1") posts a body whose customerId
            // is "c1", azurePlanSubscriptionId is "s1" and entitlementId is "e1".
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelAzurePlanEntitlement"), new
            {
                customerId = customerId,
                azurePlanSubscriptionId = azurePlanSubscriptionId,
                entitlementId = entitlementId
            }));
            // A failed call never returns a default subscription; the failure is turned into an
            // exception so callers cannot mistake it for a null result.
            if (!response.IsSuccess)
            {
                // GetException builds the exception from the failed response, and it is thrown
                // from here as is, so its type and message depend on that response.
                throw response.GetException();
            }
            // Reached only on success, and Data is passed through without any check, so whatever
            // the server sent, including null, reaches the caller.
            return response.Data;
        }
        
        /// <summary>
        /// Same request and failure rule as the blocking cancel. Because the method is async, the
        /// exception from a failed response surfaces when the returned task is awaited, not when
        /// the method is called.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription> CancelAzurePlanEntitlementAsync(System.String customerId,System.String azurePlanSubscriptionId,System.String entitlementId)
        {
            // Awaited directly instead of going through RunSync, so the calling thread is not held
            // while the request runs.
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelAzurePlanEntitlement"), new
            {
                customerId = customerId,
                azurePlanSubscriptionId = azurePlanSubscriptionId,
                entitlementId = entitlementId
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking form of the reactivate operation. Its body has the same three members as the
        /// cancel operation, and only the endpoint path differs, so a wrong path here would
        /// silently run the opposite action.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription ReactivateAzurePlanEntitlement(System.String customerId,System.String azurePlanSubscriptionId,System.String entitlementId)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ReactivateAzurePlanEntitlement"), new
            {
                customerId = customerId,
                azurePlanSubscriptionId = azurePlanSubscriptionId,
                entitlementId = entitlementId
            }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Async twin of the reactivate call, with the same body and path as the blocking form.
        /// Keep the two in step when either changes.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription> ReactivateAzurePlanEntitlementAsync(System.String customerId,System.String azurePlanSubscriptionId,System.String entitlementId)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ReactivateAzurePlanEntitlement"), new
            {
                customerId = customerId,
                azurePlanSubscriptionId = azurePlanSubscriptionId,
                entitlementId = entitlementId
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking lookup of one subscription. It uses POST with a two-member body rather than a
        /// query string, like every other call in the class.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription GetCustomerSubscription(System.String customerId,System.String subscriptionId)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCustomerSubscription"), new
            {
                customerId = customerId,
                subscriptionId = subscriptionId
            }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Async form of the subscription lookup. On success it returns Data untouched.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription> GetCustomerSubscriptionAsync(System.String customerId,System.String subscriptionId)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCustomerSubscription"), new
            {
                customerId = customerId,
                subscriptionId = subscriptionId
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking rename of a subscription. It returns nothing, so success is known only from the
        /// absence of an exception.
        /// </summary>
        public void UpdateSubscriptionFriendlyName(System.String customerId,System.String subscriptionId,System.String newFriendlyName)
        {
            // This call uses the non-generic SendPostRequestAsync because no payload is read back.
            // Only IsSuccess from its response is used.
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSubscriptionFriendlyName"), new
            {
                customerId = customerId,
                subscriptionId = subscriptionId,
                newFriendlyName = newFriendlyName
            }));
            // Without this check a rejected rename would pass unnoticed, since no result value is
            // returned to the caller.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        
        /// <summary>
        /// Async form of the rename. The returned task faults with the exception from GetException
        /// when the server reports failure.
        /// </summary>
        public async Task UpdateSubscriptionFriendlyNameAsync(System.String customerId,System.String subscriptionId,System.String newFriendlyName)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSubscriptionFriendlyName"), new
            { 
                customerId = customerId,
                subscriptionId = subscriptionId,
                newFriendlyName = newFriendlyName
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        
        /// <summary>
        /// Blocking fetch of the billing profile. It takes no arguments, yet it still posts a body.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerBillingProfile GetPartnerBillingProfile()
        {
            // An empty anonymous object is sent, not null, so the request always carries a body
            // object with no members.
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerBillingProfile, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerBillingProfile"), new { }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Async form of the billing-profile fetch, with the same empty body and path.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerBillingProfile> GetPartnerBillingProfileAsync()
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerBillingProfile, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerBillingProfile"), new { });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking update of a security policy. The settings object and the policy are sent
        /// together as two members of one body.
        /// </summary>
        public void UpdateSubscriptionSecurityPolicy(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings orgSettings,TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter.SecurityPolicy securityPolicy)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSubscriptionSecurityPolicy"), new
            {
                orgSettings = orgSettings,
                securityPolicy = securityPolicy
            }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        
        /// <summary>
        /// Async form of the policy update. Like the other void operations, it reports success only
        /// by completing without an exception.
        /// </summary>
        public async Task UpdateSubscriptionSecurityPolicyAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings orgSettings,TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter.SecurityPolicy securityPolicy)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSubscriptionSecurityPolicy"), new
            { 
                orgSettings = orgSettings,
                securityPolicy = securityPolicy
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        
        /// <summary>
        /// Blocking check that returns the Boolean from Data.
        /// </summary>
        public System.Boolean IsAssignApiAppWithRoleToSubscription(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings orgSettings,System.String role)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<System.Boolean, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsAssignApiAppWithRoleToSubscription"), new
            {
                orgSettings = orgSettings,
                role = role
            }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // A false result here comes only from the server's Data. A failed request throws
            // instead of returning false, so callers can tell the two apart.
            return response.Data;
        }
        
        /// <summary>
        /// Async form of the Boolean check, with the same body of settings and role.
        /// </summary>
        public async Task<System.Boolean> IsAssignApiAppWithRoleToSubscriptionAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings orgSettings,System.String role)
        {
            var response = await SendPostRequestAsync<System.Boolean, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsAssignApiAppWithRoleToSubscription"), new
            {
                orgSettings = orgSettings,
                role = role
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking fetch of a security policy. It sends the settings object together with the
        /// subscription id.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter.SecurityPolicy GetSecurityPolicy(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings orgSettings,System.String subscriptionId)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter.SecurityPolicy, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecurityPolicy"), new
            {
                orgSettings = orgSettings,
                subscriptionId = subscriptionId
            }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Async form of the policy fetch. Data is returned unchecked on success.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter.SecurityPolicy> GetSecurityPolicyAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings orgSettings,System.String subscriptionId)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter.SecurityPolicy, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecurityPolicy"), new
            {
                orgSettings = orgSettings,
                subscriptionId = subscriptionId
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking call that sends an HTML and a text signature along with the credentials object
        /// in one body. Each of the four values goes out as given.
        /// </summary>
        public void SetMailboxSignature(System.String identity,System.String signatureHtml,System.String signatureText,TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxSignature"), new
            {
                identity = identity,
                signatureHtml = signatureHtml,
                signatureText = signatureText,
                credentials = credentials
            }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        
        /// <summary>
        /// Async form of the signature call, with the same four-member body and path.
        /// </summary>
        public async Task SetMailboxSignatureAsync(System.String identity,System.String signatureHtml,System.String signatureText,TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxSignature"), new
            { 
                identity = identity,
                signatureHtml = signatureHtml,
                signatureText = signatureText,
                credentials = credentials
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        
        /// <summary>
        /// Blocking existence check that returns a BoolResult object rather than a plain Boolean.
        /// </summary>
        public TalleRex.Providers.Base.ResultObjects.BoolResult CustomerExist(System.Guid tenantId)
        {
            // Here the Guid itself is the body, not wrapped in an anonymous object as in
            // SetCustomerBudget. Wrapping it would change the body the endpoint receives.
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.BoolResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CustomerExist"), tenantId));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Async form of the existence check. It also posts the bare Guid.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.BoolResult> CustomerExistAsync(System.Guid tenantId)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.BoolResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CustomerExist"), tenantId);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking check that posts the tenant Guid as the bare body and returns the BoolResult
        /// from Data.
        /// </summary>
        public TalleRex.Providers.Base.ResultObjects.BoolResult IsAllowedDelegateAccessForCustomer(System.Guid tenantId)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.BoolResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsAllowedDelegateAccessForCustomer"), tenantId));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Async form of that check, with the same bare-Guid body.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.BoolResult> IsAllowedDelegateAccessForCustomerAsync(System.Guid tenantId)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.BoolResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsAllowedDelegateAccessForCustomer"), tenantId);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking profile lookup keyed by tenant. Like the other tenant lookups, it sends the
        /// Guid unwrapped.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile GetProfileByTenantId(System.Guid tenantId)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetProfileByTenantId"), tenantId));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Async form of the profile lookup.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile> GetProfileByTenantIdAsync(System.Guid tenantId)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetProfileByTenantId"), tenantId);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking budget write. Unlike the tenant lookups, it wraps tenantId and budget in one
        /// object because two values must travel together.
        /// </summary>
        public void SetCustomerBudget(System.Guid tenantId,System.Decimal budget)
        {
            // Both members go into the body as given. For example, (tenantId, 250.00m) posts
            // tenantId and budget 250.00 with no rounding or range check here.
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetCustomerBudget"), new
            {
                tenantId = tenantId,
                budget = budget
            }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        
        /// <summary>
        /// Async form of the budget write. The returned task faults when the server reports
        /// failure.
        /// </summary>
        public async Task SetCustomerBudgetAsync(System.Guid tenantId,System.Decimal budget)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetCustomerBudget"), new
            { 
                tenantId = tenantId,
                budget = budget
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        
        /// <summary>
        /// Blocking budget read, paired with SetCustomerBudget. It sends the bare Guid, whereas the
        /// write wraps it.
        /// </summary>
        public System.Decimal GetCustomerBudget(System.Guid tenantId)
        {
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<System.Decimal, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCustomerBudget"), tenantId));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // On success the decimal comes straight from Data. On failure nothing is returned, so
            // a zero here is a value the server sent, not a failure fallback.
            return response.Data;
        }
        
        /// <summary>
        /// Async form of the budget read.
        /// </summary>
        public async Task<System.Decimal> GetCustomerBudgetAsync(System.Guid tenantId)
        {
            var response = await SendPostRequestAsync<System.Decimal, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCustomerBudget"), tenantId);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking fetch of a single string from the server. Like the billing profile, it posts an
        /// empty body object.
        /// </summary>
        public System.String GetAzurePlanCatalogItemId()
        {
            // The string type argument means Data is already the string, and it is returned as is,
            // null included.
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<System.String, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzurePlanCatalogItemId"), new { }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Async form of the catalog-item lookup, with the same empty body.
        /// </summary>
        public async Task<System.String> GetAzurePlanCatalogItemIdAsync()
        {
            var response = await SendPostRequestAsync<System.String, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzurePlanCatalogItemId"), new { });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Blocking fetch of a backup package for the given settings. The settings object is posted
        /// as the bare body rather than as a member of a wrapper.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureBackupPackage GetAzureBackupPackage(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            // Passing o365Settings directly makes its own members the top level of the body.
            // Wrapping it in an anonymous object would add a level and change what the endpoint
            // receives.
            var response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureBackupPackage, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureBackupPackage"), o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
    }
}
