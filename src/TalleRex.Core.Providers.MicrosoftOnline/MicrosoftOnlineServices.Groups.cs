/*
 * Wraps Microsoft Graph group operations for a tenant: listing security and mail-enabled groups,
 * reading and changing group membership, creating and renaming groups, and managing PIM group
 * assignments and eligibilities. Each public method builds a new client from the settings and the
 * class's credential properties (GetGraphApiClient, GetGraphRestApiClientGroups or
 * GetGraphGroupsPimClient), makes its calls on it and then drops it, so no group state is kept
 * between calls. The membership methods first resolve the group and, where needed, the user, leave
 * dynamic-membership groups untouched, and check current members before adding or removing. The
 * bulk membership and PIM paths turn Graph OData errors into business error exceptions, while the
 * single-member paths log the error and rethrow the inner exception of an AggregateException.
 */
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices
{
    #region Get security groups
    /// <summary>
    /// Both DisplayName and AccountName are filled from the group's display name, so the result
    /// carries no separate account name; Description becomes Notes.
    /// </summary>
    private OrganizationSecurityGroup Convert(Api.Entities.GraphApi.O365Group group)
    {
        return new OrganizationSecurityGroup
        {
            DisplayName = group.DisplayName,
            AccountName = group.DisplayName,
            AzureObjectId = group.ObjectId,
            Notes = group.Description,
        };
    }

    public OrganizationSecurityGroup[] GetO365SecurityGroups(OrganizationO365Settings settings)
    {
        // Only groups whose SecurityEnabled equals true are kept; any other value drops the group.
        return GetGraphApiClient(settings)
            .GetAllGroups()
            .Where(g => g.SecurityEnabled == true)
            .Select(Convert)
            .ToArray();
    }

    public OrganizationSecurityGroup[] GetPartnerSecurityGroups()
    {
        // Uses the application's own credentials with CSPartnerId as the tenant instead of
        // organization settings, so the result lists the partner tenant's security groups.
        return new MicrosoftGraphApiClient(
                this.TalleRexApplicationClientId,
                this.TalleRexApplicationClientSecret,
                this.CSPartnerId,
                true, 
                HttpClientFactory)
            .GetAllGroups()
            .Where(g => g.SecurityEnabled == true)
            .Select(Convert)
            .ToArray();
    }

    public OrganizationSecurityGroup[] GetO365DistributionListGroups(OrganizationO365Settings settings)
    {
        // Filters on MailEnabled alone, so a group that is both mail-enabled and security-enabled
        // appears here and in GetO365SecurityGroups.
        return GetGraphApiClient(settings)
            .GetAllGroups()
            .Where(g => g.MailEnabled == true)
            .Select(Convert)
            .ToArray();
    }
    #endregion

    #region Users security groups

    public ExchangeAccount[] GetO365GroupMembers(OrganizationO365Settings settings, string groupDisplayNameOrId)
    {
        // Each returned user goes through the Convert overload whose result is an ExchangeAccount,
        // and the group is looked up by the given display name or id.
        return GetGraphApiClient(settings)
            .GetGroupUsers(groupDisplayNameOrId)
            .Select(Convert)
            .ToArray();
    }

    public string[] GetO365GroupTransitiveMemberIds(OrganizationO365Settings settings, string groupDisplayNameOrId)
    {
        // Only ids are returned, so callers must resolve members themselves if they need more than
        // the id.
        return GetGraphApiClient(settings)
            .GetGroupTransitiveMemberIds(groupDisplayNameOrId)
            .ToArray();
    }

    public void RemoveUserFromO365Group(OrganizationO365Settings settings, OrganizationSecurityGroup groupToSync, ExchangeAccount account)
    {
        var client = GetGraphApiClient(settings);
        // The stored object id and display name are both passed to the lookup; unlike
        // AddUserToO365Group, a group that is not found is an error here rather than being
        // created.
        var group = client.GetGroupByObjectId(groupToSync.AzureObjectId, groupToSync.DisplayName);

        if (group == null)
        {
            throw new Exception("O365 group not found");
        }

        // Dynamic groups are logged and skipped without an exception, so a sync loop treats them
        // as done instead of failing.
        if (group.IsDynamicMembership)
        {
            Log.WriteInfo($"RemoveUserFromO365Group: '{group.DisplayName}' has dynamic membership; not changed.");
            return;
        }

        var user = client.GetUserByObjectId(account.AzureObjectId, account.UserPrincipalName, null);
        if (user == null)
        {
            throw new Exception("O365 User not found");
        }

        // Presence is checked by UserPrincipalName only, against the current users fetched by
        // display name; when the user is not a member nothing is sent, so repeating the call is
        // harmless.
        if (client.GetGroupUsers(group.DisplayName).ToList().Any(x => x.UserPrincipalName == user.UserPrincipalName))
        {
            client.RemoveUserFromGroup(group, user);
        }
    }

    public void AddUserToO365Group(OrganizationO365Settings settings, OrganizationSecurityGroup groupToSync, ExchangeAccount user)
    {
        var client = GetGraphApiClient(settings);
        var group = client.GetGroupByObjectId(groupToSync.AzureObjectId, groupToSync.DisplayName);

        if (group == null)
        {
            // Group does not exist, create it and pull it from O365.
            var createdId = client.CreateGroup(groupToSync.DisplayName, groupToSync.Notes, groupToSync.AccountName, false, true);
            // The group is read back by its new object id after creation so that the later
            // dynamic-membership check and the add both work on the service's own group object.
            group = client.GetGroupByObjectId(createdId, groupToSync.DisplayName);
        }

        if (group.IsDynamicMembership)
        {
            Log.WriteInfo($"AddUserToO365Group: '{group.DisplayName}' has dynamic membership; not changed.");
            return;
        }

        // Skip adding user if already in group.
        if (client.GetGroupUsers(group.DisplayName).ToList().All(x => x.ObjectId != user.AzureObjectId && x.UserPrincipalName != user.UserPrincipalName))
        {
            // All() is true on an empty member list, so an empty group always gets the add; a
            // member matching either the object id or the UPN blocks it, so a member with the same
            // UPN but a different id counts as already present.
            client.AddUserToGroup(group, user.UserPrincipalName, user.AzureObjectId);
        }
    }

    public string CreateO365SecurityGroupIfNotExists(OrganizationO365Settings settings, string displayName, string description, string mailNickName)
    {
        try
        {
            // The lookup passes a null object id, so an existing group is found by display name
            // alone and the method returns its id instead of creating a second group.
            var client = GetGraphApiClient(settings, false);
            var existing = client.GetGroupByObjectId(null, displayName);

            // A match with a blank ObjectId counts as not found, so creation is attempted.
            if (existing != null && !string.IsNullOrWhiteSpace(existing.ObjectId))
            {
                return existing.ObjectId;
            }

            var createdId = client.CreateGroup(displayName, description, mailNickName, false, true);

            // When CreateGroup returns a blank id, the group is looked up again by name as a
            // fallback; if that also yields no id, the exception below goes through the general
            // catch, which logs it and rethrows it.
            if (!string.IsNullOrWhiteSpace(createdId))
            {
                return createdId;
            }

            existing = client.GetGroup(displayName);

            if (existing == null || string.IsNullOrWhiteSpace(existing.ObjectId))
            {
                throw new System.Exception($"Created group '{displayName}' but could not resolve its object id");
            }

            return existing.ObjectId;
        }
        catch (AggregateException ex)
        {
            Log.WriteError("CreateO365SecurityGroup", ex);
            // Rethrows the first inner exception with its own stack trace intact; the throw on the
            // next line is never reached but lets every code path end in a throw or return for the
            // compiler.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (System.Exception ex)
        {
            Log.WriteError("CreateO365SecurityGroup", ex);
            throw;
        }
    }

    public void SetO365GroupUsers(OrganizationO365Settings settings, string groupNameOrId, List<ExchangeAccount> members, bool throwOnNotFoundUser = true)
    {
        try
        {
            var client = GetGraphApiClient(settings, false);
            var restClient = GetGraphRestApiClientGroups(settings);

            // Current members are reduced to UPN and object id, the only fields the client
            // receives for comparison with the wanted list.
            var currentMembers = client.GetGroupUsers(groupNameOrId).Select(x => new ExchangeAccount
            {
                UserPrincipalName = x.UserPrincipalName,
                AzureObjectId = x.ObjectId
            }).ToList();

            // Collection<T> wraps the given list instead of copying it, so the client sees the
            // caller's members list itself.
            client.SetGroupMembers(
                groupNameOrId,
                new System.Collections.ObjectModel.Collection<ExchangeAccount>(members),
                new System.Collections.ObjectModel.Collection<ExchangeAccount>(currentMembers),
                restClient,
                throwOnNotFoundUser: throwOnNotFoundUser);
        }
        catch (System.Exception ex)
        {
            Log.WriteError(System.Reflection.MethodBase.GetCurrentMethod()?.Name, ex);
            // An ODataError thrown directly or as the inner exception of an AggregateException
            // becomes a business error exception, replacing the original; anything else is
            // rethrown unchanged after logging.
            switch (ex)
            {
                case Microsoft.Graph.Models.ODataErrors.ODataError e:
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(e);
                case AggregateException when ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError innerODataError:
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(innerODataError);
                default:
                    throw;
            }
        }
    }

    public async System.Threading.Tasks.Task SetO365GroupUsersAsync(OrganizationO365Settings settings, string groupNameOrId, List<ExchangeAccount> members, bool throwOnNotFoundUser = true)
    {
        try
        {
            var client = GetGraphApiClient(settings, false);
            var restClient = GetGraphRestApiClientGroups(settings);

            var currentMembers = (await client.GetGroupUsersAsync(groupNameOrId)).Select(x => new ExchangeAccount
            {
                UserPrincipalName = x.UserPrincipalName,
                AzureObjectId = x.ObjectId
            }).ToList();

            await client.SetGroupMembersAsync(
                groupNameOrId,
                new System.Collections.ObjectModel.Collection<ExchangeAccount>(members),
                new System.Collections.ObjectModel.Collection<ExchangeAccount>(currentMembers),
                restClient,
                throwOnNotFoundUser: throwOnNotFoundUser);
        }
        catch (System.Exception ex)
        {
            // nameof is used because GetCurrentMethod inside an async method returns the generated
            // state-machine method name rather than this method's.
            Log.WriteError(nameof(SetO365GroupUsersAsync), ex);
            switch (ex)
            {
                case Microsoft.Graph.Models.ODataErrors.ODataError e:
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(e);
                case AggregateException when ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError innerODataError:
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(innerODataError);
                default:
                    throw;
            }
        }
    }

    private Core.Providers.MicrosoftOnline.Api.GraphRestApiClientGroups GetGraphRestApiClientGroups(OrganizationO365Settings settings)
    {
        // A null TenantId is replaced by a new random GUID on each call, so the client is always
        // built but does not point at a known tenant; "D" gives the hyphenated 36-character form.
        return new Core.Providers.MicrosoftOnline.Api.GraphRestApiClientGroups(
            (settings.TenantId ?? Guid.NewGuid()).ToString("D", CultureInfo.InvariantCulture),
            this.TalleRexTenantApplicationClientId,
            this.TalleRexTenantApplicationClientSecret, 
            HttpClientFactory);
    }

    public void AddUserToMicrosoft365Group(OrganizationO365Settings settings, string groupId, string userPrincipalName)
    {
        var restClient = GetGraphRestApiClientGroups(settings);
        // The REST groups client is handed to the Graph client for the add; no group lookup or
        // dynamic-membership check happens in this method.
        GetGraphApiClient(settings, false).AddUserToMicrosoft365Group(groupId, userPrincipalName, null, restClient);
    }

    /// <summary>
    /// Adds a member ID (user or group) to a Microsoft 365 Group (USING GRAPH API).
    /// </summary>
    /// <param name="settings"></param>
    /// <param name="memberId"></param>
    public void AddMemberToGroup(OrganizationO365Settings settings, string groupId, string memberId)
    {
        var restClient = GetGraphRestApiClientGroups(settings);
        // Goes straight to the REST client by ids, without lookup, membership check, logging or
        // error translation, so Graph errors reach the caller as thrown.
        restClient.AddMemberToGroup(groupId, memberId);
    }

    /// <summary>
    /// Adds a user to a Microsoft 365 Group.
    /// </summary>
    /// <exception cref="Exception"></exception>
    public void AddUserToO365GroupMember(OrganizationO365Settings settings, string groupName, ExchangeAccount member)
    {
        try
        {
            // The group is addressed by name here; an AggregateException is unwrapped to its inner
            // exception after logging so callers see the real Graph error.
            GetGraphApiClient(settings, false).AddUserToGroup(groupName, member.UserPrincipalName, member.AzureObjectId);
        }
        catch (AggregateException ex)
        {
            Log.WriteError(nameof(AddUserToO365GroupMember), ex);
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (System.Exception ex)
        {
            Log.WriteError(nameof(AddUserToO365GroupMember), ex);
            throw;
        }
    }

    /// <summary>
    /// Removes a member ID (user or group) from a Microsoft 365 Group (USING GRAPH API).
    /// </summary>
    /// <param name="settings"></param>
    /// <param name="memberId"></param>
    public void RemoveMemberFromGroup(OrganizationO365Settings settings, string groupId, string memberId)
    {
        var restClient = GetGraphRestApiClientGroups(settings);
        // Like AddMemberToGroup, this passes ids straight through with no lookup or error
        // translation.
        restClient.RemoveMemberFromGroup(groupId, memberId);
    }

    /// <summary>
    /// Removes a user from a Microsoft 365 Group.
    /// </summary>
    /// <exception cref="Exception"></exception>
    public void RemoveMemberFromO365Group(OrganizationO365Settings settings, string groupName, ExchangeAccount member)
    {
        try
        {
            // Errors are logged and surfaced the same way as in AddUserToO365GroupMember.
            GetGraphApiClient(settings, false).RemoveUserFromGroup(groupName, member.UserPrincipalName, member.AzureObjectId);
        }
        catch (AggregateException ex)
        {
            Log.WriteError(nameof(RemoveMemberFromO365Group), ex);
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (System.Exception ex)
        {
            Log.WriteError(nameof(RemoveMemberFromO365Group), ex);
            throw;
        }
    }

    #endregion

    public void RenameGroup(OrganizationO365Settings settings, string oldGroupName, string newGroupName)
    {
        var client = GetGraphApiClient(settings);
        var group = client.GetGroup(oldGroupName);

        // A group that cannot be found by its old name is silently left alone; no error reaches
        // the caller.
        if (group == null)
        {
            return;
        }

        // The new name is passed for both name parameters of the update.
        client.UpdateSecurityGroup(group.ObjectId, newGroupName, newGroupName);
    }

    public void RenameGroupById(OrganizationO365Settings settings, string groupId, string newGroupName)
    {
        // A null or empty id returns before any client is created, so no Graph call is made.
        if (string.IsNullOrEmpty(groupId))
            return;

        var client = GetGraphApiClient(settings);
        client.UpdateSecurityGroup(groupId, newGroupName, newGroupName);
    }

    #region COMMONS

    private MicrosoftGraphApiClientGroupsPim GetGraphGroupsPimClient(OrganizationO365Settings settings)
    {
        // Same random-GUID fallback for a null TenantId as in GetGraphRestApiClientGroups.
        var tenantId = (settings.TenantId ?? Guid.NewGuid()).ToString("D", CultureInfo.InvariantCulture);

        return new MicrosoftGraphApiClientGroupsPim(this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, tenantId);
    }

    public GroupAssignment[] GetGroupAssignmentInstances(OrganizationO365Settings settings, string groupId)
    {
        return GroupPimAction(settings, client => client.GetGroupAssignmentInstances(groupId));
    }

    public GroupAssignment GetGroupAssignmentInstance(OrganizationO365Settings settings, string groupId, string userPrincipalId)
    {
        // Filters the instances by user and takes the first; the result is null when the user has
        // no assignment instance.
        return GroupPimAction(settings, client => client.GetGroupAssignmentInstances(groupId, userPrincipalId)).FirstOrDefault();
    }

    public GroupAssignment[] GetGroupEligibilityInstances(OrganizationO365Settings settings, string groupId)
    {
        return GroupPimAction(settings, client => client.GetGroupEligibilityInstances(groupId));
    }

    public GroupAssignment[] GetUserGroupEligibilityInstances(OrganizationO365Settings settings, string azureObjectId)
    {
        return GroupPimAction(settings, client => client.GetUserGroupEligibilityInstances(azureObjectId));
    }

    public void CreateGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        // The client call's return value is discarded; it only exists so the call fits the generic
        // GroupPimAction.
        GroupPimAction(settings, client => client.CreateGroupAssignment(userPrincipalId, groupId, justification, startDateTime, endDateTime));
    }

    public void UpdateGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        GroupPimAction(settings, client => client.UpdateGroupAssignment(userPrincipalId, groupId, justification, startDateTime, endDateTime));
    }

    public void UpdateGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, int durationInMinutes)
    {
        // The minute count becomes a TimeSpan, e.g. 90 gives one hour thirty minutes.
        GroupPimAction(settings, client => client.UpdateGroupAssignment(userPrincipalId, groupId, justification, TimeSpan.FromMinutes(durationInMinutes)));
    }

    public void CreateGroupEligibility(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        GroupPimAction(settings, client => client.CreateGroupEligibility(userPrincipalId, groupId, justification, startDateTime, endDateTime));
    }

    public void RemoveGroupEligibility(OrganizationO365Settings settings, string userPrincipalId, string groupId)
    {
        GroupPimAction(settings, client => client.RemoveGroupEligibility(userPrincipalId, groupId));
    }

    public void RemoveGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId)
    {
        GroupPimAction(settings, client => client.RemoveGroupAssignment(userPrincipalId, groupId));
    }

    /// <summary>
    /// Builds a new PIM client for each action and maps Graph errors to business error exceptions
    /// without logging, unlike the membership methods above.
    /// </summary>
    private T GroupPimAction<T>(OrganizationO365Settings settings, Func<MicrosoftGraphApiClientGroupsPim, T> action)
    {
        try
        {
            var client = GetGraphGroupsPimClient(settings);

            var result = action(client);

            return result;
        }
        catch (Microsoft.Graph.Models.ODataErrors.ODataError ex)
        {
            throw BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
        }
        catch (Exception ex) when (ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError oDataError)
        {
            throw BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
        }
    }
    #endregion
}
