namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;

    /// <summary>
    /// Actions of the WebPortal server's UserEntraRolesPimController, called by the client through its proxy.
    /// </summary>
    public interface IUserEntraRolesPimController
    {
        Task<EntraRoleAssignmentUi[]?> GetRoleAssignmentInstances(int orgItemId, string userPrincipalId);

        Task<EntraRoleAssignmentUi[]?> GetRoleEligibilityInstances(int orgItemId, string userPrincipalId);

        Task RemoveRoleEligibility(int orgItemId, string userPrincipalId, string roleDefinitionId);

        Task CreateRoleEligibility(int orgItemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime);

        Task RemoveRoleAssignment(int orgItemId, string userPrincipalId, string roleDefinitionId);

        Task ActivateEligibleRoleAssignment(int orgItemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime);

        Task<DirectoryRoleUi[]?> GetDirectoryRoleTemplates(int orgItemId);

        Task<EntraRoleAssignmentUi[]?> GetExpiredRoleAssignments(int itemId, string userPrincipalId);

        Task CreateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime);

        Task UpdateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime);

        Task UpdateRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime);

        Task ExtendRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime);
    }
}
