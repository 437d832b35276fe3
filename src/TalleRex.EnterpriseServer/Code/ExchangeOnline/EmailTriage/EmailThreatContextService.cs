using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// What the tenant knows of a message: its analyzed e-mails (one a recipient, with their threats and delivery) and the
/// tenant's allow/block entries for its senders. The Base result names no members, so they travel in ThreatContext.
/// </summary>
public class EmailThreatContextService(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs) : IEmailThreatContextService
{
    private readonly EmailTriageService _triage = new(db, security, orgs);

    public sealed class ThreatContext : EmailThreatContextResult
    {
        public AnalyzedEmailRecord[] Emails { get; set; } = [];
        public ExchangeOnlineTenantAllowBlockListItem[] SenderEntries { get; set; } = [];
    }

    public Task<EmailThreatContextResult> GetEmailThreatContext(int itemId, string networkMessageId)
    {
        var analyzed = ((EmailTriageService.AnalyzedEmail)_triage.GetAnalyzedEmail(itemId, networkMessageId)).Emails;
        if (!string.IsNullOrEmpty(analyzed?.Error))
            throw new InvalidOperationException(analyzed.Error);
        var emails = analyzed?.Emails?.ToArray() ?? [];
        var senders = emails.SelectMany(e => new[] { e.SenderFromAddress, e.SenderMailFromAddress, e.SenderDomain })
            .Where(s => !string.IsNullOrEmpty(s)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var entries = senders.Count == 0 ? [] : _triage.Tenant(itemId, (p, c) => p.GetTenantAllowBlockListItems(c, "Sender", null) ?? [])
            .Where(i => senders.Contains(i.Value ?? "")).ToArray();
        return Task.FromResult<EmailThreatContextResult>(new ThreatContext { Emails = emails, SenderEntries = entries });
    }
}
