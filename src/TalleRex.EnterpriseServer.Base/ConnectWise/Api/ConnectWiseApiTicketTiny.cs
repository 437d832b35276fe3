namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A ticket with its SLA scores and times, as listed in the SLA details.</summary>
public class ConnectWiseApiTicketTiny
{
	public string Id { get; set; }
	public string PriorityName { get; set; }
	public string Summary { get; set; }
	public string Contact { get; set; }
	public string Owner { get; set; }
	public string Company { get; set; }
	public string Board { get; set; }
	public string[] Techs { get; set; }
	public double? SLAScore { get; set; }
	public double? SlaScoreRespond { get; set; }
	public double? SlaScorePlan { get; set; }
	public double? SlaScoreResolved { get; set; }
	public string Lag { get; set; }
	public int? ResolveMinutes { get; set; }
	public int? ResPlanMinutes { get; set; }
	public int? RespondMinutes { get; set; }
	public int? RespondedHours { get; set; }
	public int? ResplanHours { get; set; }
	public int? ResolutionHours { get; set; }
}
