namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: the backup results a report notification is sent for; any combination can be set.
/// </summary>
[Flags]
public enum BackupReportObjectResultFlag
{
    None = 0,
    Success = 1,
    Error = 2,
    Warning = 4,
}
