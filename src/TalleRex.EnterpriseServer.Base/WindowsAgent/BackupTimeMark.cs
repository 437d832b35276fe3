namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup time mark.
/// </summary>
public class BackupTimeMark
{
}
