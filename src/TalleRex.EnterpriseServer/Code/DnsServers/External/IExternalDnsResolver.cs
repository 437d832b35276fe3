using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Looks DNS records and DNSSEC status up on public resolvers, for an organization's domains. esBotService's controller passes its calls on to it.
/// </summary>
public interface IExternalDnsResolver
{
    /// <summary>
    /// The records of <paramref name="name"/> of the given type. <paramref name="itemId"/> is the organization whose
    /// domain policy (resolvers, timeout, retries) applies; 0 when the lookup is for no organization (the WebDAV
    /// portal's RDS feed discovery by a login's domain), which takes the system's policy.
    /// </summary>
    Task<ExternalDnsLookupResult> LookupDnsRecords(int itemId, string name, DnsRecordType recordType);
    Task<DnssecStatusResult> GetDnssecStatus(int itemId, string domain);

    /// <summary>
    /// The domain's registration, asked of its top-level domain's WHOIS server (the host "&lt;tld&gt;.whois-servers.net",
    /// found through the policy's resolvers) on the policy's WHOIS port, timeout and retries.
    /// </summary>
    Task<DomainWhoisInfo> LookupWhois(int itemId, string domain);
}
