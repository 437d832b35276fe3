namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureGdap;

/// <summary>
/// Row actions on a delegated admin relationship (TenantAdminRelationships).
/// </summary>
public enum TenantAdminRelationshipAction
{
    Delete,
    AccessAssignments,
    RequestApproval,
    Terminate,
    SendReminder
}
