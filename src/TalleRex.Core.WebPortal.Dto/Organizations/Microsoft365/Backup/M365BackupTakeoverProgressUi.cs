using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// Where the guided onboarding (takeover) of Microsoft 365 Backup stands: stage, runs, completed steps and a pending activation. NotStarted when it never ran.
/// </summary>
public class M365BackupTakeoverProgressUi
{
    public string Stage { get; set; }
    public bool DerivedFromTenant { get; set; }
    public int RunCount { get; set; }
    public System.DateTime? LastRunDateTimeUtc { get; set; }
    public string LastOutcome { get; set; }
    public string LastError { get; set; }
    public List<string> CompletedSteps { get; set; } = new List<string>();
    public bool ActivationPending { get; set; }
    public bool ActivationDue { get; set; }
    public System.DateTime? ActivationEffectiveDateTimeUtc { get; set; }
    public bool NeedsResume { get; set; }
    public string SubscriptionId { get; set; }
    public string ResourceGroup { get; set; }
    public string Region { get; set; }
}
