using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Status of the Microsoft 365 Backup service apps of a tenant.
/// </summary>
public class M365BackupServiceAppStatus
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public string ServiceAppId { get; set; }
    public M365BackupServiceAppStatusType Status { get; set; }
    public System.DateTime? EffectiveDateTime { get; set; }
    public string ErrorMessage { get; set; }
    public string TenantId { get; set; }
    public string BackupServiceStatus { get; set; }
    public List<M365BackupServiceAppInfo> ServiceApps { get; set; } = new List<M365BackupServiceAppInfo>();
    public bool TakeoverRequired { get; set; }
    public bool ActivationBlockedPendingConfirmation { get; set; }
    public string ExistingControllerAppId { get; set; }
    public string ExistingControllerStatus { get; set; }
    public System.DateTime? GracePeriodEndDateTime { get; set; }
    public System.DateTime? BillingExposureEndDateTime { get; set; }
}
