namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// DNS: email routing profile (a result of esBotService; no caller reads its members yet).
/// </summary>
public class EmailRoutingProfile
{
}
