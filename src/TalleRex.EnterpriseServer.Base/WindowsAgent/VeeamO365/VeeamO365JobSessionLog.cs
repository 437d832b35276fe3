namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 job session log.
/// </summary>
public class VeeamO365JobSessionLog
{
    public Guid VeeamId { get; set; }
    public DateTime? StartDateUtc { get; set; }
    public DateTime? EndDateUtc { get; set; }
    public string Title { get; set; }
}
