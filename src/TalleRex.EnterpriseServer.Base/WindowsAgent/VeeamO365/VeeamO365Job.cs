namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 job.
/// </summary>
public class VeeamO365Job
{
    public DateTime UpdateDate { get; set; }
    public DateTime CreationDate { get; set; }
    public int Id { get; set; }
    public Guid VeeamId { get; set; }
    public string Name { get; set; }
}
