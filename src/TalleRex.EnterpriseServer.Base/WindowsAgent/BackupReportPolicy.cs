namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report policy.
/// </summary>
public class BackupReportPolicy
{
    public int? MaxLastSeenDaysCount { get; set; }
    public int? MinRestorePointsCount { get; set; }
    public int? MinValidCopyCount { get; set; }
    public int? MinRpoDaysAllowed { get; set; }
    public bool AllowCustomerOverride { get; set; }
}
