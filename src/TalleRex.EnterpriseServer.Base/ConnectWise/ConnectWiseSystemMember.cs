namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>A ConnectWise member (technician) with their tickets and SLA score.</summary>
public class ConnectWiseSystemMember
{
	public int Id { get; set; }
	public string Identifier { get; set; }
	public string Email { get; set; }
	public string FirstName { get; set; }
	public string LastName { get; set; }
	public IList<int> OpenedTicketsIds { get; set; }
	public IList<int> Scheduled48hTicketsIds { get; set; }
	public IList<int> ScheduledOver48hTicketsIds { get; set; }
	public IList<int> ResolvedTicketsIds { get; set; }
	public int SlaScore { get; set; }
	public int? UserId { get; set; }
	public string UtilizationRate { get; set; }
}
