namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// Activation of one protection policy during onboarding: its status before and after, and the outcome (the provider's outcome name).
/// </summary>
public class M365BackupPolicyActivationUi
{
    public string PolicyId { get; set; }
    public string Workload { get; set; }
    public string DisplayName { get; set; }
    public string StatusBefore { get; set; }
    public string StatusAfter { get; set; }
    public string Outcome { get; set; }
    public string ErrorMessage { get; set; }
}
