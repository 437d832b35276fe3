/*
 * Wraps retention, archiving, picture, mailbox-rule and transport-agent operations as HTTP POST
 * calls to ExchangeServer endpoints of a remote service. Each operation builds its URI from a
 * relative path with the inherited EnviromentHelper.GetUri, packs its arguments into a request
 * body and passes both to SendPostRequestAsync from the ServiceProxy base. The reply comes back as
 * an ApiResponse<T>: when IsSuccess is false, the exception from GetException is thrown; otherwise
 * Data is returned unchanged. Most operations come in pairs: a Task-returning form that awaits the
 * request, and a blocking form that runs the same request through AsyncHelpers.RunSync. No fields
 * are declared here, so calls share only what the base class holds.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.SbrAgent;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeServerProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        #nullable disable
        /// <summary>
        /// Sends the archive switch, both quota values and the retention policy name together in
        /// one body. Every value goes out as given, even when archive is false, and nothing here
        /// checks that archiveWarningQuotaKB relates in any way to archiveQuotaKB.
        /// </summary>
        public async Task<ResultObject> SetMailBoxArchivingAsync(string organizationId, string accountName, bool archive, long archiveQuotaKB, long archiveWarningQuotaKB, string RetentionPolicy)
        {
            // The property names written in the anonymous object are what the serializer sees, so
            // renaming one changes the request body the endpoint receives. RetentionPolicy keeps
            // its leading capital while the other names start lower-case.
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/SetMailBoxArchiving"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                archive = archive,
                archiveQuotaKB = archiveQuotaKB,
                archiveWarningQuotaKB = archiveWarningQuotaKB,
                RetentionPolicy = RetentionPolicy
            });
            // The response is cast to its non-generic ApiResponse base to reach IsSuccess and
            // GetException. A failed response becomes a thrown exception inside the async method,
            // so callers see it when they await the Task rather than as a returned value.
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            // On success Data is handed back as received, with no further checks on its content.
            return response.Data;
        }

        /// <summary>
        /// Blocking form of SetRetentionPolicyTagAsync: it uses the same endpoint and the same
        /// body, but the calling thread waits until the request finishes.
        /// </summary>
        public ResultObject SetRetentionPolicyTag(
          string Identity,
          ExchangeRetentionPolicyTagType Type,
          int AgeLimitForRetention,
          ExchangeRetentionPolicyTagAction RetentionAction)
        {
            // The lambda defers SendPostRequestAsync until RunSync invokes it, and RunSync blocks
            // until that task completes and yields the ApiResponse. Type and RetentionAction go
            // into the body as enum values, in whatever form the serializer writes enums.
            ApiResponse<ResultObject> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ResultObject>>((Func<Task<ApiResponse<ResultObject>>>) (() => this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/SetRetentionPolicyTag"), (object) new
            {
                Identity = Identity,
                Type = Type,
                AgeLimitForRetention = AgeLimitForRetention,
                RetentionAction = RetentionAction
            })));
            // This is the same success check as in the async forms, but here the exception
            // propagates straight out of the synchronous call.
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts a tag definition made of its identity, tag type, retention age limit and retention
        /// action. AgeLimitForRetention is an int passed through with no range check, so zero or
        /// negative values reach the server unchanged.
        /// </summary>
        public async Task<ResultObject> SetRetentionPolicyTagAsync(
          string Identity,
          ExchangeRetentionPolicyTagType Type,
          int AgeLimitForRetention,
          ExchangeRetentionPolicyTagAction RetentionAction)
        {
            // The body fields match the blocking SetRetentionPolicyTag exactly, so a change to one
            // form of the call needs the same change in the other.
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/SetRetentionPolicyTag"), (object) new
            {
                Identity = Identity,
                Type = Type,
                AgeLimitForRetention = AgeLimitForRetention,
                RetentionAction = RetentionAction
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Unlike the Set calls, the body is the bare Identity string rather than an object with a
        /// named field, so the endpoint has to read the whole body as that string.
        /// </summary>
        public ResultObject RemoveRetentionPolicyTag(string Identity)
        {
            // The (object) cast on Identity selects the object body type argument, and a null
            // Identity is passed on as a null body.
            ApiResponse<ResultObject> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ResultObject>>((Func<Task<ApiResponse<ResultObject>>>) (() => this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/RemoveRetentionPolicyTag"), (object) Identity)));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of RemoveRetentionPolicyTag, posting the same bare-string body to the same
        /// endpoint.
        /// </summary>
        public async Task<ResultObject> RemoveRetentionPolicyTagAsync(string Identity)
        {
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/RemoveRetentionPolicyTag"), (object) Identity);
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the policy Identity together with the tag identities in RetentionPolicyTagLinks.
        /// The array is placed in the body exactly as passed, with no filtering of empty, null or
        /// duplicate entries.
        /// </summary>
        public ResultObject SetRetentionPolicy(string Identity, string[] RetentionPolicyTagLinks)
        {
            ApiResponse<ResultObject> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ResultObject>>((Func<Task<ApiResponse<ResultObject>>>) (() => this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/SetRetentionPolicy"), (object) new
            {
                Identity = Identity,
                RetentionPolicyTagLinks = RetentionPolicyTagLinks
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of SetRetentionPolicy, with the same two-field body and the same failure
        /// handling.
        /// </summary>
        public async Task<ResultObject> SetRetentionPolicyAsync(
          string Identity,
          string[] RetentionPolicyTagLinks)
        {
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/SetRetentionPolicy"), (object) new
            {
                Identity = Identity,
                RetentionPolicyTagLinks = RetentionPolicyTagLinks
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Like RemoveRetentionPolicyTag, the body is the bare Identity string; only the endpoint
        /// path differs between the two removals.
        /// </summary>
        public ResultObject RemoveRetentionPolicy(string Identity)
        {
            ApiResponse<ResultObject> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ResultObject>>((Func<Task<ApiResponse<ResultObject>>>) (() => this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/RemoveRetentionPolicy"), (object) Identity)));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of RemoveRetentionPolicy; a failed response surfaces as an exception when the
        /// returned Task is awaited.
        /// </summary>
        public async Task<ResultObject> RemoveRetentionPolicyAsync(string Identity)
        {
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/RemoveRetentionPolicy"), (object) Identity);
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the account name and the raw picture bytes together in one body. The whole array
        /// sits in memory as part of the request, and no size or format check happens before
        /// sending.
        /// </summary>
        public ResultObject SetPicture(string accountName, byte[] picture)
        {
            ApiResponse<ResultObject> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ResultObject>>((Func<Task<ApiResponse<ResultObject>>>) (() => this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/SetPicture"), (object) new
            {
                accountName = accountName,
                picture = picture
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of SetPicture with the same accountName and picture fields.
        /// </summary>
        public async Task<ResultObject> SetPictureAsync(string accountName, byte[] picture)
        {
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/SetPicture"), (object) new
            {
                accountName = accountName,
                picture = picture
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// The reply is a BytesResult rather than a ResultObject, so the type arguments of both
        /// RunSync and SendPostRequestAsync change to BytesResult. The request body is the bare
        /// accountName string, not a named field.
        /// </summary>
        public BytesResult GetPicture(string accountName)
        {
            ApiResponse<BytesResult> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<BytesResult>>((Func<Task<ApiResponse<BytesResult>>>) (() => this.SendPostRequestAsync<BytesResult, object>(base.EnviromentHelper.GetUri("ExchangeServer/GetPicture"), (object) accountName)));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of GetPicture; the BytesResult in Data is returned once IsSuccess holds.
        /// </summary>
        public async Task<BytesResult> GetPictureAsync(string accountName)
        {
            ApiResponse<BytesResult> response = await this.SendPostRequestAsync<BytesResult, object>(base.EnviromentHelper.GetUri("ExchangeServer/GetPicture"), (object) accountName);
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// The rule to remove is addressed by organization, account and rule identity, and all
        /// three are sent as named fields in the body.
        /// </summary>
        public ResultObject RemoveMailboxRule(
          string organizationId,
          string accountName,
          string identity)
        {
            ApiResponse<ResultObject> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ResultObject>>((Func<Task<ApiResponse<ResultObject>>>) (() => this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/RemoveMailboxRule"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                identity = identity
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of RemoveMailboxRule with the identical three-field body.
        /// </summary>
        public async Task<ResultObject> RemoveMailboxRuleAsync(
          string organizationId,
          string accountName,
          string identity)
        {
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/RemoveMailboxRule"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                identity = identity
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// The whole ExchangeMailboxRule object travels in the body next to the identity that
        /// selects the existing rule, along with the organization and account that own it.
        /// </summary>
        public ResultObject UpdateMailboxRule(
          string organizationId,
          string accountName,
          ExchangeMailboxRule rule,
          string identity)
        {
            ApiResponse<ResultObject> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ResultObject>>((Func<Task<ApiResponse<ResultObject>>>) (() => this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/UpdateMailboxRule"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                rule = rule,
                identity = identity
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of UpdateMailboxRule; the rule object is serialized as part of the anonymous
        /// body, with the same four field names.
        /// </summary>
        public async Task<ResultObject> UpdateMailboxRuleAsync(
          string organizationId,
          string accountName,
          ExchangeMailboxRule rule,
          string identity)
        {
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/UpdateMailboxRule"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                rule = rule,
                identity = identity
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// The direction is carried by a single boolean, moveUp. The rule is named by ruleIdentity
        /// here, unlike the field name identity used by Remove and Update.
        /// </summary>
        public ResultObject MoveMailboxRule(
          string organizationId,
          string accountName,
          string ruleIdentity,
          bool moveUp)
        {
            ApiResponse<ResultObject> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ResultObject>>((Func<Task<ApiResponse<ResultObject>>>) (() => this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/MoveMailboxRule"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                ruleIdentity = ruleIdentity,
                moveUp = moveUp
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of MoveMailboxRule, posting the same four fields.
        /// </summary>
        public async Task<ResultObject> MoveMailboxRuleAsync(
          string organizationId,
          string accountName,
          string ruleIdentity,
          bool moveUp)
        {
            ApiResponse<ResultObject> response = await this.SendPostRequestAsync<ResultObject, object>(base.EnviromentHelper.GetUri("ExchangeServer/MoveMailboxRule"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                ruleIdentity = ruleIdentity,
                moveUp = moveUp
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Unlike the other rule calls, the payload is a string, so the response is typed
        /// ApiResponse&lt;string&gt; and that string is returned directly. Whatever Data holds on
        /// success is passed back without a check.
        /// </summary>
        public string CreateMailboxRule(
          string organizationId,
          string accountName,
          ExchangeMailboxRule rule)
        {
            ApiResponse<string> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<string>>((Func<Task<ApiResponse<string>>>) (() => this.SendPostRequestAsync<string, object>(base.EnviromentHelper.GetUri("ExchangeServer/CreateMailboxRule"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                rule = rule
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of CreateMailboxRule; the string from Data is the Task's result.
        /// </summary>
        public async Task<string> CreateMailboxRuleAsync(
          string organizationId,
          string accountName,
          ExchangeMailboxRule rule)
        {
            ApiResponse<string> response = await this.SendPostRequestAsync<string, object>(base.EnviromentHelper.GetUri("ExchangeServer/CreateMailboxRule"), (object) new
            {
                organizationId = organizationId,
                accountName = accountName,
                rule = rule
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Takes no arguments but still posts an empty anonymous object as the body, so it uses the
        /// same POST path as every other call here. The result is an array of
        /// MailboxrRuleMessageClassification taken from Data.
        /// </summary>
        public MailboxrRuleMessageClassification[] GetMessageClassification()
        {
            ApiResponse<MailboxrRuleMessageClassification[]> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<MailboxrRuleMessageClassification[]>>((Func<Task<ApiResponse<MailboxrRuleMessageClassification[]>>>) (() => this.SendPostRequestAsync<MailboxrRuleMessageClassification[], object>(base.EnviromentHelper.GetUri("ExchangeServer/GetMessageClassification"), (object) new { })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of GetMessageClassification, also sending an empty object body.
        /// </summary>
        public async Task<MailboxrRuleMessageClassification[]> GetMessageClassificationAsync()
        {
            ApiResponse<MailboxrRuleMessageClassification[]> response = await this.SendPostRequestAsync<MailboxrRuleMessageClassification[], object>(base.EnviromentHelper.GetUri("ExchangeServer/GetMessageClassification"), (object) new { });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// The body field is written organizationid, with a lower-case i, unlike organizationId in
        /// the other rule calls. The name is sent exactly as written in the anonymous object.
        /// </summary>
        public ExchangeMailboxRuleInstance[] GetMailboxRules(
          string organizationid,
          string accountName,
          string identity)
        {
            ApiResponse<ExchangeMailboxRuleInstance[]> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ExchangeMailboxRuleInstance[]>>((Func<Task<ApiResponse<ExchangeMailboxRuleInstance[]>>>) (() => this.SendPostRequestAsync<ExchangeMailboxRuleInstance[], object>(base.EnviromentHelper.GetUri("ExchangeServer/GetMailboxRules"), (object) new
            {
                organizationid = organizationid,
                accountName = accountName,
                identity = identity
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of GetMailboxRules with the same organizationid, accountName and identity
        /// fields; the rule array from Data is returned as received.
        /// </summary>
        public async Task<ExchangeMailboxRuleInstance[]> GetMailboxRulesAsync(
          string organizationid,
          string accountName,
          string identity)
        {
            ApiResponse<ExchangeMailboxRuleInstance[]> response = await this.SendPostRequestAsync<ExchangeMailboxRuleInstance[], object>(base.EnviromentHelper.GetUri("ExchangeServer/GetMailboxRules"), (object) new
            {
                organizationid = organizationid,
                accountName = accountName,
                identity = identity
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Only the account and the rule identity are sent; no organization identifier is included.
        /// The bool in Data is returned as a value, while a response with IsSuccess false still
        /// throws.
        /// </summary>
        public bool EnableMailboxRule(string accountName, string identity)
        {
            ApiResponse<bool> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<bool>>((Func<Task<ApiResponse<bool>>>) (() => this.SendPostRequestAsync<bool, object>(base.EnviromentHelper.GetUri("ExchangeServer/EnableMailboxRule"), (object) new
            {
                accountName = accountName,
                identity = identity
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of EnableMailboxRule, with the same two-field body.
        /// </summary>
        public async Task<bool> EnableMailboxRuleAsync(string accountName, string identity)
        {
            ApiResponse<bool> response = await this.SendPostRequestAsync<bool, object>(base.EnviromentHelper.GetUri("ExchangeServer/EnableMailboxRule"), (object) new
            {
                accountName = accountName,
                identity = identity
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Mirrors EnableMailboxRule in its body, its bool result and its failure handling; only
        /// the endpoint path differs.
        /// </summary>
        public bool DisableMailboxRule(string accountName, string identity)
        {
            ApiResponse<bool> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<bool>>((Func<Task<ApiResponse<bool>>>) (() => this.SendPostRequestAsync<bool, object>(base.EnviromentHelper.GetUri("ExchangeServer/DisableMailboxRule"), (object) new
            {
                accountName = accountName,
                identity = identity
            })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of DisableMailboxRule, with the same two-field body.
        /// </summary>
        public async Task<bool> DisableMailboxRuleAsync(string accountName, string identity)
        {
            ApiResponse<bool> response = await this.SendPostRequestAsync<bool, object>(base.EnviromentHelper.GetUri("ExchangeServer/DisableMailboxRule"), (object) new
            {
                accountName = accountName,
                identity = identity
            });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Like GetMessageClassification, this call carries no arguments and posts an empty object,
        /// then returns the TransportAgent from Data.
        /// </summary>
        public TransportAgent GetSbrTransportAgent()
        {
            ApiResponse<TransportAgent> response = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<TransportAgent>>((Func<Task<ApiResponse<TransportAgent>>>) (() => this.SendPostRequestAsync<TransportAgent, object>(base.EnviromentHelper.GetUri("ExchangeServer/GetSbrTransportAgent"), (object) new { })));
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of GetSbrTransportAgent; a failed response throws when the Task is awaited.
        /// </summary>
        public async Task<TransportAgent> GetSbrTransportAgentAsync()
        {
            ApiResponse<TransportAgent> response = await this.SendPostRequestAsync<TransportAgent, object>(base.EnviromentHelper.GetUri("ExchangeServer/GetSbrTransportAgent"), (object) new { });
            if (!((Base.BaseProxy.Base.Models.ApiResponse) response).IsSuccess)
                throw ((Base.BaseProxy.Base.Models.ApiResponse) response).GetException();
            return response.Data;
        }
    }
}
