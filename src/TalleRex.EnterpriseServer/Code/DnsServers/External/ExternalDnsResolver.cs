using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DnsClient;
using DnsClient.Protocol;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Asks DNS from outside the panel's own zones, as the world sees a domain. The resolvers, timeout and retries are
/// those of the domain policy (DomainPolicyExternalDnsResolvers...) of the organization's owner, or of the
/// administrator's (user 1) for a lookup of no organization; a policy that names no resolver takes the ones that
/// this machine is set up with.
/// </summary>
public class ExternalDnsResolver : IExternalDnsResolver
{
    /// <summary>The user whose domain policy a lookup of no organization takes: the administrator, root of the user tree.</summary>
    private const int SystemUserId = 1;

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IUserController _users;

    public ExternalDnsResolver(EnterpriseServerContext db, SecurityContext security, IUserController users)
    {
        _db = db;
        _security = security;
        _users = users;
    }

    /// <summary>The space of the organization item; throws when there is none or the caller may not read it.</summary>
    internal static int DemandOrganization(EnterpriseServerContext db, SecurityContext security, int itemId)
    {
        var packageId = db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault()
            ?? throw new InvalidOperationException($"Organization {itemId} is not found.");
        OperatingSystemController.DemandPackage(db, security, packageId);
        return packageId;
    }

    /// <summary>The domain policy's values by name, for the organization item (its owner's, inherited) or the system.</summary>
    private Dictionary<string, string> Policy(int itemId)
    {
        if (itemId > 0)
        {
            var packageId = DemandOrganization(_db, _security, itemId);
            var ownerId = _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.UserID).First();
            var settings = _users.GetUserSettings(ownerId, UserSettings.DOMAIN_POLICY);
            return (settings?.SettingsArray ?? []).Where(s => s?.Length >= 2)
                .GroupBy(s => s[0], StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.Last()[1] ?? "", StringComparer.OrdinalIgnoreCase);
        }
        // The system's policy is read as stored: the lookup may come before any sign-in (the WebDAV portal's feed discovery).
        return _db.UserSettings.Where(s => s.UserID == SystemUserId && s.SettingsName == UserSettings.DOMAIN_POLICY).ToList()
            .GroupBy(s => s.PropertyName, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.Last().PropertyValue ?? "", StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>A client on the policy's resolvers (the machine's own when it names none), timeout and retries.</summary>
    internal LookupClient Client(int itemId)
    {
        var policy = Policy(itemId);
        var resolvers = ExternalDnsResolverList.Parse(policy.GetValueOrDefault(UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RESOLVERS) ?? "").Resolvers;
        var options = resolvers.Count > 0
            ? new LookupClientOptions(resolvers.Select(a => new IPEndPoint(a, 53)).ToArray())
            : new LookupClientOptions();
        options.UseCache = false;
        options.ThrowDnsErrors = false;
        options.ContinueOnDnsError = true;
        if (int.TryParse(policy.GetValueOrDefault(UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_TIMEOUT_MS), NumberStyles.Integer, CultureInfo.InvariantCulture, out var timeout) && timeout > 0)
            options.Timeout = TimeSpan.FromMilliseconds(timeout);
        if (int.TryParse(policy.GetValueOrDefault(UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RETRIES), NumberStyles.Integer, CultureInfo.InvariantCulture, out var retries) && retries >= 0)
            options.Retries = retries;
        return new LookupClient(options);
    }

