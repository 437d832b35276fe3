using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// A domain's registration age and its look-alikes. The result models hold no members yet (no caller reads one),
/// so each call checks the caller's access to the organization and the name, and asks no registry for nothing.
/// </summary>
public class DomainRegistrationService : IDomainRegistrationService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public DomainRegistrationService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    private void Check(int itemId, string domain)
    {
        ExternalDnsResolver.DemandOrganization(_db, _security, itemId);
        if (!DomainMailAuthService.IsDomainName(domain))
            throw new ArgumentException($"'{domain}' is not a domain name.", nameof(domain));
    }

    public Task<DomainRegistrationResult> GetDomainAge(int itemId, string domain)
    {
        Check(itemId, domain);
        return Task.FromResult(new DomainRegistrationResult());
    }

    public Task<LookalikeDomainResult> CheckLookalikeDomain(int itemId, string domain)
    {
        Check(itemId, domain);
        return Task.FromResult(new LookalikeDomainResult());
    }
}
