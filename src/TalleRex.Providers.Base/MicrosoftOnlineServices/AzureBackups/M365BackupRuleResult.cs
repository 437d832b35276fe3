using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Outcome of adding, reading or removing an inclusion rule of a protection policy.
/// </summary>
public class M365BackupRuleResult
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public bool Deleted { get; set; }
    public bool UnprotectedEnrolledItems { get; set; }
    public string RuleId { get; set; }
    public string PolicyId { get; set; }
    public string Workload { get; set; }
    public string Expression { get; set; }
    public string Status { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public bool HasBeenApplied { get; set; }
}
