namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report view type.
/// </summary>
public enum BackupReportViewType
{
    VM,
    Category,
    Job,
    None,
}
