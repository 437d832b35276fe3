/*
 * Wraps the Microsoft Graph PIM endpoints for directory roles, so callers can read a principal's
 * active and eligible role instances and post schedule requests synchronously. Reads query the
 * schedule-instance collections filtered by principal id, with quotes in the id escaped. Each
 * Graph instance is mapped through one of two Convert overloads into the shared
 * EntraRoleAssignment shape, tagged Active or Eligible. Writes build a schedule request with an
 * action (assign, remove, update or extend), tenant-wide scope and a schedule from
 * MicrosoftGraphApiClientPimUtils, then post it and block until it completes.
 */
using Microsoft.Graph.Models;

using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using AssignmentType = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.AssignmentType;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Adds PIM role operations on top of the base client's user and role calls, and uses the base's
/// Client for every request.
/// </summary>
public class MicrosoftGraphApiClientEntraRolesPim : MicrosoftGraphApiClientUsersRoles
{
    /// <summary>
    /// The credentials go straight to the base constructor, and this class keeps no state of its
    /// own.
    /// </summary>
    public MicrosoftGraphApiClientEntraRolesPim(string clientId, string clientSecret, string tenantId)
        : base(clientId, clientSecret, tenantId)
    { }

    /// <summary>
    /// Returns active role instances with the principal and role definition expanded, so the
    /// converted entries carry UserPrincipalName and RoleDisplayName; it returns null rather than
    /// an empty array when the response has no Value.
    /// </summary>
    public EntraRoleAssignment[] GetRoleAssignmentInstances(string userPrincipalId)
    {
        // Task.Run with .Result blocks the caller until Graph answers, and a failed request
        // surfaces as an AggregateException wrapping the Graph error.
        var roleAssignments = Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleAssignmentScheduleInstances.GetAsync
                   (
                       config =>
                       {
                           // The id is embedded in an OData string literal, so its quotes are
                           // doubled first; a null id yields PrincipalId eq '' because string
                           // concatenation treats null as empty.
                           config.QueryParameters.Filter = "PrincipalId eq '" + EscapeODataLiteral(userPrincipalId) + "'";
                           // Without these expansions, Principal and RoleDefinition are not
                           // populated and the name fields of the result stay null.
                           config.QueryParameters.Expand = ["principal", "roleDefinition"];
                       }
                   )
        ).Result.Value;

