namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureGdap;

/// <summary>
/// Result of checking a relationship against the policy: no answer, matches, or does not match.
/// </summary>
public enum TenantAdminRelationshipComplianceState
{
    Unknown,
    Compliant,
    NonCompliant
}
