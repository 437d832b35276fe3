namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>
/// ConnectWise API: connect wise api ticket audit entry (a result of esBotService; no caller reads its members yet).
/// </summary>
public class ConnectWiseApiTicketAuditEntry
{
}
