namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report object category.
/// </summary>
public enum BackupReportObjectCategory
{
    None,
    Sucess,
    LastSeenError,
    RestorePointError,
    CopyCountError,
    NotSeen,
    RpoError,
}
