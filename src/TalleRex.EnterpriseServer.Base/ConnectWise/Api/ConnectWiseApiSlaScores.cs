namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>The SLA values of the ConnectWise dashboard.</summary>
public enum ConnectWiseApiSlaScores
{
	Lag,
	Compliance,
	Responded,
	RespPlan,
	Resolved,
	UtilizationRate,
}