        // Select(Convert) picks the overload by element type, so these instances get
        // AssignmentType.Active and their schedule id from RoleAssignmentScheduleId.
        return roleAssignments?.Select(Convert).ToArray();
    }

    /// <summary>
    /// Runs the same query as GetRoleAssignmentInstances but without expansion, so
    /// UserPrincipalName and RoleDisplayName in the results are null.
    /// </summary>
    public EntraRoleAssignment[] GetRoleAssignmentsSimple(string userPrincipalId)
    {
        var roleAssignments = Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleAssignmentScheduleInstances.GetAsync
                   (
                       config =>
                       {
                           config.QueryParameters.Filter = "PrincipalId eq '" + EscapeODataLiteral(userPrincipalId) + "'";
                       }
                   )
        ).Result.Value;

        return roleAssignments?.Select(Convert).ToArray();
    }

    /// <summary>
    /// Eligible counterpart of the two active reads; passing true for simpleVersion drops the
    /// expansion and gives up the name fields for a lighter query.
    /// </summary>
    public EntraRoleAssignment[] GetRoleEligibilityInstances(string userPrincipalId, bool simpleVersion)
    {
        var roleAssignments = Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleEligibilityScheduleInstances.GetAsync
                   (
                       config =>
                       {
                           config.QueryParameters.Filter = "PrincipalId eq '" + EscapeODataLiteral(userPrincipalId) + "'";

                           if (simpleVersion == false)
                           {
                               config.QueryParameters.Expand = ["principal", "roleDefinition"];
                           }
                       }
                   )
        ).Result.Value;

        // Resolves to the eligibility overload of Convert, which tags each entry Eligible and
        // takes ScheduleId from RoleEligibilityScheduleId.
        return roleAssignments?.Select(Convert).ToArray();
    }

    public EntraRoleAssignment[] GetExpiredRoleAssignments(string userPrincipalId)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Doubles single quotes as OData string literals require, so a'b becomes a''b; null passes
    /// through as null.
    /// </summary>
    private static string? EscapeODataLiteral(string? value)
    {
        return value?.Replace("'", "''");
    }

    /// <summary>
    /// Maps an active instance; the UPN is filled only when the expanded principal is a User, so a
    /// group or service principal leaves it null.
    /// </summary>
    private static EntraRoleAssignment Convert(UnifiedRoleAssignmentScheduleInstance roleAssignment)
    {
        return new EntraRoleAssignment
        {
            Id = roleAssignment.Id,
            UserPrincipalId = roleAssignment.PrincipalId,
            UserPrincipalName = (roleAssignment.Principal as User)?.UserPrincipalName,
            RoleDefinitionId = roleAssignment.RoleDefinitionId,
            RoleDisplayName = roleAssignment.RoleDefinition?.DisplayName,
            StartDateTime = roleAssignment.StartDateTime,
            EndDateTime = roleAssignment.EndDateTime,
            AssignmentType = AssignmentType.Active,
            ScheduleId = roleAssignment.RoleAssignmentScheduleId
        };
    }

    /// <summary>
    /// Mirrors the active mapping field for field and differs only in the Eligible tag and the
    /// source of the schedule id.
    /// </summary>
    private static EntraRoleAssignment Convert(UnifiedRoleEligibilityScheduleInstance roleAssignment)
    {
        return new EntraRoleAssignment
        {
            Id = roleAssignment.Id,
            UserPrincipalId = roleAssignment.PrincipalId,
            UserPrincipalName = (roleAssignment.Principal as User)?.UserPrincipalName,
            RoleDefinitionId = roleAssignment.RoleDefinitionId,
            RoleDisplayName = roleAssignment.RoleDefinition?.DisplayName,
            StartDateTime = roleAssignment.StartDateTime,
            EndDateTime = roleAssignment.EndDateTime,
            AssignmentType = AssignmentType.Eligible,
            ScheduleId = roleAssignment.RoleEligibilityScheduleId
        };
    }

    /// <summary>
    /// Posts an admin-assigned eligibility; the window comes from the start/end overload of
    /// GetRequestSchedule, and endDateTime may be null.
    /// </summary>
    public void CreateRoleEligibility(string userPrincipalId, string roleDefinitionId, string? justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        // A DirectoryScopeId of "/" scopes the request to the whole directory rather than to an
        // administrative unit.
        var requestBody = new UnifiedRoleEligibilityScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminAssign,
            Justification = justification,
            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(startDateTime, endDateTime)
        };

        // Wait() discards the returned request object, so only an exception shows that Graph
        // rejected the request.
        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleEligibilityScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }

    /// <summary>
    /// Active counterpart of CreateRoleEligibility, posting to the assignment schedule requests
    /// instead.
    /// </summary>
    public void CreateRoleAssignment(string userPrincipalId, string roleDefinitionId, string? justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        var requestBody = new UnifiedRoleAssignmentScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminAssign,
            Justification = justification,
            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(startDateTime, endDateTime)
        };

        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleAssignmentScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }

    /// <summary>
    /// A removal carries no justification or schedule, and the target is identified only by
    /// principal, role definition and tenant scope.
    /// </summary>
    public void RemoveRoleEligibility(string userPrincipalId, string roleDefinitionId)
    {
        var requestBody = new UnifiedRoleEligibilityScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminRemove,

            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId
        };

        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleEligibilityScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }

    /// <summary>
    /// Removes an active assignment the same way RemoveRoleEligibility removes an eligibility.
    /// </summary>
    public void RemoveRoleAssignment(string userPrincipalId, string roleDefinitionId)
    {
        var requestBody = new UnifiedRoleAssignmentScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminRemove,

            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId
        };

        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleAssignmentScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }

    /// <summary>
    /// Activation is sent as an AdminAssign on the assignment schedule, creating the active
    /// assignment, not as a self-activation request.
    /// </summary>
    public void ActivateEligibleRoleAssignment(string userPrincipalId, string roleDefinitionId, string? justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        // The body matches CreateRoleAssignment exactly, so both calls post the same request.
        var requestBody = new UnifiedRoleAssignmentScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminAssign,

            Justification = justification,
            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(startDateTime, endDateTime)
        };

        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleAssignmentScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }

    /// <summary>
    /// AdminUpdate replaces the schedule of an existing assignment with the given start and end.
    /// </summary>
    public void UpdateRoleAssignment(string userPrincipalId, string roleDefinitionId, string? justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        var requestBody = new UnifiedRoleAssignmentScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminUpdate,

            Justification = justification,
            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(startDateTime, endDateTime)
        };

        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleAssignmentScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }

    /// <summary>
    /// This overload hands only a duration to GetRequestSchedule instead of explicit start and end
    /// dates.
    /// </summary>
    public void UpdateRoleAssignment(string userPrincipalId, string roleDefinitionId, string? justification, TimeSpan duration)
    {
        var requestBody = new UnifiedRoleAssignmentScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminUpdate,

            Justification = justification,
            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(duration)
        };

        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleAssignmentScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }

    /// <summary>
    /// AdminExtend is sent with only the new end date and no start, using the end-date overload of
    /// GetRequestSchedule.
    /// </summary>
    public void ExtendRoleAssignment(string userPrincipalId, string roleDefinitionId, string? justification, DateTimeOffset? endDateTime)
    {
        var requestBody = new UnifiedRoleAssignmentScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminExtend,

            Justification = justification,
            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(endDateTime)
        };

        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleAssignmentScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }

    /// <summary>
    /// Eligibility counterpart of the start/end UpdateRoleAssignment, posting AdminUpdate to the
    /// eligibility schedule requests.
    /// </summary>
    public void UpdateRoleEligibility(string userPrincipalId, string roleDefinitionId, string? justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        var requestBody = new UnifiedRoleEligibilityScheduleRequest
        {
            Action = UnifiedRoleScheduleRequestActions.AdminUpdate,

            Justification = justification,
            RoleDefinitionId = roleDefinitionId,
            DirectoryScopeId = "/",
            PrincipalId = userPrincipalId,
            ScheduleInfo = MicrosoftGraphApiClientPimUtils.GetRequestSchedule(startDateTime, endDateTime)
        };

        Task.Run(async () =>
            await Client.RoleManagement.Directory.RoleEligibilityScheduleRequests.PostAsync(requestBody)
        ).Wait();
    }
}
