using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

public partial class ExchangeOnlineController
{
    #region Signatures

    /// <summary>
    /// Puts the signature on the mailbox (none: a signature id of 0 or less clears it); the account keeps which one it
    /// has, and the reply signature where one is given.
    /// </summary>
    private void ApplySignature(Organization org, ExchangeAccountsEntity account, int emailSignatureId, int? replySignatureId)
    {
        var signature = emailSignatureId > 0
            ? _db.EmailSignatures.FirstOrDefault(s => s.ID == emailSignatureId && s.ItemID == org.Id)
              ?? throw new InvalidOperationException($"Signature {emailSignatureId} is not in organization {org.Id}.")
            : null;
        var identity = Identity(account);
        Online(org, "SET_MAILBOX_SIGNATURE", identity, (p, c) => p.SetMailboxSignature(identity, signature?.Html ?? "", signature?.Text ?? "", c));
        account.EmailSignatureId = signature?.ID;
        if (replySignatureId != null)
            account.EmailReplySignatureId = replySignatureId > 0 ? replySignatureId : null;
        _db.SaveChanges();
    }

    private ExchangeAccountsEntity DemandAccount(int itemId, int accountId) =>
        FindAccount(itemId, accountId) ?? throw new InvalidOperationException($"Account {accountId} is not in organization {itemId}.");

    private ExchangeAccountsEntity DemandAccount(int itemId, string identity) =>
        FindByIdentity(itemId, identity) ?? throw new InvalidOperationException($"{identity} is not an account of organization {itemId}.");

    public void SetMailboxSignature(int accountId, int emailSignatureId, int itemId)
    {
        var org = DemandOrgForChange(itemId);
        ApplySignature(org, DemandAccount(itemId, accountId), emailSignatureId, null);
    }

    public void SetMailBoxSignatureByAccountName(int itemId, string identity, int emailSignatureId)
    {
        var org = DemandOrgForChange(itemId);
        ApplySignature(org, DemandAccount(itemId, identity), emailSignatureId, null);
    }

    public Task SetMailBoxSignaturesByAccountName(int itemId, string identity, int emailSignatureId, int replySignatureId)
    {
        var org = DemandOrgForChange(itemId);
        ApplySignature(org, DemandAccount(itemId, identity), emailSignatureId, replySignatureId);
        return Task.CompletedTask;
    }

    public Task SetMailBoxSignaturesByAccountId(int itemId, int accountId, int emailSignatureId, int replySignatureId)
    {
        var org = DemandOrgForChange(itemId);
        ApplySignature(org, DemandAccount(itemId, accountId), emailSignatureId, replySignatureId);
        return Task.CompletedTask;
    }

    #endregion

    #region Email security and daily reports

    /// <summary>The space's email security service (the filtering of the organization's mail), on its Core.Server.</summary>
    private EmailSecurityProxy SecurityProxy(Organization org) =>
        ServiceProxyFactory.GetPackageServiceProxy<EmailSecurityProxy>(_db, org.PackageId, ResourceGroups.EmailSecurity);

    private bool HasEmailSecurity(Organization org) =>
        ServiceProxyFactory.GetPackageServiceId(_db, org.PackageId, ResourceGroups.EmailSecurity) != 0;

    private static bool SplitEmail(string? email, out string name, out string domain)
    {
        var at = (email ?? "").Trim().LastIndexOf('@');
        name = at > 0 ? email!.Trim()[..at] : "";
        domain = at > 0 ? email!.Trim()[(at + 1)..].ToLowerInvariant() : "";
        return name.Length > 0 && domain.Length > 0 && !name.Contains(' ');
    }

    /// <summary>The mailbox's address (the tenant's identity is its principal name; the address is what is filtered).</summary>
    private static string? Address(ExchangeAccountsEntity a) => a.PrimaryEmailAddress ?? a.UserPrincipalName;

