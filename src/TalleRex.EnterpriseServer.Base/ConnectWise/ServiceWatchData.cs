namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>The service watch of a span: its totals and the metrics per technician.</summary>
public class ServiceWatchData
{
	public ServiceWatchSummary Summary { get; set; } = new();
	public List<ServiceWatchTechnicianMetrics> Technicians { get; set; } = new();
}
