/*
 * Presents the email triage and incident-response operations of esEmailTriageController as
 * awaitable methods. The constructor receives eleven services and builds a single controller from
 * them, and every method calls it with its arguments unchanged. Most methods run the synchronous
 * controller call inside Task.Run so the blocking work lands on a thread-pool thread.
 * DisableCompromisedUserAccountAsync, GetEmailThreatContextAsync and
 * SearchMailOperationsAuditLogAsync instead await a controller call that is itself awaitable.
 * Approval records are created, read and decided through the first group of methods, and many
 * later actions take an approvalId and a nullable ticketId that are forwarded here without checks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;
using TalleRex.EnterpriseServer.Code.GuardedActions;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esEmailTriage
    {
        /// <summary>
        /// Built once in the constructor and never replaced; it is the only state, so every call on
        /// this instance goes through the same controller and the same injected services.
        /// </summary>
        private readonly esEmailTriageController _base;

        public esEmailTriage(IEmailTriageService emailTriageService, IEmailThreatContextService emailThreatContextService,
            ITaskManager taskManager, IEmailActionApprovalController emailActionApprovalController,
            IGuardedActionIdentity guardedActionIdentity, IEmailRemediationService emailRemediationService,
            IEmailTriageActionServices emailTriageActions, IEmailActionApprovalRequestBuilder emailActionApprovalRequestBuilder,
            IGuardedActionPolicy guardedActionPolicy, ISocIncidentInvestigationController socIncidentInvestigations,
            TalleRex.EnterpriseServer.Code.System.ISystemController systemController)
        {
            // The services are passed positionally in the order they arrive, so this call must
            // follow the controller's constructor parameter order. Each is a distinct type, so a
            // mismatched order fails to compile rather than misrouting a service.
            _base = new esEmailTriageController(emailTriageService, emailThreatContextService, taskManager,
                emailActionApprovalController, guardedActionIdentity, emailRemediationService, emailTriageActions,
                emailActionApprovalRequestBuilder, guardedActionPolicy, socIncidentInvestigations, systemController);
        }

        public async Task<EmailActionApprovalRequestResult> RequestEmailActionApprovalAsync(int itemId, string action,
            string target, string summary, int? ticketId)
        {
            // Starts the approval path: action, target and summary are strings handed to the
            // controller untouched, and a null ticketId is forwarded as null rather than replaced
            // with a default.
            return await Task.Run(() => _base.RequestEmailActionApproval(itemId, action, target, summary, ticketId));
        }

        public async Task<EmailActionApprovalInfo> GetEmailActionApprovalStatusAsync(int itemId, int approvalId)
        {
            return await Task.Run(() => _base.GetEmailActionApprovalStatus(itemId, approvalId));
        }

        public async Task<EmailActionApprovalInfo[]> GetEmailActionApprovalsAsync(int? itemId, bool includeDecided)
        {
            // A null itemId is forwarded as is; the controller's sequence is copied to an array
            // after the await, and ToArray throws ArgumentNullException if that sequence is null.
            return (await Task.Run(() => _base.GetEmailActionApprovals(itemId, includeDecided))).ToArray();
        }

        public async Task<EmailActionApprovalInfo> GetEmailActionApprovalAsync(int approvalId)
        {
            return await Task.Run(() => _base.GetEmailActionApproval(approvalId));
        }

        public async Task<EmailActionApprovalInfo> ApproveEmailActionRequestAsync(int approvalId, string comment)
        {
            // Approve and decline differ only in the controller method called; both pass the
            // comment through and return the approval record the controller produces.
            return await Task.Run(() => _base.ApproveEmailActionRequest(approvalId, comment));
        }

        public async Task<EmailActionApprovalInfo> DeclineEmailActionRequestAsync(int approvalId, string comment)
        {
            return await Task.Run(() => _base.DeclineEmailActionRequest(approvalId, comment));
        }

        public async Task SaveSocIncidentInvestigationAsync(int itemId, int ticketId, string investigation)
        {
            // No result is returned; an exception thrown by the controller inside Task.Run is
            // rethrown to the caller at this await.
            await Task.Run(() => _base.SaveSocIncidentInvestigation(itemId, ticketId, investigation));
        }

        public async Task<SocIncidentActionRequests> ListSocIncidentActionRequestsAsync(int itemId, int ticketId)
        {
            return await Task.Run(() => _base.ListSocIncidentActionRequests(itemId, ticketId));
        }

        public async Task<GuardedActionResult> DisableCompromisedUserAccountAsync(int itemId,
            string userPrincipalName, int approvalId, int? ticketId)
        {
            // Awaited directly rather than wrapped in Task.Run because the controller method is
            // itself awaitable; any synchronous work it does before its first await runs on the
            // caller's thread.
            return await _base.DisableCompromisedUserAccount(itemId, userPrincipalName, approvalId, ticketId);
        }

        public async Task<GuardedActionResult> RevokeCompromisedUserSessionsAsync(int itemId,
            string userPrincipalName, int approvalId, int? ticketId)
        {
            // Same argument shape as the disable and reset calls, but this controller method is
            // synchronous and is therefore moved onto the thread pool.
            return await Task.Run(() => _base.RevokeCompromisedUserSessions(itemId, userPrincipalName, approvalId, ticketId));
        }

        public async Task<GuardedActionResult> ResetCompromisedUserPasswordAsync(int itemId,
            string userPrincipalName, int approvalId, int? ticketId)
        {
            return await Task.Run(() => _base.ResetCompromisedUserPassword(itemId, userPrincipalName, approvalId, ticketId));
        }

        public async Task<MessageTraceResult> GetMessageTraceAsync(int itemId, string sender, string recipient,
            string messageId, string messageTraceId, DateTime? startUtc, DateTime? endUtc, int maxMessages)
        {
            // The optional start and end times and maxMessages go to the controller unchecked;
            // this layer applies no default window or limit.
            return await Task.Run(() => _base.GetMessageTrace(itemId, sender, recipient, messageId, messageTraceId,
                startUtc, endUtc, maxMessages));
        }

        public async Task<EmailThreatContextResult> GetEmailThreatContextAsync(int itemId, string networkMessageId)
        {
            // Direct await, like DisableCompromisedUserAccountAsync, since the controller returns
            // an awaitable result.
            return await _base.GetEmailThreatContext(itemId, networkMessageId);
        }

        public async Task<QuarantineSearchResult> SearchQuarantineMessagesAsync(int itemId, string recipient,
            string sender, string messageId, DateTime? sinceUtc, string quarantineType)
        {
            return await Task.Run(() => _base.SearchQuarantineMessages(itemId, recipient, sender, messageId,
                sinceUtc, quarantineType));
        }

        public async Task<QuarantineHeaderResult> GetQuarantineMessageHeaderAsync(int itemId, string identity, string recipient)
        {
            return await Task.Run(() => _base.GetQuarantineMessageHeader(itemId, identity, recipient));
        }

        public async Task<QuarantinePreviewResult> GetQuarantineMessagePreviewAsync(int itemId, string identity,
            string recipient)
        {
            return await Task.Run(() => _base.GetQuarantineMessagePreview(itemId, identity, recipient));
        }

        public async Task<AntiSpamPoliciesResult> GetAntiSpamPoliciesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetAntiSpamPolicies(itemId));
        }

        public async Task<MailAuditSearchResult> SearchMailOperationsAuditLogAsync(int itemId, string mailbox,
            string[] operations, int daysBack, string queryId, DateTime? fromUtc, DateTime? toUtc)
        {
            // Both daysBack and the explicit fromUtc/toUtc window are forwarded together with
            // queryId, and this layer does not reconcile them. The controller call is awaited
            // directly instead of through Task.Run.
            return await _base.SearchMailOperationsAuditLog(itemId, mailbox, operations, daysBack, queryId, fromUtc, toUtc);
        }

        public async Task<GuardedActionResult> ReleaseQuarantineMessageAsync(int itemId, string identity, int approvalId,
            bool reportFalsePositive, int? ticketId)
        {
            // reportFalsePositive is a plain flag passed alongside the approval id; the sibling
            // that also allows the sender takes no such flag.
            return await Task.Run(() => _base.ReleaseQuarantineMessage(itemId, identity, approvalId, reportFalsePositive, ticketId));
        }

        public async Task<GuardedActionResult> ReleaseQuarantineMessageAndAllowSenderAsync(int itemId, string identity,
            int approvalId, int? ticketId)
        {
            return await Task.Run(() => _base.ReleaseQuarantineMessageAndAllowSender(itemId, identity, approvalId, ticketId));
        }

        public async Task<GuardedActionResult> DeleteQuarantineMessageAsync(int itemId, string identity, int? ticketId)
        {
            // Unlike both release methods, deletion takes no approvalId, so only the identity and
            // optional ticket reach the controller.
            return await Task.Run(() => _base.DeleteQuarantineMessage(itemId, identity, ticketId));
        }

        public async Task<AnalyzedEmailResult> GetAnalyzedEmailAsync(int itemId, string networkMessageId)
        {
            return await Task.Run(() => _base.GetAnalyzedEmail(itemId, networkMessageId));
        }

        public async Task<GuardedActionResult> RemediateEmailAsync(int itemId, string[] networkMessageIds,
            int approvalId, int? ticketId)
        {
            // The message id array is forwarded by reference, so changes made to it before the
            // Task.Run delegate executes are visible to the controller.
            return await Task.Run(() => _base.RemediateEmail(itemId, networkMessageIds, approvalId, ticketId));
        }

        public async Task<GuardedActionResult> RestoreRemediatedEmailAsync(int itemId, string[] networkMessageIds,
            int? ticketId)
        {
            // Restoring takes no approvalId, in contrast to RemediateEmailAsync.
            return await Task.Run(() => _base.RestoreRemediatedEmail(itemId, networkMessageIds, ticketId));
        }

        public async Task<SpamExpertsListsResult> GetSpamExpertsListsAsync(int itemId, string domain)
        {
            return await Task.Run(() => _base.GetSpamExpertsLists(itemId, domain));
        }

        public async Task<SpamExpertsMailLogResult> GetSpamExpertsMailLogAsync(int itemId, string sender, string recipient,
            string messageId, string subjectContains, DateTime? startUtc, DateTime? endUtc, bool onlyHeld, int maxMessages)
        {
            return await Task.Run(() => _base.GetSpamExpertsMailLog(itemId, sender, recipient, messageId, subjectContains,
                startUtc, endUtc, onlyHeld, maxMessages));
        }

        public async Task<GuardedActionResult> BlockSpamExpertsAddressAsync(int itemId, string domain, string kind,
            string address, int? ticketId)
        {
            // Blocking an address takes no approvalId, while AllowSpamExpertsAddressAsync below
            // requires one; kind and domain are passed as raw strings.
            return await Task.Run(() => _base.BlockSpamExpertsAddress(itemId, domain, kind, address, ticketId));
        }

        public async Task<GuardedActionResult> AllowSpamExpertsAddressAsync(int itemId, string domain, string kind,
            string address, int approvalId, int? ticketId)
        {
            return await Task.Run(() => _base.AllowSpamExpertsAddress(itemId, domain, kind, address, approvalId, ticketId));
        }

        public async Task<GuardedActionResult> RemoveSpamExpertsListEntryAsync(int itemId, string domain, string list,
            string address, int? ticketId)
        {
            // The list name is a free-form string passed straight through; this class does no
            // list-name validation.
            return await Task.Run(() => _base.RemoveSpamExpertsListEntry(itemId, domain, list, address, ticketId));
        }

        public async Task<GuardedActionResult> SubmitEmailToMicrosoftAsync(int itemId, string mailbox,
            string internetMessageId, string verdict, int? ticketId)
        {
            // verdict is a raw string forwarded unchanged along with the mailbox and internet
            // message id.
            return await Task.Run(() => _base.SubmitEmailToMicrosoft(itemId, mailbox, internetMessageId, verdict, ticketId));
        }

        public async Task<TenantAllowBlockListResult> ListTenantAllowBlockListItemsAsync(int itemId, string listType)
        {
            return await Task.Run(() => _base.ListTenantAllowBlockListItems(itemId, listType));
        }

        public async Task<GuardedActionResult> BlockTenantSenderAddressAsync(int itemId, string address,
            int expiresInDays, int? ticketId)
        {
            // Blocking a single address needs no approvalId, whereas the domain-wide block below
            // takes one; expiresInDays is forwarded without range checks.
            return await Task.Run(() => _base.BlockTenantSenderAddress(itemId, address, expiresInDays, ticketId));
        }

        public async Task<GuardedActionResult> BlockTenantSenderDomainAsync(int itemId, string domain,
            int expiresInDays, int approvalId, int? ticketId)
        {
            return await Task.Run(() => _base.BlockTenantSenderDomain(itemId, domain, expiresInDays, approvalId, ticketId));
        }

        public async Task<GuardedActionResult> AllowTenantSenderAsync(int itemId, string entry, int expiresInDays,
            string quarantineIdentity, int approvalId, int? ticketId)
        {
            // quarantineIdentity travels with the allow entry to the controller, alongside the
            // approval id and expiry.
            return await Task.Run(() => _base.AllowTenantSender(itemId, entry, expiresInDays, quarantineIdentity, approvalId, ticketId));
        }

        public async Task<GuardedActionResult> RemoveTenantSenderEntryAsync(int itemId, string entry, int? ticketId)
        {
            // Removal takes only the entry string and optional ticket, with no approval id.
            return await Task.Run(() => _base.RemoveTenantSenderEntry(itemId, entry, ticketId));
        }
    }
}
