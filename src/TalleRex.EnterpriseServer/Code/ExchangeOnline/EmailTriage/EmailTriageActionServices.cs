using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.GuardedActions;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// The guarded triage actions of an organization: on its users (through the organizations service), its Microsoft 365
/// tenant (quarantine, submissions, allow/block list, through the Microsoft Online provider) and its SpamExperts
/// filtering (through the space's email security service). Each action is named after its method in the approval
/// request that it may need, with the target that it is given.
/// </summary>
public class EmailTriageActionServices(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager taskManager) : IEmailTriageActionServices
{
    private readonly EmailTriageService _triage = new(db, security, orgs);
    private readonly GuardedActionRunner _runner = new(db, security, taskManager);

    private int AccountOf(int itemId, string userPrincipalName)
    {
        var accountId = orgs.GetAccountIdByUserPrincipalName(itemId, EmailTriageService.Required(userPrincipalName, nameof(userPrincipalName)));
        return accountId > 0 ? accountId : throw new ArgumentException($"{userPrincipalName} is not a user of organization {itemId}.");
    }

    public Task<GuardedActionResult> DisableCompromisedUserAccount(int itemId, string userPrincipalName, int approvalId, int? ticketId) =>
        Task.FromResult(_runner.Run(itemId, nameof(DisableCompromisedUserAccount), userPrincipalName, approvalId, ticketId, () =>
        {
            AccountOf(itemId, userPrincipalName);
            orgs.DisableOrganizationUserAccount(itemId, userPrincipalName);
            return userPrincipalName;
        }));

    public GuardedActionResult RevokeCompromisedUserSessions(int itemId, string userPrincipalName, int approvalId, int? ticketId) =>
        _runner.Run(itemId, nameof(RevokeCompromisedUserSessions), userPrincipalName, approvalId, ticketId, () =>
        {
            orgs.RevokeSignInSessions(itemId, AccountOf(itemId, userPrincipalName));
            return userPrincipalName;
        });

    public GuardedActionResult ResetCompromisedUserPassword(int itemId, string userPrincipalName, int approvalId, int? ticketId) =>
        _runner.Run(itemId, nameof(ResetCompromisedUserPassword), userPrincipalName, approvalId, ticketId, () =>
        {
            orgs.RenewPasswordForUser(AccountOf(itemId, userPrincipalName), itemId);
            return userPrincipalName;
        });

    public GuardedActionResult ReleaseQuarantineMessage(int itemId, string identity, int approvalId, bool reportFalsePositive, int? ticketId) =>
        Release(itemId, nameof(ReleaseQuarantineMessage), identity, approvalId, ticketId, allowSender: false, reportFalsePositive);

    public GuardedActionResult ReleaseQuarantineMessageAndAllowSender(int itemId, string identity, int approvalId, int? ticketId) =>
        Release(itemId, nameof(ReleaseQuarantineMessageAndAllowSender), identity, approvalId, ticketId, allowSender: true, reportFalsePositive: false);

    private GuardedActionResult Release(int itemId, string action, string identity, int approvalId, int? ticketId, bool allowSender, bool reportFalsePositive) =>
        _runner.Run(itemId, action, identity, approvalId, ticketId, () => _triage.Tenant(itemId, (p, c) =>
        {
            p.ReleaseQuarantineMessage(c, new ReleaseQuarantineMessageRequest
            {
                Identity = EmailTriageService.Required(identity, nameof(identity)), ReleaseToAll = true, AllowSender = allowSender, ReportFalsePositive = reportFalsePositive
            });
            return identity;
        }));

    public GuardedActionResult DeleteQuarantineMessage(int itemId, string identity, int? ticketId) =>
        _runner.Run(itemId, nameof(DeleteQuarantineMessage), identity, null, ticketId, () => _triage.Tenant(itemId, (p, c) =>
        {
            p.DeleteQuarantineMessage(c, new DeleteQuarantineMessageRequest { Identity = EmailTriageService.Required(identity, nameof(identity)) });
            return identity;
        }));

    public GuardedActionResult BlockSpamExpertsAddress(int itemId, string domain, string kind, string address, int? ticketId) =>
        ChangeSpamExperts(itemId, nameof(BlockSpamExpertsAddress), domain, kind, EmailSecurityListType.Blacklist, address, true, null, ticketId);

    public GuardedActionResult AllowSpamExpertsAddress(int itemId, string domain, string kind, string address, int approvalId, int? ticketId) =>
        ChangeSpamExperts(itemId, nameof(AllowSpamExpertsAddress), domain, kind, EmailSecurityListType.Whitelist, address, true, approvalId, ticketId);

