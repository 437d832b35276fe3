namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup job.
/// </summary>
public class BackupJob
{
    public string LatestResultReason { get; set; }
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool IsDeleted { get; set; }
    public int LatestResult { get; set; }
    public string Description { get; set; }
    public DateTime? CreationDate { get; set; }
    public long? Version { get; set; }
    public int Type { get; set; }
    public bool Enabled { get; set; }
}
