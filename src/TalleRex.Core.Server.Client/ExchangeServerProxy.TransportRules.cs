/*
 * Wraps a set of server endpoints under "ExchangeServer/" as typed C# calls, most of them in a
 * blocking and an awaitable form. Every method builds the endpoint address with
 * EnviromentHelper.GetUri, posts a request body through SendPostRequestAsync from the ServiceProxy
 * base, and turns an unsuccessful result into a thrown exception via result.GetException. Only
 * successful results reach the caller, as result.Data, or with no value for the signature calls.
 * The synchronous methods hand the same request to Helpers.AsyncHelpers.RunSync and then apply the
 * same success check, so a pair of methods differs only in how the caller waits. No state is kept
 * between calls.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.HostedSolution;
using System;
using System.Threading.Tasks;
using Helpers = TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeServerProxy : ServiceProxy
    {
        /// <summary>
        /// Posts organizationId and group together as one anonymous object. The approval and email
        /// option updates below post only the group, so the two request shapes are not
        /// interchangeable.
        /// </summary>
        public async Task<bool> UpdateDynamicDistributionGroupDelegationAsync(string organizationId, ExchangeDynamicDistributionGroupDelegation group)
        {
            // The first type argument is the type expected in result.Data. The second is the
            // declared request type, object, which lets anonymous payloads pass. The anonymous
            // properties take their names from the parameters, so renaming a parameter also
            // renames the property in the posted object.
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupDelegation"), new { organizationId, group });

            // Throwing here means callers never see a failed result object. result.Data is only
            // read once the call is known to have succeeded.
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The identity string itself is the request body, not wrapped in an object. The endpoint
        /// therefore receives a bare value rather than a property named identity.
        /// </summary>
        public ExchangeDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(string identity)
        {
            // RunSync takes a delegate that creates the task, and its return value is used as the
            // finished result. The calling thread does not continue until a result is available.
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeDynamicDistributionGroupMessageApproval, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupMessageApproval"), identity));
                
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of the method above. It posts to the same endpoint string, and the two
        /// must stay identical so that both forms reach the same handler.
        /// </summary>
        public async Task<ExchangeDynamicDistributionGroupMessageApproval> GetDynamicDistributionGroupMessageApprovalAsync(string identity)
        {
            var result = await SendPostRequestAsync<ExchangeDynamicDistributionGroupMessageApproval, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupMessageApproval"), identity);

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts the group object alone as the body. The bool the endpoint returns in Data is
        /// passed straight through.
        /// </summary>
        public bool UpdateDynamicDistributionGroupMessageApproval(ExchangeDynamicDistributionGroupMessageApproval group)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupMessageApproval"), group));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same request as the synchronous update above. Here the caller awaits instead of
        /// blocking.
        /// </summary>
        public async Task<bool> UpdateDynamicDistributionGroupMessageApprovalAsync(ExchangeDynamicDistributionGroupMessageApproval group)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupMessageApproval"), group);

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }


        /// <summary>
        /// Like the approval getter, it sends the bare identity string and expects an
        /// ExchangeDynamicDistributionGroupEmailOptions back in Data.
        /// </summary>
        public ExchangeDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(string identity)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeDynamicDistributionGroupEmailOptions, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupEmailOptions"), identity));

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of the email options lookup, using the same endpoint and body.
        /// </summary>
        public async Task<ExchangeDynamicDistributionGroupEmailOptions> GetDynamicDistributionGroupEmailOptionsAsync(string identity)
        {
            var result = await SendPostRequestAsync<ExchangeDynamicDistributionGroupEmailOptions, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupEmailOptions"), identity);

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts the email options object itself. No organization identifier travels with it.
        /// </summary>
        public bool UpdateDynamicDistributionGroupEmailOptions(ExchangeDynamicDistributionGroupEmailOptions group)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupEmailOptions"), group));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of the email options update.
        /// </summary>
        public async Task<bool> UpdateDynamicDistributionGroupEmailOptionsAsync(ExchangeDynamicDistributionGroupEmailOptions group)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupEmailOptions"), group);

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// getOnlyBasicInfo defaults to false, but it is always part of the posted object, so the
        /// endpoint receives the flag explicitly even when the caller omits it. The rules come back
        /// as an array in Data.
        /// </summary>
        public ExchangeTransportRule[] GetTransportRules(string organizationId, string organizationDistinguishedName, string identity, bool getOnlyBasicInfo = false)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeTransportRule[], object>(EnviromentHelper.GetUri("ExchangeServer/GetTransportRules"), new { organizationId, organizationDistinguishedName, identity, getOnlyBasicInfo }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetTransportRules. It sends the same four properties, and the default
        /// flag is again included in the body.
        /// </summary>
        public async Task<ExchangeTransportRule[]> GetTransportRulesAsync(string organizationId, string organizationDistinguishedName, string identity, bool getOnlyBasicInfo = false)
        {
            var result = await SendPostRequestAsync<ExchangeTransportRule[], object>(EnviromentHelper.GetUri("ExchangeServer/GetTransportRules"), new { organizationId, organizationDistinguishedName, identity, getOnlyBasicInfo });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The create call returns whatever string the endpoint puts in Data. Nothing here inspects
        /// or validates that string before handing it to the caller.
        /// </summary>
        public string CreateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("ExchangeServer/CreateTransportRule"), new { organizationId, organizationDistinguishedName, rule }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of CreateTransportRule with the same three-property body.
        /// </summary>
        public async Task<string> CreateTransportRuleAsync(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("ExchangeServer/CreateTransportRule"), new { organizationId, organizationDistinguishedName, rule });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Update posts the same organizationId, organizationDistinguishedName and rule shape as
        /// create, but expects a bool rather than a string.
        /// </summary>
        public bool UpdateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateTransportRule"), new { organizationId, organizationDistinguishedName, rule }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of UpdateTransportRule.
        /// </summary>
        public async Task<bool> UpdateTransportRuleAsync(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateTransportRule"), new { organizationId, organizationDistinguishedName, rule });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Remove, enable, disable and priority calls identify a rule by organizationId and
        /// identity only. The distinguished name used by get, create and update is not sent.
        /// </summary>
        public bool RemoveTransportRule(string organizationId, string identity)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/RemoveTransportRule"), new { organizationId, identity }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of RemoveTransportRule. Its bool Data is returned as received.
        /// </summary>
        public async Task<bool> RemoveTransportRuleAsync(string organizationId, string identity)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/RemoveTransportRule"), new { organizationId, identity });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Enable and disable share one body shape and differ only in the endpoint name. Pointing
        /// one at the other's endpoint would silently invert the action.
        /// </summary>
        public bool EnableTransportRule(string organizationId, string identity)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/EnableTransportRule"), new { organizationId, identity }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of EnableTransportRule.
        /// </summary>
        public async Task<bool> EnableTransportRuleAsync(string organizationId, string identity)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/EnableTransportRule"), new { organizationId, identity });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same request as EnableTransportRule, sent to the DisableTransportRule endpoint.
        /// </summary>
        public bool DisableTransportRule(string organizationId, string identity)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/DisableTransportRule"), new { organizationId, identity }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of DisableTransportRule.
        /// </summary>
        public async Task<bool> DisableTransportRuleAsync(string organizationId, string identity)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/DisableTransportRule"), new { organizationId, identity });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// priority is forwarded unchanged with no range check on this side. For example, a caller
        /// passing -1 posts -1, and any rejection must come back as a failed result, which then
        /// throws.
        /// </summary>
        public bool UpdateTransportRulePriority(string organizationId, string identity, int priority)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateTransportRulePriority"), new { organizationId, identity, priority }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of UpdateTransportRulePriority with the same three-property body.
        /// </summary>
        public async Task<bool> UpdateTransportRulePriorityAsync(string organizationId, string identity, int priority)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateTransportRulePriority"), new { organizationId, identity, priority });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts the username and password as they are. A false in Data is an ordinary return
        /// value, while a failed request throws, so callers must handle the two cases separately.
        /// </summary>
        public bool CheckAccountCredentials(string username, string password)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/CheckAccountCredentials"), new { username, password }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of CheckAccountCredentials.
        /// </summary>
        public async Task<bool> CheckAccountCredentialsAsync(string username, string password)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/CheckAccountCredentials"), new { username, password });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Uses the SendPostRequestAsync overload without type arguments. It yields a result with
        /// no Data, so the method only checks success and returns nothing.
        /// </summary>
        public void SetMailboxSignature(string identity, string signatureHtml, string signatureText)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxSignature"), new { identity, signatureHtml, signatureText }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// The returned Task faults with the exception from GetException when the post is
        /// unsuccessful, and otherwise completes with no value.
        /// </summary>
        public async Task SetMailboxSignatureAsync(string identity, string signatureHtml, string signatureText)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxSignature"), new { identity, signatureHtml, signatureText });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// mailboxName is posted as a bare string body, like the identity lookups above.
        /// </summary>
        public ExchangeMailboxUsageLimitOnly GetExchangeMailboxUsageAndLimitOnly(string mailboxName)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxUsageLimitOnly, object>(EnviromentHelper.GetUri("ExchangeServer/GetExchangeMailboxUsageAndLimitOnly"), mailboxName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetExchangeMailboxUsageAndLimitOnly.
        /// </summary>
        public async Task<ExchangeMailboxUsageLimitOnly> GetExchangeMailboxUsageAndLimitOnlyAsync(string mailboxName)
        {
            var result = await SendPostRequestAsync<ExchangeMailboxUsageLimitOnly, object>(EnviromentHelper.GetUri("ExchangeServer/GetExchangeMailboxUsageAndLimitOnly"), mailboxName);

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Endpoints that take no arguments still receive a body, an empty anonymous object,
        /// because SendPostRequestAsync is always given one.
        /// </summary>
        public ExchangeRMSTemplate[] GetRMSTemplate()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeRMSTemplate[], object>(EnviromentHelper.GetUri("ExchangeServer/GetRMSTemplate"), new { }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetRMSTemplate, also posting an empty object.
        /// </summary>
        public async Task<ExchangeRMSTemplate[]> GetRMSTemplateAsync()
        {
            var result = await SendPostRequestAsync<ExchangeRMSTemplate[], object>(EnviromentHelper.GetUri("ExchangeServer/GetRMSTemplate"), new { });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Returns the ExchangeOMEConfiguration array from Data after the usual success check.
        /// </summary>
        public ExchangeOMEConfiguration[] GetOMEConfiguration()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOMEConfiguration[], object>(EnviromentHelper.GetUri("ExchangeServer/GetOMEConfiguration"), new { }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetOMEConfiguration.
        /// </summary>
        public async Task<ExchangeOMEConfiguration[]> GetOMEConfigurationAsync()
        {
            var result = await SendPostRequestAsync<ExchangeOMEConfiguration[], object>(EnviromentHelper.GetUri("ExchangeServer/GetOMEConfiguration"), new { });

            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Blocking call that posts an empty object and returns the ExchangeDataClassification
        /// array from Data.
        /// </summary>
        public ExchangeDataClassification[] GetDataClassification()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeDataClassification[], object>(EnviromentHelper.GetUri("ExchangeServer/GetDataClassification"), new { }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
    }
}
