namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 job session.
/// </summary>
public class VeeamO365JobSession
{
    public VeeamO365Job Job { get; set; }
    public DateTime UpdateDate { get; set; }
    public DateTime CreationDate { get; set; }
    public int Id { get; set; }
    public int JobId { get; set; }
    public Guid VeeamId { get; set; }
    public DateTime? StartDateUtc { get; set; }
    public DateTime? EndDateUtc { get; set; }
    public VeeamO365JobSessionStatus? Status { get; set; }
    public List<VeeamO365JobSessionLog> Logs { get; set; }
    public List<VeeamO365JobSessionObject> Objects { get; set; }
}
