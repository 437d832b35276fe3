using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Services;

/// <summary>
/// The work of SCHEDULE_TASK_CONNECT_WISE_INCIDENTS_SYNC (ConnectWiseSync panel): for the organizations of USER_ID's spaces
/// (0: those of the schedule's space and below), each source that the panel and the organization's ConnectWise switches
/// (its security settings) leave on becomes tickets of the company of the organization's owner (through the administrator's
/// ConnectWise policy), to the organization's ticket contact; each ticket is recorded in its source's ConnectWise table, so
/// an item gets one ticket. Contacts: the organization's users become the company's contacts; ADD_NEW_SITES_FROM_CW: the
/// company's sites become the organization's locations. TEST_MODE reports what would be made and makes nothing. The
/// ConnectWiseSyncTaskLetter lists what was made, to EMAIL_ADDRESS_TO_NOTIFY else the notification groups.
/// </summary>
public class ConnectWiseSyncTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_CONNECT_WISE_INCIDENTS_SYNC";
    public static readonly string[] Parameters =
    [
        "DISABLE_SYNC_INCIDENTS:Boolean=false", "DISABLE_SYNC_SECURITY_RECOMMENDATIONS:Boolean=false", "DISABLE_SYNC_CONTACTS:Boolean=false",
        "SYNC_CONTACTS_MARK_NOT_MATCHED_AS_INACTIVE:Boolean=false", "DISABLE_SYNC_RISKY_USERS:Boolean=false", "DISABLE_SYNC_RISKY_SIGNINS:Boolean=false",
        "DISABLE_SYNC_RISK_DETECTIONS:Boolean=false", "DISABLE_SYNC_EXPIRING_APPLE_CERTIFICATES:Boolean=false", "DISABLE_SYNC_EXPIRING_APPLE_VPP_TOKENS:Boolean=false",
        "DISABLE_SYNC_SECURITY_COMPLIANCE_BASELINE_POLICY:Boolean=false", "EMAIL_ADDRESS_TO_NOTIFY", "USER_ID:Integer=0", "TEST_MODE:Boolean=false",
        "DISABLE_ALL_NOTIFICATIONS:Boolean=false", "DISABLE_SYNC_EMAIL_SECURITY_ALERTS:Boolean=false", "DISABLE_SYNC_DOMAINS_DKIM_SIGNATURE:Boolean=false",
        "ADD_NEW_SITES_FROM_CW:Boolean=false", "ADD_NEW_SITES_FROM_CW_WITH_ACTIVE_CONTACT_ONLY:Boolean=false",
        "DISABLE_SYNC_DOMAINS_DKIM_RECORDS_DOES_NOT_EXIST:Boolean=false", "DISABLE_SYNC_DOMAINS_SPF_RECORDS_DOES_NOT_EXIST:Boolean=false",
        "DISABLE_SYNC_DOMAINS_DMARC_RECORDS_DOES_NOT_EXIST:Boolean=false", "DISABLE_EMPTY_NOTIFICATIONS:Boolean=false", "GET_INCIDENTS_WITHIN_LAST_X_DAYS:Integer=30",
        "NOT_ESCALATE_AFTER_HOURS:Boolean=false", "DISABLE_SYNC_DOMAINS_WITH_NON_COMPLIANT_DMARC:Boolean=false", "DISABLE_SYNC_GLOBAL_ADMINS_WITHOUT_MFA:Boolean=false",
    ];

    /// <summary>The sources that this Enterprise Server doesn't sync yet (README says why); a run that leaves them on logs so.</summary>
    private static readonly string[] NotJoined = ["DISABLE_SYNC_SECURITY_COMPLIANCE_BASELINE_POLICY"];

    /// <summary>The TypeId of a ConnectWiseDomainRecordsDoesNotExist row: the record missing.</summary>
    private static readonly (byte TypeId, string Kind)[] DomainRecords = [(1, "DKIM"), (2, "SPF"), (3, "DMARC")];

    private const int ExpiryDays = 30;
    private readonly IConnectWiseController _connectWise;
    private readonly IExternalDnsResolver _dns;
    private readonly IMicrosoftOnlineServicesController _online;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly List<string[]> _rows = [];

    public ConnectWiseSyncTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system,
        IUserController users, IConnectWiseController connectWise, IMicrosoftOnlineServicesController online, IExternalDnsResolver dns)
        : base(db, security, orgs, tasks, system, users)
    {
        _connectWise = connectWise;
        _dns = dns;
        _online = online;
        _system = system;
        _users = users;
    }

    private bool On(string id, bool? orgDisabled) => !Flag(id) && orgDisabled != true;

    protected override async Task Run(CancellationToken cancellation)
    {
        foreach (var id in NotJoined.Where(id => !Flag(id)))
            Tasks.Write($"{id["DISABLE_".Length..]}: this Enterprise Server makes no ConnectWise tickets of this source yet; it is skipped.");
        var userId = Number("USER_ID");
        var packages = userId > 0 ? Db.Packages.Where(p => p.UserID == userId).Select(p => p.PackageID).ToList() : [Schedule.PackageId];
        foreach (var org in packages.SelectMany(p => Orgs.GetOrganizations(p, true)).GroupBy(o => o.Id).Select(g => g.First()).ToList())
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                await Sync(org);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Warn(org.Name, $"Organization {org.Name}: {ex.Message}");
            }
        }
        if (Flag("DISABLE_ALL_NOTIFICATIONS") || (_rows.Count == 0 && Flag("DISABLE_EMPTY_NOTIFICATIONS")))
            return;
        ReportLetter.Send(Db, _system, _users, Security, Tasks, Schedule, Value("EMAIL_ADDRESS_TO_NOTIFY"), "ConnectWiseSyncTaskLetter",
            "ConnectWise sync" + (Flag("TEST_MODE") ? " (test mode)" : ""), ReportLetter.Table(["Organization", "Source", "Item", "Result"], _rows));
    }

    private async Task Sync(Organization org)
    {
        var company = await _connectWise.GetCustomerCompanyForOrg(org.Id);
        if (company == null)
        {
            Warn(org.Name, $"Organization {org.Name}: its owner has no ConnectWise company that ConnectWise knows (the customer's ConnectWise company id); nothing was synced.");
            return;
        }
        var s = Orgs.GetOrganizationAzureSecuritySettings(org.Id) ?? new OrganizationAzureSecuritySettings();
        var email = s.ConnectWiseTicketContactEmailAddress;
        var contactId = string.IsNullOrWhiteSpace(email) ? 0 : await _connectWise.FindCustomerContactIdByEmails(company.Identifier, [email]) ?? 0;
        var test = Flag("TEST_MODE");
        var days = Number("GET_INCIDENTS_WITHIN_LAST_X_DAYS") is > 0 and var n ? n : 30;

        // One source: off, or its failure a warning while the others go on.
        async Task Source(string id, bool on, Func<Task> work)
        {
            if (!on)
                return;
            try
            {
                await work();
                Db.SaveChanges();
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Warn(org.Name, $"Organization {org.Name}, {id.Replace("DISABLE_", "")}: {ex.Message}");
            }
        }

        // One ticket an item: null in test mode, else its id (recorded by the caller).
        // The board is the ConnectWise policy's board of the source's tickets, where it names one.
        var policy = UserSettingsStore.Load(Db, MigrationManager.AdministratorUserId, UserSettings.CONNECT_WISE_POLICY);
        async Task<int?> Ticket(string source, string item, string summary, string description, CustomerTicketPriority priority, string? board = null)
        {
            var id = test ? (int?)null : await _connectWise.CreateCustomerTicket(company.CompanyId, contactId, company.Identifier, email, summary, description,
                board == null ? null! : policy[board], priority);
            _rows.Add([org.Name, source, item, id == null ? "a ticket would be created" : $"ticket {id}"]);
            Tasks.Write($"{org.Name}: {source} {item}: {(id == null ? "a ticket would be created" : $"ConnectWise ticket {id}")}.");
            return id;
        }

        await Source("DISABLE_SYNC_CONTACTS", On("DISABLE_SYNC_CONTACTS", s.ConnectWiseSyncContactsDisabled), async () =>
        {
            var users = Db.ExchangeAccounts.Where(a => a.ItemID == org.Id && (a.AccountType == (int)ExchangeAccountType.User || a.AccountType == (int)ExchangeAccountType.Mailbox)
                    && a.PrimaryEmailAddress != null && a.PrimaryEmailAddress != "")
                .Select(a => new { a.PrimaryEmailAddress, a.DisplayName }).ToList()
                .Select(a => (a.PrimaryEmailAddress!, FirstName(a.DisplayName), LastName(a.DisplayName))).ToList();
            foreach (var line in await _connectWise.SyncCompanyContacts(company.CompanyId, users, Flag("SYNC_CONTACTS_MARK_NOT_MATCHED_AS_INACTIVE"), test))
            {
                _rows.Add([org.Name, "Contacts", line, test ? "test mode" : "done"]);
                Tasks.Write($"{org.Name}: {line}.");
            }
        });
        await Source("ADD_NEW_SITES_FROM_CW", Flag("ADD_NEW_SITES_FROM_CW"), async () =>
        {
            foreach (var site in await _connectWise.GetCompanySites(company.CompanyId, Flag("ADD_NEW_SITES_FROM_CW_WITH_ACTIVE_CONTACT_ONLY")))
            {
                if (Db.ConnectWiseOrganizationLocation.Any(l => l.ItemId == org.Id && l.CompanySiteId == site.Id))
                    continue;
                var location = test ? 0 : Orgs.AddOrganizationLocation(org.Id, new OrganizationLocation { LocationName = site.Name });
                if (location < 0)
                    location = Orgs.GetOrganizationLocations(org.Id).FirstOrDefault(l => string.Equals(l.LocationName, site.Name?.Trim(), StringComparison.OrdinalIgnoreCase))?.Id ?? location;
                if (location > 0)
                    Db.ConnectWiseOrganizationLocation.Add(new ConnectWiseOrganizationLocationEntity { ItemId = org.Id, OrganizationLocationId = location, CompanySiteId = site.Id, MostRecentUpdateDateUtc = DateTime.UtcNow });
                else if (!test)
                    Warn(org.Name, $"Organization {org.Name}: the ConnectWise site {site.Name} was not added as a location (error {location}).");
                _rows.Add([org.Name, "Sites", site.Name ?? "", test ? "would be added as a location" : location > 0 ? $"location {location}" : $"error {location}"]);
                Tasks.Write($"{org.Name}: ConnectWise site {site.Name}: {_rows[^1][3]}.");
            }
        });
        await Source("DISABLE_SYNC_GLOBAL_ADMINS_WITHOUT_MFA", On("DISABLE_SYNC_GLOBAL_ADMINS_WITHOUT_MFA", s.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled), async () =>
        {
            var known = Db.ConnectWiseGlobalAdminWithoutMfa.Where(r => r.ItemId == org.Id && !r.IsTicketClosed).Select(r => r.UserId).ToHashSet();
            var mfa = Db.ExchangeAccounts.Where(a => a.ItemID == org.Id && a.MfaPassed == true).Select(a => a.AccountID).ToHashSet();
            foreach (var admin in Orgs.GetOrganizationGlobalAdministratorUsers(org.Id).Where(a => !mfa.Contains(a.AccountId)))
            {
                var key = admin.AzureObjectId ?? admin.UserPrincipalName;
                if (known.Contains(key))
                    continue;
                if (await Ticket("Global admin without MFA", admin.UserPrincipalName, $"Global administrator without MFA: {admin.UserPrincipalName}",
                        $"The global administrator {admin.DisplayName} ({admin.UserPrincipalName}) of {org.Name} has no MFA registered.", CustomerTicketPriority.High, UserSettings.CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_BOARD_NAME) is { } id)
                    Db.ConnectWiseGlobalAdminWithoutMfa.Add(new ConnectWiseGlobalAdminWithoutMfaEntity { ItemId = org.Id, TicketId = id, UserId = key, CreatedDate = DateTime.UtcNow });
            }
        });

        // The organization's domains as the world sees them (its domain policy's resolvers): a DKIM (Microsoft 365's selector1),
        // SPF or DMARC record missing, or a DMARC record that enforces nothing (p=none, or more than one), is a ticket of the domain
        // unless the domain's own switch turns it off.
        var domains = Orgs.GetOrganizationDomains(org.Id).Where(d => !d.DomainName.EndsWith(".onmicrosoft.com", StringComparison.OrdinalIgnoreCase))
            .Select(d => Db.Domains.FirstOrDefault(x => x.DomainID == d.DomainId)).OfType<DomainsEntity>().ToList();
        async Task<string[]> Records(string name, DnsRecordType type, string prefix) => ((await _dns.LookupDnsRecords(org.Id, name, type)).Records ?? [])
            .Select(r => r.RecordData).Where(t => t != null && t.TrimStart().StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToArray();
        foreach (var (typeId, kind) in DomainRecords)
            await Source($"DISABLE_SYNC_DOMAINS_{kind}_RECORDS_DOES_NOT_EXIST", !Flag($"DISABLE_SYNC_DOMAINS_{kind}_RECORDS_DOES_NOT_EXIST"), async () =>
            {
                foreach (var d in domains.Where(d => !(typeId == 1 ? d.CwDisableTicketCreationDkimDnsMissing : typeId == 2 ? d.CwDisableTicketCreationSpfDnsMissing : d.CwDisableTicketCreationDmarcDnsMissing)))
                {
                    if (Db.ConnectWiseDomainRecordsDoesNotExist.Any(r => r.DomainId == d.DomainID && r.TypeId == typeId && !r.IsTicketClosed))
                        continue;
                    var found = typeId == 1 ? (await Records($"selector1._domainkey.{d.DomainName}", DnsRecordType.CNAME, "")).Length + (await Records($"selector1._domainkey.{d.DomainName}", DnsRecordType.TXT, "v=DKIM1")).Length
                        : typeId == 2 ? (await Records(d.DomainName, DnsRecordType.TXT, "v=spf1")).Length : (await Records("_dmarc." + d.DomainName, DnsRecordType.TXT, "v=DMARC1")).Length;
                    if (found == 0 && await Ticket($"{kind} record missing", d.DomainName, $"{kind} record does not exist: {d.DomainName}", $"The domain {d.DomainName} of {org.Name} has no {kind} record in its public DNS.",
                            CustomerTicketPriority.Normal, UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_BOARD_NAME) is { } id)
                        Db.ConnectWiseDomainRecordsDoesNotExist.Add(new ConnectWiseDomainRecordsDoesNotExistEntity { PackageId = d.PackageID, TypeId = typeId, TicketId = id, DomainId = d.DomainID, CreatedDate = DateTime.UtcNow });
                }
            });
        await Source("DISABLE_SYNC_DOMAINS_WITH_NON_COMPLIANT_DMARC", !Flag("DISABLE_SYNC_DOMAINS_WITH_NON_COMPLIANT_DMARC"), async () =>
        {
            foreach (var d in domains.Where(d => !d.CwDisableTicketCreationDmarcRecordIsNonCompliant && !Db.ConnectWiseDomainNonCompliantDmarcRecords.Any(r => r.DomainId == d.DomainID && !r.IsTicketClosed)))
                if (await Records("_dmarc." + d.DomainName, DnsRecordType.TXT, "v=DMARC1") is { Length: > 0 } dmarc && (dmarc.Length > 1 || dmarc[0].Replace(" ", "").Contains("p=none", StringComparison.OrdinalIgnoreCase))
                    && await Ticket("Non-compliant DMARC", d.DomainName, $"DMARC record is not compliant: {d.DomainName}", $"The DMARC record of {d.DomainName} ({string.Join(" | ", dmarc)}) enforces no policy.",
                        CustomerTicketPriority.Normal, UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_BOARD_NAME) is { } id)
                    Db.ConnectWiseDomainNonCompliantDmarcRecords.Add(new ConnectWiseDomainNonCompliantDmarcRecordsEntity { PackageId = d.PackageID, TicketId = id, DomainId = d.DomainID, CreatedDate = DateTime.UtcNow });
        });
        Db.SaveChanges();

        if (O365Settings(org.Id)?.TenantId == null)
        {
            Tasks.Write($"{org.Name}: not joined to a Microsoft 365 tenant; its incidents, recommendations, risks and Apple tokens are not read.");
            return;
        }
        var tenant = O365Settings(org.Id);
        await Source("DISABLE_SYNC_INCIDENTS", On("DISABLE_SYNC_INCIDENTS", s.ConnectWiseAutoTicketCreationForIncidentsDisabled), async () =>
        {
            var incidents = Proxy(org.Id).GetMicrosoftDefenderIncidents(tenant, days);
            if (incidents.HasErrors)
                throw new InvalidOperationException($"the Defender incidents were not read: {incidents.ErrorStatusCode} {incidents.ErrorResponseContent}");
            var known = Db.ConnectWiseIncident.Where(r => r.ItemId == org.Id).Select(r => r.MicrosoftDefenderIncidentId).ToHashSet();
            foreach (var i in incidents.Incidents.Where(i => i.Status?.EnumValue != MicrosoftDefenderIncidentStatusEnum.Resolved && !known.Contains(i.IncidentId)))
                if (await Ticket("Defender incident", i.IncidentId.ToString(CultureInfo.InvariantCulture), $"Defender incident {i.IncidentId}: {i.IncidentName}",
                        $"Incident: {i.IncidentName}\nSeverity: {i.Severity?.Value}\nStatus: {i.Status?.Value}\nCreated: {i.CreatedTime:u}\nAlerts: {i.Alerts?.Count ?? 0}\n{i.IncidentUri}",
                        i.Severity?.EnumValue == MicrosoftDefenderIncidentSeverityEnum.High ? CustomerTicketPriority.High : CustomerTicketPriority.Normal) is { } id)
                    Db.ConnectWiseIncident.Add(new ConnectWiseIncidentEntity { ItemId = org.Id, TicketId = id, MicrosoftDefenderIncidentId = i.IncidentId, CreatedDate = DateTime.UtcNow });
        });
        await Source("DISABLE_SYNC_SECURITY_RECOMMENDATIONS", !Flag("DISABLE_SYNC_SECURITY_RECOMMENDATIONS"), async () =>
        {
            var recommendations = Proxy(org.Id).GetWindowsDefenderRecommendations(tenant, WindowsDefenderRecommendationStatusEnum.Active);
            if (recommendations.HasErrors)
                throw new InvalidOperationException($"the security recommendations were not read: {recommendations.ErrorStatusCode} {recommendations.ErrorResponseContent}");
            var known = Db.ConnectWiseSecurityRecommendation.Where(r => r.ItemId == org.Id).Select(r => r.WindowsDefenderRecommendationId).ToHashSet();
            foreach (var r in recommendations.Recommendations.Where(r => !known.Contains(r.Id)))
            {
                var (level, off) = r.SeverityScore >= 7 ? ("High", s.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled)
                    : r.SeverityScore >= 4 ? ("Medium", s.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled)
                    : ("Low", s.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled);
                if (off != true && await Ticket($"Security recommendation ({level})", r.RecommendationName, $"Security recommendation: {r.RecommendationName}",
                        $"{r.RecommendationName}\nProduct: {r.ProductName} ({r.Vendor})\nSeverity score: {r.SeverityScore}\nExposed devices: {r.ExposedMachinesCount} of {r.TotalMachineCount}\nRemediation: {r.RemediationType}",
                        level == "High" ? CustomerTicketPriority.High : CustomerTicketPriority.Normal, UserSettings.CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_BOARD_NAME) is { } id)
                    Db.ConnectWiseSecurityRecommendation.Add(new ConnectWiseSecurityRecommendationEntity { ItemId = org.Id, TicketId = id, WindowsDefenderRecommendationId = r.Id, CreatedDate = DateTime.UtcNow });
            }
        });
        await Source("DISABLE_SYNC_RISKY_USERS", On("DISABLE_SYNC_RISKY_USERS", s.ConnectWiseAutoTicketCreationForRiskyUsersDisabled), async () =>
        {
            var known = Db.ConnectWiseRiskyUser.Where(r => r.ItemId == org.Id).ToList();
            foreach (var u in _online.GetRiskyUsers(org.Id).Where(u => u.RiskState?.EnumValue is RiskyUserRiskStateEnum.atRisk or RiskyUserRiskStateEnum.confirmedCompromised))
            {
                var row = Guid.TryParse(u.Id, out var objectId) ? known.FirstOrDefault(r => r.RiskyUserId == objectId) : null;
                if (row?.TicketId > 0)
                    continue;
                if (await Ticket("Risky user", u.UserPrincipalName, $"Risky user: {u.UserPrincipalName}",
                        $"{u.UserDisplayName} ({u.UserPrincipalName})\nRisk level: {u.RiskLevel?.Value}\nRisk state: {u.RiskState?.Value}\nRisk detail: {u.RiskDetail?.Value}\nLast updated: {u.RiskLastUpdatedDateTime:u}",
                        CustomerTicketPriority.High) is { } id)
                {
                    if (row == null)
                        Db.ConnectWiseRiskyUser.Add(new ConnectWiseRiskyUserEntity { ItemId = org.Id, RiskyUserId = objectId, TicketId = id, CreatedDate = DateTime.UtcNow });
                    else
                        row.TicketId = id;
                }
            }
        });
        await Source("DISABLE_SYNC_RISKY_SIGNINS", On("DISABLE_SYNC_RISKY_SIGNINS", s.ConnectWiseAutoTicketCreationForRiskySignInsDisabled), async () =>
        {
            var known = Db.ConnectWiseRiskySignIn.Where(r => r.ItemId == org.Id).Select(r => r.RiskySignInId).ToHashSet();
            foreach (var r in _online.GetRiskySignIns(org.Id, days, [RiskySignInRiskState.atRisk, RiskySignInRiskState.confirmedCompromised]).Where(r => !known.Contains(r.RequestId)))
                if (await Ticket("Risky sign-in", $"{r.UserPrincipalName} {r.CreatedDateTime:u}", $"Risky sign-in: {r.UserPrincipalName}",
                        $"{r.UserDisplayName} ({r.UserPrincipalName}) signed in to {r.AppDisplayName} from {r.IpAddress} at {r.CreatedDateTime:u}\nRisk detail: {r.RiskDetail?.Value}",
                        CustomerTicketPriority.Normal) is { } id)
                    Db.ConnectWiseRiskySignIn.Add(new ConnectWiseRiskySignInEntity { ItemId = org.Id, TicketId = id, RiskySignInId = r.RequestId, CreatedDate = DateTime.UtcNow });
        });
        await Source("DISABLE_SYNC_RISK_DETECTIONS", On("DISABLE_SYNC_RISK_DETECTIONS", s.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled), async () =>
        {
            var known = Db.ConnectWiseRiskDetectionTickets.Where(r => r.ItemId == org.Id && !r.Closed).Select(r => r.AzureObjectId).ToHashSet();
            foreach (var user in _online.GetRiskDetections(org.Id, days).Where(d => d.RiskState?.EnumValue == RiskyUserRiskStateEnum.atRisk && d.UserId != null).GroupBy(d => d.UserId))
            {
                if (known.Contains(user.Key))
                    continue;
                var first = user.First();
                if (await Ticket("Risk detections", first.UserPrincipalName, $"Risk detections: {first.UserPrincipalName}",
                        string.Join("\n", user.Select(d => $"{d.ActivityDateTime:u} {d.RiskEventType?.Value} ({d.RiskLevel?.Value}) from {d.IpAddress}")), CustomerTicketPriority.Normal, UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_BOARD_NAME) is { } id)
                    Db.ConnectWiseRiskDetectionTickets.Add(new ConnectWiseRiskDetectionTicketsEntity { ItemId = org.Id, TicketId = id, AzureObjectId = user.Key, CreatedDate = DateTimeOffset.UtcNow, UserIsRisky = true, TicketPriority = nameof(CustomerTicketPriority.Normal) });
            }
        });
        await Source("DISABLE_SYNC_EXPIRING_APPLE_CERTIFICATES", On("DISABLE_SYNC_EXPIRING_APPLE_CERTIFICATES", s.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled), async () =>
        {
            var cert = Proxy(org.Id).GetIntuneApplePushNotificationCertificate(tenant);
            if (cert != null && cert.Status != IntuneApplePushNotificationCertificateStatusEnum.NotExist && cert.DaysUntilExpiration <= ExpiryDays
                && !Db.ConnectWiseExpiringAppleCertificate.Any(r => r.ItemId == org.Id && r.ExpiringAppleCertificateId == cert.Id && !r.IsTicketClosed)
                && await Ticket("Expiring Apple certificate", cert.AppleId, $"Apple push certificate expires: {cert.AppleId}",
                    $"The Intune Apple MDM push certificate of {cert.AppleId} ({cert.Status}) expires on {cert.ExpirationDate:d} ({cert.DaysUntilExpiration} days).", CustomerTicketPriority.High, UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_BOARD_NAME) is { } id)
                Db.ConnectWiseExpiringAppleCertificate.Add(new ConnectWiseExpiringAppleCertificateEntity { ItemId = org.Id, TicketId = id, ExpiringAppleCertificateId = cert.Id, CreatedDate = DateTime.UtcNow });
        });
        await Source("DISABLE_SYNC_EXPIRING_APPLE_VPP_TOKENS", On("DISABLE_SYNC_EXPIRING_APPLE_VPP_TOKENS", s.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled), async () =>
        {
            var tokens = Proxy(org.Id).GetIntuneAppleVppTokens(tenant);
            if (tokens.HasErrors)
                throw new InvalidOperationException($"the Apple VPP tokens were not read: {tokens.ErrorStatusCode} {tokens.ErrorResponseContent}");
            var known = Db.ConnectWiseExpiringAppleVppToken.Where(r => r.ItemId == org.Id && !r.IsTicketClosed).Select(r => r.AppleVppTokenId).ToHashSet();
            foreach (var t in (tokens.Tokens ?? []).Where(t => t.ExpirationDateTime <= DateTime.UtcNow.AddDays(ExpiryDays) && !known.Contains(t.Id)))
                if (await Ticket("Expiring Apple VPP token", t.AppleId, $"Apple VPP token expires: {t.OrganizationName}",
                        $"The Apple VPP token of {t.OrganizationName} ({t.AppleId}, {t.State?.Value}) expires on {t.ExpirationDateTime:d}.", CustomerTicketPriority.High, UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_BOARD_NAME) is { } id)
                    Db.ConnectWiseExpiringAppleVppToken.Add(new ConnectWiseExpiringAppleVppTokenEntity { ItemId = org.Id, TicketId = id, AppleVppTokenId = t.Id, CreatedDate = DateTime.UtcNow });
        });
        await Source("DISABLE_SYNC_EMAIL_SECURITY_ALERTS", On("DISABLE_SYNC_EMAIL_SECURITY_ALERTS", s.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled), async () =>
        {
            var within = int.TryParse(policy[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_GET_DATA_WITHIN_X_DAYS], out var x) && x > 0 ? x : days;
            var alerts = Proxy(org.Id).GetSecurityAlerts(tenant, within, "Microsoft Defender for Office 365", SecurityAlertStatus.newAlert);
            if (alerts.HasErrors)
                throw new InvalidOperationException($"the e-mail security alerts were not read: {alerts.ErrorStatusCode} {alerts.ErrorResponseContent}");
            var known = Db.ConnectWiseEmailSecurityAlert.Where(r => r.ItemId == org.Id).Select(r => r.EmailSecurityAlertId).ToHashSet();
            foreach (var a in (alerts.SecurityAlerts ?? []).Where(a => !known.Contains(a.Id)))
                if (await Ticket("E-mail security alert", a.Title, $"E-mail security alert: {a.Title}", $"{a.Title}\nSeverity: {a.Severity?.Value}\nCategory: {a.Category}\nCreated: {a.CreatedDateTime:u}\n{a.Description}\n{a.AlertWebUrl}",
                        a.Severity?.EnumValue == SecurityAlertSeverity.high ? CustomerTicketPriority.High : CustomerTicketPriority.Normal, UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_BOARD_NAME) is { } id)
                    Db.ConnectWiseEmailSecurityAlert.Add(new ConnectWiseEmailSecurityAlertEntity { ItemId = org.Id, TicketId = id, EmailSecurityAlertId = a.Id, CreatedDate = DateTime.UtcNow });
        });
        await Source("DISABLE_SYNC_DOMAINS_DKIM_SIGNATURE", On("DISABLE_SYNC_DOMAINS_DKIM_SIGNATURE", s.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled), async () =>
        {
            var credentials = ExchangeOnlineController.TenantCredentials(tenant, org, Security.UserId);
            foreach (var d in domains.Where(d => !d.CwDisableTicketCreationDkimSignatureNotConfigured && !Db.ConnectWiseDomainDkimSignature.Any(r => r.ItemId == org.Id && r.DomainId == d.DomainID && !r.IsTicketClosed)))
                if (!Proxy(org.Id).GetDkimSigningConfigEnabled(credentials, d.DomainName) && await Ticket("DKIM signing off", d.DomainName, $"DKIM signing is not enabled: {d.DomainName}",
                        $"Exchange Online does not sign the mail of {d.DomainName} ({org.Name}) with DKIM.", CustomerTicketPriority.Normal) is { } id)
                    Db.ConnectWiseDomainDkimSignature.Add(new ConnectWiseDomainDkimSignatureEntity { ItemId = org.Id, TicketId = id, DomainId = d.DomainID, CreatedDate = DateTime.UtcNow });
        });
        Db.SaveChanges();
    }

    private static string FirstName(string? name) => (name ?? string.Empty).Trim().Split(' ', 2)[0];

    private static string LastName(string? name) => (name ?? string.Empty).Trim().Split(' ', 2) is { Length: 2 } parts ? parts[1] : string.Empty;
}
