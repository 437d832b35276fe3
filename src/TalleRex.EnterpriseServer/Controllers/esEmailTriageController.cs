using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;
using TalleRex.EnterpriseServer.Code.GuardedActions;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esEmailTriage: passes each call on to the service that does the work, with the arguments as given:
/// approvals to the approval controller, incident context to the SOC investigations, look-ups to the triage service,
/// the threat context and remediation to their services, and the guarded actions to the triage action services.
/// </summary>
public class esEmailTriageController
{
    private readonly IEmailTriageService _emailTriageService;
    private readonly IEmailThreatContextService _emailThreatContextService;
    private readonly ITaskManager _taskManager;
    private readonly IEmailActionApprovalController _emailActionApprovalController;
    private readonly IGuardedActionIdentity _guardedActionIdentity;
    private readonly IEmailRemediationService _emailRemediationService;
    private readonly IEmailTriageActionServices _emailTriageActions;
    private readonly IEmailActionApprovalRequestBuilder _emailActionApprovalRequestBuilder;
    private readonly IGuardedActionPolicy _guardedActionPolicy;
    private readonly ISocIncidentInvestigationController _socIncidentInvestigations;
    private readonly ISystemController _systemController;

    public esEmailTriageController(IEmailTriageService emailTriageService, IEmailThreatContextService emailThreatContextService, ITaskManager taskManager, IEmailActionApprovalController emailActionApprovalController, IGuardedActionIdentity guardedActionIdentity, IEmailRemediationService emailRemediationService, IEmailTriageActionServices emailTriageActions, IEmailActionApprovalRequestBuilder emailActionApprovalRequestBuilder, IGuardedActionPolicy guardedActionPolicy, ISocIncidentInvestigationController socIncidentInvestigations, ISystemController systemController)
    {
        _emailTriageService = emailTriageService;
        _emailThreatContextService = emailThreatContextService;
        _taskManager = taskManager;
        _emailActionApprovalController = emailActionApprovalController;
        _guardedActionIdentity = guardedActionIdentity;
        _emailRemediationService = emailRemediationService;
        _emailTriageActions = emailTriageActions;
        _emailActionApprovalRequestBuilder = emailActionApprovalRequestBuilder;
        _guardedActionPolicy = guardedActionPolicy;
        _socIncidentInvestigations = socIncidentInvestigations;
        _systemController = systemController;
    }

    public EmailActionApprovalRequestResult RequestEmailActionApproval(int itemId, string action, string target, string summary, int? ticketId) => _emailActionApprovalController.RequestEmailActionApproval(itemId, action, target, summary, ticketId);

    public EmailActionApprovalInfo GetEmailActionApprovalStatus(int itemId, int approvalId) => _emailActionApprovalController.GetEmailActionApprovalStatus(itemId, approvalId);

    public IEnumerable<EmailActionApprovalInfo> GetEmailActionApprovals(int? itemId, bool includeDecided) => _emailActionApprovalController.GetEmailActionApprovals(itemId, includeDecided);

    public EmailActionApprovalInfo GetEmailActionApproval(int approvalId) => _emailActionApprovalController.GetEmailActionApproval(approvalId);

    public EmailActionApprovalInfo ApproveEmailActionRequest(int approvalId, string comment) => _emailActionApprovalController.ApproveEmailActionRequest(approvalId, comment);

    public EmailActionApprovalInfo DeclineEmailActionRequest(int approvalId, string comment) => _emailActionApprovalController.DeclineEmailActionRequest(approvalId, comment);

    public void SaveSocIncidentInvestigation(int itemId, int ticketId, string investigation) => _socIncidentInvestigations.SaveSocIncidentInvestigation(itemId, ticketId, investigation);

    public SocIncidentActionRequests ListSocIncidentActionRequests(int itemId, int ticketId) => _socIncidentInvestigations.ListSocIncidentActionRequests(itemId, ticketId);

    public Task<GuardedActionResult> DisableCompromisedUserAccount(int itemId, string userPrincipalName, int approvalId, int? ticketId) => _emailTriageActions.DisableCompromisedUserAccount(itemId, userPrincipalName, approvalId, ticketId);

    public GuardedActionResult RevokeCompromisedUserSessions(int itemId, string userPrincipalName, int approvalId, int? ticketId) => _emailTriageActions.RevokeCompromisedUserSessions(itemId, userPrincipalName, approvalId, ticketId);

    public GuardedActionResult ResetCompromisedUserPassword(int itemId, string userPrincipalName, int approvalId, int? ticketId) => _emailTriageActions.ResetCompromisedUserPassword(itemId, userPrincipalName, approvalId, ticketId);

    public MessageTraceResult GetMessageTrace(int itemId, string sender, string recipient, string messageId, string messageTraceId, DateTime? startUtc, DateTime? endUtc, int maxMessages) => _emailTriageService.GetMessageTrace(itemId, sender, recipient, messageId, messageTraceId, startUtc, endUtc, maxMessages);

    public Task<EmailThreatContextResult> GetEmailThreatContext(int itemId, string networkMessageId) => _emailThreatContextService.GetEmailThreatContext(itemId, networkMessageId);

