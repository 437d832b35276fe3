using TalleRex.EnterpriseServer.Base.DnsServers;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Checks a domain's mail authentication (SPF, DKIM, DMARC) and its email security findings. esBotService's controller passes its calls on to it.
/// </summary>
public interface IDomainMailAuthService
{
    Task<DomainMailAuthResult> GetDomainMailAuth(int itemId, string domain, string dkimSelector, string senderIp);
    Task<SpfCheckResult> CheckSpfResult(int itemId, string domain, string senderIp);
    Task<DmarcAlignmentResult> CheckDmarcAlignment(int itemId, string headerFrom, string mailFrom, string dkimDomain, string spfResult, string dkimResult);
    Task<DomainEmailSecurityFindings> GetDomainEmailSecurityFindings(int itemId, string domain);
}
