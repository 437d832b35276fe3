namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// DNS: domain mail auth result (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DomainMailAuthResult
{
}
