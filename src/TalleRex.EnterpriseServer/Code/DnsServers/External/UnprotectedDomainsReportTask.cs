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
using TalleRex.EnterpriseServer.Code.EmailSecurity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// The work of SCHEDULE_TASK_UNPROTECTED_DOMAINS_REPORT (UnprotectedDomainsReport panel): the domains of the
/// organization ORGANIZATION_ID (0: every organization of the schedule's space and those below) checked as the
/// world sees them through the domain policy's resolvers: an SPF record, a DMARC record that enforces a policy, MX
/// records (those of the space's email security when the domain's mail goes through it). With
/// ENABLE_DMARC_RECORD_AUTO_CORRECTION a missing or unenforced DMARC record of a domain on the panel's DNS is set to
/// the security compliance policy's default DMARC record; with ENABLE_MX_RECORDS_MISMATCH_TICKET_CREATION a domain
/// whose MX records are not its email security's gets a ConnectWise ticket for its owner's company. TEST_MODE
/// reports what would change and changes nothing. The UnprotectedDomainsReportLetter goes to EMAIL_ADDRESS_TO_NOTIFY.
/// </summary>
public class UnprotectedDomainsReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_UNPROTECTED_DOMAINS_REPORT";
    public static readonly string[] Parameters =
    [
        "EMAIL_ADDRESS_TO_NOTIFY", "ORGANIZATION_ID:Integer=0", "ENABLE_DMARC_RECORD_AUTO_CORRECTION:Boolean=false",
        "ENABLE_MX_RECORDS_MISMATCH_TICKET_CREATION:Boolean=false", "ENABLE_REJECT_LIST_MISCONFIG_TICKET_CREATION:Boolean=false",
        "ENABLE_ENHANCED_FILTER_MISCONFIG_TICKET_CREATION:Boolean=false", "ENABLE_NO_CONNECTOR_EXISTS_TICKET_CREATION:Boolean=false", "TEST_MODE:Boolean=false",
    ];

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IExternalDnsResolver _dns;
    private readonly IOrganizationController _orgs;
    private readonly IServerController _servers;
    private readonly IEmailSecurityController _emailSecurity;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;
    private readonly IConnectWiseController _connectWise;

    public UnprotectedDomainsReportTask(EnterpriseServerContext db, ITaskManager tasks, IExternalDnsResolver dns, IOrganizationController orgs,
        IServerController servers, IEmailSecurityController emailSecurity, IUserController users, ISystemController system, SecurityContext security, IConnectWiseController connectWise)
    {
        _db = db;
        _tasks = tasks;
        _dns = dns;
        _orgs = orgs;
        _servers = servers;
        _emailSecurity = emailSecurity;
        _users = users;
        _system = system;
        _security = security;
        _connectWise = connectWise;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var testMode = schedule.Flag("TEST_MODE");
        var orgId = int.TryParse(schedule.Value("ORGANIZATION_ID"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var o) ? o : 0;
        var orgs = _orgs.GetOrganizations(schedule.PackageId, true).Where(x => orgId <= 0 || x.Id == orgId).OrderBy(x => x.Name).ToList();
        if (orgId > 0 && orgs.Count == 0)
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, $"{orgId}", $"Organization {orgId} is not found in the schedule's space.", $"ORGANIZATION_ID={orgId}");
            return;
        }

        var rows = new List<string>();
        foreach (var org in orgs)
        {
            foreach (var domain in _orgs.GetOrganizationDomains(org.Id).Where(d => !d.DomainName.EndsWith(".onmicrosoft.com", StringComparison.OrdinalIgnoreCase)))
            {
                cancellation.ThrowIfCancellationRequested();
                try
                {
                    var row = await Check(org.Name, org.PackageId, domain.DomainId, domain.DomainName, schedule.Flag("ENABLE_DMARC_RECORD_AUTO_CORRECTION"),
                        schedule.Flag("ENABLE_MX_RECORDS_MISMATCH_TICKET_CREATION"), testMode);
                    if (row != null)
                        rows.Add(row);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    _tasks.WriteWarning(Scheduler.Source, TaskId, domain.DomainName, $"{domain.DomainName} was not checked: {ex.Message}", $"ORGANIZATION_ID={org.Id}");
                }
            }
        }

        _tasks.WriteInfo(Scheduler.Source, TaskId, schedule.ScheduleName, $"{orgs.Count} organizations, {rows.Count} unprotected domains{(testMode ? " (test mode: nothing changed)" : "")}");
        if (rows.Count == 0)
            return;
        var table = "<table border=\"1\" cellpadding=\"4\"><tr><th>Organization</th><th>Domain</th><th>SPF</th><th>DMARC</th><th>MX</th><th>Done</th></tr>" + string.Concat(rows) + "</table>";
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "UnprotectedDomainsReportLetter",
            testMode ? "Unprotected domains report (test mode)" : "Unprotected domains report", $"<p>Domains without full mail protection:</p>{table}",
            new Dictionary<string, string> { ["Domains"] = table, ["Count"] = rows.Count.ToString(CultureInfo.InvariantCulture) });
    }

    private async Task<string[]> Txt(string name, string prefix) =>
        ((await _dns.LookupDnsRecords(0, name, DnsRecordType.TXT)).Records ?? []).Select(r => r.RecordData)
            .Where(t => t != null && t.TrimStart().StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToArray();

    /// <summary>The report's row of the domain, null when it is protected; what was corrected or ticketed is in its last cell.</summary>
    private async Task<string?> Check(string orgName, int packageId, int domainId, string name, bool correctDmarc, bool mxTickets, bool testMode)
    {
        var spf = await Txt(name, "v=spf1");
        var dmarc = await Txt("_dmarc." + name, "v=DMARC1");
        var mx = ((await _dns.LookupDnsRecords(0, name, DnsRecordType.MX)).Records ?? []).Select(r => r.RecordData.TrimEnd('.').ToLowerInvariant()).ToArray();
        var domain = _db.Domains.FirstOrDefault(d => d.DomainID == domainId);
        var gateway = domain?.EmailSecurity == true ? (_emailSecurity.GetEmailSecurityMxHosts(packageId) ?? []).Select(h => h.TrimEnd('.').ToLowerInvariant()).ToArray() : [];
        var enforced = dmarc.Length == 1 && !dmarc[0].Replace(" ", "").Contains("p=none", StringComparison.OrdinalIgnoreCase);
        var mxMismatch = gateway.Length > 0 && !gateway.All(mx.Contains);
        if (spf.Length == 1 && enforced && mx.Length > 0 && !mxMismatch)
            return null;

        var done = new List<string>();
        if (!enforced && correctDmarc)
            done.Add(CorrectDmarc(packageId, domain, name, dmarc, testMode));
        if (mxMismatch && mxTickets)
            done.Add(await Ticket(packageId, name, $"The MX records of {name} ({string.Join(", ", mx)}) are not its email security's ({string.Join(", ", gateway)}).", testMode));
        string Cell(string text) => $"<td>{WebUtility.HtmlEncode(text)}</td>";
        var row = Cell(orgName) + Cell(name)
            + Cell(spf.Length == 0 ? "missing" : spf.Length > 1 ? "more than one record" : "ok")
            + Cell(dmarc.Length == 0 ? "missing" : dmarc.Length > 1 ? "more than one record" : enforced ? "ok" : "p=none (not enforced)")
            + Cell(mx.Length == 0 ? "missing" : mxMismatch ? $"{string.Join(", ", mx)} (email security: {string.Join(", ", gateway)})" : "ok")
            + Cell(string.Join("; ", done));
        _tasks.WriteInfo(Scheduler.Source, TaskId, name, $"SPF {spf.Length}, DMARC {(enforced ? "enforced" : "missing or not enforced")}, MX {mx.Length}{(done.Count > 0 ? "; " + string.Join("; ", done) : "")}");
        return $"<tr>{row}</tr>";
    }

    /// <summary>Sets the domain's DMARC record to the security compliance policy's default through the domain's DNS service.</summary>
    private string CorrectDmarc(int packageId, Data.Entity.Entities.DomainsEntity? domain, string name, string[] dmarc, bool testMode)
    {
        if (domain == null || domain.ZoneItemID == null)
            return "DMARC not corrected: the domain is not on the panel's DNS";
        if (domain.ExcludeDomainFromDmarcAutoCorrection)
            return "DMARC not corrected: the domain is excluded from DMARC correction";
        var ownerId = _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.UserID).First();
        var value = _users.GetUserSettings(ownerId, UserSettings.SECURITY_COMPLIANCE_POLICY)?[UserSettings.SECURITY_COMPLIANCE_POLICY_DEFAULT_DMARC_RECORD_VALUE];
        if (string.IsNullOrWhiteSpace(value))
            return "DMARC not corrected: the security compliance policy names no default DMARC record";
        if (testMode)
            return $"DMARC would be set to \"{value}\"";
        var result = dmarc.Length == 1
            ? _servers.UpdateDnsZoneRecord(domain.DomainID, "_dmarc", dmarc[0], "_dmarc", DnsRecordType.TXT, value, 3600, 0, 0, 0, 0, 0, null!, value)
            : _servers.AddDnsZoneRecord(domain.DomainID, "_dmarc", DnsRecordType.TXT, value, 3600, 0, 0, 0, 0, 0, null!, value);
        if (result < 0)
            _tasks.WriteWarning(Scheduler.Source, TaskId, name, $"The DMARC record of {name} was not set (error {result}).", $"DOMAIN_ID={domain.DomainID}");
        return result < 0 ? $"DMARC not corrected (error {result})" : $"DMARC set to \"{value}\"";
    }

    private async Task<string> Ticket(int packageId, string name, string description, bool testMode)
    {
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.User.ConnectWiseCompanyId).FirstOrDefault();
        if (!int.TryParse(owner, out var companyId))
            return "no ConnectWise ticket: the space's owner has no ConnectWise company";
        if (testMode)
            return "a ConnectWise ticket would be created";
        try
        {
            var ticket = await _connectWise.CreateCustomerTicket(companyId, 0, null!, null!, $"MX records mismatch: {name}", description, null!, CustomerTicketPriority.Normal);
            return $"ConnectWise ticket {ticket}";
        }
        catch (Exception ex)
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, name, $"No ConnectWise ticket for {name}: {ex.Message}", "");
            return "no ConnectWise ticket: " + ex.Message;
        }
    }
}
