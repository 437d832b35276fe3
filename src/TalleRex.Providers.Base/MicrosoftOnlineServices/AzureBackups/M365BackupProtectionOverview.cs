using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// State of Microsoft 365 Backup for a tenant: the backup service and its protection policies with unit totals.
/// </summary>
public class M365BackupProtectionOverview
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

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
    public List<M365BackupProtectionPolicy> Policies { get; set; } = new List<M365BackupProtectionPolicy>();
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