    private static QueryType QueryTypeOf(DnsRecordType type) => type switch
    {
        DnsRecordType.A => QueryType.A,
        DnsRecordType.AAAA => QueryType.AAAA,
        DnsRecordType.NS => QueryType.NS,
        DnsRecordType.MX => QueryType.MX,
        DnsRecordType.CNAME => QueryType.CNAME,
        DnsRecordType.SOA => QueryType.SOA,
        DnsRecordType.TXT => QueryType.TXT,
        DnsRecordType.SRV => QueryType.SRV,
        DnsRecordType.CAA => QueryType.CAA,
        DnsRecordType.PTR => QueryType.PTR,
        DnsRecordType.DNSKEY => QueryType.DNSKEY,
        DnsRecordType.DS => QueryType.DS,
        DnsRecordType.NAPTR => QueryType.NAPTR,
        DnsRecordType.SSHFP => QueryType.SSHFP,
        DnsRecordType.TLSA => QueryType.TLSA,
        DnsRecordType.URI => QueryType.URI,
        DnsRecordType.RRSIG => QueryType.RRSIG,
        DnsRecordType.NSEC => QueryType.NSEC,
        _ => throw new NotSupportedException($"Records of type {type} are not looked up outside."),
    };

    private static string Name(DnsString name) => name.Value.TrimEnd('.');

    /// <summary>The answer's record in the panel's form; for TXT the strings of the record are joined, as one text.</summary>
    private static DnsRecord ToRecord(DnsResourceRecord answer, DnsRecordType type)
    {
        var record = new DnsRecord
        {
            RecordName = Name(answer.DomainName),
            RecordType = type,
            TimeToLive = (uint)Math.Max(0, answer.TimeToLive),
        };
        switch (answer)
        {
            case AddressRecord a: record.RecordData = a.Address.ToString(); break;
            case NsRecord ns: record.RecordData = Name(ns.NSDName); break;
            case MxRecord mx: record.RecordData = Name(mx.Exchange); record.MxPriority = mx.Preference; break;
            case CNameRecord cname: record.RecordData = Name(cname.CanonicalName); break;
            case SoaRecord soa: record.RecordData = Name(soa.MName); break;
            case TxtRecord txt: record.RecordData = string.Concat(txt.Text); record.RecordText = record.RecordData; break;
            case SrvRecord srv:
                record.RecordData = Name(srv.Target);
                record.SrvPriority = srv.Priority;
                record.SrvWeight = srv.Weight;
                record.SrvPort = srv.Port;
                break;
            case CaaRecord caa:
                record.CaaFlags = caa.Flags;
                record.CaaTag = caa.Tag;
                record.CaaValue = caa.Value;
                record.RecordData = caa.Value;
                break;
            case PtrRecord ptr: record.RecordData = Name(ptr.PtrDomainName); break;
            // The record's text form is "name ttl class type data...": the data is what follows the first four fields.
            default: record.RecordData = string.Join(" ", answer.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(4)); break;
        }
        return record;
    }

    public async Task<ExternalDnsLookupResult> LookupDnsRecords(int itemId, string name, DnsRecordType recordType)
    {
        if (string.IsNullOrWhiteSpace(name))
            return new ExternalDnsLookupResult();
        var queryType = QueryTypeOf(recordType);
        var response = await Client(itemId).QueryAsync(name.Trim().TrimEnd('.'), queryType);
        if (response.HasError)
            return new ExternalDnsLookupResult();
        return new ExternalDnsLookupResult
        {
            Records = response.Answers.Where(a => (int)a.RecordType == (int)queryType).Select(a => ToRecord(a, recordType)).ToArray(),
        };
    }

    /// <summary>
    /// The DNSSEC status of the domain under the organization's policy. The result model holds no members yet (no
    /// caller reads one), so the call checks the caller's access and the name, and no lookup is made for nothing.
    /// </summary>
    public Task<DnssecStatusResult> GetDnssecStatus(int itemId, string domain)
    {
        if (string.IsNullOrWhiteSpace(domain))
            throw new ArgumentException("A domain is needed.", nameof(domain));
        Policy(itemId);
        return Task.FromResult(new DnssecStatusResult());
    }

    /// <summary>The WHOIS keys that name each part of a registration, as the registries write them.</summary>
    private static readonly string[] ExpiryKeys = ["Registry Expiry Date", "Registrar Registration Expiration Date", "Expiration Date", "Expiry Date", "paid-till", "expires"];
    private static readonly string[] CreationKeys = ["Creation Date", "created", "Registered on"];
    private static readonly string[] UpdatedKeys = ["Updated Date", "last-modified", "changed"];
    private static readonly string[] NotFound = ["No match", "NOT FOUND", "No Data Found", "No entries found", "Status: free", "is available"];