    public GuardedActionResult RemoveSpamExpertsListEntry(int itemId, string domain, string list, string address, int? ticketId) =>
        ChangeSpamExperts(itemId, nameof(RemoveSpamExpertsListEntry), domain, list,
            Enum.TryParse<EmailSecurityListType>(list, true, out var type) ? type : throw new ArgumentException($"{list} is not a SpamExperts list.", nameof(list)),
            address, false, null, ticketId);

    private GuardedActionResult ChangeSpamExperts(int itemId, string action, string domain, string kind, EmailSecurityListType list, string address, bool add, int? approvalId, int? ticketId) =>
        _runner.Run(itemId, action, $"{domain}/{kind}/{address}", approvalId, ticketId, () =>
        {
            var (org, name) = _triage.FilteredDomain(itemId, domain);
            return _triage.Filter(org).ChangeDomainListEntry(name, list, EmailTriageService.Required(address, nameof(address)), add);
        });

    public GuardedActionResult SubmitEmailToMicrosoft(int itemId, string mailbox, string internetMessageId, string verdict, int? ticketId) =>
        _runner.Run(itemId, nameof(SubmitEmailToMicrosoft), $"{mailbox}/{internetMessageId}", null, ticketId, () =>
        {
            var outcome = ExchangeOnlineController.TenantProxy(db, _triage.DemandOrg(itemId)).SubmitEmailThreat(_triage.TenantSettings(itemId), new EmailThreatSubmissionRequest
            {
                Mailbox = EmailTriageService.Required(mailbox, nameof(mailbox)),
                InternetMessageId = EmailTriageService.Required(internetMessageId, nameof(internetMessageId)),
                Category = EmailTriageService.Required(verdict, nameof(verdict))
            });
            return outcome?.Submitted == true ? outcome : throw new InvalidOperationException(outcome?.Error ?? "The message was not submitted.");
        });

    public GuardedActionResult BlockTenantSenderAddress(int itemId, string address, int expiresInDays, int? ticketId) =>
        NewTenantSender(itemId, nameof(BlockTenantSenderAddress), address, false, expiresInDays, null, null, ticketId);

    public GuardedActionResult BlockTenantSenderDomain(int itemId, string domain, int expiresInDays, int approvalId, int? ticketId) =>
        NewTenantSender(itemId, nameof(BlockTenantSenderDomain), domain, false, expiresInDays, null, approvalId, ticketId);

    public GuardedActionResult AllowTenantSender(int itemId, string entry, int expiresInDays, string quarantineIdentity, int approvalId, int? ticketId) =>
        NewTenantSender(itemId, nameof(AllowTenantSender), entry, true, expiresInDays,
            string.IsNullOrWhiteSpace(quarantineIdentity) ? null : $"Allowed for quarantined message {quarantineIdentity}", approvalId, ticketId);

    /// <summary>An entry of the tenant's sender list; with no days given it doesn't expire.</summary>
    private GuardedActionResult NewTenantSender(int itemId, string action, string entry, bool allow, int expiresInDays, string notes, int? approvalId, int? ticketId) =>
        _runner.Run(itemId, action, entry, approvalId, ticketId, () => _triage.Tenant(itemId, (p, c) => p.NewTenantAllowBlockListItems(c, new NewTenantAllowBlockListItemRequest
        {
            ListType = "Sender", Allow = allow, Entries = [EmailTriageService.Required(entry, nameof(entry))], Notes = notes,
            ExpirationDate = expiresInDays > 0 ? DateTime.UtcNow.AddDays(expiresInDays) : null
        })));

    public GuardedActionResult RemoveTenantSenderEntry(int itemId, string entry, int? ticketId) =>
        _runner.Run(itemId, nameof(RemoveTenantSenderEntry), entry, null, ticketId, () => _triage.Tenant(itemId, (p, c) =>
        {
            var ids = (p.GetTenantAllowBlockListItems(c, "Sender", null) ?? [])
                .Where(i => string.Equals(i.Value, entry, StringComparison.OrdinalIgnoreCase)).Select(i => i.Identity).ToArray();
            if (ids.Length == 0)
                throw new ArgumentException($"{entry} is not on the tenant's sender list.", nameof(entry));
            p.RemoveTenantAllowBlockListItems(c, new RemoveTenantAllowBlockListItemRequest { ListType = "Sender", Ids = ids });
            return ids;
        }));
}
