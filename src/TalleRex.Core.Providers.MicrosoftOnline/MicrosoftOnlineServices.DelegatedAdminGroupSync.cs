/*
 * Wraps delegated admin (GDAP) relationship and access-assignment calls, and the sync of an
 * organization security group with a Microsoft 365 group, for the partial MicrosoftOnlineServices
 * class. Reads fetch raw records, then replace role definition ids with directory role template
 * display names, and container ids with partner security group names. The create, delete and sync
 * methods wrap their Graph calls in the same two catch blocks, which turn an ODataError into a
 * business exception whether it arrives directly or as the inner exception. SyncGroupWithO365
 * finds or creates the group, updates its name and description when they differ, then sets
 * members. A newly created group goes through a bounded retry while the directory still reports it
 * as not found.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using System.Threading.Tasks;

using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Gdap;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using DelegatedAdminRelationship = TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.DelegatedAdminRelationship;
using DirectoryRole = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DirectoryRole;
using UnifiedRole = TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.UnifiedRole;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices
    {
        /// <summary>
        /// Role names come from a dictionary keyed by RoleTemplateId; ToDictionary throws
        /// ArgumentException if two templates share an id, so one duplicate template fails the
        /// whole call.
        /// </summary>
        private DelegatedAdminRelationship[] GetDelegatedAdminRelationships(DelegatedAdminRelationshipExt[] relationships)
        {
            var directoryRoles = GetDirectoryRoles()
                .ToDictionary(role => role.RoleTemplateId, role => role);

            return relationships
                .Select(r =>
                {
                    // This is an alias of r, not a copy: the input elements are changed in place
                    // and returned through the base type.
                    var delegatedAdminRelationship = r;
                    // Copies DataEtagOrigin into DataEtag, so callers reading DataEtag see the
                    // origin value.
                    delegatedAdminRelationship.DataEtag = r.DataEtagOrigin;

                    foreach (var unifiedRole in delegatedAdminRelationship.AccessDetails.UnifiedRoles)
                    {
                        // An id with no matching template keeps the raw id as its name, e.g. an
                        // unknown role "abc-123" is shown as "abc-123".
                        unifiedRole.RoleName = directoryRoles.TryGetValue(unifiedRole.RoleDefinitionId, out DirectoryRole? directoryRole)
                            ? directoryRole.DisplayName
                            : unifiedRole.RoleDefinitionId;
                    }

                    return delegatedAdminRelationship;
                })
                .ToArray();
        }

        /// <summary>
        /// Builds a fresh GDAP Graph client per call and maps the SDK result back to the provider
        /// model.
        /// </summary>
        public async Task<DelegatedAdminRelationship> CreateDelegatedAdminRelationship(DelegatedAdminRelationship delegatedAdminRelationship)
        {
            try
            {
                var client = new MicrosoftGraphApiClientGdap(TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                var relationship = await client.CreateDelegatedAdminRelationship(delegatedAdminRelationship);
                // Convert copies only RoleDefinitionId for each role, so RoleName is left unset on
                // the returned relationship.
                return Convert(relationship);
            }
            catch (ODataError oDataError)
            {
                // Handles an ODataError thrown directly by the awaited Graph call.
                throw
                    oDataError.GetBusinessErrorException();
            }
            catch (Exception ex)
            {
                // Handles an ODataError wrapped one level deep, such as inside an
                // AggregateException; any other exception is rethrown unchanged.
                if (ex.InnerException is ODataError oDataError)
                {
                    throw oDataError.GetBusinessErrorException();
                }

                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        public async Task DeleteDelegatedAdminRelationship(DelegatedAdminRelationship delegatedAdminRelationship)
        {
            try
            {
                var client = new MicrosoftGraphApiClientGdap(TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                await client.DeleteDelegatedAdminRelationship(delegatedAdminRelationship);
            }
            catch (ODataError oDataError)
            {
                throw
                   oDataError.GetBusinessErrorException();
            }
            catch (Exception ex)
            {
                if (ex.InnerException is ODataError oDataError)
                {
                    throw oDataError.GetBusinessErrorException();
                }

                throw;
            }
        }

        /// <summary>
        /// Runs synchronously: it reads the assignments, then resolves role names and security
        /// group names for each one.
        /// </summary>
        public AccessAssignment[] GetAccessAssignments(string adminRelationshipId)
        {
            var accessAssignmentsSdk = new GraphRestApiClientGdap(TalleRexApplicationName, CSPartnerId, TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory).GetAccessAssignments(adminRelationshipId);

            var directoryRoles = GetDirectoryRoles()
                .ToDictionary(role => role.RoleTemplateId, role => role);

            // Resolve the assigned security group ids to display names.
            var securityGroups = GetPartnerSecurityGroups()
                .ToDictionary(group => group.AzureObjectId.ToUpperInvariant(), group => group);

            // Each assignment is changed in place. Roles fall back to their raw id, and containers
            // fall back to "type:id" when no partner group matches.
            return accessAssignmentsSdk
                .Select(r =>
                {
                    var accessAssignment = r;
                    foreach (var unifiedRole in accessAssignment.AccessDetails.UnifiedRoles)
                    {
                        unifiedRole.RoleName = directoryRoles.TryGetValue(unifiedRole.RoleDefinitionId, out DirectoryRole? directoryRole)
                            ? directoryRole.DisplayName
                            : unifiedRole.RoleDefinitionId;
                    }

                    // Both sides of the lookup are upper-cased, so container "ab12" matches group
                    // object id "AB12" regardless of case.
                    var containerKey = accessAssignment.AccessContainer.AccessContainerId.ToUpperInvariant();
                    // With no matching group the name becomes type and id joined by a colon, e.g.
                    // "securityGroup:ab12".
                    accessAssignment.AccessContainer.AccessContainerName = securityGroups.TryGetValue(containerKey, out OrganizationSecurityGroup? securityGroup)
                        ? securityGroup.DisplayName
                        : accessAssignment.AccessContainer.AccessContainerType
                          + ":"
                          + accessAssignment.AccessContainer.AccessContainerId;

                    return accessAssignment;
                })
                .ToArray();
        }

        /// <summary>
        /// Synchronous wrapper: Task.Run(...).Result blocks the caller, and a failure surfaces as
        /// an AggregateException, which is why the InnerException check below is needed.
        /// </summary>
        public AccessAssignment CreateAccessAssignment(string adminRelationshipId, AccessAssignment accessAssignment)
        {
            try
            {
                var client = new MicrosoftGraphApiClientGdap(TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                return Convert(Task.Run(async () =>
                    {
                        return await client.CreateAccessAssignment(adminRelationshipId, accessAssignment);
                    }).Result);
            }
            catch (ODataError oDataError)
            {
                throw
                    oDataError.GetBusinessErrorException();
            }
            catch (Exception ex)
            {
                // Catches the ODataError inside the AggregateException produced by .Result.
                if (ex.InnerException is ODataError oDataError)
                {
                    throw oDataError.GetBusinessErrorException();
                }

                throw;
            }
        }

        /// <summary>
        /// Reads the relationship's current assignments first, because the delete call is given
        /// that list.
        /// </summary>
        public async Task DeleteAccessAssignments(string adminRelationshipId)
        {
            try
            {
                // Uses the REST client for the read and the Graph SDK client for the delete; both
                // use the same credentials.
                var accessAssignmentsSdk = new GraphRestApiClientGdap(TalleRexApplicationName, CSPartnerId, TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory).GetAccessAssignments(adminRelationshipId);
                var client = new MicrosoftGraphApiClientGdap(TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                await client.DeleteAccessAssignments(adminRelationshipId, accessAssignmentsSdk);
            }
            catch (ODataError oDataError)
            {
                throw
                   oDataError.GetBusinessErrorException();
            }
            catch (Exception ex)
            {
                if (ex.InnerException is ODataError oDataError)
                {
                    throw oDataError.GetBusinessErrorException();
                }

                throw;
            }
        }

        /// <summary>
        /// Maps an SDK relationship to the provider model. Duration is written as whole or
        /// fractional days in text, e.g. a 730-day TimeSpan gives "730" and 36 hours gives "1.5".
        /// </summary>
        private static DelegatedAdminRelationship Convert(Microsoft.Graph.Models.DelegatedAdminRelationship delegatedAdminRelationship)
        {
            return new DelegatedAdminRelationship
            {
                Id = delegatedAdminRelationship.Id,
                DisplayName = delegatedAdminRelationship.DisplayName,
                Duration = $"{delegatedAdminRelationship.Duration!.Value.TotalDays}",
                Customer = new GdapCustomer
                {
                    TenantId = delegatedAdminRelationship.Customer?.TenantId,
                    DisplayName = delegatedAdminRelationship.Customer?.DisplayName
                },
                AccessDetails = new AccessDetails
                {
                    UnifiedRoles = delegatedAdminRelationship.AccessDetails.UnifiedRoles.Select(r => new UnifiedRole
                    {
                        RoleDefinitionId = r.RoleDefinitionId,
                    }).ToArray()
                },
            };
        }

        /// <summary>
        /// Maps an SDK assignment to the provider model. The container type enum becomes its name
        /// string, and a missing container gives null id and type.
        /// </summary>
        private static AccessAssignment Convert(DelegatedAdminAccessAssignment accessAssignment)
        {
            return new AccessAssignment
            {
                Id = accessAssignment.Id,
                AccessContainer = new AccessContainer
                {
                    AccessContainerId = accessAssignment.AccessContainer?.AccessContainerId,
                    AccessContainerType = accessAssignment.AccessContainer?.AccessContainerType.ToString(),
                },
                AccessDetails = new AccessDetails
                {
                    UnifiedRoles = accessAssignment.AccessDetails.UnifiedRoles.Select(r => new UnifiedRole
                    {
                        RoleDefinitionId = r.RoleDefinitionId,
                    }).ToArray()
                }
            };
        }

        /// <summary>
        /// Translates the provider action to the Graph request action. Any value other than Lock or
        /// Unlock matches no case, so nothing is sent after the client is built.
        /// </summary>
        public async Task CreateDelegatedAdminRelationshipRequest(string adminRelationshipId, AdminRelationshipRequestAction action)
        {
            try
            {
                var client = new MicrosoftGraphApiClientGdap(TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                switch (action)
                {
                    case AdminRelationshipRequestAction.Lock:
                        // Lock sends LockForApproval.
                        await client.CreateDelegatedAdminRelationshipRequest(adminRelationshipId, Microsoft.Graph.Models.DelegatedAdminRelationshipRequestAction.LockForApproval);
                        break;
                    case AdminRelationshipRequestAction.Unlock:
                        // Unlock sends Terminate.
                        await client.CreateDelegatedAdminRelationshipRequest(adminRelationshipId, Microsoft.Graph.Models.DelegatedAdminRelationshipRequestAction.Terminate);
                        break;
                }
            }
            catch (ODataError oDataError)
            {
                throw oDataError.GetBusinessErrorException();
            }
            catch (Exception ex)
            {
                if (ex.InnerException is ODataError oDataError)
                {
                    throw oDataError.GetBusinessErrorException();
                }

                throw;
            }
        }

        /// <summary>
        /// Fetches directory role templates and exposes each template Id as RoleTemplateId. Both
        /// name lookups in this class key on that value.
        /// </summary>
        public DirectoryRole[] GetDirectoryRoles()
        {
            return new MicrosoftGraphApiClientUsersRoles(TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory).GetDirectoryRoleTemplates()
                .Select(r => new DirectoryRole
                {
                    Description = r.Description,
                    DisplayName = r.DisplayName,
                    RoleTemplateId = r.Id,
                })
                .ToArray();
        }

        /// <summary>
        /// Only groupToSync is null-checked. Settings, members and oldMembers are used without a
        /// check.
        /// </summary>
        public SyncGroupWithO365Result SyncGroupWithO365(OrganizationO365Settings settings, OrganizationSecurityGroup groupToSync, List<ExchangeAccount> members, List<ExchangeAccount> oldMembers, bool deleteUnmatchedUsers, bool onlyChecking)
        {
            ArgumentNullException.ThrowIfNull(groupToSync);

            try
            {
                IGraphApiClient graphClient = GetGraphApiClient(settings);

                var resultMessages = new Collection<string>();

                // Looks the group up by object id and display name; null means it is not in the
                // directory.
                var o365Group = graphClient.GetGroupByObjectId(groupToSync.AzureObjectId!, groupToSync.DisplayName);

                // AzureObjectId starts as the found group's id, or null when the group is missing.
                var result = new SyncGroupWithO365Result
                {
                    AzureObjectId = o365Group?.ObjectId
                };

                // A dynamic membership group returns here with no messages, since members cannot
                // be set on it.
                if (o365Group is not null && o365Group.IsDynamicMembership)
                {
                    // Cannot add member to dynamic group and it has been set manually in Portal
                    return result;
                }

                // onlyChecking only blocks the create path. For an existing group, the name update
                // and member sync still run; for a missing group, nothing runs and AzureObjectId
                // stays null.
                if (!onlyChecking || o365Group != null)
                {
                    // Captured before creation, so the member step can tell a new group from an
                    // existing one.
                    bool groupIsNew = o365Group == null;

                    if (o365Group == null)
                    {
                        // Group missing in the directory (unlinked, recreated) - create it and carry on
                        // with its members in the same pass. The add below actually performs the sync, so
                        // returning here would leave a freshly created group permanently empty.
                        result.AzureObjectId = CreateGroupAndResolveId(graphClient, groupToSync);
                    }
                    else if (!o365Group.DisplayName.EqualsCI(groupToSync.DisplayName)
                          || !o365Group.Description.EqualsCI(groupToSync.Notes))
                    {
                        // Runs only when the display name or the description differs, so an
                        // unchanged group makes no update call.
                        graphClient.UpdateSecurityGroup(o365Group.ObjectId, groupToSync.DisplayName, groupToSync.Notes);
                    }

                    // Only O365 accounts are synced, and room mailboxes are left out.
                    var membersToAdd = members
                                            .Where(m => m.IsO365Account && m.AccountType != ExchangeAccountType.RoomMailbox)
                                            .ToList();

                    // For an existing group, oldMembers lets SetGroupMembers work out changes
                    // against the previous membership.
                    if (!groupIsNew)
                    {
                        // Existing group: members are managed incrementally against its current membership
                        resultMessages = graphClient.SetGroupMembers(o365Group!.ObjectId, new Collection<ExchangeAccount>(membersToAdd), new Collection<ExchangeAccount>(oldMembers), GetGraphRestApiClientGroups(settings));
                    }
                    else if (membersToAdd.Count > 0)
                    {
                        // Newly created group: nothing to diff against, so assign the members in full.
                        resultMessages = SetMembersOfNewGroup(graphClient, result.AzureObjectId!, membersToAdd, oldMembers, settings);
                    }
                }

                // On every path that reaches here, ResultMessages is set, possibly empty.
                result.ResultMessages = resultMessages.ToArray();

                return result;
            }
            catch (ODataError oDataError)
            {
                throw
                    oDataError.GetBusinessErrorException();
            }
            catch (Exception ex)
            {
                if (ex.InnerException is ODataError oDataError)
                {
                    throw oDataError.GetBusinessErrorException();
                }

                throw;
            }
        }

        /// <summary>
        /// Creates the group and returns its id. The create call itself can return without an id even
        /// when the group exists, so fall back to looking the new group up.
        /// </summary>
        private static string CreateGroupAndResolveId(IGraphApiClient graphClient, OrganizationSecurityGroup groupToSync)
        {
            // Creates a public, non-security group named after the security group, with its notes
            // as the description.
            var createdId = graphClient.CreateGroup(
                groupToSync.DisplayName,
                groupToSync.Notes,
                groupToSync.AccountName,
                isSecurityGroup: false,
                o365GroupIsPublic: true);

            // A blank id from the create call is treated as missing, not as a valid id.
            if (!string.IsNullOrWhiteSpace(createdId))
            {
                return createdId;
            }

            // Falls back to finding the new group by display name, again as a non-security group.
            var resolvedGroup = graphClient.GetGroup(groupToSync.DisplayName, isSecurityGroup: false);

            // Throws if neither the create result nor the lookup yields an id, so callers never
            // get a blank id.
            return resolvedGroup != null && !string.IsNullOrWhiteSpace(resolvedGroup.ObjectId)
                ? resolvedGroup.ObjectId
                : throw new InvalidOperationException($"Created group '{groupToSync.DisplayName}' but could not resolve its object id");
        }

        /// <summary>
        /// Assigns members to a newly created group. The members-endpoint add can transiently report
        /// the new group as missing, so retry it (bounded) before giving up.
        /// </summary>
        private Collection<string> SetMembersOfNewGroup(
            IGraphApiClient graphClient,
            string groupId,
            List<ExchangeAccount> members,
            List<ExchangeAccount> oldMembers,
            OrganizationO365Settings settings)
        {
            // At most 5 calls with 4 sleeps between them, e.g. at 2000 ms the total wait is 8000
            // ms before the last attempt.
            const int attempts = 5;

            // No exit condition: the loop ends on success or when the exception filter fails and
            // the exception propagates.
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    // Each retry resends the full member list, since a new group has nothing to
                    // diff against.
                    return graphClient.SetGroupMembers(
                        groupId,
                        new Collection<ExchangeAccount>(members),
                        new Collection<ExchangeAccount>(oldMembers),
                        GetGraphRestApiClientGroups(settings));
                }
                catch (Exception ex) when (attempt < attempts && IsGroupNotFound(ex))
                {
                    // Logs every retried failure, with the attempt number and the configured
                    // delay.
                    Log.WriteWarning(
                        $"New Entra group {groupId} is not readable yet (attempt {attempt} of {attempts}); retrying in {NewGroupMemberDelayMs} ms.");

                    // Thread.Sleep blocks the calling thread for the whole delay.
                    Thread.Sleep(NewGroupMemberDelayMs);
                }
            }
        }

        /// <summary>
        /// Walks the InnerException chain so not-found errors wrapped by Task or other layers are
        /// still recognised.
        /// </summary>
        private static bool IsGroupNotFound(Exception e)
        {
            for (Exception? current = e; current is not null; current = current.InnerException)
            {
                // A PowerShell ItemNotFoundException anywhere in the chain counts as not found.
                if (current is ItemNotFoundException)
                {
                    return true;
                }

                // A Graph ODataError whose ResponseStatusCode equals GraphNotFoundStatusCode
                // counts as not found.
                if (current is ODataError { ResponseStatusCode: GraphNotFoundStatusCode })
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes by the found group's display name, not its object id. It does nothing when the
        /// group is missing and does not translate ODataError.
        /// </summary>
        public void UnSyncGroupWithO365(OrganizationO365Settings settings, OrganizationSecurityGroup groupToSync)
        {
            IGraphApiClient graphClient = GetGraphApiClient(settings);

            var o365Group = graphClient.GetGroupByObjectId(groupToSync.AzureObjectId!, groupToSync.DisplayName);

            if (o365Group != null)
            {
                graphClient.DeleteGroup(o365Group.DisplayName);
            }
        }

        /// <summary>
        /// Lists every group for the settings and converts each with the Convert overload that
        /// accepts the client's group type.
        /// </summary>
        public List<OrganizationSecurityGroup> GetAllO365Groups(OrganizationO365Settings settings)
        {
            return GetGraphApiClient(settings)
                .GetAllGroups()
                .Select(Convert)
                .ToList();
        }
    }
}