    public async Task<DomainWhoisInfo> LookupWhois(int itemId, string domain)
    {
        var name = domain?.Trim().TrimEnd('.').ToLowerInvariant() ?? "";
        if (!DomainMailAuthService.IsDomainName(name))
            throw new ArgumentException($"'{domain}' is not a domain name.", nameof(domain));
        var policy = Policy(itemId);
        int Setting(string key, int fallback) =>
            int.TryParse(policy.GetValueOrDefault(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) && v >= 0 ? v : fallback;
        var port = Setting(UserSettings.DOMAIN_POLICY_WHOIS_QUERY_PORT, 43);
        var timeout = Setting(UserSettings.DOMAIN_POLICY_WHOIS_DIRECT_TCP_TIMEOUT_MS, 10_000);
        var pause = Setting(UserSettings.DOMAIN_POLICY_WHOIS_QUERY_TIMEOUT_MS, 600);
        var retries = Setting(UserSettings.DOMAIN_POLICY_WHOIS_QUERY_RETRIES, 0);

        var host = name[(name.LastIndexOf('.') + 1)..] + ".whois-servers.net";
        var address = (await Client(itemId).GetHostEntryAsync(host))?.AddressList.FirstOrDefault()
            ?? throw new InvalidOperationException($"The WHOIS server {host} is not found through the domain policy's resolvers.");
        for (var attempt = 0; ; attempt++)
        {
            try
            {
                using var cancel = new global::System.Threading.CancellationTokenSource(timeout > 0 ? timeout : 10_000);
                using var tcp = new TcpClient(address.AddressFamily);
                await tcp.ConnectAsync(address, port, cancel.Token);
                await using var stream = tcp.GetStream();
                await stream.WriteAsync(Encoding.ASCII.GetBytes(name + "\r\n"), cancel.Token);
                using var reader = new global::System.IO.StreamReader(stream, Encoding.UTF8);
                return ParseWhois(await reader.ReadToEndAsync(cancel.Token));
            }
            catch (Exception ex) when (attempt < retries && ex is SocketException or OperationCanceledException or global::System.IO.IOException)
            {
                await Task.Delay(pause);
            }
        }
    }

    /// <summary>The registration's dates, registrar and name servers from the "key: value" lines of a WHOIS answer.</summary>
    private static DomainWhoisInfo ParseWhois(string text)
    {
        var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] is not ('%' or '#' or '>')).Select(l => l.Split(':', 2))
            .Where(p => p.Length == 2).Select(p => (Key: p[0].Trim(), Value: p[1].Trim())).ToList();
        string? Value(string[] keys) => lines.FirstOrDefault(l => keys.Contains(l.Key, StringComparer.OrdinalIgnoreCase) && l.Value.Length > 0).Value;
        DateTime? Date(string[] keys) => DateTime.TryParse(Value(keys), CultureInfo.InvariantCulture,
            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : null;
        var found = lines.Count > 0 && !NotFound.Any(n => text.Contains(n, StringComparison.OrdinalIgnoreCase));
        return new DomainWhoisInfo
        {
            Found = found,
            ExpirationDate = Date(ExpiryKeys),
            CreationDate = Date(CreationKeys),
            UpdatedDate = Date(UpdatedKeys),
            Registrar = Value(["Registrar", "registrar"]),
            NameServers = lines.Where(l => l.Key.Equals("Name Server", StringComparison.OrdinalIgnoreCase) || l.Key.Equals("nserver", StringComparison.OrdinalIgnoreCase))
                .Select(l => l.Value.Split(' ')[0].TrimEnd('.').ToLowerInvariant()).Where(v => v.Length > 0).Distinct().ToArray(),
        };
    }
}
