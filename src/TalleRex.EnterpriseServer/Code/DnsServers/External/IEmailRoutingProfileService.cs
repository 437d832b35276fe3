using TalleRex.EnterpriseServer.Base.DnsServers;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Works out where a domain's mail is routed (its MX and gateways). esBotService's controller passes its calls on to it.
/// </summary>
public interface IEmailRoutingProfileService
{
    Task<EmailRoutingProfile> GetEmailRoutingProfile(int itemId, string domain);
}
