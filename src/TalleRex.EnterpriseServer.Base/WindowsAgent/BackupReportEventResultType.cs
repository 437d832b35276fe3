namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: result of a backup report event. The web portal casts it by number, so the
/// order is that of the portal's BackupReportEventResultTypeUi.
/// </summary>
public enum BackupReportEventResultType
{
    Success,
    Warning,
    Error,
    NotSeen,
}
