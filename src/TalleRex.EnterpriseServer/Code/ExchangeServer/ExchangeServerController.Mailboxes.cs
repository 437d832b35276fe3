using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.EnterpriseServer.Code.ExchangeServer;

public partial class ExchangeServerController
{
    /// <summary>The account already has a mailbox (or is not a user that can get one).</summary>
    public const int ErrorAlreadyMailbox = -1102;

    #region Mailbox plan values

    /// <summary>A quota in KB: the percentage of the plan's size; -1 (unlimited) stays -1, as does a percentage left empty (0).</summary>
    private static long QuotaKB(int sizeMB, int pct) => sizeMB < 0 || pct <= 0 ? -1 : (long)sizeMB * 1024 * pct / 100;

    /// <summary>The plan of the organization by ID, or its default plan when none (0) is asked.</summary>
    private ExchangeMailboxPlansEntity? PlanOrDefault(int itemId, int mailboxPlanId)
    {
        if (mailboxPlanId > 0)
            return _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == mailboxPlanId && p.ItemID == itemId);
        var defaultId = _db.ExchangeOrganizations.Where(o => o.ItemID == itemId).Select(o => o.ExchangeMailboxPlanID).FirstOrDefault();
        return _db.ExchangeMailboxPlans.FirstOrDefault(p => p.ItemID == itemId && p.MailboxPlanType == 0 && (p.MailboxPlanId == defaultId || p.IsDefault));
    }

    /// <summary>Applies the plan's protocols and quotas (and the archive plan's) to the mailbox at the provider.</summary>
    private void ApplyPlan(Organization org, ExchangeAccountsEntity account, ExchangeMailboxPlansEntity plan, ExchangeMailboxPlansEntity? archivePlan, bool enableArchiving)
    {
        var proxy = Proxy(org);
        proxy.SetMailboxAdvancedSettings(org.OrganizationId, account.AccountName!, plan.EnablePOP, plan.EnableIMAP, plan.EnableOWA,
            plan.EnableMAPI, plan.EnableActiveSync, QuotaKB(plan.MailboxSizeMB, plan.IssueWarningPct), QuotaKB(plan.MailboxSizeMB, plan.ProhibitSendPct),
            QuotaKB(plan.MailboxSizeMB, plan.ProhibitSendReceivePct), plan.KeepDeletedItemsDays, plan.MaxRecipients, plan.MaxSendMessageSizeKB,
            plan.MaxReceiveMessageSizeKB, plan.AllowLitigationHold, plan.RecoverableItemsSpace,
            (long)plan.RecoverableItemsSpace * plan.RecoverableItemsWarningPct / 100, plan.LitigationHoldUrl!, plan.LitigationHoldMsg!,
            plan.LitigationHoldDuration);
        if (archivePlan != null || enableArchiving)
        {
            var size = archivePlan?.ArchiveSizeMB ?? plan.ArchiveSizeMB;
            var warning = archivePlan?.ArchiveWarningPct ?? plan.ArchiveWarningPct;
            var result = proxy.SetMailBoxArchiving(org.OrganizationId, account.AccountName!, enableArchiving,
                size < 0 ? -1 : size * 1024L, QuotaKB(size, warning), archivePlan?.MailboxPlan!);
            if (result != null && !result.IsSuccess)
                throw new InvalidOperationException(string.Join(", ", result.ErrorCodes));
        }
    }

    #endregion

    #region Mailboxes

    /// <summary>
    /// Gives an account of the organization a mailbox at the address name@domain (a new user is made first when
    /// <paramref name="accountId"/> is 0), with the plan's quotas; the address must be on a domain of the organization
    /// and free, and the space's mailbox quota not used up. Answers the account's ID.
    /// </summary>
    public int CreateMailbox(int itemId, int accountId, ExchangeAccountType accountType, string accountName, string displayName, string name, string domain, string password, string alternateEmailAddress, bool sendSetupInstructions, string setupInstructionMailAddress, int mailboxPlanId, int archivedPlanId, string subscriberNumber, bool EnableArchiving, bool isO365Account, bool sendWelcomeNewUserLetter, string emailWelcomeNewUserLetter, string twoFactorProvider, int? deviceProfileOverride)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        name = (name ?? "").Trim();
        domain = (domain ?? "").Trim().ToLowerInvariant();
        if (name.Length == 0 || domain.Length == 0 || name.Contains('@') || name.Contains(' '))
            return ErrorInvalidData;
        if (!OrgDomains(itemId).Contains(domain, StringComparer.OrdinalIgnoreCase))
            return ErrorDomainNotFound;
        var email = $"{name}@{domain}";
        if (EmailTaken(email, accountId))
            return ErrorEmailExists;
        if (accountType == 0 || accountType == ExchangeAccountType.User)
            accountType = ExchangeAccountType.Mailbox;
        if (!MailboxTypes.Contains(accountType))
            return ErrorInvalidData;
        if (QuotaExceeded(org.PackageId, MailboxesQuota, SpaceCount(org.PackageId, MailboxTypes)))
            return ErrorQuotaExceeded;
        var plan = PlanOrDefault(itemId, mailboxPlanId);
        if (mailboxPlanId > 0 && plan == null)
            return ErrorPlanNotFound;
        var archivePlan = archivedPlanId > 0 ? _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == archivedPlanId && p.ItemID == itemId) : null;

        ExchangeAccountsEntity? account;
        if (accountId <= 0)
        {
            var created = _orgs.CreateUser(itemId, string.IsNullOrWhiteSpace(displayName) ? name : displayName, name, domain, password,
                alternateEmailAddress, subscriberNumber, true, sendWelcomeNewUserLetter, emailWelcomeNewUserLetter, isO365Account, twoFactorProvider, deviceProfileOverride);
            if (created < 0)
                return created;
            accountId = created;
            account = FindAccount(itemId, accountId);
        }
        else
        {
            account = FindAccount(itemId, accountId);
            if (account == null)
                return ErrorAccountNotFound;
            if (account.AccountType != (int)ExchangeAccountType.User)
                return ErrorAlreadyMailbox;
        }
        if (account == null)
            return ErrorAccountNotFound;

        var upn = account.UserPrincipalName ?? email;
        InTask("CREATE_MAILBOX", email, () =>
        {
            if (!account.IsO365Account)
            {
                var result = Proxy(org).CreateMailEnableUser(upn, org.OrganizationId, org.DistinguishedName, org.SecurityGroup, domain,
                    accountType, ServiceSetting(org, "MailboxDatabase")!, org.OfflineAddressBook, org.AddressBookPolicy,
                    account.AccountName ?? accountName ?? name,
                    plan?.EnablePOP ?? true, plan?.EnableIMAP ?? true, plan?.EnableOWA ?? true, plan?.EnableMAPI ?? true, plan?.EnableActiveSync ?? true,
                    plan == null ? -1 : QuotaKB(plan.MailboxSizeMB, plan.IssueWarningPct),
                    plan == null ? -1 : QuotaKB(plan.MailboxSizeMB, plan.ProhibitSendPct),
                    plan == null ? -1 : QuotaKB(plan.MailboxSizeMB, plan.ProhibitSendReceivePct),
                    plan?.KeepDeletedItemsDays ?? 14, plan?.MaxRecipients ?? -1, plan?.MaxSendMessageSizeKB ?? -1, plan?.MaxReceiveMessageSizeKB ?? -1,
                    plan?.HideFromAddressBook ?? false, false, plan?.AllowLitigationHold ?? false, plan?.RecoverableItemsSpace ?? -1,
                    plan == null ? -1 : (long)plan.RecoverableItemsSpace * plan.RecoverableItemsWarningPct / 100, plan?.LitigationHoldDuration ?? 0, null!);
                if (!string.IsNullOrEmpty(result?.Result) && !string.Equals(result.Result, upn, StringComparison.OrdinalIgnoreCase))
                    account.SamAccountName ??= result.Result;
                if (EnableArchiving && plan != null)
                    ApplyPlan(org, account, plan, archivePlan, true);
            }
            account.AccountType = (int)accountType;
            account.PrimaryEmailAddress = email;
            account.MailboxPlanId = plan?.MailboxPlanId;
            account.ArchivingMailboxPlanID = archivePlan?.MailboxPlanId;
            account.EnableArchiving = EnableArchiving;
            account.MailboxDeleted = false;
            account.ForwardingEnabled = false;
            account.AccountStatus = (int)ExchangeAccountStatus.Active;
            if (!string.IsNullOrEmpty(subscriberNumber))
                account.SubscriberNumber = subscriberNumber;
            if (!string.IsNullOrEmpty(alternateEmailAddress))
                account.AlternateEmailAddress = alternateEmailAddress;
            KeepEmailAddress(account.AccountID, email);
            _db.SaveChanges();
        });
        if (sendSetupInstructions && !string.IsNullOrWhiteSpace(setupInstructionMailAddress))
            SendMailboxSetupInstructions(itemId, accountId, true, setupInstructionMailAddress, null!);
        return accountId;
    }

    /// <summary>The portal's "create user with mailbox": the user, the mailbox, then its journaling rule and signatures.</summary>
    public int CreateMailboxTask(CreateUserTaskExecuteDataModel arg)
    {
        if (arg == null)
            return ErrorInvalidData;
        SplitEmail(arg.PrimaryEmailAddress, out var name, out var domain);
        if (string.IsNullOrEmpty(domain))
        {
            name = arg.Name ?? arg.AccountName ?? "";
            domain = arg.DomainName ?? "";
        }
        var result = CreateMailbox(arg.ItemId, arg.AccountId, arg.AccountType == 0 ? ExchangeAccountType.Mailbox : arg.AccountType,
            arg.AccountName, arg.DisplayName, name, domain, arg.PasswordString, arg.AlternateEmail, arg.IsSendEmailSetupInstructions,
            arg.SendEmailSetupInstructions, arg.MailboxPlanId ?? 0, arg.ArchivingMailboxPlanId ?? 0, arg.SubscruberNumber, arg.EnableArchiving,
            arg.IsO365User, arg.IsSendWelcomeUserLetter, arg.SendWelcomeUserEmail, arg.TwoFactorProvider, arg.DeviceProfileOverride);
        if (result < 0)
            return result;
        if (arg.JournalingRule is { Item1: > 0 } rule)
            SetExchangeAccountJournalingRuleId(arg.ItemId, result, rule.Item1, rule.Item2);
        if (arg.EmailSignatureId != null)
            SetExchangeAccountEmailSignature(result, arg.EmailSignatureId.Value, arg.ItemId);
        if (arg.ReplySignatureId != null)
            SetExchangeAccountReplySignature(result, arg.ReplySignatureId, arg.ItemId);
        if (arg.DisclaimerId is int disclaimerId && disclaimerId > 0)
            SetExchangeAccountDisclaimerId(arg.ItemId, result, disclaimerId);
        return result;
    }

    /// <summary>Removes the mailbox and its user at the provider and the account here.</summary>
    public int DeleteMailbox(int itemId, int accountId)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (!MailboxTypes.Contains((ExchangeAccountType)account.AccountType))
            return ErrorInvalidData;
        MailboxDeletion("DELETE_MAILBOX", org, account, () =>
        {
            if (!account.IsO365Account)
                Proxy(org).DeleteMailbox(account.AccountName!);
            RemoveAccountRow(account);
            _db.SaveChanges();
        });
        return 0;
    }

    /// <summary>
    /// The mailbox's removal as a task, told to the user who ran it (<see cref="Users.UserTaskLetter.SendOutcome"/>) in
    /// DeleteMailboxSuccessMessage, or in DeleteMailboxFailMessage with the error, which is thrown on.
    /// </summary>
    private void MailboxDeletion(string taskName, Organization org, ExchangeAccountsEntity account, Action work)
    {
        var name = account.PrimaryEmailAddress ?? account.AccountName ?? "";
        Users.UserTaskLetter.SendOutcome(_db, _system, _taskManager, _security.UserId, "Mailbox", name, "Deleted",
            ("DeleteMailboxSuccessMessage", $"The mailbox {name} is deleted"), ("DeleteMailboxFailMessage", $"The mailbox {name} was not deleted"),
            new Dictionary<string, string?>
            {
                ["Organization"] = WebUtility.HtmlEncode(org.Name ?? ""), ["DisplayName"] = WebUtility.HtmlEncode(account.DisplayName ?? ""), ["Email"] = WebUtility.HtmlEncode(name),
            },
            () =>
            {
                InTask(taskName, name, work);
                return 0;
            });
    }

    /// <summary>
    /// Takes the mailbox away and keeps the user (optionally exporting the mailbox first); each forwarding moves an old
    /// address of the mailbox to the account that now receives its mail.
    /// </summary>
    public int DisableMailbox(int itemId, int accountId, List<ExchangeMailForwarding> forwardings, bool export)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (!MailboxTypes.Contains((ExchangeAccountType)account.AccountType))
            return ErrorInvalidData;
        if (export)
        {
            var exported = ExportMailBox(itemId, accountId, null!);
            if (exported < 0)
                return exported;
        }
        // The mailbox delete page's deletion that keeps the user.
        MailboxDeletion("DISABLE_MAILBOX", org, account, () =>
        {
            if (!account.IsO365Account)
                Proxy(org).DisableMailbox(account.AccountName!);
            var oldAddresses = EmailAddresses(account).Select(e => e.Email).ToList();
            _db.ExchangeAccountEmailAddresses.RemoveRange(_db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == accountId));
            account.AccountType = (int)ExchangeAccountType.User;
            account.MailboxPlanId = null;
            account.ArchivingMailboxPlanID = null;
            account.EnableArchiving = false;
            account.PrimaryEmailAddress = account.UserPrincipalName;
            _db.SaveChanges();
            foreach (var f in forwardings ?? new List<ExchangeMailForwarding>())
            {
                var target = FindAccount(itemId, f.AccountId);
                if (target == null || string.IsNullOrEmpty(f.OldEmail) || !oldAddresses.Contains(f.OldEmail, StringComparer.OrdinalIgnoreCase))
                    continue;
                AddMailboxEmailAddress(itemId, target.AccountID, f.OldEmail);
            }
        });
        return 0;
    }

    /// <summary>The mailbox's settings at the provider, with its plan's name and archiving as the panel keeps them.</summary>
    private ExchangeMailbox Mailbox(int itemId, int accountId, Func<ExchangeServerProxyView, ExchangeMailbox> read)
    {
        var account = ReadAccount(itemId, accountId);
        if (account == null)
            return null!;
        var mailbox = read(new ExchangeServerProxyView(Proxy(DemandOrg(itemId)), DemandOrg(itemId), account)) ?? new ExchangeMailbox();
        mailbox.AccountName ??= account.AccountName!;
        mailbox.DisplayName ??= account.DisplayName!;
        mailbox.AccountType = (ExchangeAccountType)account.AccountType;
        mailbox.MailboxPlanId = account.MailboxPlanId ?? 0;
        mailbox.ArchivingMailboxPlanId = account.ArchivingMailboxPlanID;
        mailbox.EnableArchiving = account.EnableArchiving ?? false;
        mailbox.JournalingRuleId = account.JournalingRuleId ?? 0;
        mailbox.DisclaimerId = account.ExchangeDisclaimerId;
        mailbox.SignatureId = account.EmailSignatureId;
        mailbox.ReplySignatureId = account.EmailReplySignatureId;
        return mailbox;
    }

    /// <summary>What a mailbox read needs: the provider, the organization and the account.</summary>
    private sealed record ExchangeServerProxyView(Core.Server.Client.ExchangeServerProxy Proxy, Organization Org, ExchangeAccountsEntity Account);

    public ExchangeMailbox GetMailboxAdvancedSettings(int itemId, int accountId)
    {
        var mailbox = Mailbox(itemId, accountId, v => v.Account.IsO365Account ? new ExchangeMailbox() : v.Proxy.GetMailboxAdvancedSettings(v.Account.AccountName!));
        if (mailbox != null && PlanOrDefault(itemId, mailbox.MailboxPlanId) is { } plan)
        {
            mailbox.MailboxPlanArchivingEnabled = plan.Archiving || plan.EnableArchiving;
            if (mailbox.IssueWarningKB == 0 && mailbox.ProhibitSendKB == 0)
            {
                mailbox.IssueWarningKB = QuotaKB(plan.MailboxSizeMB, plan.IssueWarningPct);
                mailbox.ProhibitSendKB = QuotaKB(plan.MailboxSizeMB, plan.ProhibitSendPct);
                mailbox.ProhibitSendReceiveKB = QuotaKB(plan.MailboxSizeMB, plan.ProhibitSendReceivePct);
                mailbox.KeepDeletedItemsDays = plan.KeepDeletedItemsDays;
                mailbox.MaxRecipients = plan.MaxRecipients;
                mailbox.MaxSendMessageSizeKB = plan.MaxSendMessageSizeKB;
                mailbox.MaxReceiveMessageSizeKB = plan.MaxReceiveMessageSizeKB;
            }
        }
        return mailbox!;
    }

    public ExchangeMailbox[] GetMailboxAdvancedSettingsByIds(int itemId, int[] accountIds) =>
        (accountIds ?? Array.Empty<int>()).Select(id => GetMailboxAdvancedSettings(itemId, id)).Where(m => m != null).ToArray();

    public ExchangeMailbox GetMailboxGeneralSettings(int itemId, int accountId) =>
        Mailbox(itemId, accountId, v => v.Account.IsO365Account ? new ExchangeMailbox() : v.Proxy.GetMailboxGeneralSettings(v.Account.AccountName!));

    /// <summary>Sets a room or equipment mailbox's booking settings; <paramref name="id"/> is its account name.</summary>
    public void SetCalendarSettings(int itemId, string id, ExchangeMailboxCalendarSettings calendarSettings)
    {
        var org = DemandOrg(itemId);
        if (!_db.ExchangeAccounts.Any(a => a.ItemID == itemId && (a.AccountName == id || a.PrimaryEmailAddress == id)))
            throw new InvalidOperationException($"Mailbox {id} is not in organization {itemId}.");
        InTask("SET_CALENDAR_SETTINGS", id, () => Proxy(org).SetCalendarSettings(id, calendarSettings));
    }

    public int SetMailboxGeneralSettings(int itemId, int accountId, bool hideAddressBook, bool disabled)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        InTask("UPDATE_MAILBOX_GENERAL", account.AccountName ?? "", () => Proxy(org).SetMailboxGeneralSettings(account.AccountName!, hideAddressBook, disabled));
        account.DisabledByCustomer = disabled;
        _db.SaveChanges();
        return 0;
    }

    public ExchangeMailboxCalendarSettings GetExchangeMailboxCalendarSettings(int itemId, string accountName)
    {
        var org = DemandOrg(itemId);
        return _db.ExchangeAccounts.Any(a => a.ItemID == itemId && a.AccountName == accountName)
            ? Proxy(org).GetExchangeMailboxCalendarSettings(accountName) : null!;
    }

    public ExchangeEmailAddress[] GetMailboxEmailAddresses(int itemId, int accountId) =>
        ReadAccount(itemId, accountId) is { } a ? EmailAddresses(a) : Array.Empty<ExchangeEmailAddress>();

    public int AddMailboxEmailAddress(int itemId, int accountId, string emailAddress) =>
        AddEmailAddress(itemId, accountId, emailAddress, (org, a, all) => { if (!a.IsO365Account) Proxy(org).SetMailboxEmailAddresses(a.AccountName!, all); });

    public int SetMailboxPrimaryEmailAddress(int itemId, int accountId, string emailAddress) =>
        SetPrimaryEmailAddress(itemId, accountId, emailAddress, (org, a, email) => { if (!a.IsO365Account) Proxy(org).SetMailboxPrimaryEmailAddress(a.AccountName!, email); });

    public int DeleteMailboxEmailAddresses(int itemId, int accountId, string[] emailAddresses) =>
        DeleteEmailAddresses(itemId, accountId, emailAddresses, (org, a, keep) => { if (!a.IsO365Account) Proxy(org).SetMailboxEmailAddresses(a.AccountName!, keep); });

    public ExchangeMailbox GetMailboxMailFlowSettings(int itemId, int accountId)
    {
        var mailbox = Mailbox(itemId, accountId, v => v.Proxy.GetMailboxMailFlowSettings(v.Account.AccountName!));
        if (mailbox != null)
        {
            mailbox.AcceptAccounts = Known(itemId, mailbox.AcceptAccounts);
            mailbox.RejectAccounts = Known(itemId, mailbox.RejectAccounts);
            mailbox.SendOnBehalfAccounts = Known(itemId, mailbox.SendOnBehalfAccounts);
        }
        return mailbox!;
    }

    public int SetMailboxMailFlowSettings(int itemId, int accountId, bool enableForwarding, string forwardingAccountName, bool forwardToBoth, string[] sendOnBehalfAccounts, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        InTask("UPDATE_MAILBOX_MAILFLOW", account.AccountName ?? "", () => Proxy(org).SetMailboxMailFlowSettings(account.AccountName!, enableForwarding,
            forwardingAccountName, forwardToBoth, sendOnBehalfAccounts ?? Array.Empty<string>(), acceptAccounts ?? Array.Empty<string>(),
            rejectAccounts ?? Array.Empty<string>(), requireSenderAuthentication));
        account.ForwardingEnabled = enableForwarding;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Sets the plan (and archive plan) on the mailbox: the provider gets the plan's protocols and quotas.</summary>
    public int SetExchangeMailboxPlan(int itemId, int accountId, int mailboxPlanId, int archivePlanId, bool EnableArchiving)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (!MailboxTypes.Contains((ExchangeAccountType)account.AccountType))
            return ErrorInvalidData;
        var plan = _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == mailboxPlanId && p.ItemID == itemId);
        if (plan == null)
            return ErrorPlanNotFound;
        var archivePlan = archivePlanId > 0 ? _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == archivePlanId && p.ItemID == itemId) : null;
        if (archivePlanId > 0 && archivePlan == null)
            return ErrorPlanNotFound;
        InTask("SET_MAILBOXPLAN", account.AccountName ?? "", () =>
        {
            if (!account.IsO365Account)
                ApplyPlan(org, account, plan, archivePlan, EnableArchiving);
            account.MailboxPlanId = plan.MailboxPlanId;
            account.ArchivingMailboxPlanID = archivePlan?.MailboxPlanId;
            account.EnableArchiving = EnableArchiving;
            _db.SaveChanges();
        });
        return 0;
    }

    /// <summary>How to set up mail for the mailbox: its address, sign-in name and the organization's mail hosts.</summary>
    public string GetMailboxSetupInstructions(int itemId, int accountId, bool pmm, bool emailMode, bool signup, string passwordResetUrl)
    {
        var org = DemandOrg(itemId);
        var account = FindAccount(itemId, accountId);
        if (account == null)
            return null!;
        var host = ServiceSetting(org, "AutodiscoverDomain") ?? ServiceSetting(org, "OWAUrl") ?? DefaultDomain(itemId);
        var nl = emailMode ? "<br/>\r\n" : "\r\n";
        var text = new global::System.Text.StringBuilder();
        text.Append("Mailbox setup for ").Append(account.DisplayName).Append(nl)
            .Append("E-mail address: ").Append(account.PrimaryEmailAddress).Append(nl)
            .Append("User name: ").Append(account.UserPrincipalName ?? account.PrimaryEmailAddress).Append(nl)
            .Append("Organization: ").Append(org.Name).Append(nl)
            .Append("Autodiscover / Outlook on the web: ").Append(host).Append(nl);
        if (!string.IsNullOrEmpty(passwordResetUrl))
            text.Append("Set your password: ").Append(passwordResetUrl).Append(nl);
        return text.ToString();
    }

    public int SendMailboxSetupInstructions(int itemId, int accountId, bool signup, string to, string cc)
    {
        var check = AccountForChange(itemId, accountId, out _, out var account);
        if (check < 0)
            return check;
        if (string.IsNullOrWhiteSpace(to))
            return ErrorInvalidData;
        var body = GetMailboxSetupInstructions(itemId, accountId, false, true, signup, null!);
        var recipients = string.IsNullOrWhiteSpace(cc) ? to : $"{to};{cc}";
        return Users.MailTemplateLetters.Send(_db, _system, Users.MailTemplateLetters.ItemOwner(_db, itemId), "ExchangeMailboxSetupLetter", recipients,
            new Dictionary<string, string?>
            {
                ["DisplayName"] = account.DisplayName, ["UserPrincipalName"] = account.UserPrincipalName, ["Email"] = account.PrimaryEmailAddress,
                ["AccountName"] = account.AccountName, ["SetupInstructions"] = body, ["Signup"] = signup ? "true" : "false",
            }, $"Mailbox setup: {account.PrimaryEmailAddress}", body, true);
    }

    /// <summary>Keeps what the customer may do on the mailbox in the mailbox manager (MailboxManagerActions).</summary>
    public int SetMailboxManagerSettings(int itemId, int accountId, bool pmmAllowed, MailboxManagerActions maction)
    {
        var check = AccountForChange(itemId, accountId, out _, out var account);
        if (check < 0)
            return check;
        var actions = (account.MailboxManagerActions ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        var name = maction.ToString();
        actions.Remove(name);
        if (pmmAllowed)
            actions.Add(name);
        account.MailboxManagerActions = string.Join(",", actions);
        _db.SaveChanges();
        return 0;
    }

    public ExchangeMailbox GetMailboxPermissions(int itemId, int accountId)
    {
        var mailbox = Mailbox(itemId, accountId, v => v.Proxy.GetMailboxPermissions(v.Org.OrganizationId, v.Account.AccountName!));
        if (mailbox != null)
        {
            mailbox.SendAsAccounts = Known(itemId, mailbox.SendAsAccounts);
            mailbox.FullAccessAccounts = Known(itemId, mailbox.FullAccessAccounts);
            mailbox.OnBehalfOfAccounts = Known(itemId, mailbox.OnBehalfOfAccounts);
            mailbox.CalendarAccounts = Known(itemId, mailbox.CalendarAccounts);
            mailbox.ContactAccounts = Known(itemId, mailbox.ContactAccounts);
        }
        return mailbox!;
    }

    public int SetMailboxPermissions(int itemId, int accountId, string[] sendAsaccounts, string[] fullAccessAcounts, string[] onBehalfOfAccounts, ExchangeAccount[] calendarAccounts, ExchangeAccount[] contactAccounts)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        InTask("SET_MAILBOX_PERMISSIONS", account.AccountName ?? "", () => Proxy(org).SetMailboxPermissions(org.OrganizationId, account.AccountName!,
            sendAsaccounts ?? Array.Empty<string>(), fullAccessAcounts ?? Array.Empty<string>(), onBehalfOfAccounts ?? Array.Empty<string>(),
            calendarAccounts ?? Array.Empty<ExchangeAccount>(), contactAccounts ?? Array.Empty<ExchangeAccount>()));
        return 0;
    }

    /// <summary>Starts an export of the mailbox to a PST under the path (the service's ArchivingStoragePath when none).</summary>
    public int ExportMailBox(int itemId, int accountId, string path)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        var storage = string.IsNullOrEmpty(path) ? ServiceSetting(org, "ArchivingStoragePath") ?? "" : path;
        var result = InTask("EXPORT_MAILBOX", account.AccountName ?? "", () => Proxy(org).ExportMailBox(org.OrganizationId,
            $"{org.OrganizationId}-{account.AccountName}-{DateTime.UtcNow:yyyyMMddHHmmss}", account.AccountName!, storage, false, 0, 0));
        return result == null || result.IsSuccess ? 0 : ErrorProvider;
    }

    /// <summary>Marks the mailbox deleted (its user leaves the lists) without removing the account.</summary>
    public int SetDeletedMailbox(int itemId, int accountId)
    {
        var check = AccountForChange(itemId, accountId, out _, out var account);
        if (check < 0)
            return check;
        account.MailboxDeleted = true;
        _db.SaveChanges();
        return 0;
    }

    public ExchangeOOO GetMailboxOutOfOffice(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        return account == null ? null! : Proxy(DemandOrg(itemId)).GetOOO(account.AccountName!);
    }

    public int SetMailboxOutOfOffice(int itemId, int accountId, ExchangeOOO outOfOffice)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (outOfOffice == null)
            return ErrorInvalidData;
        InTask("SET_OUT_OF_OFFICE", account.AccountName ?? "", () => Proxy(org).SetOOO(account.AccountName!, outOfOffice));
        return 0;
    }

    /// <summary>Converts the mailbox to another mailbox type (user, shared, room, equipment).</summary>
    public int SetMailboxType(int itemId, int accountId, int accountTypeId)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        var type = (ExchangeAccountType)accountTypeId;
        if (!MailboxTypes.Contains(type) || !MailboxTypes.Contains((ExchangeAccountType)account.AccountType))
            return ErrorInvalidData;
        var exchangeType = type switch
        {
            ExchangeAccountType.SharedMailbox => "Shared",
            ExchangeAccountType.Room => "Room",
            ExchangeAccountType.Equipment => "Equipment",
            _ => "Regular",
        };
        InTask("SET_MAILBOX_TYPE", account.AccountName ?? "", () => Proxy(org).SetMailboxType(account.AccountName!, exchangeType));
        account.AccountType = accountTypeId;
        _db.SaveChanges();
        return 0;
    }

    #endregion

    #region Journaling

    /// <summary>Makes the contact that journal reports go to (journaling-contact.{org}@{default domain}).</summary>
    public int CreateJournalingContact(int itemId, string displayName)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var domain = DefaultDomain(itemId);
        var accountName = UniqueAccountName("journal" + org.OrganizationId);
        var email = $"{accountName}@{domain}";
        if (EmailTaken(email))
            return ErrorEmailExists;
        InTask("CREATE_JOURNALING_CONTACT", email, () => Proxy(org).CreateJournalingContact(org.OrganizationId, org.DistinguishedName,
            displayName ?? "Journaling", accountName, email, domain));
        var row = new ExchangeAccountsEntity
        {
            ItemID = itemId,
            AccountType = (int)ExchangeAccountType.Contact,
            AccountName = accountName,
            DisplayName = string.IsNullOrWhiteSpace(displayName) ? "Journaling" : displayName,
            PrimaryEmailAddress = email,
            CreatedDate = DateTime.UtcNow,
        };
        _db.ExchangeAccounts.Add(row);
        _db.SaveChanges();
        return row.AccountID;
    }

    public int DeleteJournalingContact(int itemId, int accountId) => DeleteContact(itemId, accountId);

    /// <summary>The send connector of the journaling contact (named after its account).</summary>
    public ExchangeSendConnector GetSendConnector(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        return account == null ? null! : Proxy(DemandOrg(itemId)).GetSendConnector(account.AccountName!);
    }

    public int SetSendConnector(int itemId, int accountId, string[] smartHosts, long maxMessageSize)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        var proxy = Proxy(org);
        var connector = proxy.GetSendConnector(account.AccountName!) ?? new ExchangeSendConnector
        {
            DisplayName = account.AccountName!,
            Enabled = true,
            Port = 25,
            AddressSpaces = new[] { SplitEmail(account.PrimaryEmailAddress, out _, out var d) ? d : DefaultDomain(itemId) },
        };
        connector.SmartHosts = smartHosts ?? Array.Empty<string>();
        connector.MaxMessageSize = maxMessageSize;
        InTask("SET_SEND_CONNECTOR", account.AccountName ?? "", () => proxy.SetSendConnector(connector));
        return 0;
    }

    /// <summary>
    /// Journals the account's mail to the journaling contact <paramref name="newExchangeJournalingRuleId"/> (0 removes
    /// the rule) at the provider; the account keeps the contact's ID.
    /// </summary>
    public int SetExchangeAccountJournalingRuleId(int itemId, int accountId, int newExchangeJournalingRuleId, JournalingRuleScope scope)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        var proxy = Proxy(org);
        InTask("SET_JOURNALING_RULE", account.PrimaryEmailAddress ?? "", () =>
        {
            if (account.JournalingRuleId is int old && old > 0 && !string.IsNullOrEmpty(account.PrimaryEmailAddress))
                proxy.RemoveJournalingRule(account.PrimaryEmailAddress);
            if (newExchangeJournalingRuleId > 0)
            {
                var contact = FindAccount(itemId, newExchangeJournalingRuleId)
                    ?? throw new InvalidOperationException($"Journaling contact {newExchangeJournalingRuleId} is not found.");
                proxy.AddJournalingRule(account.PrimaryEmailAddress!, contact.PrimaryEmailAddress!, scope);
            }
            account.JournalingRuleId = newExchangeJournalingRuleId > 0 ? newExchangeJournalingRuleId : null;
            _db.SaveChanges();
        });
        return 0;
    }

    public int GetExchangeAccountJournalingRuleId(int itemId, int accountId) => ReadAccount(itemId, accountId)?.JournalingRuleId ?? 0;

    public JournalingEmailRule GetExchangeAccountJournalingRule(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        if (account?.JournalingRuleId is not int ruleId || string.IsNullOrEmpty(account.PrimaryEmailAddress))
            return null!;
        var rule = Proxy(DemandOrg(itemId)).GetJournalingRule(account.PrimaryEmailAddress);
        if (rule != null)
            rule.AccountsCount = _db.ExchangeAccounts.Count(a => a.ItemID == itemId && a.JournalingRuleId == ruleId);
        return rule!;
    }

    #endregion

    #region Signatures

    /// <summary>The organization's signature settings with the account's own choices on top.</summary>
    public EmailSignatureSettings GetExchangeAccountEmailSignatureSettings(int accountId, int itemId)
    {
        var account = ReadAccount(itemId, accountId);
        var settings = _orgs.GetOrganizationEmailSignatureSettings(itemId) ?? new EmailSignatureSettings();
        if (account == null)
            return settings;
        if (account.EmailSignatureId is int s)
            settings.SignatureId = s;
        if (account.EmailReplySignatureId is int r)
            settings.ReplySignatureId = r;
        if (account.BlockLocalSignatures is bool b)
            settings.BlockLocalSignatures = b;
        settings.AutoSignatureEnabled = account.AutoSignatureEnabled ?? settings.AutoSignatureEnabled;
        return settings;
    }

    public ExchangeAccountSignatureIds GetExchangeAccountSignatureIds(int accountId, int itemId)
    {
        var account = ReadAccount(itemId, accountId);
        return account == null ? null! : new ExchangeAccountSignatureIds { SignatureId = account.EmailSignatureId, ReplySignatureId = account.EmailReplySignatureId };
    }

    /// <summary>A signature usable by the account: one of its organization (organization-wide or its own).</summary>
    private EmailSignaturesEntity? Signature(int itemId, int accountId, int signatureId) =>
        _db.EmailSignatures.FirstOrDefault(s => s.ID == signatureId && s.ItemID == itemId && (s.AccountId == null || s.AccountId == accountId));

    public void SetExchangeAccountEmailSignature(int accountId, int emailSignatureId, int itemId)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {itemId} can't be changed ({check}).");
        var signature = Signature(itemId, accountId, emailSignatureId)
            ?? throw new InvalidOperationException($"Signature {emailSignatureId} is not found.");
        account.EmailSignatureId = signature.ID;
        _db.SaveChanges();
        PushSignature(org, account, signature);
    }

    /// <summary>Gives the mailbox the signature at the provider (its placeholders filled from the account).</summary>
    private void PushSignature(Organization org, ExchangeAccountsEntity account, EmailSignaturesEntity signature)
    {
        if (account.IsO365Account || !MailboxTypes.Contains((ExchangeAccountType)account.AccountType) || ExchangeServiceId(org) == 0)
            return;
        InTask("SET_MAILBOX_SIGNATURE", account.AccountName ?? "", () => Proxy(org).SetMailboxSignature(account.AccountName!,
            FillSignature(signature.Html, account), FillSignature(signature.Text, account)));
    }

    private static string FillSignature(string? template, ExchangeAccountsEntity account) =>
        (template ?? "").Replace("[DisplayName]", account.DisplayName ?? "", StringComparison.OrdinalIgnoreCase)
            .Replace("[Email]", account.PrimaryEmailAddress ?? "", StringComparison.OrdinalIgnoreCase)
            .Replace("[PrimaryEmailAddress]", account.PrimaryEmailAddress ?? "", StringComparison.OrdinalIgnoreCase)
            .Replace("[UserPrincipalName]", account.UserPrincipalName ?? "", StringComparison.OrdinalIgnoreCase);

    public string GetExchangeAccountEmailSignatureHtml(int accountId, int itemId, int signatureId)
    {
        var account = ReadAccount(itemId, accountId);
        var signature = account == null ? null : Signature(itemId, accountId, signatureId);
        return signature == null ? null! : FillSignature(signature.Html, account!);
    }

    public string GetExchangeAccountEmailSignatureText(int accountId, int itemId, int signatureId)
    {
        var account = ReadAccount(itemId, accountId);
        var signature = account == null ? null : Signature(itemId, accountId, signatureId);
        return signature == null ? null! : FillSignature(signature.Text, account!);
    }

    public void SetExchangeAccountReplySignature(int accountId, int? replySignatureId, int itemId)
    {
        var check = AccountForChange(itemId, accountId, out _, out var account);
        if (check < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {itemId} can't be changed ({check}).");
        if (replySignatureId is int id && Signature(itemId, accountId, id) == null)
            throw new InvalidOperationException($"Signature {id} is not found.");
        account.EmailReplySignatureId = replySignatureId;
        _db.SaveChanges();
    }

    /// <summary>Sets (or, with null, clears) the account's new-mail signature.</summary>
    public Task SetExchangeAccountDefaultSignature(int accountId, int? signatureId, int itemId)
    {
        if (signatureId is int id)
        {
            SetExchangeAccountEmailSignature(accountId, id, itemId);
            return Task.CompletedTask;
        }
        var check = AccountForChange(itemId, accountId, out _, out var account);
        if (check < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {itemId} can't be changed ({check}).");
        account.EmailSignatureId = null;
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    #endregion
}
