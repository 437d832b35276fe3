using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Progress of taking over Microsoft 365 Backup of a tenant.
/// </summary>
public class M365BackupTakeoverProgress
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
