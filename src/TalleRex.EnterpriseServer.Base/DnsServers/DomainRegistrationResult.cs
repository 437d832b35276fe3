namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// DNS: domain registration result (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DomainRegistrationResult
{
}
