/*
 * Client calls that read and change mail flow settings for contacts and mailboxes, and that list,
 * read, create, update and remove retention policy tags and retention policies, by POSTing to
 * routes under "MicrosoftOnlineServices/" that EnviromentHelper.GetUri resolves. Each operation
 * comes as a pair: a blocking method that wraps the send in AsyncHelpers.RunSync, and an async
 * method that awaits the same send with the same route and body. Every method checks IsSuccess on
 * the returned result and throws the exception from GetException when it is false. Typed calls
 * return the result's Data on success.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        #region Contact Mail Flow Methods

        /// <summary>
        /// The body is an anonymous object whose member names come from the parameter names, so
        /// renaming credentials, identity or contactFlow also renames the matching member of the
        /// request body.
        /// </summary>
        public void SetContactMailFlow(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineContactMailFlow contactFlow)
        {
            // RunSync blocks the caller until the POST finishes. The non-generic
            // SendPostRequestAsync is used because nothing is read back beyond the success state.
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetContactMailFlow"), new { credentials, identity, contactFlow }));
            // Without this check a failed set would return normally, because the send reports
            // failure in its result rather than by throwing.
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Same route and body as SetContactMailFlow, awaited instead of run synchronously, so the
        /// caller's thread is not held during the request.
        /// </summary>
        public async Task SetContactMailFlowAsync(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineContactMailFlow contactFlow)
        {
            var result = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetContactMailFlow"), new { credentials, identity, contactFlow });
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #endregion

        #region Mailbox Mail Flow Methods

        /// <summary>
        /// The first type argument says how to read the response as ExchangeOnlineMailboxMailFlow.
        /// The second, object, is the declared body type, which lets an anonymous object be passed.
        /// </summary>
        public ExchangeOnlineMailboxMailFlow GetMailboxMailFlow(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<ExchangeOnlineMailboxMailFlow, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxMailFlow"), new { credentials, identity }));
            if (!result.IsSuccess)
                throw result.GetException();

            // Reached only when IsSuccess is true, so callers never get Data from a failed
            // request.
            return result.Data;
        }

        /// <summary>
        /// Async form of GetMailboxMailFlow with the same route, body and failure rule.
        /// </summary>
        public async Task<ExchangeOnlineMailboxMailFlow> GetMailboxMailFlowAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = await base.SendPostRequestAsync<ExchangeOnlineMailboxMailFlow, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxMailFlow"), new { credentials, identity });
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The mailFlow parameter name becomes the body member name here, while the contact version
        /// sends contactFlow, so the two set routes expect differently named members.
        /// </summary>
        public void SetMailboxMailFlow(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineMailboxMailFlow mailFlow)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxMailFlow"), new { credentials, identity, mailFlow }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaited form of SetMailboxMailFlow; it also throws on failure and returns no data.
        /// </summary>
        public async Task SetMailboxMailFlowAsync(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineMailboxMailFlow mailFlow)
        {
            var result = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxMailFlow"), new { credentials, identity, mailFlow });
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #endregion

        #region Retention Policy Tag Methods

        /// <summary>
        /// For the list calls the credentials object itself is the whole body, not wrapped as {
        /// credentials }. The server therefore sees the credential fields at the top level, unlike
        /// every call that also carries an identity.
        /// </summary>
        public ExchangeOnlineRetentionPolicyTag[] GetRetentionPolicyTags(ExchangeOnlineCredentials credentials)
        {
            // The response is read as an array of tags, so one request returns all tags the server
            // sends.
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<ExchangeOnlineRetentionPolicyTag[], object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRetentionPolicyTags"), credentials));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaited twin of GetRetentionPolicyTags with the same unwrapped credentials body.
        /// </summary>
        public async Task<ExchangeOnlineRetentionPolicyTag[]> GetRetentionPolicyTagsAsync(ExchangeOnlineCredentials credentials)
        {
            var result = await base.SendPostRequestAsync<ExchangeOnlineRetentionPolicyTag[], object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRetentionPolicyTags"), credentials);
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Fetches one tag selected by identity; credentials and identity travel side by side in
        /// one anonymous body.
        /// </summary>
        public ExchangeOnlineRetentionPolicyTag GetRetentionPolicyTag(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<ExchangeOnlineRetentionPolicyTag, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRetentionPolicyTag"), new { credentials, identity }));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async form of GetRetentionPolicyTag with the same route and body shape.
        /// </summary>
        public async Task<ExchangeOnlineRetentionPolicyTag> GetRetentionPolicyTagAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = await base.SendPostRequestAsync<ExchangeOnlineRetentionPolicyTag, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRetentionPolicyTag"), new { credentials, identity });
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The ResultObject taken from Data is handed back without being examined. This method
        /// throws only when the outer result fails, so the caller must inspect the returned object
        /// for any outcome it carries.
        /// </summary>
        public ResultObject CreateRetentionPolicyTag(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicyTag tag)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateRetentionPolicyTag"), new { credentials, tag }));
            if (!result.IsSuccess)
                throw result.GetException();

            // Returns the server-produced ResultObject rather than the tag that was sent.
            return result.Data;
        }

        /// <summary>
        /// Awaited form of CreateRetentionPolicyTag; the returned ResultObject is likewise left for
        /// the caller to check.
        /// </summary>
        public async Task<ResultObject> CreateRetentionPolicyTagAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicyTag tag)
        {
            var result = await base.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateRetentionPolicyTag"), new { credentials, tag });
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Same body shape { credentials, tag } and return handling as create; only the route
        /// differs, so the server tells create from update by path alone.
        /// </summary>
        public ResultObject UpdateRetentionPolicyTag(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicyTag tag)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRetentionPolicyTag"), new { credentials, tag }));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async form of UpdateRetentionPolicyTag with the same route and result handling.
        /// </summary>
        public async Task<ResultObject> UpdateRetentionPolicyTagAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicyTag tag)
        {
            var result = await base.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRetentionPolicyTag"), new { credentials, tag });
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Removal needs only the identity, not a full tag, and returns nothing, so success is
        /// shown only by the absence of an exception.
        /// </summary>
        public void RemoveRetentionPolicyTag(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveRetentionPolicyTag"), new { credentials, identity }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaited form of RemoveRetentionPolicyTag, throwing on failure in the same way.
        /// </summary>
        public async Task RemoveRetentionPolicyTagAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveRetentionPolicyTag"), new { credentials, identity });
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #endregion

        #region Retention Policy Methods

        /// <summary>
        /// Mirrors GetRetentionPolicyTags, again posting the bare credentials as the body and
        /// reading back an array.
        /// </summary>
        public ExchangeOnlineRetentionPolicy[] GetRetentionPolicies(ExchangeOnlineCredentials credentials)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<ExchangeOnlineRetentionPolicy[], object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRetentionPolicies"), credentials));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async form of GetRetentionPolicies with the same unwrapped credentials body.
        /// </summary>
        public async Task<ExchangeOnlineRetentionPolicy[]> GetRetentionPoliciesAsync(ExchangeOnlineCredentials credentials)
        {
            var result = await base.SendPostRequestAsync<ExchangeOnlineRetentionPolicy[], object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRetentionPolicies"), credentials);
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Looks up one policy by identity with the { credentials, identity } body used by the tag
        /// lookup.
        /// </summary>
        public ExchangeOnlineRetentionPolicy GetRetentionPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<ExchangeOnlineRetentionPolicy, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRetentionPolicy"), new { credentials, identity }));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaited form of GetRetentionPolicy; Data is returned only after the success check.
        /// </summary>
        public async Task<ExchangeOnlineRetentionPolicy> GetRetentionPolicyAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = await base.SendPostRequestAsync<ExchangeOnlineRetentionPolicy, object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRetentionPolicy"), new { credentials, identity });
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Unlike CreateRetentionPolicyTag, this uses the non-generic send and returns void, so no
        /// ResultObject reaches the caller and only failure is reported, by exception.
        /// </summary>
        public void CreateRetentionPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicy policy)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateRetentionPolicy"), new { credentials, policy }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async form of CreateRetentionPolicy, with the same void result.
        /// </summary>
        public async Task CreateRetentionPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicy policy)
        {
            var result = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateRetentionPolicy"), new { credentials, policy });
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// The body member is named policy, matching the create call, so one server model can serve
        /// both routes.
        /// </summary>
        public void UpdateRetentionPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicy policy)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRetentionPolicy"), new { credentials, policy }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaited form of UpdateRetentionPolicy with the same route and void result.
        /// </summary>
        public async Task UpdateRetentionPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicy policy)
        {
            var result = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRetentionPolicy"), new { credentials, policy });
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Same shape as RemoveRetentionPolicyTag, differing only in route.
        /// </summary>
        public void RemoveRetentionPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveRetentionPolicy"), new { credentials, identity }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async form of RemoveRetentionPolicy; a failed result throws from GetException just as in
        /// the blocking form.
        /// </summary>
        public async Task RemoveRetentionPolicyAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var result = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveRetentionPolicy"), new { credentials, identity });
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #endregion
    }
}
