namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>
/// ConnectWise API: ticket impact (set together with the priority; no caller names a value yet).
/// </summary>
public enum ConnectWiseApiTicketImpact
{
}
