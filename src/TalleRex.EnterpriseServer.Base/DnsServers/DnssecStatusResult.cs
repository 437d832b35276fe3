namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// DNS: dnssec status result (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DnssecStatusResult
{
}
