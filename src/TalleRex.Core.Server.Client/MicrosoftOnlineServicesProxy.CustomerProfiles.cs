/*
 * Forwards Microsoft online services operations (Verified ID issuance and presentation, Azure
 * Advisor recommendations, Office 365 tenant profiles, customers, partner relationships and
 * domains) to a remote service as HTTP POST calls through the inherited proxy base. Every method
 * follows one path: resolve a relative route with EnviromentHelper.GetUri, send the arguments with
 * SendPostRequestAsync, throw the exception from GetException if IsSuccess is false, and otherwise
 * return the response's Data. Most operations come as a blocking method, which runs the same call
 * through AsyncHelpers.RunSync, and an Async twin that awaits it. The methods keep no state of
 * their own, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAdvisor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// POST Request for sending request to creating a Microsoft Entra verifiable credentials issuance request
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/CreateVerifiedIdIssuanceRequest
        /// </summary>
        public async System.Threading.Tasks.Task<VerifiedIdIssuanceResult> CreateVerifiedIdIssuanceRequestAsync(VerifiedIdIssuerConfig cfg, VerifiedIdClaims claims, string state, string callbackApiKey, string pinCode)
        {
            // The arguments are packed into an anonymous object typed as plain object for the
            // send. Whatever names SendPostRequestAsync derives from its properties (cfg, claims,
            // state, callbackApiKey, pinCode) are what the endpoint receives, so renaming a
            // property here changes the request.
            var response = await base.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdIssuanceResult, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateVerifiedIdIssuanceRequest"), new { cfg = cfg, claims = claims, state = state, callbackApiKey = callbackApiKey, pinCode = pinCode });

            // The result is checked before Data is touched, so a failed call never hands back a
            // partial or default result.
            if (!response.IsSuccess)
            {
                // Because the throw comes after an await, the exception does not reach the caller
                // at the call site. It is stored on the returned Task and surfaces when the caller
                // awaits it.
                throw response.GetException();
            }

            // On success the deserialized issuance result is returned exactly as the response
            // holds it.
            return response.Data;
        }

        /// <summary>
        /// POST Request for sending request to creating a Microsoft Entra Verified presentation request
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/CreateVerifiedIdPresentationRequest
        /// </summary>
        public VerifiedIdPresentationResult CreateVerifiedIdPresentationRequest(VerifiedIdIssuerConfig cfg, string state, string callbackApiKey, int matchConfidenceThreshold = 70)
        {
            // This is the blocking twin of CreateVerifiedIdPresentationRequestAsync and sends the
            // same route and body. RunSync turns the awaited POST into a direct value, so the
            // method can return the result itself rather than a Task. If the default is left in
            // place, matchConfidenceThreshold is sent as 70.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdPresentationResult, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateVerifiedIdPresentationRequest"), new { cfg = cfg, state = state, callbackApiKey = callbackApiKey, matchConfidenceThreshold = matchConfidenceThreshold }));

            // A failed response ends the method here, so Data is only read from successful calls.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The presentation result comes back unchanged from Data.
            return response.Data;
        }

        /// <summary>
        /// POST Request for sending request to create a Microsoft Entra verifiable credentials presentation request
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/CreateVerifiedIdPresentationRequest
        /// </summary>
        public async System.Threading.Tasks.Task<VerifiedIdPresentationResult> CreateVerifiedIdPresentationRequestAsync(VerifiedIdIssuerConfig cfg, string state, string callbackApiKey, int matchConfidenceThreshold = 70)
        {
            // With the optional argument left out, for example
            // CreateVerifiedIdPresentationRequestAsync(cfg, "s1", key), the body carries
            // matchConfidenceThreshold = 70. Passing 85 sends 85, and the proxy does not check the
            // value's range.
            var response = await base.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdPresentationResult, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateVerifiedIdPresentationRequest"), new { cfg = cfg, state = state, callbackApiKey = callbackApiKey, matchConfidenceThreshold = matchConfidenceThreshold });

            // The success check comes before Data is read, as in every method here.
            if (!response.IsSuccess)
            {
                // The exception is raised inside the async method, so it is delivered through the
                // returned Task.
                throw response.GetException();
            }

            // The awaited result is the presentation result deserialized from the response.
            return response.Data;
        }

        /// <summary>
        /// POST Request for getting a list of advisor recommendations
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetAdvisorRecommendations
        /// </summary>
        public Recommendation[] GetAdvisorRecommendations(string tenantId, string subscriptionId)
        {
            // tenantId and subscriptionId are forwarded as strings exactly as given, with no
            // format or null check in the proxy. Validation, if any, happens on the remote side.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureAdvisor.Recommendation[], object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAdvisorRecommendations"), new { tenantId = tenantId, subscriptionId = subscriptionId }));

            // An unsuccessful response throws instead of returning an empty array.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The recommendations array is returned as received, so callers see the same items in
            // the same order the response produced.
            return response.Data;
        }

        /// <summary>
        /// POST Request for getting a list of advisor recommendations
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetAdvisorRecommendations
        /// </summary>
        public async Task<Recommendation[]> GetAdvisorRecommendationsAsync(string tenantId, string subscriptionId)
        {
            // This is the awaitable form of GetAdvisorRecommendations, with the same route and the
            // same two-field body.
            var response = await base.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureAdvisor.Recommendation[], object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAdvisorRecommendations"), new { tenantId = tenantId, subscriptionId = subscriptionId });

            if (!response.IsSuccess)
            {
                // Any failure is delivered through the Task when it is awaited, not at the call
                // site.
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for updating an Office 365 tenants profile
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/UpdateProfile
        /// </summary>
        public ResultObject UpdateProfile(System.Guid tenantId, O365Profile profile)
        {
            // The Guid tenantId travels inside a wrapper object next to the profile. This differs
            // from GetOrganizationDetails, which sends the Guid as the whole body, so the two
            // routes expect different request shapes.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateProfile"), new { tenantId = tenantId, profile = profile }));

            // IsSuccess describes the transport-level outcome reported by the base proxy, which is
            // the only thing this check looks at.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The ResultObject is handed back without inspection, so any outcome it carries is for
            // the caller to read.
            return response.Data;
        }

        /// <summary>
        /// POST Request for updating an Office 365 tenants profile
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/UpdateProfile
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> UpdateProfileAsync(System.Guid tenantId, O365Profile profile)
        {
            // This sends the same wrapped tenantId and profile body as UpdateProfile, but is
            // awaited instead of run synchronously.
            var response = await base.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateProfile"), new { tenantId = tenantId, profile = profile });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The ResultObject from the response is returned as is, with no further checks.
            return response.Data;
        }

        /// <summary>
        /// POST Request for getting profile information for an Office 365 tenant
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetOrganizationDetails
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile GetOrganizationDetails(System.Guid tenantId)
        {
            // The Guid itself is the request body here, with no wrapper object. Changing this to
            // an anonymous object would alter what the endpoint receives.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.Office365.O365Profile, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOrganizationDetails"), tenantId));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The profile is returned as deserialized, so no field is filled in or defaulted here.
            return response.Data;
        }

        /// <summary>
        /// POST Request for getting profile information for an Office 365 tenant
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetOrganizationDetails
        /// </summary>
        public async Task<O365Profile> GetOrganizationDetailsAsync(System.Guid tenantId)
        {
            // This is the awaitable form of GetOrganizationDetails, and it also sends the bare
            // Guid as the body.
            var response = await base.SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOrganizationDetails"), tenantId);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for getting profile information for an Office 365 tenant of an indirect partner
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetProfileByTenantIdForInDirectPartner
        /// </summary>
        public O365Profile GetProfileByTenantIdForInDirectPartner(System.Guid tenantId)
        {
            // The request has the same shape as GetOrganizationDetails (a bare Guid in, an
            // O365Profile out) and differs only in the route it targets.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetProfileByTenantIdForInDirectPartner"), tenantId));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The profile comes back unmodified from the response.
            return response.Data;
        }

        /// <summary>
        /// POST Request for getting profile information for an Office 365 tenant of an indirect partner
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetProfileByTenantIdForInDirectPartner
        /// </summary>
        public async Task<O365Profile> GetProfileByTenantIdForInDirectPartnerAsync(System.Guid tenantId)
        {
            // This is the awaited twin of GetProfileByTenantIdForInDirectPartner, with the same
            // bare Guid body and the same route.
            var response = await base.SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetProfileByTenantIdForInDirectPartner"), tenantId);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for checking whether on-premise synchronization is enabled for a tenant
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/IsTenantOnPremiseSyncEnabled
        /// </summary>
        public System.Boolean IsTenantOnPremiseSyncEnabled(System.Guid tenantId)
        {
            // The response is deserialized straight into a Boolean, with the bare tenant Guid as
            // the body.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<System.Boolean, System.Object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/IsTenantOnPremiseSyncEnabled"), tenantId));

            if (!response.IsSuccess)
            {
                // A failed call throws instead of falling through, so the failure branch never
                // produces a false return.
                throw response.GetException();
            }

            // The returned value is the Boolean carried by a successful response's Data.
            return response.Data;
        }

        /// <summary>
        /// POST Request for checking whether on-premise synchronization is enabled for a tenant
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/IsTenantOnPremiseSyncEnabled
        /// </summary>
        public async System.Threading.Tasks.Task<System.Boolean> IsTenantOnPremiseSyncEnabledAsync(System.Guid tenantId)
        {
            // This is the awaitable form of IsTenantOnPremiseSyncEnabled, with the same bare Guid
            // body and a Boolean result.
            var response = await base.SendPostRequestAsync<System.Boolean, System.Object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/IsTenantOnPremiseSyncEnabled"), tenantId);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for updating the profile information for an Office 365 tenant of an indirect partner
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/UpdateProfileForIndirectPartner
        /// </summary>
        public ResultObject UpdateProfileForIndirectPartner(System.Guid tenantId, O365Profile profile)
        {
            // The body wraps tenantId and profile the same way UpdateProfile does, but the request
            // goes to the indirect-partner route.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateProfileForIndirectPartner"), new { tenantId = tenantId, profile = profile }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // As with UpdateProfile, the ResultObject is passed through for the caller to
            // interpret.
            return response.Data;
        }

        /// <summary>
        /// POST Request for updating the profile information for an Office 365 tenant of an indirect partner
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/UpdateProfileForIndirectPartner
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> UpdateProfileForIndirectPartnerAsync(System.Guid tenantId, O365Profile profile)
        {
            // This sends the same wrapped body and route as UpdateProfileForIndirectPartner,
            // awaited instead of blocking.
            var response = await base.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateProfileForIndirectPartner"), new { tenantId = tenantId, profile = profile });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for creating a new Office 365 customer
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/CreateCustomer
        /// </summary>
        public O365CustomerCreateResult CreateCustomer(O365CreateCustomer customer)
        {
            // The whole O365CreateCustomer object is sent as the body with no wrapper around it,
            // so its own members form the request.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.Office365.O365CustomerCreateResult, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateCustomer"), customer));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // On success the creation result is returned as the response produced it.
            return response.Data;
        }

        /// <summary>
        /// POST Request for creating a new Office 365 customer
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/CreateCustomer
        /// </summary>
        public async System.Threading.Tasks.Task<O365CustomerCreateResult> CreateCustomerAsync(O365CreateCustomer customer)
        {
            // This is the awaitable form of CreateCustomer, which also sends the customer object
            // unwrapped.
            var response = await base.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.Office365.O365CustomerCreateResult, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateCustomer"), customer);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for deleting an Office 365 customer
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/DeleteCustomer
        /// </summary>
        public void DeleteCustomer(System.Guid tenantId)
        {
            // This uses the SendPostRequestAsync overload without a result type, because nothing
            // is read back. Only the success flag matters, and the method returns nothing.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteCustomer"), tenantId));

            if (!response.IsSuccess)
            {
                // Throwing is the only signal of failure here. A normal return means the response
                // reported success.
                throw response.GetException();
            }
        }

        /// <summary>
        /// POST Request for deleting an Office 365 customer
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/DeleteCustomer
        /// </summary>
        public async System.Threading.Tasks.Task DeleteCustomerAsync(System.Guid tenantId)
        {
            // The awaited delete sends the bare tenant Guid and, like its blocking twin, ignores
            // any response content.
            var response = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteCustomer"), tenantId);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// POST Request for deleting a partner to customer relationship
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/DeletePartnerCustomerRelationship
        /// </summary>
        public void DeletePartnerCustomerRelationship(System.Guid tenantId)
        {
            // This follows the same pattern as DeleteCustomer: a bare Guid body, no typed result,
            // and success judged only by IsSuccess.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeletePartnerCustomerRelationship"), tenantId));

            if (!response.IsSuccess)
            {
                // The caller learns of a failure only through this exception, since the method
                // returns void.
                throw response.GetException();
            }
        }

        /// <summary>
        /// POST Request for deleting a partner to customer relationship
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/DeletePartnerCustomerRelationship
        /// </summary>
        public async System.Threading.Tasks.Task DeletePartnerCustomerRelationshipAsync(System.Guid tenantId)
        {
            // The awaitable form of DeletePartnerCustomerRelationship. A failure faults the
            // returned Task.
            var response = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeletePartnerCustomerRelationship"), tenantId);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// POST Request for adding a new domain for an Office 365 tenant
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/AddO365Domain
        /// </summary>
        public O365DomainInfoResult AddO365Domain(OrganizationO365Settings orgSettings, System.String domainName)
        {
            // The orgSettings and domainName pair is the body shape shared by all four domain
            // routes in this class, and each one wraps the pair in the same anonymous object.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<O365DomainInfoResult, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddO365Domain"), new { orgSettings = orgSettings, domainName = domainName }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The domain info result is returned unchanged from the response.
            return response.Data;
        }

        /// <summary>
        /// POST Request for adding a new domain for an Office 365 tenant
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/AddO365Domain
        /// </summary>
        public async System.Threading.Tasks.Task<O365DomainInfoResult> AddO365DomainAsync(OrganizationO365Settings orgSettings, System.String domainName)
        {
            // This is the awaitable form of AddO365Domain, with the same body and route.
            var response = await base.SendPostRequestAsync<O365DomainInfoResult, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddO365Domain"), new { orgSettings = orgSettings, domainName = domainName });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for listing a domains dependencies
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetO365DomainDependencies
        /// </summary>
        public IList<O365DomainDependencyInfo> GetO365DomainDependencies(OrganizationO365Settings orgSettings, System.String domainName)
        {
            // The result type is the interface IList, so callers should depend only on that
            // interface and not on the concrete collection type the response carries.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<System.Collections.Generic.IList<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainDependencyInfo>, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365DomainDependencies"), new { orgSettings = orgSettings, domainName = domainName }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The dependency list is returned exactly as deserialized.
            return response.Data;
        }

        /// <summary>
        /// POST Request for listing a domains dependencies
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetO365DomainDependencies
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.IList<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainDependencyInfo>> GetO365DomainDependenciesAsync(OrganizationO365Settings orgSettings, System.String domainName)
        {
            // This is the awaitable form of GetO365DomainDependencies, with the same IList result
            // type and body.
            var response = await base.SendPostRequestAsync<System.Collections.Generic.IList<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainDependencyInfo>, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365DomainDependencies"), new { orgSettings = orgSettings, domainName = domainName });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for getting an Office 365 domain
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetO365Domain
        /// </summary>
        public O365DomainInfo GetO365Domain(OrganizationO365Settings orgSettings, System.String domainName)
        {
            // This is a read of a single domain that uses the same orgSettings and domainName body
            // as AddO365Domain, with a different route and result type.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainInfo, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365Domain"), new { orgSettings = orgSettings, domainName = domainName }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for getting an Office 365 domain
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetO365Domain
        /// </summary>
        public async System.Threading.Tasks.Task<O365DomainInfo> GetO365DomainAsync(OrganizationO365Settings orgSettings, System.String domainName)
        {
            // This is the awaitable form of GetO365Domain.
            var response = await base.SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainInfo, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365Domain"), new { orgSettings = orgSettings, domainName = domainName });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// POST Request for getting the dns records needed to verify an Office 365 domain
        /// Endpoint: [BaseAddress]/MicrosoftOnlineServices/GetO365DomainVerificationDns
        /// </summary>
        public O365DomainVerificationDns GetO365DomainVerificationDns(OrganizationO365Settings orgSettings, System.String domainName)
        {
            // This is the blocking call for the DNS verification data. It goes through RunSync
            // like the other synchronous methods and sends the same orgSettings and domainName
            // body.
            var response = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() =>
                             base.SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainVerificationDns, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365DomainVerificationDns"), new { orgSettings = orgSettings, domainName = domainName }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // On success the verification DNS data comes straight from the response. On failure
            // the throw above has already ended the method.
            return response.Data;
        }
    }
}
