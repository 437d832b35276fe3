namespace TalleRex.Core.WebPortal.Client.Pages.Settings.AzureGdap;

/// <summary>
/// How a delegated admin relationship stands against the policy: the result of its policy check
/// (compliant or not), or Unknown while the check has not been done or has failed.
/// </summary>
public enum AdminRelationshipComplianceState
{
    Unknown,
    Compliant,
    NonCompliant,
}
