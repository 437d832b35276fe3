/*
 * Forwards Exchange Online quarantine, tenant allow/block list, email threat submission, email
 * remediation and Entra group requests to server endpoints under the MicrosoftOnlineServices
 * route, as part of the MicrosoftOnlineServicesProxy partial class. Every method builds its URI
 * with EnviromentHelper.GetUri, posts its arguments through the inherited SendPostRequestAsync,
 * and turns an unsuccessful response into the exception returned by response.GetException.
 * Synchronous variants wrap the same call in AsyncHelpers.RunSync and repeat the route string of
 * their async twin, so a route change must be made in both places.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Posts settings and request together as one anonymous object, so the body carries
        /// properties named settings and request; renaming either parameter renames the property
        /// the endpoint receives.
        /// </summary>
        public async Task<EmailRemediationOutcome> RemediateAnalyzedEmailsAsync(OrganizationO365Settings settings, EmailRemediationRequest request)
        {
            // The first type argument is the type of response.Data that is returned; the second is
            // object, which lets the anonymous body be passed.
            var response = await SendPostRequestAsync<EmailRemediationOutcome, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemediateAnalyzedEmails"),
                new
                {
                    settings,
                    request
                },
                true);

            // Failure is reported by throwing rather than by returning a default outcome, so
            // callers only ever see an error as an exception.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // On success the payload is returned exactly as received, with no check on its
            // contents.
            return response.Data;
        }
        /// <summary>
        /// Blocking counterpart of SubmitEmailThreatAsync: the same request runs inside
        /// AsyncHelpers.RunSync and its response is handled the same way.
        /// </summary>
        public EmailThreatSubmissionOutcome SubmitEmailThreat(OrganizationO365Settings settings, EmailThreatSubmissionRequest request)
        {
            // RunSync hands back the completed response, so the rest of the method reads it the
            // way the async version does after await.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailThreatSubmissionOutcome, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SubmitEmailThreat"),
                new
                {
                    settings,
                    request
                },
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }
        /// <summary>
        /// Uses the same SubmitEmailThreat route and body shape as SubmitEmailThreat; a change to
        /// either must be mirrored there.
        /// </summary>
        public async Task<EmailThreatSubmissionOutcome> SubmitEmailThreatAsync(OrganizationO365Settings settings, EmailThreatSubmissionRequest request)
        {
            var response = await SendPostRequestAsync<EmailThreatSubmissionOutcome, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SubmitEmailThreat"),
                new
                {
                    settings,
                    request
                },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }
        /// <summary>
        /// Looks up one quarantined message; identity is placed in the body next to the credentials
        /// unchanged, with no local check for null or empty values.
        /// </summary>
        public ExchangeOnlineQuarantineMessage GetQuarantineMessageByIdentity(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineQuarantineMessage, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetQuarantineMessageByIdentity"),
                new
                {
                    credentials,
                    identity
                },
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async form of GetQuarantineMessageByIdentity with the same route, body and error
        /// handling.
        /// </summary>
        public async Task<ExchangeOnlineQuarantineMessage> GetQuarantineMessageByIdentityAsync(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineQuarantineMessage, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetQuarantineMessageByIdentity"),
                new
                {
                    credentials,
                    identity
                },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Unlike most methods here, the credentials object itself is the request body rather than
        /// a property of a wrapper, so the endpoint receives the credential fields at the top
        /// level.
        /// </summary>
        public ExchangeOnlineQuarantinePolicy[] GetQuarantinePolicies(ExchangeOnlineCredentials credentials)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineQuarantinePolicy[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetQuarantinePolicies"),
                credentials,
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Keeps the unwrapped body used by GetQuarantinePolicies; writing new { credentials }
        /// instead would change the shape sent to the same route.
        /// </summary>
        public async Task<ExchangeOnlineQuarantinePolicy[]> GetQuarantinePoliciesAsync(ExchangeOnlineCredentials credentials)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineQuarantinePolicy[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetQuarantinePolicies"),
                credentials,
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Calls the SendPostRequestAsync overload without type arguments, so only the success flag
        /// is checked and nothing is returned to the caller.
        /// </summary>
        public void ReleaseQuarantineMessage(
            ExchangeOnlineCredentials credentials,
            ReleaseQuarantineMessageRequest request)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/ReleaseQuarantineMessage"),
                new { credentials, request },
                true));

            // A failed release surfaces only as this exception; a normal return means the response
            // reported success.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable form of ReleaseQuarantineMessage; its route and { credentials, request } body
        /// match the blocking version.
        /// </summary>
        public async Task ReleaseQuarantineMessageAsync(
            ExchangeOnlineCredentials credentials,
            ReleaseQuarantineMessageRequest request)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/ReleaseQuarantineMessage"),
                new { credentials, request },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Mirrors ReleaseQuarantineMessage with a DeleteQuarantineMessageRequest and its own
        /// route; the response carries no data and only failure is reported, by exception.
        /// </summary>
        public void DeleteQuarantineMessage(
            ExchangeOnlineCredentials credentials,
            DeleteQuarantineMessageRequest request)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteQuarantineMessage"),
                new { credentials, request },
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async form of DeleteQuarantineMessage with the same route and body.
        /// </summary>
        public async Task DeleteQuarantineMessageAsync(
            ExchangeOnlineCredentials credentials,
            DeleteQuarantineMessageRequest request)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteQuarantineMessage"),
                new { credentials, request },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// listType and entry go into the body as separate properties; entry is nullable and is
        /// passed through as given, null included, with no filtering done here.
        /// </summary>
        public ExchangeOnlineTenantAllowBlockListItem[] GetTenantAllowBlockListItems(
            ExchangeOnlineCredentials credentials,
            string listType,
            string? entry)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineTenantAllowBlockListItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantAllowBlockListItems"),
                new
                {
                    credentials,
                    listType,
                    entry
                },
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Shares route and body with GetTenantAllowBlockListItems; for example, a call with a list
        /// type and a null entry builds the same three-property body, with entry holding null.
        /// </summary>
        public async Task<ExchangeOnlineTenantAllowBlockListItem[]> GetTenantAllowBlockListItemsAsync(
            ExchangeOnlineCredentials credentials,
            string listType,
            string? entry)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineTenantAllowBlockListItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantAllowBlockListItems"),
                new
                {
                    credentials,
                    listType,
                    entry
                },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Returns the response's array payload, typed the same as the items returned by
        /// GetTenantAllowBlockListItems.
        /// </summary>
        public ExchangeOnlineTenantAllowBlockListItem[] NewTenantAllowBlockListItems(
            ExchangeOnlineCredentials credentials,
            NewTenantAllowBlockListItemRequest request)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineTenantAllowBlockListItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/NewTenantAllowBlockListItems"),
                new { credentials, request },
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async form of NewTenantAllowBlockListItems; route, body and return handling are the
        /// same.
        /// </summary>
        public async Task<ExchangeOnlineTenantAllowBlockListItem[]> NewTenantAllowBlockListItemsAsync(
            ExchangeOnlineCredentials credentials,
            NewTenantAllowBlockListItemRequest request)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineTenantAllowBlockListItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/NewTenantAllowBlockListItems"),
                new { credentials, request },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Removal returns nothing; as with the other void operations here, success is signalled
        /// only by the absence of an exception.
        /// </summary>
        public void RemoveTenantAllowBlockListItems(
            ExchangeOnlineCredentials credentials,
            RemoveTenantAllowBlockListItemRequest request)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveTenantAllowBlockListItems"),
                new { credentials, request },
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async form of RemoveTenantAllowBlockListItems with the same route and body.
        /// </summary>
        public async Task RemoveTenantAllowBlockListItemsAsync(
            ExchangeOnlineCredentials credentials,
            RemoveTenantAllowBlockListItemRequest request)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveTenantAllowBlockListItems"),
                new { credentials, request },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// As in GetQuarantinePolicies, settings is posted directly as the body instead of being
        /// wrapped in an anonymous object.
        /// </summary>
        public EntraGroupInfo[] GetEntraSecurityGroupsForAccess(OrganizationO365Settings settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<EntraGroupInfo[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEntraSecurityGroupsForAccess"),
                settings,
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Keeps the unwrapped settings body of GetEntraSecurityGroupsForAccess so both forms send
        /// the same shape to the same route.
        /// </summary>
        public async Task<EntraGroupInfo[]> GetEntraSecurityGroupsForAccessAsync(OrganizationO365Settings settings)
        {
            var response = await SendPostRequestAsync<EntraGroupInfo[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEntraSecurityGroupsForAccess"),
                settings,
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// groupId is sent beside settings without validation; the sync and async forms both build
        /// the same { settings, groupId } body.
        /// </summary>
        public EntraGroupInfo GetEntraGroupInfo(OrganizationO365Settings settings, string groupId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<EntraGroupInfo, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEntraGroupInfo"),
                new
                {
                    settings,
                    groupId
                },
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async form of GetEntraGroupInfo; the route string must stay identical to the blocking
        /// version.
        /// </summary>
        public async Task<EntraGroupInfo> GetEntraGroupInfoAsync(OrganizationO365Settings settings, string groupId)
        {
            var response = await SendPostRequestAsync<EntraGroupInfo, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEntraGroupInfo"),
                new
                {
                    settings,
                    groupId
                },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Returns the response's member array as received; which members it holds is decided by
        /// the endpoint, not by any filtering here.
        /// </summary>
        public EntraGroupMember[] GetEntraGroupDirectMembers(OrganizationO365Settings settings, string groupId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<EntraGroupMember[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEntraGroupDirectMembers"),
                new
                {
                    settings,
                    groupId
                },
                true));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async form of GetEntraGroupDirectMembers with the same route and { settings, groupId }
        /// body.
        /// </summary>
        public async Task<EntraGroupMember[]> GetEntraGroupDirectMembersAsync(OrganizationO365Settings settings, string groupId)
        {
            var response = await SendPostRequestAsync<EntraGroupMember[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEntraGroupDirectMembers"),
                new
                {
                    settings,
                    groupId
                },
                true);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // Data is returned without a null or length check, so callers should not assume a
            // non-empty array.
            return response.Data;
        }
    }
}
