using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Outcome of taking over Microsoft 365 Backup of a tenant from another controller app.
/// </summary>
public class M365BackupTakeoverResult
{
    public List<string> CompletedSteps { get; set; } = new List<string>();
    public string Stage { get; set; }
    public string RefusalReason { get; set; }
    public bool WasRefused { get; set; }
    public bool TenantIsReadOnly { get; set; }
    public M365BackupPreflightResult Preflight { get; set; }
    public bool PreflightFailed { get; set; }
    public bool TakeoverConfirmationRequired { get; set; }
    public string ExistingControllerAppId { get; set; }
    public string ExistingControllerStatus { get; set; }
    public bool ActivationPending { get; set; }
    public System.DateTime? ActivationEffectiveDateTime { get; set; }
    public bool MustRerunAfterGracePeriod { get; set; }
    public bool BillingPolicyCreated { get; set; }
    public string BillingPolicyApplicationId { get; set; }
    public string BillingPolicyAzureSubscriptionId { get; set; }
    public bool BillingPolicyUsable { get; set; }
    public string BackupServiceConsumer { get; set; }
    public string ServiceStatus { get; set; }
    public string DisableReason { get; set; }
    public int PoliciesActivated { get; set; }
    public int PoliciesFailed { get; set; }
    public int ProtectedUnits { get; set; }
    public int TotalUnits { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public bool IsFullyProtecting { get; set; }
    public bool NeedsFollowUp { get; set; }
}
