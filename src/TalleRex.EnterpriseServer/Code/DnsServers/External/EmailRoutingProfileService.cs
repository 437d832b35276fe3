using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Where a domain's mail is routed. The profile model holds no members yet (no caller reads one), so, like the other
/// mail checks, the call checks the caller's access to the organization and the name, and makes no MX lookup whose
/// answer nothing could carry.
/// </summary>
public class EmailRoutingProfileService : IEmailRoutingProfileService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public EmailRoutingProfileService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public Task<EmailRoutingProfile> GetEmailRoutingProfile(int itemId, string domain)
    {
        ExternalDnsResolver.DemandOrganization(_db, _security, itemId);
        if (!DomainMailAuthService.IsDomainName(domain))
            throw new ArgumentException($"'{domain}' is not a domain name.", nameof(domain));
        return Task.FromResult(new EmailRoutingProfile());
    }
}
