namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A ConnectWise service ticket as the customer-facing ticket pages see it.</summary>
public class ConnectWiseApiTicket
{
	public int Id { get; set; }
	public string? Summary { get; set; }
	public string? InitialDescription { get; set; }
	public ConnectWiseApiReference? Status { get; set; }
	public bool IsClosed { get; set; }
	public string? PriorityName { get; set; }
	public ConnectWiseApiReference? Board { get; set; }
	public ConnectWiseApiReference? Type { get; set; }
	public ConnectWiseApiReference? SubType { get; set; }
	public string? ContactEmailAddress { get; set; }
	/// <summary>Names of the members assigned to the ticket.</summary>
	public List<string>? Resources { get; set; }
	public DateTimeOffset? DateEntered { get; set; }
	public DateTimeOffset? LastUpdated { get; set; }
	public DateTimeOffset DueDate { get; set; }
}
