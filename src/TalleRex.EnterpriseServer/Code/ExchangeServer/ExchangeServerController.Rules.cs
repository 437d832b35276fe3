using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.ExchangeServer;

public partial class ExchangeServerController
{
    /// <summary>Copies the properties of the same name, numbers and enums into each other (rule templates and instances).</summary>
    private static T CopyTo<T>(object source, T target)
    {
        var targetProps = typeof(T).GetProperties().Where(p => p.CanWrite).ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
        foreach (var sp in source.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
        {
            if (!targetProps.TryGetValue(sp.Name, out var tp))
                continue;
            var value = sp.GetValue(source);
            var type = Nullable.GetUnderlyingType(tp.PropertyType) ?? tp.PropertyType;
            if (value == null)
            {
                if (!tp.PropertyType.IsValueType || Nullable.GetUnderlyingType(tp.PropertyType) != null)
                    tp.SetValue(target, null);
                continue;
            }
            if (type.IsEnum)
                value = Enum.ToObject(type, Convert.ToInt32(value, global::System.Globalization.CultureInfo.InvariantCulture));
            else if (value.GetType().IsEnum || value.GetType() != type)
            {
                try
                {
                    value = Convert.ChangeType(value.GetType().IsEnum ? Convert.ToInt32(value, global::System.Globalization.CultureInfo.InvariantCulture) : value, type, global::System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException)
                {
                    continue;
                }
            }
            tp.SetValue(target, value);
        }
        return target;
    }

    #region Mailbox rules

    private static ExchangeMailboxRule ToRule(ExchangeMailboxRulesEntity row)
    {
        var rule = CopyTo(row, new ExchangeMailboxRule());
        rule.MailboxRuleId = row.MailboxRuleID;
        rule.ItemId = row.ItemID;
        return rule;
    }

    /// <summary>The mailbox of the account (org checked for the caller) and the provider, for rule work on it.</summary>
    private (Organization Org, ExchangeAccountsEntity Account)? MailboxOf(int accountId)
    {
        var account = ReadAccount(accountId);
        return account == null ? null : (DemandOrg(account.ItemID), account);
    }

    /// <summary>The templates of mailbox rules: the global ones and, with an organization, its own.</summary>
    public List<ExchangeMailboxRule> GetExchangeMailboxRules(int? itemId)
    {
        if (itemId is int id)
            DemandOrg(id);
        var rows = _db.ExchangeMailboxRules.Where(r => r.ItemID == null || (itemId != null && r.ItemID == itemId)).OrderBy(r => r.MailboxRuleName).ToList();
        var automatic = itemId == null ? new Dictionary<int, bool?>()
            : _db.ExchangeMailboxAutomaticRules.Where(a => a.ItemID == itemId).ToDictionary(a => a.MailboxRuleID, a => a.AddToNewMailboxesAutomatically);
        return rows.Select(r =>
        {
            var rule = ToRule(r);
            if (automatic.TryGetValue(r.MailboxRuleID, out var auto) && auto != null)
                rule.AddToNewMailboxesAutomatically = auto.Value;
            return rule;
        }).ToList();
    }

    public int GetExchangeMailboxGlobalRulesCount() => _db.ExchangeMailboxRules.Count(r => r.ItemID == null);

    public int GetExchangeMailboxOrgRulesCount(int? itemId)
    {
        if (itemId is int id)
            DemandOrg(id);
        return _db.ExchangeMailboxRules.Count(r => r.ItemID == itemId);
    }

    public List<ExchangeMailboxRuleInstance> GetExchangeMailboxAssociatedRules(int accountId)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return new List<ExchangeMailboxRuleInstance>();
        return (Proxy(org).GetMailboxRules(org.OrganizationId, account.AccountName!, null!) ?? Array.Empty<ExchangeMailboxRuleInstance>()).ToList();
    }

    /// <summary>Creates the templates (global or of the account's organization) as rules of the mailbox.</summary>
    public int AssociateExchangeMailboxRules(int accountId, int[] ruleIds)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        var ids = (ruleIds ?? Array.Empty<int>()).ToList();
        var rules = _db.ExchangeMailboxRules.Where(r => ids.Contains(r.MailboxRuleID) && (r.ItemID == null || r.ItemID == account.ItemID)).ToList();
        var proxy = Proxy(org);
        foreach (var rule in rules)
            InTask("ADD_MAILBOX_RULE", rule.MailboxRuleName, () => proxy.CreateMailboxRule(org.OrganizationId, account.AccountName!, ToRule(rule)));
        return 0;
    }

