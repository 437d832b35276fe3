using System;
using System.Net;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// The mail authentication checks of an organization's domain. Their result models hold no members yet (no caller
/// reads one), so each call checks the caller's access to the organization and its arguments, and makes no lookup
/// whose answer nothing could carry.
/// </summary>
public class DomainMailAuthService : IDomainMailAuthService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public DomainMailAuthService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    /// <summary>A host name of two labels or more (IDN taken in its ASCII form).</summary>
    internal static bool IsDomainName(string? name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return false;
        try
        {
            var ascii = new global::System.Globalization.IdnMapping().GetAscii(name.Trim().TrimEnd('.'));
            return Uri.CheckHostName(ascii) == UriHostNameType.Dns && ascii.Contains('.');
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    private void Check(int itemId, string domain)
    {
        ExternalDnsResolver.DemandOrganization(_db, _security, itemId);
        if (!IsDomainName(domain))
            throw new ArgumentException($"'{domain}' is not a domain name.", nameof(domain));
    }

    private static void CheckIp(string senderIp)
    {
        if (!string.IsNullOrWhiteSpace(senderIp) && !IPAddress.TryParse(senderIp.Trim(), out _))
            throw new ArgumentException($"'{senderIp}' is not an IP address.", nameof(senderIp));
    }

    public Task<DomainMailAuthResult> GetDomainMailAuth(int itemId, string domain, string dkimSelector, string senderIp)
    {
        Check(itemId, domain);
        CheckIp(senderIp);
        if (!string.IsNullOrWhiteSpace(dkimSelector) && Uri.CheckHostName(dkimSelector.Trim()) != UriHostNameType.Dns)
            throw new ArgumentException($"'{dkimSelector}' is not a DKIM selector.", nameof(dkimSelector));
        return Task.FromResult(new DomainMailAuthResult());
    }

    public Task<SpfCheckResult> CheckSpfResult(int itemId, string domain, string senderIp)
    {
        Check(itemId, domain);
        CheckIp(senderIp);
        return Task.FromResult(new SpfCheckResult());
    }

    public Task<DmarcAlignmentResult> CheckDmarcAlignment(int itemId, string headerFrom, string mailFrom, string dkimDomain, string spfResult, string dkimResult)
    {
        Check(itemId, headerFrom);
        return Task.FromResult(new DmarcAlignmentResult());
    }

    public Task<DomainEmailSecurityFindings> GetDomainEmailSecurityFindings(int itemId, string domain)
    {
        Check(itemId, domain);
        return Task.FromResult(new DomainEmailSecurityFindings());
    }
}
