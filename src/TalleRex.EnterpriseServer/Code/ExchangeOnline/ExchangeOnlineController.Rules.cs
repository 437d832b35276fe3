using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

public partial class ExchangeOnlineController
{
    #region Mailbox rules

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
                value = Enum.ToObject(type, Convert.ToInt32(value, CultureInfo.InvariantCulture));
            // A list of text into an array of it (the managed anti-malware policy's file types were dropped here).
            else if (type == typeof(string[]) && value is IEnumerable<string> texts)
                value = texts.ToArray();
            else if (value.GetType().IsEnum || value.GetType() != type)
            {
                try
                {
                    value = Convert.ChangeType(value.GetType().IsEnum ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : value, type, CultureInfo.InvariantCulture);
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

    private static ExchangeOnlineMailboxRule ToRule(ExchangeMailboxRulesEntity row)
    {
        var rule = CopyTo(row, new ExchangeOnlineMailboxRule());
        rule.MailboxRuleID = row.MailboxRuleID;
        rule.ItemId = row.ItemID;
        return rule;
    }

    /// <summary>The mailbox account (its organization checked for the caller) with the organization, for rule work.</summary>
    private (Organization Org, ExchangeAccountsEntity Account)? MailboxOf(int accountId)
    {
        var account = ReadAccount(accountId);
        return account == null ? null : (DemandOrg(account.ItemID), account);
    }

    /// <summary>A rule template: a global one (no organization) or one of the organization.</summary>
    private ExchangeMailboxRulesEntity? RuleTemplate(int ruleId, int? itemId, bool isGlobalRule) =>
        _db.ExchangeMailboxRules.FirstOrDefault(r => r.MailboxRuleID == ruleId
                                                      && (isGlobalRule ? r.ItemID == null : r.ItemID == null || r.ItemID == itemId));

    public List<ExchangeOnlineMailboxRuleInstance> GetExchangeOnlineMailboxAssociatedRules(int accountId)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return new List<ExchangeOnlineMailboxRuleInstance>();
        return (Proxy(org).GetMailboxRules(Credentials(org), org.OrganizationId, Identity(account), null!) ?? Array.Empty<ExchangeOnlineMailboxRuleInstance>())
            .OrderBy(r => r.Priority).ToList();
    }

    /// <summary>Creates the templates named (global ones or the organization's) as rules of the mailbox.</summary>
    public int AssociateExchangeOnlineMailboxRules(int accountId, List<ExchangeOnlineAssociateMailboxRuleModel> rules)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        foreach (var model in rules ?? new List<ExchangeOnlineAssociateMailboxRuleModel>())
        {
            var template = RuleTemplate(model.MailboxRuleId, account.ItemID, model.IsExchangeGlobalRule);
            if (template == null)
                return ErrorInvalidData;
            Online(org, "ADD_MAILBOX_RULE", template.MailboxRuleName, (p, c) => p.CreateMailboxRule(c, org.OrganizationId, Identity(account), ToRule(template)));
        }
        return 0;
    }

