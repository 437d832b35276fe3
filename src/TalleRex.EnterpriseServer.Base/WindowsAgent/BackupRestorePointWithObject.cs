namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: a backup restore point together with the object it restores.
/// </summary>
public class BackupRestorePointWithObject : BackupRestorePoint
{
    public BackupObject Object { get; set; }
}
