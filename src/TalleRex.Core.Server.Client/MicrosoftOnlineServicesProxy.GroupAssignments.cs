/*
 * Exposes mailbox, privileged group assignment and eligibility, DKIM and data collection rule
 * operations as remote calls. Each method wraps its arguments in an anonymous object and posts it,
 * through the inherited SendPostRequestAsync, to a MicrosoftOnlineServices route built by
 * EnviromentHelper.GetUri. Every operation has a synchronous form that waits on the request
 * through AsyncHelpers.RunSync and an async twin that awaits it, and the two use the same route
 * and payload. A failed result is turned into a thrown exception, so callers get either the data
 * or nothing. None of these methods keeps state of its own, so they can be called in any order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Returns the usage the service reports for one mailbox. It uses the same route and
        /// payload as GetMailboxUsageAsync, so a change to one must be copied to the other.
        /// </summary>
        public ExchangeOnlineMailboxUsage GetMailboxUsage(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // Anonymous object members take their names from the parameters, so this payload has
            // members named credentials and mailboxName. Renaming a parameter renames the member
            // that is sent.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineMailboxUsage, object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetMailboxUsage"),
                new
                {
                    credentials,
                    mailboxName
                }));

            // Failure is never handed back as a value: the result's own exception is thrown, so
            // the lines after this check run only on success.
            if (!result.IsSuccess)
                throw result.GetException();

            // Data is passed through as it arrives, with no null or content check here.
            return result.Data;
        }

        /// <summary>
        /// Async twin of GetMailboxUsage. It sends the same route and payload but awaits instead of
        /// waiting synchronously.
        /// </summary>
        public async Task<ExchangeOnlineMailboxUsage> GetMailboxUsageAsync(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // Awaited directly rather than through RunSync, so the calling thread is not held
            // while the post is in flight.
            var result = await SendPostRequestAsync<ExchangeOnlineMailboxUsage, object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetMailboxUsage"),
                new
                {
                    credentials,
                    mailboxName
                });

            if (!result.IsSuccess)
                throw result.GetException();

            // Reached only when IsSuccess was true.
            return result.Data;
        }


        /// <summary>
        /// There is no result type, so the untyped SendPostRequestAsync overload is used and only
        /// success or failure is checked.
        /// </summary>
        public void RemoveMailboxFromSendAsPermissions(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // The payload carries Exchange credentials, like the other mailbox and DKIM calls,
            // rather than the organization settings the group calls use.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/RemoveMailboxFromSendAsPermissions"),
                new
                {
                    credentials,
                    mailboxName
                }));

            // A successful result produces no value, so the method just returns.
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async twin of RemoveMailboxFromSendAsPermissions, using the same route and payload.
        /// </summary>
        public async Task RemoveMailboxFromSendAsPermissionsAsync(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/RemoveMailboxFromSendAsPermissions"),
                new
                {
                    credentials,
                    mailboxName
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        // PIM Entra Roles methods
        public GroupAssignment[] GetGroupAssignmentInstances(OrganizationO365Settings settings, string groupId)
        {
            // Fetches the array of assignments for one group. The payload holds settings and
            // groupId, so the group calls send organization settings instead of Exchange
            // credentials.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<GroupAssignment[], object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetGroupAssignmentInstances"),
                new
                {
                    settings,
                    groupId
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            // Whatever array arrives, including an empty one, is returned unchanged.
            return result.Data;
        }

        /// <summary>
        /// Async twin of GetGroupAssignmentInstances.
        /// </summary>
        public async Task<GroupAssignment[]> GetGroupAssignmentInstancesAsync(OrganizationO365Settings settings, string groupId)
        {
            var result = await SendPostRequestAsync<GroupAssignment[], object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetGroupAssignmentInstances"),
                new
                {
                    settings,
                    groupId
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Narrows the lookup to one member of the group by adding userPrincipalId, and returns a
        /// single GroupAssignment instead of an array.
        /// </summary>
        public GroupAssignment GetGroupAssignmentInstance(OrganizationO365Settings settings, string groupId, string userPrincipalId)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<GroupAssignment, object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetGroupAssignmentInstance"),
                new
                {
                    settings,
                    groupId,
                    userPrincipalId
                }));

            // The payload has three members here, and the extra userPrincipalId is the only
            // difference from the list call.
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async twin of GetGroupAssignmentInstance, with the same three-member payload.
        /// </summary>
        public async Task<GroupAssignment> GetGroupAssignmentInstanceAsync(OrganizationO365Settings settings, string groupId, string userPrincipalId)
        {
            var result = await SendPostRequestAsync<GroupAssignment, object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetGroupAssignmentInstance"),
                new
                {
                    settings,
                    groupId,
                    userPrincipalId
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Uses the same GroupAssignment type as the assignment queries, so eligibility records and
        /// active assignment records share one shape. Only the route tells them apart.
        /// </summary>
        public GroupAssignment[] GetGroupEligibilityInstances(OrganizationO365Settings settings, string groupId)
        {
            // Only the route name separates this call from GetGroupAssignmentInstances, because
            // the payload and result type are identical.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<GroupAssignment[], object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetGroupEligibilityInstances"),
                new
                {
                    settings,
                    groupId
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async twin of GetGroupEligibilityInstances.
        /// </summary>
        public async Task<GroupAssignment[]> GetGroupEligibilityInstancesAsync(OrganizationO365Settings settings, string groupId)
        {
            var result = await SendPostRequestAsync<GroupAssignment[], object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetGroupEligibilityInstances"),
                new
                {
                    settings,
                    groupId
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Keyed by a user rather than a group: the payload member is azureObjectId and there is no
        /// groupId at all.
        /// </summary>
        public GroupAssignment[] GetUserGroupEligibilityInstances(OrganizationO365Settings settings, string azureObjectId)
        {
            // The member name azureObjectId comes from the parameter name, so it stays tied to
            // that parameter.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<GroupAssignment[], object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetUserGroupEligibilityInstances"),
                new
                {
                    settings,
                    azureObjectId
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async twin of GetUserGroupEligibilityInstances, sending the same azureObjectId member.
        /// </summary>
        public async Task<GroupAssignment[]> GetUserGroupEligibilityInstancesAsync(OrganizationO365Settings settings, string azureObjectId)
        {
            var result = await SendPostRequestAsync<GroupAssignment[], object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetUserGroupEligibilityInstances"),
                new
                {
                    settings,
                    azureObjectId
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Creates an assignment for a time window running from startDateTime to endDateTime. A
        /// null endDateTime goes into the payload as null, and nothing here checks that the end
        /// comes after the start.
        /// </summary>
        public void CreateGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            // Six members, each named after its parameter, make up the payload. Their order does
            // not matter to the object, but their names do.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/CreateGroupAssignment"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId,
                    justification,
                    startDateTime,
                    endDateTime
                }));

            // Failure throws before returning, so a call that comes back normally means the
            // service reported success.
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async twin of CreateGroupAssignment, with the same six-member payload.
        /// </summary>
        public async Task CreateGroupAssignmentAsync(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/CreateGroupAssignment"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId,
                    justification,
                    startDateTime,
                    endDateTime
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Takes exactly the same arguments and payload as CreateGroupAssignment and differs only
        /// in route. Mixing the two up would still compile and send a well-formed request.
        /// </summary>
        public void UpdateGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            // The whole window is sent again as part of the update, so the caller must supply both
            // dates and cannot change just one field.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/UpdateGroupAssignment"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId,
                    justification,
                    startDateTime,
                    endDateTime
                }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async twin of UpdateGroupAssignment.
        /// </summary>
        public async Task UpdateGroupAssignmentAsync(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/UpdateGroupAssignment"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId,
                    justification,
                    startDateTime,
                    endDateTime
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Gives a length in minutes instead of a date window. The int is forwarded untouched, so
        /// 90 is sent as 90, and zero or negative values are not rejected here.
        /// </summary>
        public void UpdateGroupAssignmentWithDuration(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, int durationInMinutes)
        {
            // The payload has five members: durationInMinutes replaces both startDateTime and
            // endDateTime.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/UpdateGroupAssignmentWithDuration"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId,
                    justification,
                    durationInMinutes
                }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async twin of UpdateGroupAssignmentWithDuration.
        /// </summary>
        public async Task UpdateGroupAssignmentWithDurationAsync(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, int durationInMinutes)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/UpdateGroupAssignmentWithDuration"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId,
                    justification,
                    durationInMinutes
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Same payload shape as CreateGroupAssignment, including the nullable endDateTime, but
        /// posted to the eligibility route.
        /// </summary>
        public void CreateGroupEligibility(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/CreateGroupEligibility"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId,
                    justification,
                    startDateTime,
                    endDateTime
                }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async twin of CreateGroupEligibility.
        /// </summary>
        public async Task CreateGroupEligibilityAsync(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/CreateGroupEligibility"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId,
                    justification,
                    startDateTime,
                    endDateTime
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Removal needs only the user and the group. No justification or dates are sent.
        /// </summary>
        public void RemoveGroupEligibility(OrganizationO365Settings settings, string userPrincipalId, string groupId)
        {
            // This payload matches RemoveGroupAssignment member for member, so the route alone
            // decides whether an eligibility or an assignment is removed.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/RemoveGroupEligibility"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId
                }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async twin of RemoveGroupEligibility.
        /// </summary>
        public async Task RemoveGroupEligibilityAsync(OrganizationO365Settings settings, string userPrincipalId, string groupId)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/RemoveGroupEligibility"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Counterpart of RemoveGroupEligibility for active assignments, using the same
        /// three-member payload.
        /// </summary>
        public void RemoveGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/RemoveGroupAssignment"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId
                }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Async twin of RemoveGroupAssignment.
        /// </summary>
        public async Task RemoveGroupAssignmentAsync(OrganizationO365Settings settings, string userPrincipalId, string groupId)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/RemoveGroupAssignment"),
                new
                {
                    settings,
                    userPrincipalId,
                    groupId
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Gets whether DKIM signing is enabled for the specified domain.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">The domain identity to query (e.g. "contoso.com").</param>
        public bool GetDkimSigningConfigEnabled(ExchangeOnlineCredentials credentials, string identity)
        {
            // The bool comes back through the generic overload.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetDkimSigningConfigEnabled"),
                new
                {
                    credentials,
                    identity
                }));

            // Because failures throw here, a false return came from a successful call, not from a
            // failed request.
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets whether DKIM signing is enabled for the specified domain.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">The domain identity to query (e.g. "contoso.com").</param>
        public async Task<bool> GetDkimSigningConfigEnabledAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            // Uses the same route and credentials-plus-identity payload as the synchronous form.
            var result = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetDkimSigningConfigEnabled"),
                new
                {
                    credentials,
                    identity
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Updates properties of an existing Azure Data Collection Rule.
        /// </summary>
        /// <param name="o365Settings">Organization O365 settings.</param>
        /// <param name="request">The request containing the properties to update.</param>
        /// <param name="subscriptionId">The subscription ID.</param>
        public string UpdateDataCollectionRule(OrganizationO365Settings o365Settings, UpdateDataCollectionRuleRequest request, string subscriptionId)
        {
            // The payload member is o365Settings, not settings as in the group calls, because it
            // follows this method's parameter name.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDataCollectionRule"),
                new
                {
                    o365Settings,
                    request,
                    subscriptionId
                }));

            // The request object is sent as a single nested member, so whichever of its properties
            // are set travel together.
            if (!result.IsSuccess)
                throw result.GetException();

            // Returns the string the service sends back for the update, unchanged.
            return result.Data;
        }

        /// <summary>
        /// Asynchronously updates properties of an existing Azure Data Collection Rule.
        /// </summary>
        /// <param name="o365Settings">Organization O365 settings.</param>
        /// <param name="request">The request containing the properties to update.</param>
        /// <param name="subscriptionId">The subscription ID.</param>
        public async Task<string> UpdateDataCollectionRuleAsync(OrganizationO365Settings o365Settings, UpdateDataCollectionRuleRequest request, string subscriptionId)
        {
            // Async twin of UpdateDataCollectionRule, with the same o365Settings, request and
            // subscriptionId members.
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDataCollectionRule"),
                new
                {
                    o365Settings,
                    request,
                    subscriptionId
                });

            if (!result.IsSuccess)
                throw result.GetException();

            // The string is returned only after IsSuccess has been confirmed.
            return result.Data;
        }
    }
}
