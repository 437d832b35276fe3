namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Result of activating one Microsoft 365 Backup protection policy.
/// </summary>
public class M365BackupPolicyActivation
{
    public string PolicyId { get; set; }
    public string Workload { get; set; }
    public string DisplayName { get; set; }
    public string StatusBefore { get; set; }
    public string StatusAfter { get; set; }
    public int UnitCount { get; set; }
    public M365BackupActivationOutcome Outcome { get; set; }
    public string ErrorMessage { get; set; }
}
