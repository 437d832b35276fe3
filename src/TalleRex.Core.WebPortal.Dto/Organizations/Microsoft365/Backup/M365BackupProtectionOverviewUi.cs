using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// State of Microsoft 365 Backup for the tenant: the backup service (status, disable reason, deadlines, raw status) and its protection policies with unit totals.
/// </summary>
public class M365BackupProtectionOverviewUi
{
    public string ServiceStatus { get; set; }
    public string DisableReason { get; set; }
    public string BackupServiceConsumer { get; set; }
    public System.DateTime? ServiceStatusLastModifiedDateTime { get; set; }
    public System.DateTime? RestoreAllowedTillDateTime { get; set; }
    public System.DateTime? GracePeriodDateTime { get; set; }
    public string RawServiceStatusJson { get; set; }
    public bool IsServiceEnabled { get; set; }
    public bool IsProtecting { get; set; }
    public bool HasInactivePolicyWhileEnabled { get; set; }
    public int TotalUnits { get; set; }
    public int ProtectedUnits { get; set; }
    public int ErroredUnits { get; set; }
    public List<M365BackupProtectionPolicyUi> Policies { get; set; } = new List<M365BackupProtectionPolicyUi>();
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
