namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// DNS: lookalike domain result (a result of esBotService; no caller reads its members yet).
/// </summary>
public class LookalikeDomainResult
{
}
