/*
 * Exposes Exchange management operations as client calls that each post one request to a matching
 * "Exchange/..." endpoint: retention tags and policies, account pictures, mailbox rules, message
 * classifications, signatures and transport agents. Every method builds its URI through
 * EnviromentHelper.GetUri and sends its arguments through SendPostRequestAsync. It then throws the
 * exception from the response's GetException when IsSuccess is false, or returns the response's
 * Data. Most operations come in pairs: the Async form awaits the request, and the plain form hands
 * the same request to AsyncHelpers.RunSync and returns the result without a Task. No method here
 * reads or writes a field directly, so the calls can be made in any order.
 */
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution.SbrAgent;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeProxy
    {
        /// <summary>
        /// Sends the four arguments as one anonymous object whose member names are the parameter
        /// names exactly as spelled, so renaming a parameter also renames a payload member. Failure
        /// reaches the caller only as the thrown exception, so a returned ResultObject means the
        /// response reported IsSuccess.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> SetRetentionPolicyTagAsync(System.String Identity, ExchangeRetentionPolicyTagType Type, System.Int32 AgeLimitForRetention, ExchangeRetentionPolicyTagAction RetentionAction)
        {
            var apiResponse = await SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/SetRetentionPolicyTag"), new { Identity, Type, AgeLimitForRetention, RetentionAction }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Posts the bare Identity string as the request value instead of wrapping it in an object,
        /// unlike the calls that send several values.
        /// </summary>
        public ResultObject RemoveRetentionPolicyTag(System.String Identity)
        {
            // RunSync is given the same request lambda the async twin awaits and hands back the
            // response itself rather than a Task, which is why IsSuccess can be read on the next
            // line.
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/RemoveRetentionPolicyTag"), Identity, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Same endpoint path and request value as RemoveRetentionPolicyTag. Each method hard-codes
        /// its own copy of the path, so a change to the endpoint must be made in both.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> RemoveRetentionPolicyTagAsync(System.String Identity)
        {
            var apiResponse = await SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/RemoveRetentionPolicyTag"), Identity, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// RetentionPolicyTagLinks goes into the payload as an array member next to Identity. The
        /// array is passed as given, with no check here for null or empty, so the meaning of those
        /// cases is left to the endpoint.
        /// </summary>
        public ResultObject SetRetentionPolicy(System.String Identity, System.String[] RetentionPolicyTagLinks)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/SetRetentionPolicy"), new { Identity, RetentionPolicyTagLinks }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Because the exception from GetException is thrown inside an async method, it is stored
        /// in the returned Task and surfaces when the caller awaits it, not when this method is
        /// first called.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> SetRetentionPolicyAsync(System.String Identity, System.String[] RetentionPolicyTagLinks)
        {
            var apiResponse = await SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/SetRetentionPolicy"), new { Identity, RetentionPolicyTagLinks }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Like the tag removal, only the Identity string is posted, so the endpoint path alone
        /// separates policy removal from tag removal.
        /// </summary>
        public ResultObject RemoveRetentionPolicy(System.String Identity)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/RemoveRetentionPolicy"), Identity, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async twin of RemoveRetentionPolicy. A response with IsSuccess false is never returned
        /// to the caller as a value; it always becomes an exception.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> RemoveRetentionPolicyAsync(System.String Identity)
        {
            var apiResponse = await SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/RemoveRetentionPolicy"), Identity, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// The picture travels as a byte array member beside accountName. Its size and format are
        /// not checked before sending.
        /// </summary>
        public ResultObject SetPicture(System.String accountName, System.Byte[] picture)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/SetPicture"), new { accountName, picture }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Same payload and path as SetPicture. On success, returns the ResultObject from Data.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> SetPictureAsync(System.String accountName, System.Byte[] picture)
        {
            var apiResponse = await SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/SetPicture"), new { accountName, picture }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Reading also uses POST, with accountName sent as the bare request value. The picture
        /// comes back wrapped in a BytesResult rather than as a raw array.
        /// </summary>
        public BytesResult GetPicture(System.String accountName)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<BytesResult, System.Object>(EnviromentHelper.GetUri("Exchange/GetPicture"), accountName, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// The first type argument of SendPostRequestAsync fixes the type of Data, so it must stay
        /// BytesResult to match the method's return type.
        /// </summary>
        public async System.Threading.Tasks.Task<BytesResult> GetPictureAsync(System.String accountName)
        {
            var apiResponse = await SendPostRequestAsync<BytesResult, System.Object>(EnviromentHelper.GetUri("Exchange/GetPicture"), accountName, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// The payload member here is organizationid in lower case, while the other rule calls send
        /// organizationId. Anonymous members take the parameter names verbatim, so the two
        /// spellings reach the serializer as different names.
        /// </summary>
        public ExchangeMailboxRuleInstance[] GetMailboxRules(System.String organizationid, System.String accountName, System.String identity)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxRuleInstance[], System.Object>(EnviromentHelper.GetUri("Exchange/GetMailboxRules"), new { organizationid, accountName, identity }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Returns the rule array from Data unchanged; this layer adds no filtering, sorting or
        /// copying.
        /// </summary>
        public async System.Threading.Tasks.Task<ExchangeMailboxRuleInstance[]> GetMailboxRulesAsync(System.String organizationid, System.String accountName, System.String identity)
        {
            var apiResponse = await SendPostRequestAsync<ExchangeMailboxRuleInstance[], System.Object>(EnviromentHelper.GetUri("Exchange/GetMailboxRules"), new { organizationid, accountName, identity }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Data is typed as System.String, so the endpoint's reply is read as text rather than as a
        /// ResultObject, and that string is what the caller gets back.
        /// </summary>
        public System.String CreateMailboxRule(System.String organizationId, System.String accountName, ExchangeMailboxRule rule)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String, System.Object>(EnviromentHelper.GetUri("Exchange/CreateMailboxRule"), new { organizationId, accountName, rule }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async form of CreateMailboxRule. The ExchangeMailboxRule object is embedded whole under
        /// the member name rule.
        /// </summary>
        public async System.Threading.Tasks.Task<System.String> CreateMailboxRuleAsync(System.String organizationId, System.String accountName, ExchangeMailboxRule rule)
        {
            var apiResponse = await SendPostRequestAsync<System.String, System.Object>(EnviromentHelper.GetUri("Exchange/CreateMailboxRule"), new { organizationId, accountName, rule }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Sends the edited rule together with identity in one payload, so the endpoint receives
        /// the new rule body and the key of the existing rule in a single request.
        /// </summary>
        public ResultObject UpdateMailboxRule(System.String organizationId, System.String accountName, ExchangeMailboxRule rule, System.String identity)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/UpdateMailboxRule"), new { organizationId, accountName, rule, identity }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async form of UpdateMailboxRule, with the same four member names, including
        /// organizationId with a capital I.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> UpdateMailboxRuleAsync(System.String organizationId, System.String accountName, ExchangeMailboxRule rule, System.String identity)
        {
            var apiResponse = await SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/UpdateMailboxRule"), new { organizationId, accountName, rule, identity }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Removal sends no rule body. Only organizationId, accountName and identity go into the
        /// payload.
        /// </summary>
        public ResultObject RemoveMailboxRule(System.String organizationId, System.String accountName, System.String identity)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/RemoveMailboxRule"), new { organizationId, accountName, identity }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async twin of RemoveMailboxRule, posting to the same path with the same three members.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> RemoveMailboxRuleAsync(System.String organizationId, System.String accountName, System.String identity)
        {
            var apiResponse = await SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/RemoveMailboxRule"), new { organizationId, accountName, identity }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// moveUp is sent as a Boolean member, so each call carries exactly one of two directions
        /// for the rule named by identity.
        /// </summary>
        public ResultObject MoveMailboxRule(System.String organizationId, System.String accountName, System.String identity, System.Boolean moveUp)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/MoveMailboxRule"), new { organizationId, accountName, identity, moveUp }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async form of MoveMailboxRule. The direction flag and the three identifying strings go
        /// in one payload.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> MoveMailboxRuleAsync(System.String organizationId, System.String accountName, System.String identity, System.Boolean moveUp)
        {
            var apiResponse = await SendPostRequestAsync<ResultObject, System.Object>(EnviromentHelper.GetUri("Exchange/MoveMailboxRule"), new { organizationId, accountName, identity, moveUp }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// With no arguments, the request value is an empty anonymous object, new { }, rather than
        /// null. The array in Data is returned as is.
        /// </summary>
        public MailboxrRuleMessageClassification[] GetMessageClassification()
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<MailboxrRuleMessageClassification[], System.Object>(EnviromentHelper.GetUri("Exchange/GetMessageClassification"), new { }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async twin of GetMessageClassification, posting the same empty object to the same path.
        /// </summary>
        public async System.Threading.Tasks.Task<MailboxrRuleMessageClassification[]> GetMessageClassificationAsync()
        {
            var apiResponse = await SendPostRequestAsync<MailboxrRuleMessageClassification[], System.Object>(EnviromentHelper.GetUri("Exchange/GetMessageClassification"), new { }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Unlike the other rule calls, this one sends no organization id, only accountName and
        /// identity. The Boolean comes from Data; since failures throw, a false result can only
        /// come from a response that reported success.
        /// </summary>
        public System.Boolean EnableMailboxRule(System.String accountName, System.String identity)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, System.Object>(EnviromentHelper.GetUri("Exchange/EnableMailboxRule"), new { accountName, identity }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async form of EnableMailboxRule, with the same two-member payload and the same Boolean
        /// taken from Data.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Boolean> EnableMailboxRuleAsync(System.String accountName, System.String identity)
        {
            var apiResponse = await SendPostRequestAsync<System.Boolean, System.Object>(EnviromentHelper.GetUri("Exchange/EnableMailboxRule"), new { accountName, identity }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Mirrors EnableMailboxRule on its own path. The same rule holds: false is a reported
        /// value, not a failed call.
        /// </summary>
        public System.Boolean DisableMailboxRule(System.String accountName, System.String identity)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, System.Object>(EnviromentHelper.GetUri("Exchange/DisableMailboxRule"), new { accountName, identity }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async twin of DisableMailboxRule. A failed response surfaces as an exception when the
        /// Task is awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Boolean> DisableMailboxRuleAsync(System.String accountName, System.String identity)
        {
            var apiResponse = await SendPostRequestAsync<System.Boolean, System.Object>(EnviromentHelper.GetUri("Exchange/DisableMailboxRule"), new { accountName, identity }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Uses the SendPostRequestAsync overload with a single type argument and reads no Data.
        /// Since the method is void, the caller sees only a normal return or the thrown exception.
        /// </summary>
        public void SetMailboxSignature(System.String identity, System.String signatureHtml, System.String signatureText)
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Object>(EnviromentHelper.GetUri("Exchange/SetMailboxSignature"), new { identity, signatureHtml, signatureText }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }
        }
        /// <summary>
        /// Returns a plain Task with no result. Awaiting it either completes or rethrows the
        /// exception built from the failed response.
        /// </summary>
        public async System.Threading.Tasks.Task SetMailboxSignatureAsync(System.String identity, System.String signatureHtml, System.String signatureText)
        {
            var apiResponse = await SendPostRequestAsync<System.Object>(EnviromentHelper.GetUri("Exchange/SetMailboxSignature"), new { identity, signatureHtml, signatureText }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }
        }
        /// <summary>
        /// Both transport agent queries post an empty object. This one expects a single
        /// TransportAgent in Data, while GetTransportAgents expects an array.
        /// </summary>
        public TransportAgent GetSbrTransportAgent()
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<TransportAgent, System.Object>(EnviromentHelper.GetUri("Exchange/GetSbrTransportAgent"), new { }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async form of GetSbrTransportAgent, posting the same empty object to the same path.
        /// </summary>
        public async System.Threading.Tasks.Task<TransportAgent> GetSbrTransportAgentAsync()
        {
            var apiResponse = await SendPostRequestAsync<TransportAgent, System.Object>(EnviromentHelper.GetUri("Exchange/GetSbrTransportAgent"), new { }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// The endpoint's reply is read as a TransportAgent array and returned without change.
        /// </summary>
        public TransportAgent[] GetTransportAgents()
        {
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<TransportAgent[], System.Object>(EnviromentHelper.GetUri("Exchange/GetTransportAgents"), new { }, true));
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
        /// <summary>
        /// Async twin of GetTransportAgents. Like every method here, it builds the URI from a fixed
        /// "Exchange/..." path on each call.
        /// </summary>
        public async System.Threading.Tasks.Task<TransportAgent[]> GetTransportAgentsAsync()
        {
            var apiResponse = await SendPostRequestAsync<TransportAgent[], System.Object>(EnviromentHelper.GetUri("Exchange/GetTransportAgents"), new { }, true);
            if (!apiResponse.IsSuccess)
            {
                throw apiResponse.GetException();
            }

            return apiResponse.Data;
        }
    }
}
