namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup restore point.
/// </summary>
public class BackupRestorePoint
{
    public Guid Id { get; set; }
    public Guid StorageId { get; set; }
    public Guid ObjectId { get; set; }
    public bool IsCorrupted { get; set; }
    public bool IsConsistent { get; set; }
    public int State { get; set; }
    public int Type { get; set; }
    public int Alg { get; set; }
    public bool IsRecheckCorrupted { get; set; }
    public DateTime CreationTime { get; set; }
    public long ApproxSize { get; set; }
    public Guid JobId { get; set; }
}
