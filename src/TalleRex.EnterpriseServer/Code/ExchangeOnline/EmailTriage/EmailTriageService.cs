using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// The read-only look-ups of e-mail triage on an organization: message trace, quarantine, anti-spam policies and
/// allow/block lists of its Microsoft 365 tenant (through the Microsoft Online provider of its space) and the lists and
/// mail log of its SpamExperts filtering (through the space's email security service). The organization is found
/// through the organizations service, so a caller reaches only the organizations it may. The Base results name no
/// members yet (no caller reads one): what a look-up finds travels in the nested result types below, which derive from them.
/// </summary>
public class EmailTriageService : IEmailTriageService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IOrganizationController _orgs;

    /// <summary>Message trace reaches back ten days; the tenant keeps no more for a quick trace.</summary>
    private const int TraceDays = 10;
    private const int MaxRows = 5000;

    public EmailTriageService(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs)
    {
        _db = db;
        _security = security;
        _orgs = orgs;
    }

    public sealed class MessageTrace : MessageTraceResult
    {
        public ExchangeOnlineMessageTrace[] Messages { get; set; } = Array.Empty<ExchangeOnlineMessageTrace>();
        public ExchangeOnlineMessageTraceDetail[] Details { get; set; } = Array.Empty<ExchangeOnlineMessageTraceDetail>();
    }

    public sealed class QuarantineSearch : QuarantineSearchResult
    {
        public ExchangeOnlineQuarantineMessage[] Messages { get; set; } = Array.Empty<ExchangeOnlineQuarantineMessage>();
    }

    public sealed class QuarantineHeader : QuarantineHeaderResult
    {
        public string Header { get; set; } = "";
    }

    public sealed class QuarantinePreview : QuarantinePreviewResult
    {
        public ExchangeOnlineQuarantineMessagePreview? Preview { get; set; }
    }

    public sealed class AntiSpamPolicies : AntiSpamPoliciesResult
    {
        public ExchangeOnlineHostedContentFilterPolicy[] SpamPolicies { get; set; } = Array.Empty<ExchangeOnlineHostedContentFilterPolicy>();
        public ExchangeOnlineAntiPhishPolicy[] PhishPolicies { get; set; } = Array.Empty<ExchangeOnlineAntiPhishPolicy>();
        public ExchangeOnlineMalwareFilterPolicy[] MalwarePolicies { get; set; } = Array.Empty<ExchangeOnlineMalwareFilterPolicy>();
        public ExchangeOnlineQuarantinePolicy[] QuarantinePolicies { get; set; } = Array.Empty<ExchangeOnlineQuarantinePolicy>();
    }

    public sealed class MailAuditSearch : MailAuditSearchResult
    {
        /// <summary>The tenant's audit query; its records are read once its Status is "succeeded".</summary>
        public string QueryId { get; set; } = "";
        public string Status { get; set; } = "";
        public AuditLogRecord[] Records { get; set; } = Array.Empty<AuditLogRecord>();
    }

    public sealed class AnalyzedEmail : AnalyzedEmailResult
    {
        public global::TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation.AnalyzedEmailsResult? Emails { get; set; }
    }

    public sealed class SpamExpertsLists : SpamExpertsListsResult
    {
        public string Domain { get; set; } = "";
        public string[] Whitelist { get; set; } = Array.Empty<string>();
        public string[] Blacklist { get; set; } = Array.Empty<string>();
    }

    public sealed class SpamExpertsMailLog : SpamExpertsMailLogResult
    {
        public int Total { get; set; }
        public EmailSecurityMailLogRecord[] Records { get; set; } = Array.Empty<EmailSecurityMailLogRecord>();
    }

    public sealed class TenantAllowBlockList : TenantAllowBlockListResult
    {
        public string ListType { get; set; } = "";
        public ExchangeOnlineTenantAllowBlockListItem[] Items { get; set; } = Array.Empty<ExchangeOnlineTenantAllowBlockListItem>();
    }

    #region Tenant

    internal Organization DemandOrg(int itemId) =>
        _orgs.GetOrganization(itemId) ?? throw new InvalidOperationException($"Organization {itemId} is not found.");

    internal T Tenant<T>(int itemId, Func<MicrosoftOnlineServicesProxy, ExchangeOnlineCredentials, T> read)
    {
        var org = DemandOrg(itemId);
        var credentials = ExchangeOnlineController.TenantCredentials(_orgs.GetOrganizationO365Settings(itemId), org, _security.UserId);
        return read(ExchangeOnlineController.TenantProxy(_db, org), credentials);
    }

    internal OrganizationO365Settings TenantSettings(int itemId)
    {
        var settings = _orgs.GetOrganizationO365Settings(itemId);
        if (settings?.TenantId == null)
            throw new InvalidOperationException($"Organization {itemId} has no Microsoft 365 tenant.");
        return settings;
    }

    private static string[] One(string? value) =>
        string.IsNullOrWhiteSpace(value) ? Array.Empty<string>() : new[] { value.Trim() };

    internal static string Required(string? value, string name) =>
        string.IsNullOrWhiteSpace(value) ? throw new ArgumentException($"{name} is required.", name) : value.Trim();

    #endregion

    /// <summary>
    /// Traces the tenant's messages by sender, recipient or message ID over at most the last ten days (the last two
    /// when no dates are given); with a trace ID the trace's events come along.
    /// </summary>
    public MessageTraceResult GetMessageTrace(int itemId, string sender, string recipient, string messageId, string messageTraceId, DateTime? startUtc, DateTime? endUtc, int maxMessages)
    {
        var end = endUtc ?? DateTime.UtcNow;
        var start = startUtc ?? end.AddDays(-2);
        if (start > end)
            throw new ArgumentException("The trace starts after it ends.");
        if (start < DateTime.UtcNow.AddDays(-TraceDays))
            start = DateTime.UtcNow.AddDays(-TraceDays);
        var request = new GetMessageTraceRequest
        {
            StartDate = start,
            EndDate = end,
            SenderAddresses = One(sender),
            RecipientAddresses = One(recipient),
            MessageId = string.IsNullOrWhiteSpace(messageId) ? null! : messageId.Trim(),
            MessageTraceId = string.IsNullOrWhiteSpace(messageTraceId) ? null! : messageTraceId.Trim(),
            ResultSize = Math.Clamp(maxMessages <= 0 ? 100 : maxMessages, 1, MaxRows),
        };
        return Tenant(itemId, (p, c) =>
        {
            var result = new MessageTrace { Messages = p.GetMessageTrace(c, request) ?? Array.Empty<ExchangeOnlineMessageTrace>() };
            if (!string.IsNullOrWhiteSpace(messageTraceId) && (!string.IsNullOrWhiteSpace(recipient)))
                result.Details = p.GetMessageTraceDetail(c, new GetMessageTraceDetailRequest
                {
                    MessageTraceId = messageTraceId.Trim(),
                    RecipientAddress = recipient.Trim(),
                    StartDate = start,
                    EndDate = end,
                }) ?? Array.Empty<ExchangeOnlineMessageTraceDetail>();
            return result;
        });
    }

    /// <summary>The tenant's quarantined messages for the recipient, sender or message ID (the last 30 days when no start is given).</summary>
    public QuarantineSearchResult SearchQuarantineMessages(int itemId, string recipient, string sender, string messageId, DateTime? sinceUtc, string quarantineType)
    {
        var request = new SearchQuarantineMessagesRequest
        {
            RecipientAddresses = One(recipient),
            SenderAddresses = One(sender),
            MessageId = string.IsNullOrWhiteSpace(messageId) ? null! : messageId.Trim(),
            QuarantineTypes = (quarantineType ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries),
            StartReceivedDate = sinceUtc ?? DateTime.UtcNow.AddDays(-30),
            EndReceivedDate = DateTime.UtcNow,
            PageSize = 100,
        };
        return Tenant(itemId, (p, c) => new QuarantineSearch { Messages = p.SearchQuarantineMessages(c, request) ?? Array.Empty<ExchangeOnlineQuarantineMessage>() });
    }

    public QuarantineHeaderResult GetQuarantineMessageHeader(int itemId, string identity, string recipient)
    {
        var id = Required(identity, nameof(identity));
        return Tenant(itemId, (p, c) => new QuarantineHeader { Header = p.GetQuarantineMessageHeader(c, id, recipient) ?? "" });
    }

    public QuarantinePreviewResult GetQuarantineMessagePreview(int itemId, string identity, string recipient)
    {
        var id = Required(identity, nameof(identity));
        return Tenant(itemId, (p, c) => new QuarantinePreview { Preview = p.PreviewQuarantineMessage(c, id, recipient) });
    }

    /// <summary>The tenant's anti-spam, anti-phishing, anti-malware and quarantine policies.</summary>
    public AntiSpamPoliciesResult GetAntiSpamPolicies(int itemId) =>
        Tenant(itemId, (p, c) => new AntiSpamPolicies
        {
            SpamPolicies = p.GetHostedContentFilterPolicies(c, null!) ?? Array.Empty<ExchangeOnlineHostedContentFilterPolicy>(),
            PhishPolicies = p.GetAntiPhishPolicies(c, null!) ?? Array.Empty<ExchangeOnlineAntiPhishPolicy>(),
            MalwarePolicies = p.GetMalwareFilterPolicies(c, null!) ?? Array.Empty<ExchangeOnlineMalwareFilterPolicy>(),
            QuarantinePolicies = p.GetQuarantinePolicies(c) ?? Array.Empty<ExchangeOnlineQuarantinePolicy>(),
        });

    /// <summary>
    /// Searches the tenant's audit log for mail operations on a mailbox. The search runs at Microsoft as a query: the
    /// first call starts it and answers its ID; a call with that ID answers its state, and its records (of the mailbox
    /// and operations asked) once it is done.
    /// </summary>
    public Task<MailAuditSearchResult> SearchMailOperationsAuditLog(int itemId, string mailbox, string[] operations, int daysBack, string queryId, DateTime? fromUtc, DateTime? toUtc)
    {
        var org = DemandOrg(itemId);
        var tenantId = TenantSettings(itemId).TenantId!.Value.ToString("D");
        var proxy = ExchangeOnlineController.TenantProxy(_db, org);
        var wanted = (operations ?? Array.Empty<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        return Task.Run<MailAuditSearchResult>(() =>
        {
            if (string.IsNullOrWhiteSpace(queryId))
            {
                var to = toUtc ?? DateTime.UtcNow;
                var from = fromUtc ?? to.AddDays(-Math.Clamp(daysBack <= 0 ? 7 : daysBack, 1, 180));
                var query = proxy.CreateAuditLogQuery(tenantId, new AuditLogQuery
                {
                    DisplayName = $"Mail operations of {mailbox} ({org.Name})",
                    FilterStartDateTime = from,
                    FilterEndDateTime = to,
                });
                return new MailAuditSearch { QueryId = query?.Id ?? "", Status = query?.Status ?? "" };
            }
            var state = proxy.GetAuditLogQuery(tenantId, queryId);
            var result = new MailAuditSearch { QueryId = queryId, Status = state?.Status ?? "" };
            if (string.Equals(state?.Status, "succeeded", StringComparison.OrdinalIgnoreCase))
                result.Records = (proxy.GetAuditLogRecords(tenantId, queryId) ?? Array.Empty<AuditLogRecord>())
                    .Where(r => string.IsNullOrWhiteSpace(mailbox) || string.Equals(r.UserPrincipalName, mailbox, StringComparison.OrdinalIgnoreCase))
                    .Where(r => wanted.Count == 0 || wanted.Contains(r.Operation ?? ""))
                    .ToArray();
            return result;
        });
    }

    /// <summary>Defender's analysis of the message over the last thirty days.</summary>
    public AnalyzedEmailResult GetAnalyzedEmail(int itemId, string networkMessageId)
    {
        var id = Required(networkMessageId, nameof(networkMessageId));
        var org = DemandOrg(itemId);
        var settings = TenantSettings(itemId);
        return new AnalyzedEmail { Emails = ExchangeOnlineController.TenantProxy(_db, org).GetAnalyzedEmails(settings, id, DateTime.UtcNow.AddDays(-30), DateTime.UtcNow) };
    }

    #region SpamExperts

    /// <summary>The organization's domain (one of its own) at its space's email security service.</summary>
    internal (Organization Org, string Domain) FilteredDomain(int itemId, string domain)
    {
        var org = DemandOrg(itemId);
        var name = Required(domain, nameof(domain)).ToLowerInvariant();
        if (!(_orgs.GetOrganizationDomains(itemId) ?? new List<OrganizationDomainName>()).Any(d => string.Equals(d.DomainName, name, StringComparison.OrdinalIgnoreCase)))
            throw new ArgumentException($"{name} is not a domain of organization {itemId}.", nameof(domain));
        if (ServiceProxyFactory.GetPackageServiceId(_db, org.PackageId, ResourceGroups.EmailSecurity) == 0)
            throw new InvalidOperationException($"Space {org.PackageId} has no email security service.");
        return (org, name);
    }

    internal EmailSecurityProxy Filter(Organization org) =>
        ServiceProxyFactory.GetPackageServiceProxy<EmailSecurityProxy>(_db, org.PackageId, ResourceGroups.EmailSecurity);

    public SpamExpertsListsResult GetSpamExpertsLists(int itemId, string domain)
    {
        var (org, name) = FilteredDomain(itemId, domain);
        var lists = Filter(org).GetDomainLists(name);
        return new SpamExpertsLists { Domain = name, Whitelist = lists?.Whitelist ?? Array.Empty<string>(), Blacklist = lists?.Blacklist ?? Array.Empty<string>() };
    }

    /// <summary>
    /// The filter's log of mail to or from the organization's domains (the recipient's or sender's domain; the
    /// organization's first when neither is one of its own), narrowed by subject and held state.
    /// </summary>
    public SpamExpertsMailLogResult GetSpamExpertsMailLog(int itemId, string sender, string recipient, string messageId, string subjectContains, DateTime? startUtc, DateTime? endUtc, bool onlyHeld, int maxMessages)
    {
        var domains = (_orgs.GetOrganizationDomains(itemId) ?? new List<OrganizationDomainName>()).Select(d => d.DomainName).ToList();
        string? DomainOf(string? address) => address != null && address.Contains('@') ? address[(address.LastIndexOf('@') + 1)..] : null;
        var domain = new[] { DomainOf(recipient), DomainOf(sender) }.FirstOrDefault(d => d != null && domains.Contains(d, StringComparer.OrdinalIgnoreCase))
                     ?? domains.FirstOrDefault() ?? throw new InvalidOperationException($"Organization {itemId} has no domain.");
        var (org, name) = FilteredDomain(itemId, domain);
        var limit = Math.Clamp(maxMessages <= 0 ? 100 : maxMessages, 1, MaxRows);
        var log = Filter(org).SearchMailLog(new EmailSecurityMailLogQuery
        {
            Domain = name,
            Sender = string.IsNullOrWhiteSpace(sender) ? null! : sender.Trim(),
            Recipient = string.IsNullOrWhiteSpace(recipient) ? null! : recipient.Trim(),
            Since = startUtc ?? DateTime.UtcNow.AddDays(-7),
            Until = endUtc ?? DateTime.UtcNow,
            Offset = 0,
            Limit = limit,
        });
        var records = (log?.Records ?? Array.Empty<EmailSecurityMailLogRecord>())
            .Where(r => string.IsNullOrWhiteSpace(subjectContains) || (r.Subject ?? "").Contains(subjectContains.Trim(), StringComparison.OrdinalIgnoreCase))
            .Where(r => !onlyHeld || (r.Status ?? "").Contains("quarantin", StringComparison.OrdinalIgnoreCase) || (r.Status ?? "").Contains("held", StringComparison.OrdinalIgnoreCase))
            .ToArray();
        return new SpamExpertsMailLog { Total = string.IsNullOrWhiteSpace(subjectContains) && !onlyHeld ? log?.Total ?? records.Length : records.Length, Records = records };
    }

    #endregion

    /// <summary>The tenant's allow/block list of the kind ("Sender", "Url", "FileHash"; senders when none is named).</summary>
    public TenantAllowBlockListResult ListTenantAllowBlockListItems(int itemId, string listType)
    {
        var kind = string.IsNullOrWhiteSpace(listType) ? "Sender" : listType.Trim();
        if (!new[] { "Sender", "Url", "FileHash", "IP" }.Contains(kind, StringComparer.OrdinalIgnoreCase))
            throw new ArgumentException($"{kind} is not a list of the tenant.", nameof(listType));
        return Tenant(itemId, (p, c) => new TenantAllowBlockList
        {
            ListType = kind,
            Items = p.GetTenantAllowBlockListItems(c, kind, null) ?? Array.Empty<ExchangeOnlineTenantAllowBlockListItem>(),
        });
    }
}
