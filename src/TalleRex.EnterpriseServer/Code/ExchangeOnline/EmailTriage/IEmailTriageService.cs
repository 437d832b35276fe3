using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// The read-only look-ups of e-mail triage: message trace, quarantine, anti-spam policies, mail audit
/// log, message analysis and the SpamExperts lists and mail log.
/// </summary>
public interface IEmailTriageService
{
    MessageTraceResult GetMessageTrace(int itemId, string sender, string recipient, string messageId, string messageTraceId, DateTime? startUtc, DateTime? endUtc, int maxMessages);
    QuarantineSearchResult SearchQuarantineMessages(int itemId, string recipient, string sender, string messageId, DateTime? sinceUtc, string quarantineType);
    QuarantineHeaderResult GetQuarantineMessageHeader(int itemId, string identity, string recipient);
    QuarantinePreviewResult GetQuarantineMessagePreview(int itemId, string identity, string recipient);
    AntiSpamPoliciesResult GetAntiSpamPolicies(int itemId);
    Task<MailAuditSearchResult> SearchMailOperationsAuditLog(int itemId, string mailbox, string[] operations, int daysBack, string queryId, DateTime? fromUtc, DateTime? toUtc);
    AnalyzedEmailResult GetAnalyzedEmail(int itemId, string networkMessageId);
    SpamExpertsListsResult GetSpamExpertsLists(int itemId, string domain);
    SpamExpertsMailLogResult GetSpamExpertsMailLog(int itemId, string sender, string recipient, string messageId, string subjectContains, DateTime? startUtc, DateTime? endUtc, bool onlyHeld, int maxMessages);
    TenantAllowBlockListResult ListTenantAllowBlockListItems(int itemId, string listType);
}
