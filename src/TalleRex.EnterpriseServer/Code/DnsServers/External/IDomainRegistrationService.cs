using TalleRex.EnterpriseServer.Base.DnsServers;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Reads a domain's registration (its age) and checks for look-alike domains. esBotService's controller passes its calls on to it.
/// </summary>
public interface IDomainRegistrationService
{
    Task<DomainRegistrationResult> GetDomainAge(int itemId, string domain);
    Task<LookalikeDomainResult> CheckLookalikeDomain(int itemId, string domain);
}
