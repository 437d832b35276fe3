namespace TalleRex.Core.WebPortal.Controllers.Settings.AzureGdap
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

    /// <summary>
    /// Actions of the WebPortal server's DelegatedAdminRelationshipsController, called by the client through its proxy.
    /// </summary>
    public interface IDelegatedAdminRelationshipsController
    {
        Task<DelegatedAdminRelationshipUi[]> GetDelegatedAdminRelationships(bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive);

        Task<DelegatedAdminRelationshipUi[]> GetDelegatedAdminRelationshipsForTenant(int orgItemId, bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive);

        Task<AccessAssignmentUi[]> GetAccessAssignments(string adminRelationshipId);

        Task<bool> CheckAccessAssignments(DelegatedAdminRelationshipUi adminRelationship);

        Task CreateDelegatedAdminRelationship(int orgItemId, string selectedPolicyName);

        Task DeleteDelegatedAdminRelationship(int orgItemId, DelegatedAdminRelationshipUi adminRelationshipUi);

        Task CreateAdminRelationshipApprovalRequest(string adminRelationshipId);

        Task SendAdminRelationshipInvitation(int orgItemId, string adminRelationshipId);

        Task CreateAdminRelationshipTerminateRequest(string adminRelationshipId);

        Task CreateAdminRelationshipAccessAssignments(int orgItemId, DelegatedAdminRelationshipUi adminRelationship);

        Task<bool> CheckPolicyMatch(DelegatedAdminRelationshipUi adminRelationship);
    }
}
