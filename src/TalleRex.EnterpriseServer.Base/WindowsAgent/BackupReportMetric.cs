namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report metric.
/// </summary>
public enum BackupReportMetric
{
    None,
    Offline,
    ConnectError,
    LicenseError,
    LowSpace,
    NotSeen,
}