    public int DissociateExchangeOnlineMailboxRules(int accountId, string[] rules)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        foreach (var identity in rules ?? Array.Empty<string>())
        {
            var result = Online(org, "REMOVE_MAILBOX_RULE", identity, (p, c) => p.RemoveMailboxRule(c, org.OrganizationId, Identity(account), identity));
            if (result != null && !result.IsSuccess)
                return ErrorProvider;
        }
        return 0;
    }

    public ExchangeOnlineMailboxRule GetExchangeOnlineMailboxRule(int? itemId, int mailboxRuleId, bool isGlobalRule)
    {
        if (itemId is int id)
            DemandOrg(id);
        var row = RuleTemplate(mailboxRuleId, itemId, isGlobalRule);
        if (row == null)
            return null!;
        var rule = ToRule(row);
        if (itemId is int org && _db.ExchangeOnlineMailboxAutomaticRules.FirstOrDefault(a => a.MailboxRuleID == mailboxRuleId && a.ItemID == org) is { } auto)
            rule.AddToNewMailboxesAutomatically = auto.AddToNewMailboxesAutomatically ?? rule.AddToNewMailboxesAutomatically;
        return rule;
    }

    public int CreateExchangeOnlineMailboxRuleInstance(ExchangeOnlineMailboxRule mailboxRule, int accountId)
    {
        if (mailboxRule == null || string.IsNullOrWhiteSpace(mailboxRule.MailboxRuleName))
            return ErrorInvalidData;
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        var identity = Online(org, "ADD_MAILBOX_RULE", mailboxRule.MailboxRuleName, (p, c) => p.CreateMailboxRule(c, org.OrganizationId, Identity(account), mailboxRule));
        return string.IsNullOrEmpty(identity) ? ErrorProvider : 0;
    }

    public int UpdateExchangeOnlineMailboxRuleInstance(ExchangeOnlineMailboxRule mailboxRule, int accountId, string identity)
    {
        if (mailboxRule == null || string.IsNullOrWhiteSpace(mailboxRule.MailboxRuleName))
            return ErrorInvalidData;
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        var result = Online(org, "UPDATE_MAILBOX_RULE", identity, (p, c) => p.UpdateMailboxRule(c, org.OrganizationId, Identity(account), mailboxRule, identity));
        return result == null || result.IsSuccess ? 0 : ErrorProvider;
    }

    public ExchangeOnlineMailboxRule GetExchangeOnlineMailboxRuleInstance(int accountId, string identity)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return null!;
        var instance = (Proxy(org).GetMailboxRules(Credentials(org), org.OrganizationId, Identity(account), identity) ?? Array.Empty<ExchangeOnlineMailboxRuleInstance>()).FirstOrDefault();
        return instance == null ? null! : CopyTo(instance, new ExchangeOnlineMailboxRule());
    }

    public int MoveExchangeOnlineMailboxRule(int accountId, string identity, bool moveUp)
    {
        if (MailboxOf(accountId) is not var (org, account))
            return ErrorAccountNotFound;
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            return check;
        var result = Online(org, "MOVE_MAILBOX_RULE", identity, (p, c) => p.MoveMailboxRule(c, org.OrganizationId, Identity(account), identity, moveUp));
        return result == null || result.IsSuccess ? 0 : ErrorProvider;
    }

    public ExchangeOnlineMailboxRuleMessageClassification[] GetExchangeOnlineMessageClassification(int itemId) =>
        Read(itemId, (p, c) => p.GetMessageClassification(c)) ?? Array.Empty<ExchangeOnlineMailboxRuleMessageClassification>();

    /// <summary>Whether the rule goes on the organization's new mailboxes: as set for it, else as the template says.</summary>
    public bool GetIsMailboxRuleAutomatic(int itemId, int mailboxRuleId)
    {
        DemandOrg(itemId);
        var kept = _db.ExchangeOnlineMailboxAutomaticRules.FirstOrDefault(a => a.MailboxRuleID == mailboxRuleId && a.ItemID == itemId);
        if (kept?.AddToNewMailboxesAutomatically is bool value)
            return value;
        return _db.ExchangeMailboxRules.Where(r => r.MailboxRuleID == mailboxRuleId).Select(r => r.AddToNewMailboxesAutomatically).FirstOrDefault();
    }

    public void SetIsMailboxRuleAutomatic(int itemId, int mailboxRuleId, bool value)
    {
        DemandOrgForChange(itemId);
        if (!_db.ExchangeMailboxRules.Any(r => r.MailboxRuleID == mailboxRuleId && (r.ItemID == null || r.ItemID == itemId)))
            throw new InvalidOperationException($"Mailbox rule {mailboxRuleId} is not found.");
        var row = _db.ExchangeOnlineMailboxAutomaticRules.FirstOrDefault(a => a.MailboxRuleID == mailboxRuleId && a.ItemID == itemId);
        if (row == null)
            _db.ExchangeOnlineMailboxAutomaticRules.Add(new ExchangeOnlineMailboxAutomaticRulesEntity { MailboxRuleID = mailboxRuleId, ItemID = itemId, AddToNewMailboxesAutomatically = value });
        else
            row.AddToNewMailboxesAutomatically = value;
        _db.SaveChanges();
    }

    /// <summary>The tenant mailboxes a template applies to: the organization's, or every reachable organization's for a global rule.</summary>
    private List<ExchangeAccountsEntity> RuleMailboxes(int ruleId, int? itemId, bool isGlobalRule, out ExchangeMailboxRulesEntity rule)
    {
        rule = RuleTemplate(ruleId, itemId, isGlobalRule) ?? throw new InvalidOperationException($"Mailbox rule {ruleId} is not found.");
        var orgIds = itemId is int id ? new List<int> { id }
            : rule.ItemID is int own ? new List<int> { own }
            : (_orgs.GetAllOrganizations() ?? Array.Empty<Organization>()).Select(o => o.Id).ToList();
        foreach (var orgId in orgIds)
            DemandOrgForChange(orgId);
        var types = OnlineMailboxTypes.Select(t => (int)t).Append((int)ExchangeAccountType.User).Append((int)ExchangeAccountType.SharedMailbox)
            .Append((int)ExchangeAccountType.Room).Append((int)ExchangeAccountType.Equipment).ToList();
        return _db.ExchangeAccounts.Where(a => orgIds.Contains(a.ItemID) && a.IsO365Account && types.Contains(a.AccountType) && a.MailboxDeleted != true).ToList();
    }

    public void ExchangeOnlineMailboxRuleApplyToAll(int ruleId, int? itemId, bool isExchangeGlobalRule)
    {
        var mailboxes = RuleMailboxes(ruleId, itemId, isExchangeGlobalRule, out var rule);
        var model = ToRule(rule);
        foreach (var group in mailboxes.GroupBy(m => m.ItemID))
        {
            var org = DemandOrg(group.Key);
            foreach (var mailbox in group)
                Online(org, "ADD_MAILBOX_RULE", rule.MailboxRuleName, (p, c) =>
                {
                    var existing = p.GetMailboxRules(c, org.OrganizationId, Identity(mailbox), null!) ?? Array.Empty<ExchangeOnlineMailboxRuleInstance>();
                    if (!existing.Any(e => string.Equals(e.MailboxRuleName, rule.MailboxRuleName, StringComparison.OrdinalIgnoreCase)))
                        p.CreateMailboxRule(c, org.OrganizationId, Identity(mailbox), model);
                });
        }
    }

    public void ExchangeOnlineMailboxRuleRemoveFromAll(int ruleId, int? itemId, bool isExchangeGlobalRule)
    {
        var mailboxes = RuleMailboxes(ruleId, itemId, isExchangeGlobalRule, out var rule);
        foreach (var group in mailboxes.GroupBy(m => m.ItemID))
        {
            var org = DemandOrg(group.Key);
            foreach (var mailbox in group)
                Online(org, "REMOVE_MAILBOX_RULE", rule.MailboxRuleName, (p, c) =>
                {
                    foreach (var instance in (p.GetMailboxRules(c, org.OrganizationId, Identity(mailbox), null!) ?? Array.Empty<ExchangeOnlineMailboxRuleInstance>())
                             .Where(e => string.Equals(e.MailboxRuleName, rule.MailboxRuleName, StringComparison.OrdinalIgnoreCase)))
                        p.RemoveMailboxRule(c, org.OrganizationId, Identity(mailbox), instance.Identity);
                });
        }
    }

    public bool EnableMailboxRule(int accountId, string identity)
    {
        if (MailboxOf(accountId) is not var (org, account) || OrgForChange(account.ItemID, out _) < 0)
            return false;
        return Online(org, "ENABLE_MAILBOX_RULE", identity, (p, c) => p.EnableMailboxRule(c, Identity(account), identity));
    }

    public bool DisableMailboxRule(int accountId, string identity)
    {
        if (MailboxOf(accountId) is not var (org, account) || OrgForChange(account.ItemID, out _) < 0)
            return false;
        return Online(org, "DISABLE_MAILBOX_RULE", identity, (p, c) => p.DisableMailboxRule(c, Identity(account), identity));
    }

    #endregion

    #region Transport rules

    /// <summary>The tenant's transport rules; the panel's copy (ExchangeTransportRule, IsO365) follows what it answers.</summary>
    public List<ExchangeOnlineTransportRule> GetTransportRules(int itemId, bool getOnlyBasicInfo = true)
    {
        var rules = (Read(itemId, (p, c) => p.GetTransportRules(c, null!, getOnlyBasicInfo)) ?? Array.Empty<ExchangeOnlineTransportRule>()).ToList();
        var kept = _db.ExchangeTransportRule.Where(r => r.ItemID == itemId && r.IsO365 == true).ToList();
        foreach (var rule in rules.Where(r => r.Id != Guid.Empty))
        {
            var row = kept.FirstOrDefault(k => k.IdentityGuid == rule.Id);
            if (row == null)
                _db.ExchangeTransportRule.Add(row = new ExchangeTransportRuleEntity { ItemID = itemId, IdentityGuid = rule.Id, IsO365 = true });
            row.Name = rule.Name ?? "";
            row.Priority = rule.Priority;
            row.Enabled = rule.Enabled;
        }
        var ids = rules.Select(r => r.Id).ToHashSet();
        _db.ExchangeTransportRule.RemoveRange(kept.Where(k => !ids.Contains(k.IdentityGuid)));
        _db.SaveChanges();
        return rules.OrderBy(r => r.Priority).ToList();
    }

    public ExchangeOnlineTransportRule GetTransportRule(int itemId, string identity, bool getOnlyBasicInfo = false) =>
        (Read(itemId, (p, c) => p.GetTransportRules(c, identity, getOnlyBasicInfo)) ?? Array.Empty<ExchangeOnlineTransportRule>()).FirstOrDefault()!;

    public string CreateTransportRule(int itemId, ExchangeOnlineTransportRule rule)
    {
        if (rule == null || string.IsNullOrWhiteSpace(rule.Name))
            throw new ArgumentException("A transport rule needs a name.");
        var identity = Change(itemId, "CREATE_TRANSPORT_RULE", rule.Name, (p, c) => p.CreateTransportRule(c, rule));
        if (Guid.TryParse(identity, out var guid))
        {
            _db.ExchangeTransportRule.Add(new ExchangeTransportRuleEntity { ItemID = itemId, IdentityGuid = guid, Name = rule.Name, Priority = rule.Priority, Enabled = rule.Enabled, IsO365 = true });
            _db.SaveChanges();
        }
        return identity;
    }

    public bool UpdateTransportRule(int itemId, ExchangeOnlineTransportRule rule)
    {
        if (rule == null || string.IsNullOrWhiteSpace(rule.Identity ?? (rule.Id == Guid.Empty ? null : rule.Id.ToString())))
            throw new ArgumentException("The transport rule is not named.");
        var done = Change(itemId, "UPDATE_TRANSPORT_RULE", rule.Name ?? "", (p, c) => p.UpdateTransportRule(c, rule));
        if (done && _db.ExchangeTransportRule.FirstOrDefault(r => r.ItemID == itemId && r.IdentityGuid == rule.Id && r.IsO365 == true) is { } row)
        {
            row.Name = rule.Name ?? row.Name;
            row.Enabled = rule.Enabled;
            _db.SaveChanges();
        }
        return done;
    }

    public bool RemoveTransportRule(int itemId, string identity)
    {
        var removed = Change(itemId, "DELETE_TRANSPORT_RULE", identity, (p, c) => p.RemoveTransportRule(c, identity));
        if (removed && Guid.TryParse(identity, out var guid))
        {
            _db.ExchangeTransportRule.RemoveRange(_db.ExchangeTransportRule.Where(r => r.ItemID == itemId && r.IdentityGuid == guid));
            _db.SaveChanges();
        }
        return removed;
    }

    public bool EnableTransportRule(int itemId, string identity) => SetTransportRuleState(itemId, identity, true);

    public bool DisableTransportRule(int itemId, string identity) => SetTransportRuleState(itemId, identity, false);

    private bool SetTransportRuleState(int itemId, string identity, bool enabled)
    {
        var done = Change(itemId, enabled ? "ENABLE_TRANSPORT_RULE" : "DISABLE_TRANSPORT_RULE", identity,
            (p, c) => enabled ? p.EnableTransportRule(c, identity) : p.DisableTransportRule(c, identity));
        if (done && Guid.TryParse(identity, out var guid) && _db.ExchangeTransportRule.FirstOrDefault(r => r.ItemID == itemId && r.IdentityGuid == guid) is { } row)
        {
            row.Enabled = enabled;
            _db.SaveChanges();
        }
        return done;
    }

    /// <summary>Swaps the rule's priority with the next rule's (down) or the previous one's (up).</summary>
    public bool MoveTransportRule(int itemId, string identity, bool moveDown)
    {
        DemandOrgForChange(itemId);
        var rules = GetTransportRules(itemId, true);
        var index = rules.FindIndex(r => string.Equals(r.Identity, identity, StringComparison.OrdinalIgnoreCase) || r.Id.ToString() == identity);
        var other = moveDown ? index + 1 : index - 1;
        if (index < 0 || other < 0 || other >= rules.Count)
            return false;
        var rule = rules[index];
        var target = rules[other].Priority;
        var done = Change(itemId, "MOVE_TRANSPORT_RULE", identity, (p, c) => p.UpdateTransportRulePriority(c, rule.Identity ?? rule.Id.ToString(), target));
        if (done)
            GetTransportRules(itemId, true);
        return done;
    }

    #endregion

    #region Global transport rule templates

    /// <summary>The templates are kept as system settings rows of this group, one per template (ID: its JSON).</summary>
    private const string TemplatesSettingsName = "GlobalEoTransportRuleTemplates";

    private List<GlobalExchangeOnlineTransportRuleTemplate> AllTemplates() =>
        _db.SystemSettings.Where(s => s.SettingsName == TemplatesSettingsName).ToList()
            .Select(s =>
            {
                var t = JsonSerializer.Deserialize<GlobalExchangeOnlineTransportRuleTemplate>(s.PropertyValue ?? "{}") ?? new GlobalExchangeOnlineTransportRuleTemplate();
                t.Id = int.Parse(s.PropertyName, CultureInfo.InvariantCulture);
                return t;
            })
            .OrderBy(t => t.Priority).ThenBy(t => t.Name).ToList();

    private void DemandAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator manages the global transport rule templates.");
    }

    private static void CheckTemplate(GlobalExchangeOnlineTransportRuleTemplate template)
    {
        if (template == null || string.IsNullOrWhiteSpace(template.Name))
            throw new ArgumentException("A template needs a name.");
    }

    public List<GlobalExchangeOnlineTransportRuleTemplate> GetGlobalTransportRuleTemplates()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to read the templates.");
        return AllTemplates();
    }

    /// <summary>The templates with whether the organization has a rule of the template's name already (then not enabled for import).</summary>
    public List<GlobalExchangeOnlineTransportRuleTemplateForImport> GetGlobalTransportRuleTemplatesForImport(int itemId)
    {
        DemandOrg(itemId);
        var names = _db.ExchangeTransportRule.Where(r => r.ItemID == itemId && r.IsO365 == true).Select(r => r.Name.ToLower()).ToHashSet();
        return AllTemplates().Where(t => !names.Contains((t.Name ?? "").ToLower()))
            .Select(t => new GlobalExchangeOnlineTransportRuleTemplateForImport { Id = t.Id, Name = t.Name, Enabled = t.Enabled, UseAsDefaultForCustomers = t.UseAsDefaultForCustomers })
            .ToList();
    }

    public GlobalExchangeOnlineTransportRuleTemplate GetGlobalTransportRuleTemplate(int id) =>
        GetGlobalTransportRuleTemplates().FirstOrDefault(t => t.Id == id)!;

    public int AddGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplate template)
    {
        DemandAdministrator();
        CheckTemplate(template);
        var ids = _db.SystemSettings.Where(s => s.SettingsName == TemplatesSettingsName).Select(s => s.PropertyName).ToList()
            .Select(n => int.TryParse(n, out var i) ? i : 0).ToList();
        template.Id = ids.Count == 0 ? 1 : ids.Max() + 1;
        _db.SystemSettings.Add(new SystemSettingsEntity
        {
            SettingsName = TemplatesSettingsName,
            PropertyName = template.Id.ToString(CultureInfo.InvariantCulture),
            PropertyValue = JsonSerializer.Serialize(template),
        });
        _db.SaveChanges();
        return template.Id;
    }

    public void UpdateGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplate template)
    {
        DemandAdministrator();
        CheckTemplate(template);
        var key = template.Id.ToString(CultureInfo.InvariantCulture);
        var row = _db.SystemSettings.FirstOrDefault(s => s.SettingsName == TemplatesSettingsName && s.PropertyName == key)
            ?? throw new InvalidOperationException($"Template {template.Id} is not found.");
        row.PropertyValue = JsonSerializer.Serialize(template);
        _db.SaveChanges();
    }

    public void DeleteGlobalTransportRuleTemplate(int id)
    {
        DemandAdministrator();
        var key = id.ToString(CultureInfo.InvariantCulture);
        _db.SystemSettings.RemoveRange(_db.SystemSettings.Where(s => s.SettingsName == TemplatesSettingsName && s.PropertyName == key));
        _db.SaveChanges();
    }

    /// <summary>Creates a rule of the tenant from each template named, after the organization's rules; each answers on its own.</summary>
    public List<ImportGlobalExchangeOnlineTransportRuleResultItem> ImportGlobalTransportRuleTemplates(int itemId, int[] templateIds)
    {
        DemandOrgForChange(itemId);
        var templates = AllTemplates();
        var results = new List<ImportGlobalExchangeOnlineTransportRuleResultItem>();
        var next = _db.ExchangeTransportRule.Where(r => r.ItemID == itemId && r.IsO365 == true).Select(r => (int?)r.Priority).Max() + 1 ?? 0;
        foreach (var id in templateIds ?? Array.Empty<int>())
        {
            var template = templates.FirstOrDefault(t => t.Id == id);
            var item = new ImportGlobalExchangeOnlineTransportRuleResultItem { TemplateId = id, Name = template?.Name!, Priority = next };
            results.Add(item);
            if (template?.Rule == null)
            {
                item.Error = $"Template {id} is not found.";
                continue;
            }
            var rule = template.Rule;
            rule.Name = template.Name;
            rule.Enabled = template.Enabled;
            rule.Priority = next;
            rule.Id = Guid.Empty;
            rule.Identity = null!;
            try
            {
                CreateTransportRule(itemId, rule);
                item.Success = true;
                next++;
            }
            catch (Exception ex)
            {
                item.Error = ex.Message;
            }
        }
        return results;
    }

    #endregion

    #region Retention

    public ExchangeOnlineRetentionPolicyTagsPaged GetRetentionPolicyTags(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var tags = Read(itemId, (p, c) => p.GetRetentionPolicyTags(c));
        var page = Page(tags, filterColumn, filterValue, sortColumn, startRow, maximumRows, out var total, "Name");
        return new ExchangeOnlineRetentionPolicyTagsPaged { TotalCount = total, Items = page };
    }

    public ExchangeOnlineRetentionPolicyTag GetRetentionPolicyTag(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetRetentionPolicyTag(c, identity));

    public ResultObject CreateRetentionPolicyTag(int itemId, ExchangeOnlineRetentionPolicyTag tag) =>
        Change(itemId, "CREATE_RETENTION_POLICY_TAG", "", (p, c) => p.CreateRetentionPolicyTag(c, tag));

    public ResultObject UpdateRetentionPolicyTag(int itemId, ExchangeOnlineRetentionPolicyTag tag) =>
        Change(itemId, "UPDATE_RETENTION_POLICY_TAG", "", (p, c) => p.UpdateRetentionPolicyTag(c, tag));

    public void RemoveRetentionPolicyTag(int itemId, string identity) =>
        Change(itemId, "DELETE_RETENTION_POLICY_TAG", identity, (p, c) => p.RemoveRetentionPolicyTag(c, identity));

    public ExchangeOnlineRetentionPoliciesPaged GetRetentionPolicies(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var policies = Read(itemId, (p, c) => p.GetRetentionPolicies(c));
        var page = Page(policies, filterColumn, filterValue, sortColumn, startRow, maximumRows, out var total, "Name");
        return new ExchangeOnlineRetentionPoliciesPaged { TotalCount = total, Items = page };
    }

    public ExchangeOnlineRetentionPolicy GetRetentionPolicy(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetRetentionPolicy(c, identity));

    public void CreateRetentionPolicy(int itemId, ExchangeOnlineRetentionPolicy policy) =>
        Change(itemId, "CREATE_RETENTION_POLICY", "", (p, c) => p.CreateRetentionPolicy(c, policy));

    public void UpdateRetentionPolicy(int itemId, ExchangeOnlineRetentionPolicy policy) =>
        Change(itemId, "UPDATE_RETENTION_POLICY", "", (p, c) => p.UpdateRetentionPolicy(c, policy));

    public void RemoveRetentionPolicy(int itemId, string identity) =>
        Change(itemId, "DELETE_RETENTION_POLICY", identity, (p, c) => p.RemoveRetentionPolicy(c, identity));

    #endregion

    #region Journaling

    public ExchangeOnlineTransportConfig GetTransportConfig(int itemId) =>
        Read(itemId, (p, c) => p.GetTransportConfig(c));

    public void SetAlternateJournalingAddress(int itemId, ExchangeOnlineAccount account) =>
        Change(itemId, "SET_ALTERNATE_JOURNALING_ADDRESS", account?.PrimaryEmailAddress ?? "", (p, c) => p.SetAlternateJournalingAddress(c, account!));

    public ExchangeOnlineJournalingRulesPaged GetJournalingRulesPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var page = Page(GetJournalingRules(itemId), filterColumn, filterValue, sortColumn, startRow, maximumRows, out var total, "Name");
        return new ExchangeOnlineJournalingRulesPaged { TotalCount = total, Items = page };
    }

    public List<ExchangeOnlineJournalingRule> GetJournalingRules(int itemId) =>
        (Read(itemId, (p, c) => p.GetJournalingRules(c)) ?? Array.Empty<ExchangeOnlineJournalingRule>()).ToList();

    public ExchangeOnlineJournalingRule GetJournalingRule(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetJournalingRule(c, identity));

    public void CreateJournalingRule(int itemId, ExchangeOnlineJournalingRule rule) =>
        Change(itemId, "CREATE_JOURNALING_RULE", "", (p, c) => p.CreateJournalingRule(c, rule));

    /// <summary>
    /// Makes the mail contact that journal reports go to (named by its address) unless the tenant has one with that address,
    /// and the journal rule, of the same name, that sends the tenant's mail to it.
    /// </summary>
    public void CreateJournalingRuleContact(int itemId, ExchangeOnlineJournalingRuleContact contact)
    {
        var email = contact?.Name?.Trim() ?? "";
        if (email.Length == 0 || !email.Contains('@'))
            throw new ArgumentException("A journal contact is named by its address.");
        Change(itemId, "CREATE_JOURNALING_CONTACT", email, (p, c) =>
        {
            if (!p.ContactExistWithEmail(c, email))
                p.CreateContact(c, new global::TalleRex.Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineCreateContact { Name = email, Email = email });
            p.CreateJournalingRule(c, new ExchangeOnlineJournalingRule { Name = email, JournalEmailAddress = email, Scope = "Global", Enabled = true });
        });
    }

    public void UpdateJournalingRule(int itemId, string identity, ExchangeOnlineJournalingRule rule) =>
        Change(itemId, "UPDATE_JOURNALING_RULE", identity, (p, c) => p.UpdateJournalingRule(c, identity, rule));

    public void RemoveJournalingRule(int itemId, string identity) =>
        Change(itemId, "DELETE_JOURNALING_RULE", identity, (p, c) => p.RemoveJournalingRule(c, identity));

    #endregion

    #region Connectors

    /// <summary>The route the caller may change: its owner's (a route of no owner is the administrator's).</summary>
    private EmailSecurityRouteEntity DemandRoute(int emailRouteId)
    {
        var route = _db.EmailSecurityRoute.FirstOrDefault(r => r.ID == emailRouteId)
            ?? throw new InvalidOperationException($"Email route {emailRouteId} is not found.");
        if (route.UserID is int owner)
            _security.CheckUserAccess(_db, owner);
        else if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException($"Email route {emailRouteId} is the administrator's.");
        return route;
    }

    /// <summary>The tenant's inbound connectors, each marked when the route given lists it.</summary>
    public ExchangeOnlineInboundConnector[] GetInboundConnectorList(int itemId, int emailRouteId)
    {
        var connectors = Read(itemId, (p, c) => p.GetInboundConnectorList(c)) ?? Array.Empty<ExchangeOnlineInboundConnector>();
        var attached = _db.EmailRouteConnectors.Where(r => r.EmailRouteId == emailRouteId).Select(r => r.ConnectorIdentity).ToList();
        foreach (var connector in connectors)
            connector.IsEmailRouteAttached = attached.Contains(connector.Identity, StringComparer.OrdinalIgnoreCase);
        return connectors;
    }

    public ExchangeOnlineInboundConnector GetInboundConnector(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetInboundConnector(c, identity));

    public void SetInboundConnector(int itemId, int emailRouteId, ExchangeOnlineInboundConnector connector)
    {
        Change(itemId, "SET_INBOUND_CONNECTOR", connector?.Name ?? "", (p, c) => p.SetInboundConnector(c, connector!));
        if (emailRouteId > 0 && !string.IsNullOrEmpty(connector!.Identity ?? connector.Name))
            AttachToEmailRoute(emailRouteId, connector.Identity ?? connector.Name);
    }

    public void UpdateEnhancedFiltersInboundConnector(int itemId, int emailRouteId, ExchangeOnlineInboundConnector connector)
    {
        Change(itemId, "UPDATE_INBOUND_CONNECTOR_FILTERS", connector?.Name ?? "", (p, c) => p.UpdateEnhancedFiltersInboundConnector(c, connector!));
        if (emailRouteId > 0 && !string.IsNullOrEmpty(connector!.Identity ?? connector.Name))
            AttachToEmailRoute(emailRouteId, connector.Identity ?? connector.Name);
    }

    public void AttachToEmailRoute(int emailRouteId, string connectorIdentity)
    {
        DemandRoute(emailRouteId);
        if (string.IsNullOrWhiteSpace(connectorIdentity))
            throw new ArgumentException("The connector is not named.");
        if (_db.EmailRouteConnectors.Any(r => r.EmailRouteId == emailRouteId && r.ConnectorIdentity == connectorIdentity))
            return;
        _db.EmailRouteConnectors.Add(new EmailRouteConnectorsEntity { EmailRouteId = emailRouteId, ConnectorIdentity = connectorIdentity });
        _db.SaveChanges();
    }

    public void DeattachToEmailRoute(int emailRouteId, string connectorIdentity)
    {
        DemandRoute(emailRouteId);
        _db.EmailRouteConnectors.RemoveRange(_db.EmailRouteConnectors.Where(r => r.EmailRouteId == emailRouteId && r.ConnectorIdentity == connectorIdentity));
        _db.SaveChanges();
    }

    public void SetEnabledInboundConnector(int itemId, string identity, bool enabled) =>
        Change(itemId, enabled ? "ENABLE_INBOUND_CONNECTOR" : "DISABLE_INBOUND_CONNECTOR", identity, (p, c) => p.SetEnabledInboundConnector(c, identity, enabled));

    public void RemoveInboundConnector(int itemId, int emailRouteId, string identity)
    {
        Change(itemId, "DELETE_INBOUND_CONNECTOR", identity, (p, c) => p.RemoveInboundConnector(c, identity));
        _db.EmailRouteConnectors.RemoveRange(_db.EmailRouteConnectors.Where(r => r.ConnectorIdentity == identity
                                                                                  && (emailRouteId <= 0 || r.EmailRouteId == emailRouteId)));
        _db.SaveChanges();
    }

    public List<ExchangeOnlineOutboundConnector> GetOutboundConnectorList(int itemId) =>
        (Read(itemId, (p, c) => p.GetOutboundConnectorList(c)) ?? Array.Empty<ExchangeOnlineOutboundConnector>()).ToList();

    public ExchangeOnlineOutboundConnector GetOutboundConnector(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetOutboundConnector(c, identity));

    public void SetOutboundConnector(int itemId, ExchangeOnlineOutboundConnector connector) =>
        Change(itemId, "SET_OUTBOUND_CONNECTOR", "", (p, c) => p.SetOutboundConnector(c, connector));

    #endregion

    #region Rights protection and classification

    public List<ExchangeOnlineRMSTemplate> GetRMSTemplate(int itemId) =>
        (Read(itemId, (p, c) => p.GetRMSTemplate(c)) ?? Array.Empty<ExchangeOnlineRMSTemplate>()).ToList();

    public List<ExchangeOnlineOMEConfiguration> GetOMEConfiguration(int itemId) =>
        (Read(itemId, (p, c) => p.GetOMEConfiguration(c)) ?? Array.Empty<ExchangeOnlineOMEConfiguration>()).ToList();

    public List<ExchangeOnlineDataClassification> GetDataClassification(int itemId) =>
        (Read(itemId, (p, c) => p.GetDataClassification(c)) ?? Array.Empty<ExchangeOnlineDataClassification>()).ToList();

    #endregion
}
