/*
 * Forwards guest-user, MFA, mailbox-rule and transport-rule operations to a remote service. Each
 * call's arguments are posted to a relative endpoint under MicrosoftOnlineServices/, resolved
 * through EnviromentHelper.GetUri, using the inherited SendPostRequestAsync. Every method follows
 * one pattern: build a request body, await the response, throw the exception produced by
 * response.GetException when IsSuccess is false, and otherwise return response.Data when the
 * operation yields a value. Most operations come in pairs, an async method and a blocking twin
 * that sends the same request through AsyncHelpers.RunSync. The methods keep no state of their
 * own, so they can be called in any order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Fetches a guest user by objectId. The body is an anonymous object whose member names,
        /// o365Settings and objectId, are inferred from the variable names, so renaming a parameter
        /// also renames that member in the request body.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureAD.GuestUser> GetGuestUserAsync(OrganizationO365Settings o365Settings, string objectId)
        {
            var response = await SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureAD.GuestUser, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGuestUser"),
                new { o365Settings, objectId });
            // A failed response becomes an exception instead of being returned, so callers never
            // receive a response with IsSuccess false. Data is read only after this check has
            // passed.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // The GuestUser in Data is handed back as is, with no further checks or mapping on
            // this side.
            return response.Data;
        }

        /// <summary>
        /// Blocking form of SetGuestUserDisplayNameAsync. It uses the non-generic
        /// SendPostRequestAsync, so only success is checked and nothing is read back. Its body
        /// member is named settings, not o365Settings as in the other guest-user calls, because the
        /// member name follows the parameter name.
        /// </summary>
        public void SetGuestUserDisplayName(Providers.Base.HostedSolution.OrganizationO365Settings settings, string objectId, string displayName)
        {
            // RunSync receives a lambda that awaits the request and yields its response, so this
            // void method can inspect IsSuccess without being async itself.
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetGuestUserDisplayName"),
                new { settings, objectId, displayName }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Builds the same body with the same member names as the blocking version and targets the
        /// same endpoint, so both forms send identical requests. Any change to one body has to be
        /// mirrored in the other.
        /// </summary>
        public async Task SetGuestUserDisplayNameAsync(Providers.Base.HostedSolution.OrganizationO365Settings settings, string objectId, string displayName)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetGuestUserDisplayName"),
                new { settings, objectId, displayName });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Blocking removal of a guest user by objectId. Success is the only outcome checked, since
        /// the non-generic request returns no data.
        /// </summary>
        public void RemoveGuestUser(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, string objectId)
        {
            // The body pairs o365Settings with objectId, the same shape GetGuestUserAsync sends to
            // its endpoint.
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveGuestUser"),
                new { o365Settings, objectId }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of RemoveGuestUser, with the same endpoint and the same body shape.
        /// </summary>
        public async Task RemoveGuestUserAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, string objectId)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveGuestUser"),
                new { o365Settings, objectId });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Sends the invitation details as one body of five named members and returns the string
        /// the service puts in Data, unchanged.
        /// </summary>
        public string InviteGuestUser(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, string email, string inviteMessage, string redirectUrl, string displayName)
        {
            // The generic arguments string and object declare that Data is read as a string and
            // that the body is passed as a plain object, which is what allows an anonymous type
            // here.
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/InviteGuestUser"),
                new { o365Settings, email, inviteMessage, redirectUrl, displayName }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of InviteGuestUser. The member order and names in its body match the blocking
        /// version exactly.
        /// </summary>
        public async Task<string> InviteGuestUserAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, string email, string inviteMessage, string redirectUrl, string displayName)
        {
            var response = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/InviteGuestUser"),
                new { o365Settings, email, inviteMessage, redirectUrl, displayName });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Unlike most calls here, the body is the bare userPrincipalName string rather than an
        /// anonymous object, so no member name wraps it. No tenant settings or credentials are sent
        /// with it.
        /// </summary>
        public bool IsMfaEnabled(string userPrincipalName)
        {
            // The response is read as a bool, and that value is returned only after the success
            // check.
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/IsMfaEnabled"),
                userPrincipalName));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of IsMfaEnabled. It also posts the raw string as the whole body.
        /// </summary>
        public async Task<bool> IsMfaEnabledAsync(string userPrincipalName)
        {
            var response = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/IsMfaEnabled"),
                userPrincipalName);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Removes a mailbox rule identified by identity for accountName within organizationId. A
        /// transport-level failure throws. The ResultObject in Data is returned without inspection,
        /// so whatever outcome it carries is left for the caller to read.
        /// </summary>
        public Providers.Base.ResultObjects.ResultObject RemoveMailboxRule(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationId, string accountName, string identity)
        {
            // The body carries the credentials object alongside the three identifying strings, all
            // four as named members.
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<Providers.Base.ResultObjects.ResultObject, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMailboxRule"),
                new { credentials, organizationId, accountName, identity }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of RemoveMailboxRule, with an identical body and endpoint.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> RemoveMailboxRuleAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationId, string accountName, string identity)
        {
            var response = await SendPostRequestAsync<Providers.Base.ResultObjects.ResultObject, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMailboxRule"),
                new { credentials, organizationId, accountName, identity });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Sends the whole rule object together with identity in one body, so the receiving side
        /// gets both the new rule contents and the identity value.
        /// </summary>
        public Providers.Base.ResultObjects.ResultObject UpdateMailboxRule(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationId, string accountName, Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule rule, string identity)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<Providers.Base.ResultObjects.ResultObject, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateMailboxRule"),
                new { credentials, organizationId, accountName, rule, identity }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of UpdateMailboxRule. Both forms return the ResultObject from Data without
        /// looking at it.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> UpdateMailboxRuleAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationId, string accountName, Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule rule, string identity)
        {
            var response = await SendPostRequestAsync<Providers.Base.ResultObjects.ResultObject, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateMailboxRule"),
                new { credentials, organizationId, accountName, rule, identity });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Moves the rule named by identity. moveUp is the only field that differs between the two
        /// directions: passing true or false produces the same body apart from that one boolean.
        /// </summary>
        public Providers.Base.ResultObjects.ResultObject MoveMailboxRule(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationId, string accountName, string identity, bool moveUp)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<Providers.Base.ResultObjects.ResultObject, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/MoveMailboxRule"),
                new { credentials, organizationId, accountName, identity, moveUp }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of MoveMailboxRule, with the same five body members.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> MoveMailboxRuleAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationId, string accountName, string identity, bool moveUp)
        {
            var response = await SendPostRequestAsync<Providers.Base.ResultObjects.ResultObject, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/MoveMailboxRule"),
                new { credentials, organizationId, accountName, identity, moveUp });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Creates a rule from rule for accountName in organizationId and returns the string found
        /// in Data. No identity is sent, unlike the update, move and remove calls.
        /// </summary>
        public string CreateMailboxRule(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationId, string accountName, Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule rule)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateMailboxRule"),
                new { credentials, organizationId, accountName, rule }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of CreateMailboxRule. It returns the same string payload after the success
        /// check.
        /// </summary>
        public async Task<string> CreateMailboxRuleAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationId, string accountName, Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule rule)
        {
            var response = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateMailboxRule"),
                new { credentials, organizationId, accountName, rule });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The body is the credentials object itself, not wrapped in an anonymous object, so its
        /// own members form the top level of the request body. The result is the classification
        /// array from Data.
        /// </summary>
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRuleMessageClassification[] GetMessageClassification(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRuleMessageClassification[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMessageClassification"),
                credentials));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetMessageClassification. It also sends the credentials unwrapped.
        /// </summary>
        public async Task<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRuleMessageClassification[]> GetMessageClassificationAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
        {
            var response = await SendPostRequestAsync<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRuleMessageClassification[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMessageClassification"),
                credentials);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Lists rule instances as an array taken from Data. The body member is spelled
        /// organizationid, as the parameter is, and the async twin uses the same spelling, so both
        /// forms send identical bodies.
        /// </summary>
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRuleInstance[] GetMailboxRules(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationid, string accountName, string identity)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRuleInstance[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxRules"),
                new { credentials, organizationid, accountName, identity }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetMailboxRules. Its parameter and body member names match the blocking
        /// form, including organizationid.
        /// </summary>
        public async Task<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRuleInstance[]> GetMailboxRulesAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string organizationid, string accountName, string identity)
        {
            var response = await SendPostRequestAsync<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRuleInstance[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxRules"),
                new { credentials, organizationid, accountName, identity });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The body has only credentials, accountName and identity, with no organization id. The
        /// bool in Data is returned once the response is known to have succeeded.
        /// </summary>
        public bool EnableMailboxRule(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string accountName, string identity)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableMailboxRule"),
                new { credentials, accountName, identity }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of EnableMailboxRule. It has the same three-member body.
        /// </summary>
        public async Task<bool> EnableMailboxRuleAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string accountName, string identity)
        {
            var response = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableMailboxRule"),
                new { credentials, accountName, identity });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Mirrors EnableMailboxRule in every respect except the endpoint name. The body shape and
        /// bool result are the same.
        /// </summary>
        public bool DisableMailboxRule(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string accountName, string identity)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableMailboxRule"),
                new { credentials, accountName, identity }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of DisableMailboxRule.
        /// </summary>
        public async Task<bool> DisableMailboxRuleAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string accountName, string identity)
        {
            var response = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableMailboxRule"),
                new { credentials, accountName, identity });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// getOnlyBasicInfo defaults to false and is always placed in the body. A caller that omits
        /// it still sends false explicitly, rather than leaving the member out.
        /// </summary>
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRule[] GetTransportRules(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string identity, bool getOnlyBasicInfo = false)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRule[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTransportRules"),
                new { credentials, identity, getOnlyBasicInfo }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetTransportRules. It carries the same default, so both forms send false
        /// when the flag is not given.
        /// </summary>
        public async Task<Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRule[]> GetTransportRulesAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string identity, bool getOnlyBasicInfo = false)
        {
            var response = await SendPostRequestAsync<Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRule[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTransportRules"),
                new { credentials, identity, getOnlyBasicInfo });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Takes no account or organization arguments: the body holds only credentials and the rule
        /// to create. The string in Data is returned.
        /// </summary>
        public string CreateTransportRule(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRule rule)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTransportRule"),
                new { credentials, rule }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of CreateTransportRule. It sends the same two-member body to the same
        /// endpoint.
        /// </summary>
        public async Task<string> CreateTransportRuleAsync(Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRule rule)
        {
            var response = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTransportRule"),
                new { credentials, rule });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }
    }
}
