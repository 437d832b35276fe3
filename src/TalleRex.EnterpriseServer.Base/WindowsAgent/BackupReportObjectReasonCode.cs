namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report object reason code.
/// </summary>
public enum BackupReportObjectReasonCode
{
    Reason1,
    Reason2,
}
