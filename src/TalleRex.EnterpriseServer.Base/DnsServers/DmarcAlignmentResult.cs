namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// DNS: dmarc alignment result (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DmarcAlignmentResult
{
}
