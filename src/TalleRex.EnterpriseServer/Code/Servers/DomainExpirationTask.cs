using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// The work of SCHEDULE_TASK_DOMAIN_EXPIRATION (DomainExpiration panel) over the domains of the schedule's space and
/// the spaces below: each domain's registration is asked of WHOIS when the domain policy's refresh period has passed
/// (or, with ENABLE_FORCED_LOOKUP_EXPIRED_DOMAINS, when it expired within POST_EXPIRY_FORCED_LOOKUP_PERIOD_DAYS), its
/// name servers (and MX records) are looked up through the policy's resolvers and kept as the domain's DNS records;
/// a domain whose name servers are not its panel zone's is one with incorrect name servers (a ConnectWise ticket for
/// its owner's company when asked), one with no panel zone uses external name servers. With ENABLE_NOTIFICATION the
/// DomainExpirationLetter goes to MAIL_TO with the domains that expire within DAYS_BEFORE and those of the lists the
/// panel includes. A domain that fails is a warning and the run goes on.
/// </summary>
public class DomainExpirationTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DOMAIN_EXPIRATION";
    public static readonly string[] Parameters =
    [
        "ENABLE_NOTIFICATION:Boolean=false", "INCLUDE_NONEXISTEN_DOMAINS:Boolean=false", "INCLUDE_EXTERNAL_NS_DOMAINS:Boolean=false", "MAIL_TO",
        "DAYS_BEFORE:Integer=0", "ENABLE_FORCED_LOOKUP_EXPIRED_DOMAINS:Boolean=false", "POST_EXPIRY_FORCED_LOOKUP_PERIOD_DAYS:Integer=0", "WEB_PORTAL_URL",
        "INCLUDE_ENABLED_DOMAINS_WITH_INCORRECT_NAMESERVERS:Boolean=false", "INCLUDE_DOMAINS_WITH_INCORRECT_MX_RECORDS:Boolean=false",
        "ENABLE_CW_TICKETS_FOR_DOMAINS_WITH_WRONG_NAMESRVRS:Boolean=false", "EXCLUDE_SUBDOMAINS_FROM_CW_TICKET_CREATION:Boolean=false",
        "NOT_ESCALATE_AFTER_HOURS:Boolean=false", "LOG_NS_LOOKUP_DISABLED:Boolean=false",
    ];

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IExternalDnsResolver _dns;
    private readonly IServerController _servers;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;
    private readonly IConnectWiseController _connectWise;

    public DomainExpirationTask(EnterpriseServerContext db, ITaskManager tasks, IExternalDnsResolver dns, IServerController servers,
        IUserController users, ISystemController system, SecurityContext security, IConnectWiseController connectWise)
    {
        _db = db;
        _tasks = tasks;
        _dns = dns;
        _servers = servers;
        _users = users;
        _system = system;
        _security = security;
        _connectWise = connectWise;
    }

    private sealed record Finding(DomainsEntity Domain, string Note);

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {

        var ownerId = _db.Packages.Where(p => p.PackageID == schedule.PackageId).Select(p => p.UserID).FirstOrDefault();
        var policy = _users.GetUserSettings(ownerId, UserSettings.DOMAIN_POLICY);
        var refreshDays = int.TryParse(policy?[UserSettings.DOMAIN_POLICY_NUMBER_OF_DAYS_BETWEEN_DOMAIN_REFRESH], out var r) ? r : 0;
        var now = DateTime.UtcNow;
        var packages = PackageController.NestedPackageIds(_db, schedule.PackageId);
        var domains = _db.Domains.Where(d => packages.Contains(d.PackageID) && !d.IsDomainPointer && !d.IsInstantAlias).OrderBy(d => d.DomainName).ToList();
        var (missing, external, wrongNs, wrongMx) = (new List<Finding>(), new List<Finding>(), new List<Finding>(), new List<Finding>());

        foreach (var domain in domains)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var expiredRecently = schedule.Flag("ENABLE_FORCED_LOOKUP_EXPIRED_DOMAINS") && domain.ExpirationDate < now
                    && domain.ExpirationDate >= now.AddDays(-schedule.Number("POST_EXPIRY_FORCED_LOOKUP_PERIOD_DAYS"));
                if (!domain.IsSubDomain && (domain.WhoisLastRefreshedDate == null || domain.WhoisLastRefreshedDate <= now.AddDays(-refreshDays) || expiredRecently))
                {
                    var whois = await _dns.LookupWhois(0, domain.DomainName);
                    domain.WhoisLastRefreshedDate = now;
                    if (whois.Found)
                    {
                        domain.ExpirationDate = whois.ExpirationDate ?? domain.ExpirationDate;
                        domain.CreationDate = whois.CreationDate ?? domain.CreationDate;
                        domain.LastUpdateDate = whois.UpdatedDate ?? domain.LastUpdateDate;
                        domain.RegistrarName = whois.Registrar ?? domain.RegistrarName;
                    }
                    else
                        missing.Add(new(domain, "not found at its registry"));
                }
                if (domain.IsSubDomain && domain.ZoneItemID == null)
                    continue;

                var nameServers = await Lookup(domain, DnsRecordType.NS);
                if (!schedule.Flag("LOG_NS_LOOKUP_DISABLED"))
                    _tasks.WriteInfo(Scheduler.Source, TaskId, domain.DomainName, $"name servers: {Join(nameServers)}");
                var zone = domain.ZoneItemID != null ? _servers.GetDnsZoneRecords(domain.DomainID) ?? [] : null;
                if (zone == null)
                    external.Add(new(domain, Join(nameServers)));
                else if (!SameSet(nameServers, Root(zone, DnsRecordType.NS)))
                    wrongNs.Add(new(domain, $"{Join(nameServers)} (the panel's zone names {Join(Root(zone, DnsRecordType.NS))})"));
                if (schedule.Flag("INCLUDE_DOMAINS_WITH_INCORRECT_MX_RECORDS") && zone != null)
                {
                    var mx = await Lookup(domain, DnsRecordType.MX);
                    if (!SameSet(mx, Root(zone, DnsRecordType.MX)))
                        wrongMx.Add(new(domain, $"{Join(mx)} (the panel's zone names {Join(Root(zone, DnsRecordType.MX))})"));
                }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, domain.DomainName, $"{domain.DomainName} was not checked: {ex.Message}", $"DOMAIN_ID={domain.DomainID}");
            }
            _db.SaveChanges();
        }

        if (schedule.Flag("ENABLE_CW_TICKETS_FOR_DOMAINS_WITH_WRONG_NAMESRVRS"))
            await CreateTickets(wrongNs.Where(f => !(f.Domain.IsSubDomain && schedule.Flag("EXCLUDE_SUBDOMAINS_FROM_CW_TICKET_CREATION"))), schedule);

        var expiring = domains.Where(d => d.ExpirationDate != null && d.ExpirationDate <= now.AddDays(schedule.Number("DAYS_BEFORE")) && !d.IsDisableExpirationNotifications)
            .Select(d => new Finding(d, d.ExpirationDate < now ? $"expired {d.ExpirationDate:yyyy-MM-dd}" : $"expires {d.ExpirationDate:yyyy-MM-dd}")).ToList();
        var sections = new List<(string Title, List<Finding> Items)> { ($"Domains expiring within {schedule.Number("DAYS_BEFORE")} days", expiring) };
        if (schedule.Flag("INCLUDE_NONEXISTEN_DOMAINS"))
            sections.Add(("Domains that do not exist", missing));
        if (schedule.Flag("INCLUDE_EXTERNAL_NS_DOMAINS"))
            sections.Add(("Domains on external name servers", external));
        if (schedule.Flag("INCLUDE_ENABLED_DOMAINS_WITH_INCORRECT_NAMESERVERS"))
            sections.Add(("Domains with incorrect name servers", wrongNs));
        if (schedule.Flag("INCLUDE_DOMAINS_WITH_INCORRECT_MX_RECORDS"))
            sections.Add(("Domains with incorrect MX records", wrongMx));
        _tasks.WriteInfo(Scheduler.Source, TaskId, schedule.ScheduleName, string.Join("; ", sections.Select(s => $"{s.Title}: {s.Items.Count}")));
        if (!schedule.Flag("ENABLE_NOTIFICATION"))
            return;

        // An organization whose general settings override the domain expiration notification gets its space's expiring domains at that address.
        var organizations = (from i in _db.ServiceItems join o in _db.ExchangeOrganizations on i.ItemID equals o.ItemID
                             where packages.Contains(i.PackageID ?? 0) select new { i.ItemID, i.ItemName, i.PackageID }).ToList();
        foreach (var org in organizations)
        {
            var settings = OrganizationController.GetOrgSettings<OrganizationGeneralSettings>(_db, org.ItemID, OrganizationController.GeneralSettingsName);
            var own = expiring.Where(f => f.Domain.PackageID == org.PackageID).ToList();
            if (settings is { OverrideNotifyDomainExpirationNotification: true, OverrideNotifyDomainExpirationNotificationEmail.Length: > 0 } && own.Count > 0)
                Letter(schedule, settings.OverrideNotifyDomainExpirationNotificationEmail, "DomainExpirationLetterCustomerLevel", $"Domain expiration report of {org.ItemName}",
                    [(sections[0].Title, own)]);
        }
        if (sections.All(s => s.Items.Count == 0))
            return;
        Letter(schedule, schedule.Value("MAIL_TO"), "DomainExpirationLetter", "Domain expiration report", sections);
    }

    /// <summary>The letter of the sections' domains to the addresses ([Domains], [WebPortalUrl], [DaysBefore]).</summary>
    private void Letter(ScheduleInfo schedule, string addresses, string template, string subject, List<(string Title, List<Finding> Items)> sections)
    {
        var portal = schedule.Value("WEB_PORTAL_URL");
        var list = string.Concat(sections.Where(s => s.Items.Count > 0).Select(s =>
            $"<h3>{WebUtility.HtmlEncode(s.Title)}</h3><ul>{string.Concat(s.Items.Select(f => $"<li>{WebUtility.HtmlEncode(f.Domain.DomainName)}: {WebUtility.HtmlEncode(f.Note)}</li>"))}</ul>"));
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, addresses, template, subject,
            $"<p>Domains to look at:</p>{list}" + (string.IsNullOrEmpty(portal) ? "" : $"<p><a href=\"{WebUtility.HtmlEncode(portal)}\">{WebUtility.HtmlEncode(portal)}</a></p>"),
            new Dictionary<string, string> { ["Domains"] = list, ["WebPortalUrl"] = portal, ["DaysBefore"] = schedule.Number("DAYS_BEFORE").ToString(CultureInfo.InvariantCulture) });
    }

    private async Task<string[]> Lookup(DomainsEntity domain, DnsRecordType type) =>
        (await DomainDnsLookup.Refresh(_db, _dns, domain, type, true)).Found;

    private static string[] Root(DnsRecord[] zone, DnsRecordType type) =>
        zone.Where(x => x.RecordType == type && (string.IsNullOrEmpty(x.RecordName) || x.RecordName == "@"))
            .Select(x => x.RecordData.TrimEnd('.').ToLowerInvariant()).Distinct().ToArray();

    private static bool SameSet(string[] a, string[] b) => a.Length > 0 && new HashSet<string>(a).SetEquals(b);

    private static string Join(string[] values) => values.Length == 0 ? "none" : string.Join(", ", values);

    /// <summary>A ConnectWise ticket for the owner's company per domain with incorrect name servers that has none open yet.</summary>
    private async Task CreateTickets(IEnumerable<Finding> findings, ScheduleInfo schedule)
    {
        foreach (var finding in findings)
        {
            var domain = finding.Domain;
            if (_db.ConnectWiseDomainIncorrectDnsServers.Any(t => t.DomainId == domain.DomainID && !t.IsTicketClosed))
                continue;
            try
            {
                var owner = _db.Packages.Where(p => p.PackageID == domain.PackageID).Select(p => new { p.UserID, p.User.ConnectWiseCompanyId }).First();
                if (!int.TryParse(owner.ConnectWiseCompanyId, out var companyId))
                    throw new InvalidOperationException("the space's owner has no ConnectWise company");
                var board = _users.GetUserSettings(owner.UserID, UserSettings.CONNECT_WISE_POLICY)?[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_BOARD_NAME];
                var ticket = await _connectWise.CreateCustomerTicket(companyId, 0, null!, null!, $"Incorrect name servers: {domain.DomainName}",
                    $"The name servers of {domain.DomainName} are {finding.Note}.", board!, CustomerTicketPriority.Normal);
                _db.ConnectWiseDomainIncorrectDnsServers.Add(new ConnectWiseDomainIncorrectDnsServersEntity { PackageId = domain.PackageID, DomainId = domain.DomainID, TicketId = ticket, CreatedDate = DateTime.UtcNow });
                _db.SaveChanges();
                _tasks.WriteInfo(Scheduler.Source, TaskId, domain.DomainName, $"ConnectWise ticket {ticket} created");
            }
            catch (Exception ex)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, domain.DomainName, $"No ConnectWise ticket for {domain.DomainName}: {ex.Message}", $"DOMAIN_ID={domain.DomainID}");
            }
        }
    }
}