    public int DissociateExchangeMailboxRules(int accountId, string[] ruleIdenities)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        var proxy = Proxy(org);
        foreach (var identity in ruleIdenities ?? Array.Empty<string>())
        {
            var result = InTask("REMOVE_MAILBOX_RULE", identity, () => proxy.RemoveMailboxRule(org.OrganizationId, account.AccountName!, identity));
            if (result != null && !result.IsSuccess)
                return ErrorProvider;
        }
        return 0;
    }

    public ExchangeMailboxRule GetExchangeMailboxRule(int? itemId, int mailboxRuleId)
    {
        if (itemId is int id)
            DemandOrg(id);
        var row = _db.ExchangeMailboxRules.FirstOrDefault(r => r.MailboxRuleID == mailboxRuleId && (r.ItemID == null || r.ItemID == itemId));
        return row == null ? null! : ToRule(row);
    }

    public ExchangeMailboxRule GetExchangeMailboxRuleInstance(int accountId, string identity)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return null!;
        var instance = (Proxy(org).GetMailboxRules(org.OrganizationId, account.AccountName!, identity) ?? Array.Empty<ExchangeMailboxRuleInstance>()).FirstOrDefault();
        return instance == null ? null! : CopyTo(instance, new ExchangeMailboxRule());
    }

    public int CreateExchangeMailboxRuleInstance(ExchangeMailboxRule mailboxRule, int accountId)
    {
        if (mailboxRule == null || string.IsNullOrWhiteSpace(mailboxRule.MailboxRuleName))
            return ErrorInvalidData;
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        var identity = InTask("ADD_MAILBOX_RULE", mailboxRule.MailboxRuleName, () => Proxy(org).CreateMailboxRule(org.OrganizationId, account.AccountName!, mailboxRule));
        return string.IsNullOrEmpty(identity) ? ErrorProvider : 0;
    }

    public int UpdateExchangeMailboxRuleInstance(ExchangeMailboxRule mailboxRule, int accountId, string identity)
    {
        if (mailboxRule == null || string.IsNullOrWhiteSpace(mailboxRule.MailboxRuleName))
            return ErrorInvalidData;
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        var result = InTask("UPDATE_MAILBOX_RULE", identity, () => Proxy(org).UpdateMailboxRule(org.OrganizationId, account.AccountName!, mailboxRule, identity));
        return result == null || result.IsSuccess ? 0 : ErrorProvider;
    }

    /// <summary>0 when the caller may change the rule's scope: an organization's through it, the global ones as administrator.</summary>
    private int RuleScopeForChange(int? itemId) =>
        itemId is int id ? OrgForChange(id, out _) : _security.IsAdministrator ? 0 : ErrorAccessDenied;

    public int AddExchangeMailboxRule(ExchangeMailboxRule mailboxRule)
    {
        if (mailboxRule == null || string.IsNullOrWhiteSpace(mailboxRule.MailboxRuleName))
            return ErrorInvalidData;
        var check = RuleScopeForChange(mailboxRule.ItemId);
        if (check < 0)
            return check;
        var row = CopyTo(mailboxRule, new ExchangeMailboxRulesEntity());
        row.MailboxRuleID = 0;
        row.ItemID = mailboxRule.ItemId;
        _db.ExchangeMailboxRules.Add(row);
        _db.SaveChanges();
        return row.MailboxRuleID;
    }

    public int UpdateExchangeMailboxRule(ExchangeMailboxRule mailboxRule)
    {
        if (mailboxRule == null || string.IsNullOrWhiteSpace(mailboxRule.MailboxRuleName))
            return ErrorInvalidData;
        var row = _db.ExchangeMailboxRules.FirstOrDefault(r => r.MailboxRuleID == mailboxRule.MailboxRuleId);
        if (row == null)
            return ErrorInvalidData;
        var check = RuleScopeForChange(row.ItemID);
        if (check < 0)
            return check;
        var itemId = row.ItemID;
        CopyTo(mailboxRule, row);
        row.MailboxRuleID = mailboxRule.MailboxRuleId;
        row.ItemID = itemId;
        _db.SaveChanges();
        return 0;
    }

    public int DeleteExchangeMailboxRule(int mailboxRuleId)
    {
        var row = _db.ExchangeMailboxRules.FirstOrDefault(r => r.MailboxRuleID == mailboxRuleId);
        if (row == null)
            return ErrorInvalidData;
        var check = RuleScopeForChange(row.ItemID);
        if (check < 0)
            return check;
        _db.ExchangeMailboxAutomaticRules.RemoveRange(_db.ExchangeMailboxAutomaticRules.Where(a => a.MailboxRuleID == mailboxRuleId));
        _db.ExchangeMailboxRules.Remove(row);
        _db.SaveChanges();
        return 0;
    }

    public int MoveExchangeMailboxRule(int accountId, string identity, bool moveUp)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        var result = InTask("MOVE_MAILBOX_RULE", identity, () => Proxy(org).MoveMailboxRule(org.OrganizationId, account.AccountName!, identity, moveUp));
        return result == null || result.IsSuccess ? 0 : ErrorProvider;
    }

    public MailboxrRuleMessageClassification[] GetMessageClassification(int itemId) =>
        Proxy(DemandOrg(itemId)).GetMessageClassification() ?? Array.Empty<MailboxrRuleMessageClassification>();

    /// <summary>Whether the rule is added to the organization's new mailboxes (kept per organization, global rules too).</summary>
    public void SetIsMailboxRuleAutomatic(int itemId, int mailboxRuleId, bool value)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            throw new UnauthorizedAccessException($"Organization {itemId} can't be changed ({check}).");
        var row = _db.ExchangeMailboxAutomaticRules.FirstOrDefault(a => a.MailboxRuleID == mailboxRuleId && a.ItemID == itemId);
        if (row == null)
            _db.ExchangeMailboxAutomaticRules.Add(new ExchangeMailboxAutomaticRulesEntity { MailboxRuleID = mailboxRuleId, ItemID = itemId, AddToNewMailboxesAutomatically = value });
        else
            row.AddToNewMailboxesAutomatically = value;
        _db.SaveChanges();
    }

    /// <summary>The mailboxes the rule applies to: the organization's, or every reachable organization's for a global rule.</summary>
    private List<ExchangeAccountsEntity> RuleMailboxes(int ruleId, int? itemId, out ExchangeMailboxRulesEntity rule)
    {
        rule = _db.ExchangeMailboxRules.FirstOrDefault(r => r.MailboxRuleID == ruleId)
            ?? throw new InvalidOperationException($"Mailbox rule {ruleId} is not found.");
        var orgIds = itemId is int id ? new List<int> { id }
            : rule.ItemID is int own ? new List<int> { own }
            : (_orgs.GetAllOrganizations() ?? Array.Empty<Organization>()).Select(o => o.Id).ToList();
        foreach (var orgId in orgIds)
            if (OrgForChange(orgId, out _) < 0)
                throw new UnauthorizedAccessException($"Organization {orgId} can't be changed.");
        var types = MailboxTypes.Select(t => (int)t).ToList();
        return _db.ExchangeAccounts.Where(a => orgIds.Contains(a.ItemID) && types.Contains(a.AccountType) && !a.IsO365Account).ToList();
    }

    public void MailboxRuleApplyToAll(int ruleId, int? itemId)
    {
        var mailboxes = RuleMailboxes(ruleId, itemId, out var rule);
        var model = ToRule(rule);
        foreach (var group in mailboxes.GroupBy(m => m.ItemID))
        {
            var org = DemandOrg(group.Key);
            var proxy = Proxy(org);
            foreach (var mailbox in group)
            {
                var existing = proxy.GetMailboxRules(org.OrganizationId, mailbox.AccountName!, null!) ?? Array.Empty<ExchangeMailboxRuleInstance>();
                if (existing.Any(e => string.Equals(e.MailboxRuleName, rule.MailboxRuleName, StringComparison.OrdinalIgnoreCase)))
                    continue;
                InTask("ADD_MAILBOX_RULE", rule.MailboxRuleName, () => proxy.CreateMailboxRule(org.OrganizationId, mailbox.AccountName!, model));
            }
        }
    }

    public void MailboxRuleRemoveFromAll(int ruleId, int? itemId)
    {
        var mailboxes = RuleMailboxes(ruleId, itemId, out var rule);
        foreach (var group in mailboxes.GroupBy(m => m.ItemID))
        {
            var org = DemandOrg(group.Key);
            var proxy = Proxy(org);
            foreach (var mailbox in group)
                foreach (var instance in (proxy.GetMailboxRules(org.OrganizationId, mailbox.AccountName!, null!) ?? Array.Empty<ExchangeMailboxRuleInstance>())
                    .Where(e => string.Equals(e.MailboxRuleName, rule.MailboxRuleName, StringComparison.OrdinalIgnoreCase)))
                    InTask("REMOVE_MAILBOX_RULE", rule.MailboxRuleName, () => proxy.RemoveMailboxRule(org.OrganizationId, mailbox.AccountName!, instance.Identity));
        }
    }

    public bool EnableMailboxRule(int accountId, string identity)
    {
        if (MailboxOf(accountId) is not var (org, account) || OrgForChange(account.ItemID, out _) < 0)
            return false;
        return InTask("ENABLE_MAILBOX_RULE", identity, () => Proxy(org).EnableMailboxRule(account.AccountName!, identity));
    }

    public bool DisableMailboxRule(int accountId, string identity)
    {
        if (MailboxOf(accountId) is not var (org, account) || OrgForChange(account.ItemID, out _) < 0)
            return false;
        return InTask("DISABLE_MAILBOX_RULE", identity, () => Proxy(org).DisableMailboxRule(account.AccountName!, identity));
    }

    #endregion

    #region Public folders

    /// <summary>A public folder row's path at the provider ("\parent\folder"), kept as its display name.</summary>
    private static string FolderPath(ExchangeAccountsEntity folder) => folder.DisplayName ?? "";

    private ExchangeAccountsEntity? FindFolder(int itemId, int accountId) =>
        _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId && a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.PublicFolder);

    /// <summary>Makes a public folder under the parent path (optionally mail-enabled at name@domain); answers its account ID.</summary>
    public int CreatePublicFolder(int itemId, string parentFolder, string folderName, bool mailEnabled, string accountName, string domain)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        folderName = (folderName ?? "").Trim();
        if (folderName.Length == 0 || folderName.Contains('\\'))
            return ErrorInvalidData;
        var parent = string.IsNullOrWhiteSpace(parentFolder) ? "" : "\\" + parentFolder.Trim().Trim('\\');
        var path = $"{parent}\\{folderName}";
        if (_db.ExchangeAccounts.Any(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.PublicFolder && a.DisplayName == path))
            return ErrorEmailExists;
        string? email = null;
        var name = (accountName ?? "").Trim();
        domain = (domain ?? "").Trim().ToLowerInvariant();
        if (mailEnabled)
        {
            if (name.Length == 0 || domain.Length == 0)
                return ErrorInvalidData;
            if (!OrgDomains(itemId).Contains(domain, StringComparer.OrdinalIgnoreCase))
                return ErrorDomainNotFound;
            email = $"{name}@{domain}";
            if (EmailTaken(email))
                return ErrorEmailExists;
        }
        if (QuotaExceeded(org.PackageId, PublicFoldersQuota, SpaceCount(org.PackageId, ExchangeAccountType.PublicFolder)))
            return ErrorQuotaExceeded;
        var uniqueName = UniqueAccountName(name.Length > 0 ? name : folderName);
        InTask("CREATE_PUBLIC_FOLDER", path, () => Proxy(org).CreatePublicFolder(org.DistinguishedName, org.OrganizationId, org.SecurityGroup,
            parent, folderName, mailEnabled, uniqueName, name, domain));
        var row = NewRecipient(itemId, ExchangeAccountType.PublicFolder, uniqueName, path, email);
        row.MailEnabledPublicFolder = mailEnabled;
        _db.SaveChanges();
        return row.AccountID;
    }

    public int DeletePublicFolders(int itemId, int[] accountIds)
    {
        foreach (var id in accountIds ?? Array.Empty<int>())
        {
            var result = DeletePublicFolder(itemId, id);
            if (result < 0)
                return result;
        }
        return 0;
    }

    /// <summary>Deletes the folder and its subfolders.</summary>
    public int DeletePublicFolder(int itemId, int accountId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var folder = FindFolder(itemId, accountId);
        if (folder == null)
            return ErrorAccountNotFound;
        var path = FolderPath(folder);
        InTask("DELETE_PUBLIC_FOLDER", path, () => Proxy(org).DeletePublicFolder(org.OrganizationId, path));
        var prefix = path + "\\";
        foreach (var row in _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.PublicFolder).ToList()
                     .Where(a => a.AccountID == accountId || (a.DisplayName ?? "").StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
            RemoveAccountRow(row);
        _db.SaveChanges();
        return 0;
    }

    public int EnableMailPublicFolder(int itemId, int accountId, string name, string domain)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var folder = FindFolder(itemId, accountId);
        if (folder == null)
            return ErrorAccountNotFound;
        name = (name ?? "").Trim();
        domain = (domain ?? "").Trim().ToLowerInvariant();
        if (name.Length == 0 || domain.Length == 0)
            return ErrorInvalidData;
        if (!OrgDomains(itemId).Contains(domain, StringComparer.OrdinalIgnoreCase))
            return ErrorDomainNotFound;
        var email = $"{name}@{domain}";
        if (EmailTaken(email, accountId))
            return ErrorEmailExists;
        InTask("ENABLE_MAIL_PUBLIC_FOLDER", FolderPath(folder), () => Proxy(org).EnableMailPublicFolder(org.OrganizationId, FolderPath(folder), folder.AccountName!, name, domain));
        folder.MailEnabledPublicFolder = true;
        folder.PrimaryEmailAddress = email;
        KeepEmailAddress(accountId, email);
        _db.SaveChanges();
        return 0;
    }

    public int DisableMailPublicFolder(int itemId, int accountId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var folder = FindFolder(itemId, accountId);
        if (folder == null)
            return ErrorAccountNotFound;
        InTask("DISABLE_MAIL_PUBLIC_FOLDER", FolderPath(folder), () => Proxy(org).DisableMailPublicFolder(org.OrganizationId, FolderPath(folder)));
        folder.MailEnabledPublicFolder = false;
        folder.PrimaryEmailAddress = null;
        _db.ExchangeAccountEmailAddresses.RemoveRange(_db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == accountId));
        _db.SaveChanges();
        return 0;
    }

    public ExchangePublicFolder GetPublicFolderGeneralSettings(int itemId, int accountId)
    {
        var org = DemandOrg(itemId);
        var folder = FindFolder(itemId, accountId);
        if (folder == null)
            return null!;
        var settings = Proxy(org).GetPublicFolderGeneralSettings(org.OrganizationId, FolderPath(folder)) ?? new ExchangePublicFolder();
        settings.Name ??= FolderPath(folder).Split('\\').Last();
        settings.DisplayName ??= FolderPath(folder);
        settings.MailEnabled = folder.MailEnabledPublicFolder ?? settings.MailEnabled;
        settings.Accounts = Known(itemId, settings.Accounts);
        return settings;
    }

    /// <summary>Renames the folder (its subfolders' paths follow) and sets its permissions.</summary>
    public int SetPublicFolderGeneralSettings(int itemId, int accountId, string newName, bool hideAddressBook, ExchangeAccount[] accounts)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var folder = FindFolder(itemId, accountId);
        if (folder == null)
            return ErrorAccountNotFound;
        newName = (newName ?? "").Trim();
        if (newName.Length == 0 || newName.Contains('\\'))
            return ErrorInvalidData;
        var path = FolderPath(folder);
        InTask("UPDATE_PUBLIC_FOLDER_GENERAL", path, () => Proxy(org).SetPublicFolderGeneralSettings(org.OrganizationId, path, newName, hideAddressBook,
            accounts ?? Array.Empty<ExchangeAccount>()));
        var newPath = path[..(path.LastIndexOf('\\') + 1)] + newName;
        if (newPath != path)
        {
            foreach (var row in _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.PublicFolder).ToList()
                         .Where(a => (a.DisplayName ?? "").StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase)))
                row.DisplayName = newPath + row.DisplayName![path.Length..];
            folder.DisplayName = newPath;
        }
        _db.SaveChanges();
        return 0;
    }

    public ExchangePublicFolder GetPublicFolderMailFlowSettings(int itemId, int accountId)
    {
        var org = DemandOrg(itemId);
        var folder = FindFolder(itemId, accountId);
        if (folder == null)
            return null!;
        var settings = Proxy(org).GetPublicFolderMailFlowSettings(org.OrganizationId, FolderPath(folder)) ?? new ExchangePublicFolder();
        settings.AcceptAccounts = Known(itemId, settings.AcceptAccounts);
        settings.RejectAccounts = Known(itemId, settings.RejectAccounts);
        return settings;
    }

    public int SetPublicFolderMailFlowSettings(int itemId, int accountId, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var folder = FindFolder(itemId, accountId);
        if (folder == null)
            return ErrorAccountNotFound;
        InTask("UPDATE_PUBLIC_FOLDER_MAILFLOW", FolderPath(folder), () => Proxy(org).SetPublicFolderMailFlowSettings(org.OrganizationId, FolderPath(folder),
            acceptAccounts ?? Array.Empty<string>(), rejectAccounts ?? Array.Empty<string>(), requireSenderAuthentication));
        return 0;
    }

    public ExchangeEmailAddress[] GetPublicFolderEmailAddresses(int itemId, int accountId)
    {
        DemandOrg(itemId);
        return FindFolder(itemId, accountId) is { } f ? EmailAddresses(f) : Array.Empty<ExchangeEmailAddress>();
    }

    public int AddPublicFolderEmailAddress(int itemId, int accountId, string emailAddress) =>
        AddEmailAddress(itemId, accountId, emailAddress, (org, a, all) => Proxy(org).SetPublicFolderEmailAddresses(org.OrganizationId, FolderPath(a), all));

    public int SetPublicFolderPrimaryEmailAddress(int itemId, int accountId, string emailAddress) =>
        SetPrimaryEmailAddress(itemId, accountId, emailAddress, (org, a, email) => Proxy(org).SetPublicFolderPrimaryEmailAddress(org.OrganizationId, FolderPath(a), email));

    public int DeletePublicFolderEmailAddresses(int itemId, int accountId, string[] emailAddresses) =>
        DeleteEmailAddresses(itemId, accountId, emailAddresses, (org, a, keep) => Proxy(org).SetPublicFolderEmailAddresses(org.OrganizationId, FolderPath(a), keep));

    /// <summary>Points the organization's mailboxes at its public folder mailbox; answers the provider's messages, null when none.</summary>
    public string SetDefaultPublicFolderMailbox(int itemId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            throw new UnauthorizedAccessException($"Organization {itemId} can't be changed ({check}).");
        var messages = InTask("SET_DEFAULT_PUBLIC_FOLDER_MAILBOX", org.OrganizationId,
            () => Proxy(org).SetDefaultPublicFolderMailbox(org.OrganizationId, org.OrganizationId, org.DistinguishedName));
        return messages == null || messages.Length == 0 ? null! : string.Join(Environment.NewLine, messages);
    }

    #endregion

    #region Disclaimers

    private static ExchangeDisclaimer ToDisclaimer(ExchangeDisclaimersEntity d) => new()
    {
        ItemId = d.ItemID,
        ExchangeDisclaimerId = d.ExchangeDisclaimerId,
        DisclaimerName = d.DisclaimerName!,
        DisclaimerText = d.DisclaimerText!,
        WSPUniqueName = UniqueName(d.DisclaimerName ?? "", d.ItemID),
    };

    /// <summary>Keeps a disclaimer of the organization (the provider's transport rule is made by <see cref="AddExchangeServerDisclaimer"/>).</summary>
    public int AddExchangeDisclaimer(int itemId, ExchangeDisclaimer disclaimer)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        if (disclaimer == null || string.IsNullOrWhiteSpace(disclaimer.DisclaimerName))
            return ErrorInvalidData;
        var row = new ExchangeDisclaimersEntity { ItemID = itemId, DisclaimerName = disclaimer.DisclaimerName.Trim(), DisclaimerText = disclaimer.DisclaimerText };
        _db.ExchangeDisclaimers.Add(row);
        _db.SaveChanges();
        disclaimer.ExchangeDisclaimerId = row.ExchangeDisclaimerId;
        return row.ExchangeDisclaimerId;
    }

    public void UpdateExchangeDisclaimer(int itemId, ExchangeDisclaimer disclaimer)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            throw new UnauthorizedAccessException($"Organization {itemId} can't be changed ({check}).");
        var row = _db.ExchangeDisclaimers.FirstOrDefault(d => d.ExchangeDisclaimerId == disclaimer.ExchangeDisclaimerId && d.ItemID == itemId)
            ?? throw new InvalidOperationException($"Disclaimer {disclaimer.ExchangeDisclaimerId} is not found.");
        if (string.IsNullOrWhiteSpace(disclaimer.DisclaimerName))
            throw new ArgumentException("A disclaimer needs a name.");
        row.DisclaimerName = disclaimer.DisclaimerName.Trim();
        row.DisclaimerText = disclaimer.DisclaimerText;
        _db.SaveChanges();
    }

    /// <summary>Changes the disclaimer and its rule at the provider (renamed first when its name changed).</summary>
    public Task UpdateExchangeServerDisclaimer(int orgItemId, ExchangeDisclaimer disclaimer)
    {
        var org = DemandOrg(orgItemId);
        var old = _db.ExchangeDisclaimers.AsNoTracking().FirstOrDefault(d => d.ExchangeDisclaimerId == disclaimer.ExchangeDisclaimerId && d.ItemID == orgItemId)
            ?? throw new InvalidOperationException($"Disclaimer {disclaimer.ExchangeDisclaimerId} is not found.");
        UpdateExchangeDisclaimer(orgItemId, disclaimer);
        var proxy = Proxy(org);
        var name = UniqueName(disclaimer.DisclaimerName.Trim(), orgItemId);
        InTask("UPDATE_DISCLAIMER", name, () =>
        {
            if (!string.Equals(old.DisclaimerName, disclaimer.DisclaimerName.Trim(), StringComparison.Ordinal))
                proxy.RenameDisclamer(UniqueName(old.DisclaimerName ?? "", orgItemId), name, org.OrganizationId);
            proxy.SetDisclaimer(org.DistinguishedName, name, disclaimer.DisclaimerText, org.OrganizationId);
        });
        return Task.CompletedTask;
    }

    public Task AddExchangeServerDisclaimer(int orgItemId, ExchangeDisclaimer disclaimer)
    {
        var id = AddExchangeDisclaimer(orgItemId, disclaimer);
        if (id < 0)
            throw new InvalidOperationException($"The disclaimer could not be added ({id}).");
        var org = DemandOrg(orgItemId);
        var name = UniqueName(disclaimer.DisclaimerName.Trim(), orgItemId);
        InTask("ADD_DISCLAIMER", name, () => Proxy(org).SetDisclaimer(org.DistinguishedName, name, disclaimer.DisclaimerText, org.OrganizationId));
        return Task.CompletedTask;
    }

    /// <summary>Deletes the disclaimer, its rule at the provider and its use by the accounts.</summary>
    public void DeleteExchangeDisclaimer(int itemId, int exchangeDisclaimerId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            throw new UnauthorizedAccessException($"Organization {itemId} can't be changed ({check}).");
        var row = _db.ExchangeDisclaimers.FirstOrDefault(d => d.ExchangeDisclaimerId == exchangeDisclaimerId && d.ItemID == itemId);
        if (row == null)
            return;
        if (ServiceProxyFactoryHasExchange(org.PackageId))
            InTask("DELETE_DISCLAIMER", row.DisclaimerName ?? "", () => Proxy(org).RemoveDisclaimer(UniqueName(row.DisclaimerName ?? "", itemId), org.OrganizationId));
        foreach (var account in _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.ExchangeDisclaimerId == exchangeDisclaimerId))
            account.ExchangeDisclaimerId = null;
        _db.ExchangeDisclaimers.Remove(row);
        _db.SaveChanges();
    }

    public ExchangeDisclaimer GetExchangeDisclaimer(int itemId, int exchangeDisclaimerId)
    {
        DemandOrg(itemId);
        var row = _db.ExchangeDisclaimers.FirstOrDefault(d => d.ExchangeDisclaimerId == exchangeDisclaimerId && d.ItemID == itemId);
        return row == null ? null! : ToDisclaimer(row);
    }

    public List<ExchangeDisclaimer> GetExchangeDisclaimers(int itemId)
    {
        DemandOrg(itemId);
        return _db.ExchangeDisclaimers.Where(d => d.ItemID == itemId).OrderBy(d => d.DisclaimerName).ToList().Select(ToDisclaimer).ToList();
    }

    /// <summary>Gives the account the disclaimer (&lt;= 0 takes it away): the account moves between the disclaimers' rules.</summary>
    public int SetExchangeAccountDisclaimerId(int itemId, int AccountID, int ExchangeDisclaimerId)
    {
        var check = AccountForChange(itemId, AccountID, out var org, out var account);
        if (check < 0)
            return check;
        var next = ExchangeDisclaimerId > 0 ? _db.ExchangeDisclaimers.FirstOrDefault(d => d.ExchangeDisclaimerId == ExchangeDisclaimerId && d.ItemID == itemId) : null;
        if (ExchangeDisclaimerId > 0 && next == null)
            return ErrorInvalidData;
        var current = account.ExchangeDisclaimerId is int c ? _db.ExchangeDisclaimers.FirstOrDefault(d => d.ExchangeDisclaimerId == c) : null;
        if (current?.ExchangeDisclaimerId == next?.ExchangeDisclaimerId)
            return 0;
        if (ServiceProxyFactoryHasExchange(org.PackageId) && !string.IsNullOrEmpty(account.PrimaryEmailAddress))
        {
            var proxy = Proxy(org);
            InTask("SET_ACCOUNT_DISCLAIMER", account.PrimaryEmailAddress, () =>
            {
                if (current != null)
                    proxy.RemoveDisclamerMember(UniqueName(current.DisclaimerName ?? "", itemId), account.PrimaryEmailAddress, org.OrganizationId);
                if (next != null)
                    proxy.AddDisclamerMember(UniqueName(next.DisclaimerName ?? "", itemId), account.PrimaryEmailAddress, org.OrganizationId);
            });
        }
        account.ExchangeDisclaimerId = next?.ExchangeDisclaimerId;
        _db.SaveChanges();
        return 0;
    }

    public int GetExchangeAccountDisclaimerId(int itemId, int AccountID) => ReadAccount(itemId, AccountID)?.ExchangeDisclaimerId ?? -1;

    #endregion

    #region Pictures

    public ResultObject SetPicture(int itemId, int accountId, byte[] picture)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return Failed(check);
        return InTask("SET_PICTURE", account.AccountName ?? "", () => Proxy(org).SetPicture(account.AccountName!, picture ?? Array.Empty<byte>()))
            ?? new ResultObject { IsSuccess = true };
    }

    public BytesResult GetPicture(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        var org = account == null ? null : DemandOrg(itemId);
        // No account, or no Exchange service in its space to ask: no picture.
        if (account == null || ExchangeServiceId(org!) == 0)
        {
            var missing = new BytesResult { IsSuccess = false };
            missing.ErrorCodes.Add(ErrorAccountNotFound.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            return missing;
        }
        return Proxy(org!).GetPicture(account.AccountName!);
    }

    #endregion
}
