namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>
/// ConnectWise API: ticket severity (set together with the priority; no caller names a value yet).
/// </summary>
public enum ConnectWiseApiTicketSeverity
{
}
