namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 report object session row.
/// </summary>
public class VeeamO365ReportObjectSessionRow
{
    public int SessionId { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public string JobName { get; set; }
    public VeeamO365JobSessionStatus? SessionStatus { get; set; }
    public VeeamO365JobSessionObjectStatus? ObjectStatus { get; set; }
    public List<VeeamO365JobSessionLog> Logs { get; set; }
}
