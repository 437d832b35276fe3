namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup job session.
/// </summary>
public class BackupJobSession
{
    public string LogXml { get; set; }
    public Guid Id { get; set; }
    public Guid JobId { get; set; }
    public DateTime CreationTime { get; set; }
    public DateTime EndTime { get; set; }
    public int Result { get; set; }
    public int Progress { get; set; }
    public string Reason { get; set; }
}
