namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// DNS: domain email security findings (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DomainEmailSecurityFindings
{
}
