using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Outcome of onboarding a tenant to Microsoft 365 Backup.
/// </summary>
public class M365BackupOnboardingResult
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public string ServiceStatusBefore { get; set; }
    public string ServiceStatusAfter { get; set; }
    public string DisableReasonBefore { get; set; }
    public string DisableReasonAfter { get; set; }
    public string BackupServiceConsumerAfter { get; set; }
    public List<M365BackupPolicyActivation> PolicyActivations { get; set; } = new List<M365BackupPolicyActivation>();
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public bool BillingBoundToUs { get; set; }
    public bool ServiceEnabled { get; set; }
    public int ActivatedCount { get; set; }
    public int FailedCount { get; set; }
    public int InFlightCount { get; set; }
}