    private void EmailSecurityTask(Organization org, string taskName, string itemName, Action work)
    {
        using (_taskManager.StartTask("EXCHANGE_ONLINE", taskName, itemName))
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                _taskManager.WriteError(ex, ex.Message);
                throw;
            }
        }
    }

    public void SetEmailSecurityForMultipleUsers(int itemId, List<string> identities, bool security, bool restoreDailyJournalEmailState)
    {
        foreach (var identity in identities ?? new List<string>())
        {
            var result = SetEmailSecurity(itemId, identity, security, restoreDailyJournalEmailState);
            if (result < 0)
                throw new InvalidOperationException($"Email security of {identity} could not be set ({result}).");
        }
    }

    /// <summary>
    /// Adds the mailbox's address to the email security service (or removes it, its daily report with it); with
    /// <paramref name="restoreDailyJournalEmailState"/> a report that was on before comes back on.
    /// </summary>
    public int SetEmailSecurity(int itemId, string identity, bool security, bool restoreDailyJournalEmailState = false)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var account = FindByIdentity(itemId, identity);
        if (account == null)
            return ErrorAccountNotFound;
        var email = Address(account);
        if (!HasEmailSecurity(org) || !SplitEmail(email, out var name, out var domain))
            return ErrorInvalidData;
        var proxy = SecurityProxy(org);
        var hadReport = _db.ExchangeAccountDailyJournalEmailEnabled.Any(j => j.AccountID == account.AccountID);
        EmailSecurityTask(org, security ? "ENABLE_EMAIL_SECURITY" : "DISABLE_EMAIL_SECURITY", email!, () =>
        {
            if (security)
            {
                if (proxy.GetUser(null, email!) == null)
                    proxy.AddEmail(name, domain, null!);
                if (restoreDailyJournalEmailState && hadReport)
                    proxy.EnableDailyRecipientProtectionReportWithServiceSettings(domain, email!, email!, EmailSecurityRecipientProtectionReportFrequencyEnum.None);
            }
            else
            {
                if (hadReport)
                    proxy.DisableRecipientProtectionReport(domain, email!);
                proxy.DeleteEmail(email!);
            }
        });
        if (!security && !restoreDailyJournalEmailState)
        {
            _db.ExchangeAccountDailyJournalEmailEnabled.RemoveRange(_db.ExchangeAccountDailyJournalEmailEnabled.Where(j => j.AccountID == account.AccountID));
            _db.SaveChanges();
        }
        return 0;
    }

    public bool IsEmailSecurityEnabled(int itemId, string identity)
    {
        var org = DemandOrg(itemId);
        var email = FindByIdentity(itemId, identity) is { } a ? Address(a) : identity;
        if (string.IsNullOrEmpty(email) || !HasEmailSecurity(org))
            return false;
        return SecurityProxy(org).GetUser(null, email) != null;
    }

    public void SetDailyJournalEmailForMultipleUsers(int itemId, List<string> identities, bool enabled, EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
    {
        foreach (var identity in identities ?? new List<string>())
        {
            var result = enabled ? EnableDailyJournalEmail(itemId, identity, frequency) : DisableDailyJournalEmail(itemId, identity);
            if (result < 0)
                throw new InvalidOperationException($"The daily report of {identity} could not be set ({result}).");
        }
    }

    /// <summary>Turns on the mailbox's protection report at the email security service and keeps that it is on.</summary>
    public int EnableDailyJournalEmail(int itemId, string identity, EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var account = FindByIdentity(itemId, identity);
        if (account == null)
            return ErrorAccountNotFound;
        var email = Address(account);
        if (!HasEmailSecurity(org) || !SplitEmail(email, out _, out var domain))
            return ErrorInvalidData;
        EmailSecurityTask(org, "ENABLE_DAILY_JOURNAL_EMAIL", email!, () =>
            SecurityProxy(org).EnableDailyRecipientProtectionReportWithServiceSettings(domain, email!, email!, frequency));
        if (!_db.ExchangeAccountDailyJournalEmailEnabled.Any(j => j.AccountID == account.AccountID))
        {
            _db.ExchangeAccountDailyJournalEmailEnabled.Add(new ExchangeAccountDailyJournalEmailEnabledEntity { ItemID = itemId, AccountID = account.AccountID });
            _db.SaveChanges();
        }
        return 0;
    }

    public int DisableDailyJournalEmail(int itemId, string identity)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var account = FindByIdentity(itemId, identity);
        if (account == null)
            return ErrorAccountNotFound;
        var email = Address(account);
        if (HasEmailSecurity(org) && SplitEmail(email, out _, out var domain))
            EmailSecurityTask(org, "DISABLE_DAILY_JOURNAL_EMAIL", email!, () => SecurityProxy(org).DisableRecipientProtectionReport(domain, email!));
        _db.ExchangeAccountDailyJournalEmailEnabled.RemoveRange(_db.ExchangeAccountDailyJournalEmailEnabled.Where(j => j.AccountID == account.AccountID));
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Whether the report is on: as kept here, and (unless <paramref name="dbCheckOnly"/>) at the service too.</summary>
    public bool IsDailyJournalEmailEnabled(int itemId, string identity, bool dbCheckOnly = false)
    {
        var org = DemandOrg(itemId);
        var account = FindByIdentity(itemId, identity);
        var kept = account != null && _db.ExchangeAccountDailyJournalEmailEnabled.Any(j => j.AccountID == account.AccountID && j.ItemID == itemId);
        if (dbCheckOnly || !kept || !HasEmailSecurity(org))
            return kept;
        return GetRecipientProtectionReport(itemId, identity) != null;
    }

    public EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(int itemId, string identity)
    {
        var org = DemandOrg(itemId);
        var email = FindByIdentity(itemId, identity) is { } a ? Address(a) : identity;
        if (!HasEmailSecurity(org) || !SplitEmail(email, out _, out var domain))
            return null!;
        return SecurityProxy(org).GetRecipientProtectionReport(domain, email!);
    }

    #endregion

    #region Disclaimers

    /// <summary>The name the tenant's rule and group of the disclaimer are made from: the panel's disclaimer ID.</summary>
    private static string DisclaimerUniqueName(int orgItemId, int disclaimerId) =>
        FormattableString.Invariant($"{orgItemId}_{disclaimerId}");

    private ExchangeDisclaimersEntity DemandDisclaimer(int orgItemId, int disclaimerId) =>
        _db.ExchangeDisclaimers.FirstOrDefault(d => d.ExchangeDisclaimerId == disclaimerId && d.ItemID == orgItemId)
        ?? throw new InvalidOperationException($"Disclaimer {disclaimerId} is not in organization {orgItemId}.");

    /// <summary>
    /// Makes (or updates) the tenant's rule of a disclaimer the panel keeps; the rule appends the text to mail from the
    /// members of its group.
    /// </summary>
    public Task SetDisclaimer(int orgItemId, ExchangeDisclaimer disclaimer, bool create)
    {
        var org = DemandOrgForChange(orgItemId);
        if (disclaimer == null)
            throw new ArgumentNullException(nameof(disclaimer));
        var row = DemandDisclaimer(orgItemId, disclaimer.ExchangeDisclaimerId);
        disclaimer.ItemId = orgItemId;
        disclaimer.DisclaimerName ??= row.DisclaimerName!;
        disclaimer.DisclaimerText ??= row.DisclaimerText!;
        disclaimer.WSPUniqueName = DisclaimerUniqueName(orgItemId, row.ExchangeDisclaimerId);
        Online(org, create ? "CREATE_DISCLAIMER" : "UPDATE_DISCLAIMER", disclaimer.DisclaimerName ?? "", (p, c) =>
        {
            if (create)
                p.CreateDisclaimer(c, disclaimer);
            else
                p.UpdateDisclaimer(c, disclaimer);
        });
        return Task.CompletedTask;
    }

    /// <summary>Puts the account's mailbox in the disclaimer's group (and so under its rule); the account keeps the disclaimer.</summary>
    public Task AddDisclaimerMember(int orgItemId, int accountId, int disclaimerId)
    {
        var org = DemandOrgForChange(orgItemId);
        DemandDisclaimer(orgItemId, disclaimerId);
        var account = DemandAccount(orgItemId, accountId);
        var email = Address(account) ?? throw new InvalidOperationException($"Account {accountId} has no address.");
        if (account.ExchangeDisclaimerId is int old && old > 0 && old != disclaimerId)
            Online(org, "REMOVE_DISCLAIMER_MEMBER", email, (p, c) => p.RemoveDisclaimerMember(c, email, DisclaimerUniqueName(orgItemId, old)));
        Online(org, "ADD_DISCLAIMER_MEMBER", email, (p, c) => p.AddDisclaimerMember(c, email, DisclaimerUniqueName(orgItemId, disclaimerId)));
        account.ExchangeDisclaimerId = disclaimerId;
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task RemoveDisclaimerMember(int orgItemId, int accountId, int disclaimerId)
    {
        var org = DemandOrgForChange(orgItemId);
        var account = DemandAccount(orgItemId, accountId);
        var email = Address(account);
        if (!string.IsNullOrEmpty(email))
            Online(org, "REMOVE_DISCLAIMER_MEMBER", email, (p, c) => p.RemoveDisclaimerMember(c, email, DisclaimerUniqueName(orgItemId, disclaimerId)));
        if (account.ExchangeDisclaimerId == disclaimerId)
        {
            account.ExchangeDisclaimerId = null;
            _db.SaveChanges();
        }
        return Task.CompletedTask;
    }

    /// <summary>Removes the tenant's rule and group of the disclaimer; the panel's record is the Exchange service's to delete.</summary>
    public Task RemoveDisclaimer(int orgItemId, int disclaimerId)
    {
        var org = DemandOrgForChange(orgItemId);
        var name = DisclaimerUniqueName(orgItemId, disclaimerId);
        Online(org, "DELETE_DISCLAIMER", name, (p, c) => p.RemoveDisclaimer(c, name, name));
        foreach (var account in _db.ExchangeAccounts.Where(a => a.ItemID == orgItemId && a.IsO365Account && a.ExchangeDisclaimerId == disclaimerId).ToList())
            account.ExchangeDisclaimerId = null;
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Keeps the organization's default disclaimer (through the Exchange service, which holds the setting); with
    /// <paramref name="updateAccountsWithoutDisclaimer"/> the tenant's mailboxes without one get it.
    /// </summary>
    public async Task UpdateOrganizationEmailDisclaimerSettings(int itemId, ExchangeDisclaimerSettings settings, bool updateAccountsWithoutDisclaimer)
    {
        DemandOrgForChange(itemId);
        settings ??= new ExchangeDisclaimerSettings();
        await _exchangeServer.UpdateOrganizationEmailDisclaimerSettings(itemId, settings, false);
        if (!updateAccountsWithoutDisclaimer || settings.DefaultDisclaimerId <= 0)
            return;
        foreach (var id in _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.IsO365Account && a.ExchangeDisclaimerId == null
                                                          && (a.PrimaryEmailAddress != null || a.UserPrincipalName != null))
                     .Select(a => a.AccountID).ToList())
            await AddDisclaimerMember(itemId, id, settings.DefaultDisclaimerId);
    }

    #endregion

    #region Microsoft 365 security policies

    /// <summary>The name of the policies and rules the panel manages in a tenant.</summary>
    internal const string ManagedPolicyName = "TalleRex Managed";

    private static bool SameSet(IEnumerable<string>? a, IEnumerable<string>? b) =>
        new HashSet<string>(a ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase)
            .SetEquals(b ?? Array.Empty<string>());

    /// <summary>Whether the managed Safe Links policy and rule cover exactly the domains and exceptions given.</summary>
    public bool Microsoft365SecuritySafeLinksSettingsIsConfigured(int itemId, string[] domains, string[] doNotRewriteUrls) =>
        Read(itemId, (p, c) =>
        {
            var policy = (p.GetSafeLinksPolicies(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineSafeLinksPolicy>()).FirstOrDefault();
            var rule = (p.GetSafeLinksRules(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineSafeLinksRule>()).FirstOrDefault();
            return policy != null && rule != null && rule.Enabled && policy.EnableSafeLinksForEmail
                   && SameSet(rule.RecipientDomainIs, domains) && SameSet(policy.DoNotRewriteUrls, doNotRewriteUrls);
        });

    /// <summary>Makes or updates the managed Safe Links policy (scan, track, no click-through) and its rule over the domains given.</summary>
    public void Microsoft365SecuritySafeLinksSettingsConfigure(int itemId, string[] domains, string[] doNotRewriteUrls)
    {
        var list = (domains ?? Array.Empty<string>()).Where(d => !string.IsNullOrWhiteSpace(d)).ToArray();
        if (list.Length == 0)
            throw new ArgumentException("Safe Links is set for at least one domain.", nameof(domains));
        foreach (var domain in list)
            if (!CheckIfDomainIsAccepted(itemId, domain))
                throw new ArgumentException($"{domain} is not a domain of the organization.", nameof(domains));
        Change(itemId, "CONFIGURE_SAFE_LINKS", ManagedPolicyName, (p, c) =>
        {
            p.EnableOrganizationCustomizationIfNotYet(c);
            var policy = (p.GetSafeLinksPolicies(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineSafeLinksPolicy>()).FirstOrDefault();
            var wanted = policy ?? new ExchangeOnlineSafeLinksPolicy { Name = ManagedPolicyName };
            wanted.EnableSafeLinksForEmail = true;
            wanted.EnableSafeLinksForOffice = true;
            wanted.EnableSafeLinksForTeams = true;
            wanted.ScanUrls = true;
            wanted.TrackClicks = true;
            wanted.DeliverMessageAfterScan = true;
            wanted.EnableForInternalSenders = true;
            wanted.AllowClickThrough = false;
            wanted.DoNotRewriteUrls = (doNotRewriteUrls ?? Array.Empty<string>()).Where(u => !string.IsNullOrWhiteSpace(u)).ToArray();
            if (policy == null)
                p.CreateSafeLinksPolicy(c, wanted);
            else
                p.UpdateSafeLinksPolicy(c, wanted);
            var rule = (p.GetSafeLinksRules(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineSafeLinksRule>()).FirstOrDefault();
            var wantedRule = rule ?? new ExchangeOnlineSafeLinksRule { Name = ManagedPolicyName, SafeLinksPolicy = ManagedPolicyName };
            wantedRule.RecipientDomainIs = list;
            wantedRule.Enabled = true;
            if (rule == null)
                p.CreateSafeLinksRule(c, wantedRule);
            else
            {
                p.UpdateSafeLinksRule(c, wantedRule);
                if (!rule.Enabled)
                    p.EnableSafeLinksRule(c, rule.Identity ?? ManagedPolicyName);
            }
        });
    }

    /// <summary>Whether the tenant's policy holds each value the wanted settings name that it has too (enums as numbers).</summary>
    private static bool Matches(object wanted, object actual)
    {
        var actualProps = actual.GetType().GetProperties().ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
        foreach (var prop in wanted.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
        {
            if (!actualProps.TryGetValue(prop.Name, out var other) || prop.Name is "Id" or "Identity" or "Name" or "PolicyName")
                continue;
            var a = prop.GetValue(wanted);
            var b = other.GetValue(actual);
            // No list wanted is an empty one (a policy set once with none read back as changed: "System.String[]" against "").
            if (a == null && b is global::System.Collections.IEnumerable && b is not string)
                a = Array.Empty<string>();
            if (a is global::System.Collections.IEnumerable ea && a is not string)
            {
                var sa = ea.Cast<object>().Select(x => x?.ToString() ?? "");
                var sb = (b as global::System.Collections.IEnumerable)?.Cast<object>().Select(x => x?.ToString() ?? "");
                if (!SameSet(sa, sb))
                    return false;
                continue;
            }
            var na = a == null ? null : a.GetType().IsEnum ? Convert.ToInt32(a).ToString() : a.ToString();
            var nb = b == null ? null : b.GetType().IsEnum ? Convert.ToInt32(b).ToString() : b.ToString();
            if (!string.Equals(na ?? "", nb ?? "", StringComparison.OrdinalIgnoreCase))
                return false;
        }
        return true;
    }

    /// <summary>Whether the managed anti-malware, anti-phishing and anti-spam policies hold the values given.</summary>
    public bool Microsoft365SecuritySpamFilteringSettingsIsConfigured(int itemId, EsEoSpamFilteringConfigs esEoSpamFilteringConfigs)
    {
        var configs = esEoSpamFilteringConfigs ?? throw new ArgumentNullException(nameof(esEoSpamFilteringConfigs));
        return Read(itemId, (p, c) =>
        {
            var malware = (p.GetMalwareFilterPolicies(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineMalwareFilterPolicy>()).FirstOrDefault();
            var phish = (p.GetAntiPhishPolicies(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineAntiPhishPolicy>()).FirstOrDefault();
            var spam = (p.GetHostedContentFilterPolicies(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineHostedContentFilterPolicy>()).FirstOrDefault();
            return (configs.AntiMalwarePolicy == null || (malware != null && Matches(configs.AntiMalwarePolicy, malware)))
                   && (configs.AntiPhishPolicy == null || (phish != null && Matches(configs.AntiPhishPolicy, phish)))
                   && (configs.AntiSpamPolicy == null || (spam != null && Matches(configs.AntiSpamPolicy, spam)));
        });
    }

    /// <summary>Makes or updates the managed anti-malware, anti-phishing and anti-spam policies with the values given.</summary>
    public void Microsoft365SecuritySpamFilteringSettingsConfigure(int itemId, EsEoSpamFilteringConfigs esEoSpamFilteringConfigs)
    {
        var configs = esEoSpamFilteringConfigs ?? throw new ArgumentNullException(nameof(esEoSpamFilteringConfigs));
        Change(itemId, "CONFIGURE_SPAM_FILTERING", ManagedPolicyName, (p, c) =>
        {
            p.EnableOrganizationCustomizationIfNotYet(c);
            if (configs.AntiMalwarePolicy != null)
            {
                var current = (p.GetMalwareFilterPolicies(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineMalwareFilterPolicy>()).FirstOrDefault();
                var wanted = CopyTo(configs.AntiMalwarePolicy, current ?? new ExchangeOnlineMalwareFilterPolicy());
                wanted.Name = ManagedPolicyName;
                if (current == null)
                    p.CreateMalwareFilterPolicy(c, wanted);
                else
                    p.UpdateMalwareFilterPolicy(c, wanted);
            }
            if (configs.AntiPhishPolicy != null)
            {
                var current = (p.GetAntiPhishPolicies(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineAntiPhishPolicy>()).FirstOrDefault();
                var wanted = CopyTo(configs.AntiPhishPolicy, current ?? new ExchangeOnlineAntiPhishPolicy());
                wanted.Name = ManagedPolicyName;
                if (current == null)
                    p.CreateAntiPhishPolicy(c, wanted);
                else
                    p.UpdateAntiPhishPolicy(c, wanted);
            }
            if (configs.AntiSpamPolicy != null)
            {
                var current = (p.GetHostedContentFilterPolicies(c, ManagedPolicyName) ?? Array.Empty<ExchangeOnlineHostedContentFilterPolicy>()).FirstOrDefault();
                var wanted = CopyTo(configs.AntiSpamPolicy, current ?? new ExchangeOnlineHostedContentFilterPolicy());
                wanted.Name = ManagedPolicyName;
                if (current == null)
                    p.CreateHostedContentFilterPolicy(c, wanted);
                else
                    p.UpdateHostedContentFilterPolicy(c, wanted);
            }
        });
    }

    /// <summary>Whether the tenant's standard preset policy protects the users and domains given, with the exclusions given.</summary>
    public bool Microsoft365SecurityStandardProtectionSettingsIsConfigured(int itemId, EsEoStandardProtectionPolicyConfigs configs)
    {
        configs ??= new EsEoStandardProtectionPolicyConfigs();
        var policy = Read(itemId, (p, c) => p.GetStandardProtectionPolicy(c));
        return policy != null && policy.EOPRuleExists && policy.EOPRuleEnabled && policy.ATPRuleExists && policy.ATPRuleEnabled
               && SameSet(policy.TargetedUsersToProtect, configs.TargetedUsersToProtect)
               && SameSet(policy.TargetedDomainsToProtect, configs.TargetedDomainsToProtect)
               && SameSet(policy.ExcludedSenders, configs.ExcludedSenders)
               && SameSet(policy.ExcludedDomains, configs.ExcludedDomains);
    }

    /// <summary>Turns the standard preset policy on for the organization's domains with the protection lists given.</summary>
    public void Microsoft365SecurityStandardProtectionSettingsConfigure(int itemId, EsEoStandardProtectionPolicyConfigs configs)
    {
        configs ??= new EsEoStandardProtectionPolicyConfigs();
        var domains = (_orgs.GetOrganizationDomains(itemId) ?? new List<OrganizationDomainName>()).Select(d => d.DomainName).ToArray();
        Change(itemId, "CONFIGURE_STANDARD_PROTECTION", ManagedPolicyName, (p, c) =>
        {
            var policy = p.GetStandardProtectionPolicy(c) ?? new ExchangeOnlineStandardProtectionPolicy();
            policy.EOPRuleEnabled = true;
            policy.ATPRuleEnabled = true;
            if ((policy.EOPRecipientDomainIs ?? Array.Empty<string>()).Length == 0 && (policy.EOPSentTo ?? Array.Empty<string>()).Length == 0)
                policy.EOPRecipientDomainIs = domains;
            if ((policy.ATPRecipientDomainIs ?? Array.Empty<string>()).Length == 0 && (policy.ATPSentTo ?? Array.Empty<string>()).Length == 0)
                policy.ATPRecipientDomainIs = domains;
            policy.TargetedUsersToProtect = (configs.TargetedUsersToProtect ?? new List<string>()).ToArray();
            policy.TargetedDomainsToProtect = (configs.TargetedDomainsToProtect ?? new List<string>()).ToArray();
            policy.ExcludedSenders = (configs.ExcludedSenders ?? new List<string>()).ToArray();
            policy.ExcludedDomains = (configs.ExcludedDomains ?? new List<string>()).ToArray();
            p.SetStandardProtectionPolicy(c, policy);
        });
    }

    /// <summary>
    /// The Microsoft plans that carry Defender for Office 365 (Safe Links, the standard preset's ATP part): Defender
    /// for Office 365 Plan 1 and 2, Microsoft 365 Business Premium, Office 365 E5 and Microsoft 365 E5.
    /// </summary>
    private static readonly Guid[] DefenderForOfficeSkus =
    {
        new("4ef96642-f096-40de-a3e9-d83fb2f90211"), new("3dd6cf57-d688-4eed-ba52-9e40b5468c3e"),
        new("cbdc14ab-d96c-4c30-b9f4-6ada7cdc1d46"), new("c7df2760-2c81-4ef7-b578-5b5392b571df"),
        new("06ebc4ee-1bb5-47dd-8120-11324bc54e06"),
    };

    /// <summary>Whether a user of an organization of the space (nested spaces included) holds a plan with Defender for Office 365.</summary>
    private bool DefenderForOfficeLicensed(int packageId)
    {
        if (_packages.GetPackage(packageId) == null)
            return false;
        var packageIds = Packages.PackageController.NestedPackageIds(_db, packageId);
        var orgIds = _db.ServiceItems.Where(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value)
                                                 && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID)).Select(i => i.ItemID).ToList();
        return _db.O365UserLicenses.Any(l => orgIds.Contains(l.ItemID) && (DefenderForOfficeSkus.Contains(l.SkuId)
                                                                            || (l.Name != null && l.Name.Contains("Defender for Office 365"))));
    }

    public bool Microsoft365SecuritySafeLinksLicenseExists(int packageId) => DefenderForOfficeLicensed(packageId);

    public bool Microsoft365SecurityStandardProtectionPolicyLicenseExists(int packageId) => DefenderForOfficeLicensed(packageId);

    public bool Microsoft365SecurityStandardProtectionPolicyInitialized(int itemId) =>
        Read(itemId, (p, c) => p.StandardProtectionPolicyInitialized(c));

    #endregion
}
