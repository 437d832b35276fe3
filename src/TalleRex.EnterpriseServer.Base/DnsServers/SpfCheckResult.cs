namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// DNS: spf check result (a result of esBotService; no caller reads its members yet).
/// </summary>
public class SpfCheckResult
{
}
