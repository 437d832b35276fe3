namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>The service watch metrics of one technician.</summary>
public class ServiceWatchTechnicianMetrics
{
	public string MemberIdentifier { get; set; }
	public string MemberName { get; set; }
	public int? UserId { get; set; }
	public int Missed { get; set; }
	public int FollowUps { get; set; }
	public int OldCurrent { get; set; }
	public int OldCrossed { get; set; }
	public int TouchPoints { get; set; }
	public int DistinctTickets { get; set; }
	public double AvgTouchpoints { get; set; }
	public int Escalations { get; set; }
}