    public QuarantineSearchResult SearchQuarantineMessages(int itemId, string recipient, string sender, string messageId, DateTime? sinceUtc, string quarantineType) => _emailTriageService.SearchQuarantineMessages(itemId, recipient, sender, messageId, sinceUtc, quarantineType);

    public QuarantineHeaderResult GetQuarantineMessageHeader(int itemId, string identity, string recipient) => _emailTriageService.GetQuarantineMessageHeader(itemId, identity, recipient);

    public QuarantinePreviewResult GetQuarantineMessagePreview(int itemId, string identity, string recipient) => _emailTriageService.GetQuarantineMessagePreview(itemId, identity, recipient);

    public AntiSpamPoliciesResult GetAntiSpamPolicies(int itemId) => _emailTriageService.GetAntiSpamPolicies(itemId);

    public Task<MailAuditSearchResult> SearchMailOperationsAuditLog(int itemId, string mailbox, string[] operations, int daysBack, string queryId, DateTime? fromUtc, DateTime? toUtc) => _emailTriageService.SearchMailOperationsAuditLog(itemId, mailbox, operations, daysBack, queryId, fromUtc, toUtc);

    public GuardedActionResult ReleaseQuarantineMessage(int itemId, string identity, int approvalId, bool reportFalsePositive, int? ticketId) => _emailTriageActions.ReleaseQuarantineMessage(itemId, identity, approvalId, reportFalsePositive, ticketId);

    public GuardedActionResult ReleaseQuarantineMessageAndAllowSender(int itemId, string identity, int approvalId, int? ticketId) => _emailTriageActions.ReleaseQuarantineMessageAndAllowSender(itemId, identity, approvalId, ticketId);

    public GuardedActionResult DeleteQuarantineMessage(int itemId, string identity, int? ticketId) => _emailTriageActions.DeleteQuarantineMessage(itemId, identity, ticketId);

    public AnalyzedEmailResult GetAnalyzedEmail(int itemId, string networkMessageId) => _emailTriageService.GetAnalyzedEmail(itemId, networkMessageId);

    public GuardedActionResult RemediateEmail(int itemId, string[] networkMessageIds, int approvalId, int? ticketId) => _emailRemediationService.RemediateEmail(itemId, networkMessageIds, approvalId, ticketId);

    public GuardedActionResult RestoreRemediatedEmail(int itemId, string[] networkMessageIds, int? ticketId) => _emailRemediationService.RestoreRemediatedEmail(itemId, networkMessageIds, ticketId);

    public SpamExpertsListsResult GetSpamExpertsLists(int itemId, string domain) => _emailTriageService.GetSpamExpertsLists(itemId, domain);

    public SpamExpertsMailLogResult GetSpamExpertsMailLog(int itemId, string sender, string recipient, string messageId, string subjectContains, DateTime? startUtc, DateTime? endUtc, bool onlyHeld, int maxMessages) => _emailTriageService.GetSpamExpertsMailLog(itemId, sender, recipient, messageId, subjectContains, startUtc, endUtc, onlyHeld, maxMessages);

    public GuardedActionResult BlockSpamExpertsAddress(int itemId, string domain, string kind, string address, int? ticketId) => _emailTriageActions.BlockSpamExpertsAddress(itemId, domain, kind, address, ticketId);

    public GuardedActionResult AllowSpamExpertsAddress(int itemId, string domain, string kind, string address, int approvalId, int? ticketId) => _emailTriageActions.AllowSpamExpertsAddress(itemId, domain, kind, address, approvalId, ticketId);

    public GuardedActionResult RemoveSpamExpertsListEntry(int itemId, string domain, string list, string address, int? ticketId) => _emailTriageActions.RemoveSpamExpertsListEntry(itemId, domain, list, address, ticketId);

    public GuardedActionResult SubmitEmailToMicrosoft(int itemId, string mailbox, string internetMessageId, string verdict, int? ticketId) => _emailTriageActions.SubmitEmailToMicrosoft(itemId, mailbox, internetMessageId, verdict, ticketId);

    public TenantAllowBlockListResult ListTenantAllowBlockListItems(int itemId, string listType) => _emailTriageService.ListTenantAllowBlockListItems(itemId, listType);

    public GuardedActionResult BlockTenantSenderAddress(int itemId, string address, int expiresInDays, int? ticketId) => _emailTriageActions.BlockTenantSenderAddress(itemId, address, expiresInDays, ticketId);

    public GuardedActionResult BlockTenantSenderDomain(int itemId, string domain, int expiresInDays, int approvalId, int? ticketId) => _emailTriageActions.BlockTenantSenderDomain(itemId, domain, expiresInDays, approvalId, ticketId);

    public GuardedActionResult AllowTenantSender(int itemId, string entry, int expiresInDays, string quarantineIdentity, int approvalId, int? ticketId) => _emailTriageActions.AllowTenantSender(itemId, entry, expiresInDays, quarantineIdentity, approvalId, ticketId);

    public GuardedActionResult RemoveTenantSenderEntry(int itemId, string entry, int? ticketId) => _emailTriageActions.RemoveTenantSenderEntry(itemId, entry, ticketId);
}
