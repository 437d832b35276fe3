/*
 * Forwards filter-policy and Safe Links rule operations to a remote service by posting JSON-style
 * bodies to relative "MicrosoftOnlineServices/..." endpoints, which EnviromentHelper.GetUri
 * resolves. Most operations come in pairs: a blocking method that wraps the inherited
 * SendPostRequestAsync in AsyncHelpers.RunSync, and an awaitable twin that sends the same body to
 * the same endpoint. Every method builds an anonymous object from its parameters as the request
 * body. It then checks IsSuccess on the response and either throws the exception that the response
 * supplies or returns its Data. No state is kept between calls, so the methods can be called in
 * any order.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Blocking variant that returns the string Data from the CreateSafeLinksRule endpoint; the
        /// endpoint decides what that string holds, and it is passed back unchecked.
        /// </summary>
        public string CreateSafeLinksRule(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule)
        {
            // RunSync holds the calling thread until the posted request finishes; the body's
            // property names, credentials and rule, come from the parameter names, so renaming a
            // parameter changes the body that is sent.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateSafeLinksRule"),
                new { credentials, rule }
            ));
            // When the call fails, the exception comes from the response itself and nothing is
            // returned, so callers never see a failed response's Data.
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of CreateSafeLinksRule, with the same endpoint, body and failure
        /// handling, but without blocking the caller.
        /// </summary>
        public async Task<string> CreateSafeLinksRuleAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule)
        {
            // The request is awaited directly rather than wrapped in RunSync, so the thread is
            // released while the request is in flight.
            var response = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateSafeLinksRule"),
                new { credentials, rule }
            );
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the whole rule object to UpdateSafeLinksRule; nothing is returned, so success is
        /// signalled only by the absence of an exception.
        /// </summary>
        public void UpdateSafeLinksRule(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule)
        {
            // This uses the overload with a single type argument, and its response's Data is never
            // read; only IsSuccess matters here.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSafeLinksRule"),
                new { credentials, rule }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of UpdateSafeLinksRule; the task faults with the response's exception
        /// instead of returning a value.
        /// </summary>
        public async Task UpdateSafeLinksRuleAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSafeLinksRule"),
                new { credentials, rule }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Addresses the rule by identity alone, without sending the rule object; whatever the
        /// identity string contains is passed through unchanged.
        /// </summary>
        public void RemoveSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            // The body's second property is named identity, not rule, so these identity-based
            // endpoints receive a different shape than the create and update endpoints.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveSafeLinksRule"),
                new { credentials, identity }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of RemoveSafeLinksRule, with the same identity-only body.
        /// </summary>
        public async Task RemoveSafeLinksRuleAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveSafeLinksRule"),
                new { credentials, identity }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Enable and Disable share the identity-only body shape with Remove and differ only in the
        /// endpoint path, so a wrong path string here would silently invoke another operation.
        /// </summary>
        public void EnableSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableSafeLinksRule"),
                new { credentials, identity }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of EnableSafeLinksRule.
        /// </summary>
        public async Task EnableSafeLinksRuleAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableSafeLinksRule"),
                new { credentials, identity }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Blocking call to the DisableSafeLinksRule endpoint; like Enable, it returns nothing on
        /// success.
        /// </summary>
        public void DisableSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableSafeLinksRule"),
                new { credentials, identity }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of DisableSafeLinksRule.
        /// </summary>
        public async Task DisableSafeLinksRuleAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableSafeLinksRule"),
                new { credentials, identity }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Unlike the other methods, this one takes organization settings instead of
        /// ExchangeOnlineCredentials, and refers to the settings type by its full namespace.
        /// </summary>
        public void UpdateSecurityDefaultsPolicy(Providers.Base.HostedSolution.OrganizationO365Settings settings, SecurityDefaultsPolicy policy)
        {
            // The body properties are settings and policy, so the endpoint receives no credentials
            // object from this call.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSecurityDefaultsPolicy"),
                new { settings, policy }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of UpdateSecurityDefaultsPolicy, with the same settings-based body.
        /// </summary>
        public async Task UpdateSecurityDefaultsPolicyAsync(Providers.Base.HostedSolution.OrganizationO365Settings settings, SecurityDefaultsPolicy policy)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSecurityDefaultsPolicy"),
                new { settings, policy }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Returns an array of malware filter policies from the response's Data; identity is sent
        /// as given, and the endpoint decides what a null or empty value matches.
        /// </summary>
        public ExchangeOnlineMalwareFilterPolicy[] GetMalwareFilterPolicies(ExchangeOnlineCredentials credentials, string identity)
        {
            // The first type argument makes the response's Data an
            // ExchangeOnlineMalwareFilterPolicy array, so the endpoint's result must fit that
            // shape.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineMalwareFilterPolicy[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMalwareFilterPolicies"),
                new { credentials, identity }
            ));
            if (!response.IsSuccess) throw response.GetException();
            // The array is returned without a null check, so callers should be prepared for
            // whatever the endpoint supplies.
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetMalwareFilterPolicies.
        /// </summary>
        public async Task<ExchangeOnlineMalwareFilterPolicy[]> GetMalwareFilterPoliciesAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineMalwareFilterPolicy[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMalwareFilterPolicies"),
                new { credentials, identity }
            );
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the new policy and returns the string Data from the response, following the same
        /// pattern as CreateSafeLinksRule.
        /// </summary>
        public string CreateMalwareFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateMalwareFilterPolicy"),
                new { credentials, policy }
            ));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of CreateMalwareFilterPolicy.
        /// </summary>
        public async Task<string> CreateMalwareFilterPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy)
        {
            var response = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateMalwareFilterPolicy"),
                new { credentials, policy }
            );
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the full policy object, so the body carries every value the caller has set on it.
        /// </summary>
        public void UpdateMalwareFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateMalwareFilterPolicy"),
                new { credentials, policy }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of UpdateMalwareFilterPolicy.
        /// </summary>
        public async Task UpdateMalwareFilterPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateMalwareFilterPolicy"),
                new { credentials, policy }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Removal is by identity only, following the same shape as RemoveSafeLinksRule.
        /// </summary>
        public void RemoveMalwareFilterPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMalwareFilterPolicy"),
                new { credentials, identity }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of RemoveMalwareFilterPolicy.
        /// </summary>
        public async Task RemoveMalwareFilterPolicyAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMalwareFilterPolicy"),
                new { credentials, identity }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Same lookup pattern as GetMalwareFilterPolicies, but Data is typed as an
        /// ExchangeOnlineAntiPhishPolicy array.
        /// </summary>
        public ExchangeOnlineAntiPhishPolicy[] GetAntiPhishPolicies(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineAntiPhishPolicy[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAntiPhishPolicies"),
                new { credentials, identity }
            ));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetAntiPhishPolicies.
        /// </summary>
        public async Task<ExchangeOnlineAntiPhishPolicy[]> GetAntiPhishPoliciesAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineAntiPhishPolicy[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAntiPhishPolicies"),
                new { credentials, identity }
            );
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the string Data that the CreateAntiPhishPolicy endpoint supplies for the new
        /// policy.
        /// </summary>
        public string CreateAntiPhishPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAntiPhishPolicy"),
                new { credentials, policy }
            ));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of CreateAntiPhishPolicy.
        /// </summary>
        public async Task<string> CreateAntiPhishPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy)
        {
            var response = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAntiPhishPolicy"),
                new { credentials, policy }
            );
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the whole anti-phish policy; success is signalled only by the absence of an
        /// exception.
        /// </summary>
        public void UpdateAntiPhishPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateAntiPhishPolicy"),
                new { credentials, policy }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of UpdateAntiPhishPolicy.
        /// </summary>
        public async Task UpdateAntiPhishPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateAntiPhishPolicy"),
                new { credentials, policy }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Identity-only removal of an anti-phish policy.
        /// </summary>
        public void RemoveAntiPhishPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveAntiPhishPolicy"),
                new { credentials, identity }
            ));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of RemoveAntiPhishPolicy.
        /// </summary>
        public async Task RemoveAntiPhishPolicyAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveAntiPhishPolicy"),
                new { credentials, identity }
            );
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Blocking lookup whose Data is typed as an ExchangeOnlineHostedContentFilterPolicy array;
        /// identity is passed through unchanged.
        /// </summary>
        public ExchangeOnlineHostedContentFilterPolicy[] GetHostedContentFilterPolicies(ExchangeOnlineCredentials credentials, string identity)
        {
            // RunSync blocks here as in the other synchronous methods, so calling this from a
            // context that the awaited request needs could stall the request.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineHostedContentFilterPolicy[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetHostedContentFilterPolicies"),
                new { credentials, identity }
            ));
            if (!response.IsSuccess) throw response.GetException();
            // Returns the response's array as is, after the success check has ruled out failed
            // responses.
            return response.Data;
        }
    }
}
