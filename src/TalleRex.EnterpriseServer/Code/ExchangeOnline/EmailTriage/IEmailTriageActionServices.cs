using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// The guarded e-mail triage actions: on compromised users, quarantined messages, SpamExperts lists,
/// Microsoft submissions and the tenant allow/block list. Those that take an approvalId need an approved request.
/// </summary>
public interface IEmailTriageActionServices
{
    Task<GuardedActionResult> DisableCompromisedUserAccount(int itemId, string userPrincipalName, int approvalId, int? ticketId);
    GuardedActionResult RevokeCompromisedUserSessions(int itemId, string userPrincipalName, int approvalId, int? ticketId);
    GuardedActionResult ResetCompromisedUserPassword(int itemId, string userPrincipalName, int approvalId, int? ticketId);
    GuardedActionResult ReleaseQuarantineMessage(int itemId, string identity, int approvalId, bool reportFalsePositive, int? ticketId);
    GuardedActionResult ReleaseQuarantineMessageAndAllowSender(int itemId, string identity, int approvalId, int? ticketId);
    GuardedActionResult DeleteQuarantineMessage(int itemId, string identity, int? ticketId);
    GuardedActionResult BlockSpamExpertsAddress(int itemId, string domain, string kind, string address, int? ticketId);
    GuardedActionResult AllowSpamExpertsAddress(int itemId, string domain, string kind, string address, int approvalId, int? ticketId);
    GuardedActionResult RemoveSpamExpertsListEntry(int itemId, string domain, string list, string address, int? ticketId);
    GuardedActionResult SubmitEmailToMicrosoft(int itemId, string mailbox, string internetMessageId, string verdict, int? ticketId);
    GuardedActionResult BlockTenantSenderAddress(int itemId, string address, int expiresInDays, int? ticketId);
    GuardedActionResult BlockTenantSenderDomain(int itemId, string domain, int expiresInDays, int approvalId, int? ticketId);
    GuardedActionResult AllowTenantSender(int itemId, string entry, int expiresInDays, string quarantineIdentity, int approvalId, int? ticketId);
    GuardedActionResult RemoveTenantSenderEntry(int itemId, string entry, int? ticketId);
}
