using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.GuardedActions;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// Delivered messages taken out of their recipients' mailboxes (soft delete) or put back into the inbox, through the
/// tenant's Action Center: each network message id is read back as the analyzed e-mails of its recipients.
/// </summary>
public class EmailRemediationService(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager taskManager) : IEmailRemediationService
{
    private readonly EmailTriageService _triage = new(db, security, orgs);
    private readonly GuardedActionRunner _runner = new(db, security, taskManager);

    public GuardedActionResult RemediateEmail(int itemId, string[] networkMessageIds, int approvalId, int? ticketId) =>
        Remediate(itemId, nameof(RemediateEmail), networkMessageIds, "softDelete", approvalId, ticketId);

    public GuardedActionResult RestoreRemediatedEmail(int itemId, string[] networkMessageIds, int? ticketId) =>
        Remediate(itemId, nameof(RestoreRemediatedEmail), networkMessageIds, "moveToInbox", null, ticketId);

    private GuardedActionResult Remediate(int itemId, string action, string[] networkMessageIds, string remediation, int? approvalId, int? ticketId) =>
        _runner.Run(itemId, action, string.Join(",", networkMessageIds ?? []), approvalId, ticketId, () =>
        {
            var org = _triage.DemandOrg(itemId);
            var settings = _triage.TenantSettings(itemId);
            var proxy = ExchangeOnlineController.TenantProxy(db, org);
            var items = (networkMessageIds ?? []).SelectMany(id =>
                    proxy.GetAnalyzedEmails(settings, id, DateTime.UtcNow.AddDays(-30), DateTime.UtcNow)?.Emails ?? [])
                .Select(e => new EmailRemediationItem { NetworkMessageId = e.NetworkMessageId, RecipientEmailAddress = e.RecipientEmailAddress })
                .ToList();
            var outcome = proxy.RemediateAnalyzedEmails(settings, new EmailRemediationRequest
            {
                DisplayName = $"{action} of {items.Count} message(s) of {org.Name}", Severity = "medium", Action = remediation, Items = items
            });
            return outcome?.Accepted == true ? outcome : throw new InvalidOperationException(outcome?.Error ?? "The remediation was not accepted.");
        });
}
