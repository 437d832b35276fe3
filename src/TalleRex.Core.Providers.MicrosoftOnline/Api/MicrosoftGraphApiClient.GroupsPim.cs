/*
 * Wraps the Microsoft Graph privileged-access API for groups: it posts assignment and eligibility
 * schedule requests that grant, update or remove a user's member access to a group, and reads
 * schedule instances back into the provider's GroupAssignment model. Each public method builds a
 * request or query, runs the asynchronous Graph call inside Task.Run and blocks on it, so callers
 * get a synchronous API and Graph errors come out of Wait or Result wrapped in an
 * AggregateException. Ids are placed into OData filters through EscapeFilterValue, and the two
 * Convert overloads map assignment and eligibility instances onto one shared shape. The Graph
 * client comes from the base class, built from the three constructor credentials.
 */
using Microsoft.Graph.Models;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class MicrosoftGraphApiClientGroupsPim(
      string clientId
    , string clientSecret
    , string tenantId
)
    : MicrosoftGraphApiClient(clientId, clientSecret, tenantId)
{
    /// <summary>
    /// Posts an AdminAssign request that gives the user active member access to the group for the
    /// window that GetRequestSchedule builds from the start and optional end; the Graph response is
    /// discarded.
    /// </summary>
    public void CreateGroupAssignment(string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime,
        DateTimeOffset? endDateTime)
    {
        var requestBody = new PrivilegedAccessGroupAssignmentScheduleRequest
        {
            Action = ScheduleRequestActions.AdminAssign,
            AccessId = PrivilegedAccessGroupRelationships.Member,
            PrincipalId = userPrincipalId,
            GroupId = groupId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(startDateTime, endDateTime),
            Justification = justification,
        };

        // Running the await on the thread pool and then blocking with Wait keeps the continuation
        // off the caller's synchronization context, which would otherwise risk a deadlock when
        // called from a UI or request thread.
        Task.Run(async () =>{
            return await Client.IdentityGovernance.PrivilegedAccess.Group.AssignmentScheduleRequests.PostAsync(requestBody);
        }).Wait();
    }

    /// <summary>
    /// Same request shape as CreateGroupAssignment, but AdminUpdate changes the schedule or
    /// justification of an assignment the user already holds.
    /// </summary>
    public void UpdateGroupAssignment(string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime,
        DateTimeOffset? endDateTime)
    {
        var requestBody = new PrivilegedAccessGroupAssignmentScheduleRequest
        {
            Action = ScheduleRequestActions.AdminUpdate,
            AccessId = PrivilegedAccessGroupRelationships.Member,
            PrincipalId = userPrincipalId,
            GroupId = groupId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(startDateTime, endDateTime),
            Justification = justification,
        };

        Task.Run(async () =>
        {
            return await Client.IdentityGovernance.PrivilegedAccess.Group.AssignmentScheduleRequests.PostAsync(requestBody);
        }).Wait();
    }

    /// <summary>
    /// Overload of the update that sizes the schedule from a duration instead of explicit start and
    /// end times.
    /// </summary>
    public void UpdateGroupAssignment(string userPrincipalId, string groupId, string justification, TimeSpan duration)
    {
        var requestBody = new PrivilegedAccessGroupAssignmentScheduleRequest
        {
            Action = ScheduleRequestActions.AdminUpdate,
            AccessId = PrivilegedAccessGroupRelationships.Member,
            PrincipalId = userPrincipalId,
            GroupId = groupId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(duration),
            Justification = justification,
        };

        Task.Run(async () =>
        {
            return await Client.IdentityGovernance.PrivilegedAccess.Group.AssignmentScheduleRequests.PostAsync(requestBody);
        }).Wait();
    }

    /// <summary>
    /// Posts to the eligibility endpoint instead of the assignment endpoint, so the user becomes
    /// eligible to activate membership rather than being made an active member.
    /// </summary>
    public void CreateGroupEligibility(string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime,
        DateTimeOffset? endDateTime)
    {
        var requestBody = new PrivilegedAccessGroupEligibilityScheduleRequest
        {
            Action = ScheduleRequestActions.AdminAssign,
            AccessId = PrivilegedAccessGroupRelationships.Member,
            PrincipalId = userPrincipalId,
            GroupId = groupId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(startDateTime, endDateTime),
            Justification = justification,
        };

        Task.Run(async () =>
        {
            return await Client.IdentityGovernance.PrivilegedAccess.Group.EligibilityScheduleRequests.PostAsync(requestBody);
        }).Wait();
    }

    /// <summary>
    /// An AdminRemove request carries no schedule or justification; the eligibility to remove is
    /// identified only by group, principal and the member relationship.
    /// </summary>
    public void RemoveGroupEligibility(string userPrincipalId, string groupId)
    {
        Task.Run(async () =>
        {
            await Client.IdentityGovernance.PrivilegedAccess.Group.EligibilityScheduleRequests.PostAsync(new PrivilegedAccessGroupEligibilityScheduleRequest
            {
                Action = ScheduleRequestActions.AdminRemove,
                GroupId = groupId,
                PrincipalId = userPrincipalId,
                AccessId = PrivilegedAccessGroupRelationships.Member
            });
        }).Wait();
    }

    /// <summary>
    /// Mirror of RemoveGroupEligibility for active assignments, posted to the assignment schedule
    /// request endpoint.
    /// </summary>
    public void RemoveGroupAssignment(string userPrincipalId, string groupId)
    {
        Task.Run(async () =>
        {
            await Client.IdentityGovernance.PrivilegedAccess.Group.AssignmentScheduleRequests.PostAsync(new PrivilegedAccessGroupAssignmentScheduleRequest
            {
                Action = ScheduleRequestActions.AdminRemove,
                GroupId = groupId,
                PrincipalId = userPrincipalId,
                AccessId = PrivilegedAccessGroupRelationships.Member
            });
        }).Wait();
    }

    /// <summary>
    /// Lists active assignment instances for one group; the items of the response that Graph
    /// returns are converted as they are, and next links are not followed here.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.GroupAssignment[]? GetGroupAssignmentInstances(string groupId)
    {
        var assignmentsResult = Task.Run(async () =>
        {
            return await Client.IdentityGovernance.PrivilegedAccess.Group.AssignmentScheduleInstances.GetAsync(requestConfiguration =>
            {
                // EscapeFilterValue doubles single quotes so a value such as O'Brien becomes
                // O''Brien and the OData string literal stays closed.
                requestConfiguration.QueryParameters.Filter = $"groupId eq '{EscapeFilterValue(groupId)}'";
                // Expanding principal and group lets Convert fill the user principal name and
                // group display name; without it those navigation properties come back null.
                requestConfiguration.QueryParameters.Expand = ["principal", "group"];
            });
        }).Result;
        
        var assignments = assignmentsResult.Value;

        // A missing Value yields null, while an empty list yields an empty array, so callers must
        // handle both.
        if (assignments == null)
            return null;
        
        return assignments.Select(Convert).ToArray();
    }

    /// <summary>
    /// Narrows the group query to one principal by joining both escaped conditions with and.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.GroupAssignment[]? GetGroupAssignmentInstances(string groupId,
        string userPrincipalId)
    {

        var assignmentsResult = Task.Run(async () =>
        {
            return await Client.IdentityGovernance.PrivilegedAccess.Group.AssignmentScheduleInstances.GetAsync(
                requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Filter = $"groupId eq '{EscapeFilterValue(groupId)}' and principalId eq '{EscapeFilterValue(userPrincipalId)}'";
                    requestConfiguration.QueryParameters.Expand = ["principal", "group"];
                });
        }).Result;

        var assignments = assignmentsResult.Value;

        if (assignments == null)
            return null;

        return assignments.Select(Convert).ToArray();
    }

    /// <summary>
    /// Same query against eligibility instances; Select picks the eligibility Convert overload from
    /// the element type, so results are tagged Eligibility.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.GroupAssignment[]? GetGroupEligibilityInstances(string groupId)
    {
        var assignmentsResult = Task.Run(async () =>
        {
            return await Client.IdentityGovernance.PrivilegedAccess.Group.EligibilityScheduleInstances.GetAsync(
                requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Filter = $"groupId eq '{EscapeFilterValue(groupId)}'";
                    requestConfiguration.QueryParameters.Expand = ["principal", "group"];
                });
        }).Result;

        var assignments = assignmentsResult.Value;

        if (assignments == null)
            return null;

        return assignments.Select(Convert).ToArray();
    }

    /// <summary>
    /// Collects every eligibility instance for one principal across all groups, following paging so
    /// the whole set is returned.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.GroupAssignment[]? GetUserGroupEligibilityInstances(string azureObjectId)
    {
        var assignmentsResult = Task.Run(async () =>
        {
            var result = await Client.IdentityGovernance.PrivilegedAccess.Group.EligibilityScheduleInstances.GetAsync(
                requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Filter = $"principalId  eq '{EscapeFilterValue(azureObjectId)}'";
                    requestConfiguration.QueryParameters.Expand = ["principal", "group"];
                });

            // Follow the next links so every page of results is collected.
            var nextLink = result?.OdataNextLink;
            // The loop stops when the first response or its list is null, or when no next link
            // remains; each page's items are appended to the first response's list, which becomes
            // the combined result.
            while (result?.Value != null && !string.IsNullOrEmpty(nextLink))
            {
                // The next link is a complete URL that already carries the filter and expand
                // options, so no request configuration is passed.
                var page = await Client.IdentityGovernance.PrivilegedAccess.Group.EligibilityScheduleInstances.WithUrl(nextLink).GetAsync();
                if (page?.Value != null)
                    result.Value.AddRange(page.Value);
                // A null page leaves nextLink null, which ends the loop.
                nextLink = page?.OdataNextLink;
            }

            return result;
        }).Result;

        var assignments = assignmentsResult.Value;

        if (assignments == null)
            return null;

        return assignments.Select(Convert).ToArray();
    }

    /// <summary>
    /// Null input gives null output; otherwise only single quotes are changed.
    /// </summary>
    private static string? EscapeFilterValue(string? value)
    {
        return value?.Replace("'", "''");
    }

    /// <summary>
    /// UserPrincipalName is filled only when the expanded principal is a User; any other principal
    /// type leaves it null. Only AssignmentScheduleId is set, so the eligibility schedule id stays
    /// at its default.
    /// </summary>
    private static TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.GroupAssignment Convert(
        PrivilegedAccessGroupAssignmentScheduleInstance groupAssignment)
    {
        return new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.GroupAssignment
        {
            Id = groupAssignment.Id,
            UserPrincipalId = groupAssignment.PrincipalId,
            UserPrincipalName = (groupAssignment.Principal as User)?.UserPrincipalName,
            GroupId = groupAssignment.GroupId,
            GroupDisplayName = groupAssignment.Group?.DisplayName,
            StartDateTime = groupAssignment.StartDateTime,
            EndDateTime = groupAssignment.EndDateTime,
            AssignmentType = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.AssignmentType.Assigned,
            AssignmentScheduleId = groupAssignment.AssignmentScheduleId
        };
    }

    /// <summary>
    /// Eligibility counterpart of the assignment Convert: it sets EligibilityScheduleId and the
    /// Eligibility type, leaving the assignment schedule id at its default.
    /// </summary>
    private static TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.GroupAssignment Convert(
        PrivilegedAccessGroupEligibilityScheduleInstance groupAssignment)
    {
        return new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.GroupAssignment
        {
            Id = groupAssignment.Id,
            UserPrincipalId = groupAssignment.PrincipalId,
            UserPrincipalName = (groupAssignment.Principal as User)?.UserPrincipalName,
            GroupId = groupAssignment.GroupId,
            GroupDisplayName = groupAssignment.Group?.DisplayName,
            StartDateTime = groupAssignment.StartDateTime,
            EndDateTime = groupAssignment.EndDateTime,
            AssignmentType = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.AssignmentType.Eligibility,
            EligibilityScheduleId = groupAssignment.EligibilityScheduleId
        };
    }
}
