using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// Outcome of enabling the backup billing service or reactivating the policies: service state before and after, and per-policy activations.
/// </summary>
public class M365BackupOnboardingResultUi
{
    public string ServiceStatusBefore { get; set; }
    public string ServiceStatusAfter { get; set; }
    public string DisableReasonBefore { get; set; }
    public string DisableReasonAfter { get; set; }
    public string BackupServiceConsumerAfter { get; set; }
    public List<M365BackupPolicyActivationUi> PolicyActivations { get; set; } = new List<M365BackupPolicyActivationUi>();
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public bool BillingBoundToUs { get; set; }
    public bool ServiceEnabled { get; set; }
    public int ActivatedCount { get; set; }
    public int FailedCount { get; set; }
    public int InFlightCount { get; set; }
}
