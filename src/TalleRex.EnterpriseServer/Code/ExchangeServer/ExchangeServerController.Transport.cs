using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ExchangeServer;

public partial class ExchangeServerController
{
    #region Sender based routing

    /// <summary>The organization property that holds a domain's route (the domain's ID in its name).</summary>
    private static string RouteProperty(int domainId) => "SbrRoute." + domainId.ToString(CultureInfo.InvariantCulture);

    /// <summary>The organization that holds the domain, checked for the caller; null when none does.</summary>
    private int? DomainOrgItemId(int domainId) =>
        _db.ExchangeOrganizationDomains.Where(d => d.DomainID == domainId).Select(d => (int?)d.ItemID).FirstOrDefault();

    public SenderBasedRoute GetRouteForDomain(int domainId)
    {
        if (DomainOrgItemId(domainId) is not int itemId)
            return null!;
        DemandOrg(itemId);
        var name = RouteProperty(domainId);
        return _db.ServiceItemProperties.Any(p => p.ItemID == itemId && p.PropertyName == name) ? new SenderBasedRoute() : null!;
    }

    /// <summary>Sends the domain's mail through the route (an EmailSecurityRoute the caller reaches).</summary>
    public int SetRouteForDomain(int domainId, int routeId)
    {
        if (DomainOrgItemId(domainId) is not int itemId)
            return ErrorDomainNotFound;
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        var route = _db.EmailSecurityRoute.FirstOrDefault(r => r.ID == routeId);
        if (route == null)
            return ErrorInvalidData;
        if (route.UserID is int owner && !_security.CanAccessUser(_db, owner))
            return ErrorAccessDenied;
        SetItemProperty(itemId, RouteProperty(domainId), routeId.ToString(CultureInfo.InvariantCulture));
        _db.SaveChanges();
        return 0;
    }

    public void DeleteRouteFromDomain(int itemId, int domainId)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            throw new UnauthorizedAccessException($"Organization {itemId} can't be changed ({check}).");
        var name = RouteProperty(domainId);
        _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName == name));
        _db.SaveChanges();
    }

    private ExchangeServerProxy ServiceProxy(int exchangeServiceId)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator manages the transport agent of an Exchange service.");
        return ServiceProxyFactory.GetServiceProxy<ExchangeServerProxy>(_db, exchangeServiceId);
    }

    public bool IsSbrInstalled(int exchangeServiceId) => ServiceProxy(exchangeServiceId).GetSbrTransportAgent() != null;

    private const string SbrEsUrl = "SbrEsUrl";
    private const string SbrApiKey = "SbrApiKey";
    private const string SbrLogLevel = "SbrLogLevel";
    private const string SbrRefreshInterval = "SbrRefreshInterval";

    /// <summary>Installs the sender based routing agent on the service's Exchange, pointed at this Enterprise Server.</summary>
    public void InstallSbrDll(int exchangeServiceId, string esUrl, string apiKey, int logLevel, int refreshInterval)
    {
        var proxy = ServiceProxy(exchangeServiceId);
        InTask("INSTALL_SBR", exchangeServiceId.ToString(CultureInfo.InvariantCulture), () =>
        {
            proxy.CopySbrDll();
            proxy.EditSbrConfig(esUrl, apiKey, logLevel, refreshInterval);
            proxy.InstallTransportAgent();
            proxy.EnableTransportAgent();
            proxy.RestartExchangeTransport();
        });
        SetServiceProperty(exchangeServiceId, SbrEsUrl, esUrl);
        SetServiceProperty(exchangeServiceId, SbrApiKey, apiKey);
        SetServiceProperty(exchangeServiceId, SbrLogLevel, logLevel.ToString(CultureInfo.InvariantCulture));
        SetServiceProperty(exchangeServiceId, SbrRefreshInterval, refreshInterval.ToString(CultureInfo.InvariantCulture));
        _db.SaveChanges();
    }

    private void SetServiceProperty(int serviceId, string name, string? value)
    {
        var row = _db.ServiceProperties.FirstOrDefault(p => p.ServiceID == serviceId && p.PropertyName == name);
        if (row == null)
            _db.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = name, PropertyValue = value ?? "" });
        else
            row.PropertyValue = value ?? "";
    }

    public void UninstallSbrDll(int exchangeServiceId)
    {
        var proxy = ServiceProxy(exchangeServiceId);
        InTask("UNINSTALL_SBR", exchangeServiceId.ToString(CultureInfo.InvariantCulture), () =>
        {
            proxy.DisableTransportAgent();
            proxy.UninstallTransportAgent();
            proxy.RestartExchangeTransport();
        });
        var names = new[] { SbrEsUrl, SbrApiKey, SbrLogLevel, SbrRefreshInterval };
        _db.ServiceProperties.RemoveRange(_db.ServiceProperties.Where(p => p.ServiceID == exchangeServiceId && names.Contains(p.PropertyName)));
        _db.SaveChanges();
    }

    /// <summary>
    /// After a route changed: the agent of the space's Exchange service (where installed) is given its configuration
    /// again, so that it reloads the routes of the domains that use this one.
    /// </summary>
    public void UpdateSbrsOfEmailRoute(int packageId, int routeId)
    {
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault();
        if (owner == null || !_security.CanAccessUser(_db, owner.Value))
            throw new UnauthorizedAccessException($"Space {packageId} can't be reached.");
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, ResourceGroups.Exchange);
        if (serviceId == 0 || !_db.EmailSecurityRoute.Any(r => r.ID == routeId))
            return;
        var props = _db.ServiceProperties.Where(p => p.ServiceID == serviceId).ToDictionary(p => p.PropertyName, p => p.PropertyValue);
        if (!props.TryGetValue(SbrEsUrl, out var esUrl))
            return;
        var proxy = ServiceProxyFactory.GetServiceProxy<ExchangeServerProxy>(_db, serviceId);
        InTask("UPDATE_SBR", routeId.ToString(CultureInfo.InvariantCulture), () => proxy.EditSbrConfig(esUrl, props.GetValueOrDefault(SbrApiKey)!,
            int.TryParse(props.GetValueOrDefault(SbrLogLevel), out var level) ? level : 0,
            int.TryParse(props.GetValueOrDefault(SbrRefreshInterval), out var refresh) ? refresh : 0));
    }

    #endregion

    #region External logins

    public string GetExternalLoginIdentity(ExternalLoginType type, int accountId)
    {
        ReadAccount(accountId);
        return _db.ExchangeAccountsExternalLogins.Where(l => l.AccountId == accountId && l.Type == (int)type).Select(l => l.Identity).FirstOrDefault()!;
    }

    public void AssociateExternalLogin(ExternalLoginType type, int accountId, string identity)
    {
        var account = ReadAccount(accountId) ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            throw new UnauthorizedAccessException($"Account {accountId} can't be changed ({check}).");
        if (string.IsNullOrWhiteSpace(identity))
            throw new ArgumentException("An external login needs an identity.");
        if (_db.ExchangeAccountsExternalLogins.Any(l => l.Type == (int)type && l.Identity == identity && l.AccountId != accountId))
            throw new InvalidOperationException("The external login is associated with another account.");
        var row = _db.ExchangeAccountsExternalLogins.FirstOrDefault(l => l.AccountId == accountId && l.Type == (int)type);
        if (row == null)
            _db.ExchangeAccountsExternalLogins.Add(new ExchangeAccountsExternalLoginsEntity { AccountId = accountId, Type = (int)type, Identity = identity });
        else
            row.Identity = identity;
        _db.SaveChanges();
    }

    public void DissociateExternalLogin(ExternalLoginType type, int accountId)
    {
        var account = ReadAccount(accountId) ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        var check = OrgForChange(account.ItemID, out _);
        if (check < 0)
            throw new UnauthorizedAccessException($"Account {accountId} can't be changed ({check}).");
        _db.ExchangeAccountsExternalLogins.RemoveRange(_db.ExchangeAccountsExternalLogins.Where(l => l.AccountId == accountId && l.Type == (int)type));
        _db.SaveChanges();
    }

    /// <summary>The account that signs in with the external identity (a sign-in lookup: no signed-in caller is needed).</summary>
    public FullExchangeAccount GetExchangeAccountByExternalIdentity(ExternalLoginType type, string identity)
    {
        var accountId = _db.ExchangeAccountsExternalLogins.Where(l => l.Type == (int)type && l.Identity == identity)
            .Select(l => (int?)l.AccountId).FirstOrDefault();
        return accountId == null ? null! : new FullExchangeAccount { AccountID = accountId.Value };
    }

    public bool CheckRecipientExist(int itemId, string identity) =>
        !string.IsNullOrWhiteSpace(identity) && Proxy(DemandOrg(itemId)).CheckRecipientExist(identity);

    #endregion

    #region Dynamic distribution groups

    /// <summary>The organization for a change of its dynamic groups or transport rules; throws when refused.</summary>
    private Organization OrgOrThrow(int itemId)
    {
        var check = OrgForChange(itemId, out var org);
        return check < 0 ? throw new UnauthorizedAccessException($"Organization {itemId} can't be changed ({check}).") : org;
    }

    /// <summary>Throws unless the dynamic group is the organization's (the provider finds it in the organization).</summary>
    private void DemandDynamicGroup(Organization org, string identity)
    {
        if (string.IsNullOrWhiteSpace(identity) || (Proxy(org).GetDynamicDistributionGroups(org.OrganizationId, org.DistinguishedName, identity) ?? Array.Empty<ExchangeDynamicDistributionGroup>()).Length == 0)
            throw new InvalidOperationException($"Dynamic distribution group {identity} is not in organization {org.Id}.");
    }

    public List<ExchangeDynamicDistributionGroup> GetDynamicDistributionGroups(int itemId)
    {
        var org = DemandOrg(itemId);
        return (Proxy(org).GetDynamicDistributionGroups(org.OrganizationId, org.DistinguishedName) ?? Array.Empty<ExchangeDynamicDistributionGroup>()).ToList();
    }

    /// <summary>Makes the group at the provider (within the space's quota) and keeps its identity; answers the identity.</summary>
    public string CreateDynamicDistributionGroup(int itemId, ExchangeDynamicDistributionGroup group)
    {
        var org = OrgOrThrow(itemId);
        if (group == null || string.IsNullOrWhiteSpace(group.Name))
            throw new ArgumentException("A dynamic distribution group needs a name.");
        var packageIds = Packages.PackageController.NestedPackageIds(_db, org.PackageId);
        var used = _db.ExchangeDynamicDistributionGroup.Count(g => _db.ServiceItems.Any(i => i.ItemID == g.ItemID && i.PackageID != null && packageIds.Contains(i.PackageID.Value)));
        if (QuotaExceeded(org.PackageId, "Exchange2007.DynamicDistributionLists", used))
            throw new InvalidOperationException("The space's dynamic distribution list quota is used up.");
        var identity = InTask("CREATE_DYNAMIC_DISTR_LIST", group.Name, () => Proxy(org).CreateDynamicDistributionGroup(org.OrganizationId, org.DistinguishedName, group));
        if (Guid.TryParse(identity, out var guid))
        {
            _db.ExchangeDynamicDistributionGroup.Add(new ExchangeDynamicDistributionGroupEntity { ItemID = itemId, IdentityGuid = guid });
            _db.SaveChanges();
        }
        return identity;
    }

    public bool UpdateDynamicDistributionGroup(int itemId, ExchangeDynamicDistributionGroup group)
    {
        var org = OrgOrThrow(itemId);
        DemandDynamicGroup(org, group?.Identity ?? group?.Id?.ToString()!);
        return InTask("UPDATE_DYNAMIC_DISTR_LIST", group!.Name ?? "", () => Proxy(org).UpdateDynamicDistributionGroup(org.OrganizationId, org.DistinguishedName, group));
    }

    public ExchangeDynamicDistributionGroup GetDynamicDistributionGroup(int itemId, string identity)
    {
        var org = DemandOrg(itemId);
        return (Proxy(org).GetDynamicDistributionGroups(org.OrganizationId, org.DistinguishedName, identity) ?? Array.Empty<ExchangeDynamicDistributionGroup>()).FirstOrDefault()!;
    }

    public bool RemoveDynamicDistributionGroup(int itemId, string identity)
    {
        var org = OrgOrThrow(itemId);
        DemandDynamicGroup(org, identity);
        var removed = InTask("DELETE_DYNAMIC_DISTR_LIST", identity, () => Proxy(org).RemoveDynamicDistributionGroup(org.OrganizationId, identity));
        if (removed && Guid.TryParse(identity, out var guid))
        {
            _db.ExchangeDynamicDistributionGroup.RemoveRange(_db.ExchangeDynamicDistributionGroup.Where(g => g.ItemID == itemId && g.IdentityGuid == guid));
            _db.SaveChanges();
        }
        return removed;
    }

    public ExchangeDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(int itemId, string identity)
    {
        var org = DemandOrg(itemId);
        DemandDynamicGroup(org, identity);
        return Proxy(org).GetDynamicDistributionGroupMailTip(identity);
    }

    public bool UpdateDynamicDistributionGroupMailTip(int itemId, ExchangeDynamicDistributionGroupMailTip group)
    {
        var org = OrgOrThrow(itemId);
        DemandDynamicGroup(org, group.Id.ToString());
        return InTask("UPDATE_DYNAMIC_DISTR_LIST_MAILTIP", group.DisplayName ?? "", () => Proxy(org).UpdateDynamicDistributionGroupMailTip(group));
    }

    public ExchangeDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(int itemId, string identity)
    {
        var org = DemandOrg(itemId);
        DemandDynamicGroup(org, identity);
        return Proxy(org).GetDynamicDistributionGroupDeliveryManagement(identity);
    }

    public bool UpdateDynamicDistributionGroupDeliveryManagement(int itemId, ExchangeDynamicDistributionGroupDeliveryManagement group)
    {
        var org = OrgOrThrow(itemId);
        DemandDynamicGroup(org, group.Id.ToString());
        return InTask("UPDATE_DYNAMIC_DISTR_LIST_DELIVERY", group.Id.ToString(), () => Proxy(org).UpdateDynamicDistributionGroupDeliveryManagement(group));
    }

    public ExchangeDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(int itemId, string identity)
    {
        var org = DemandOrg(itemId);
        DemandDynamicGroup(org, identity);
        var delegation = Proxy(org).GetDynamicDistributionGroupDelegation(org.OrganizationId, identity);
        if (delegation != null)
        {
            delegation.SendAs = Known(itemId, delegation.SendAs?.ToArray()).ToList();
            delegation.SendOnBehalf = Known(itemId, delegation.SendOnBehalf?.ToArray()).ToList();
        }
        return delegation!;
    }

    public bool UpdateDynamicDistributionGroupDelegation(int itemId, ExchangeDynamicDistributionGroupDelegation group)
    {
        var org = OrgOrThrow(itemId);
        DemandDynamicGroup(org, group.Id.ToString());
        return InTask("UPDATE_DYNAMIC_DISTR_LIST_DELEGATION", group.Id.ToString(), () => Proxy(org).UpdateDynamicDistributionGroupDelegation(org.OrganizationId, group));
    }

    public ExchangeDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(int itemId, string identity)
    {
        var org = DemandOrg(itemId);
        DemandDynamicGroup(org, identity);
        return Proxy(org).GetDynamicDistributionGroupMessageApproval(identity);
    }

    public bool UpdateDynamicDistributionGroupMessageApproval(int itemId, ExchangeDynamicDistributionGroupMessageApproval group)
    {
        var org = OrgOrThrow(itemId);
        DemandDynamicGroup(org, group.Id.ToString());
        return InTask("UPDATE_DYNAMIC_DISTR_LIST_APPROVAL", group.Id.ToString(), () => Proxy(org).UpdateDynamicDistributionGroupMessageApproval(group));
    }

    public ExchangeDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(int itemId, string identity)
    {
        var org = DemandOrg(itemId);
        DemandDynamicGroup(org, identity);
        return Proxy(org).GetDynamicDistributionGroupEmailOptions(identity);
    }

    public bool UpdateDynamicDistributionGroupEmailOptions(int itemId, ExchangeDynamicDistributionGroupEmailOptions group)
    {
        var org = OrgOrThrow(itemId);
        DemandDynamicGroup(org, group.Id.ToString());
        return InTask("UPDATE_DYNAMIC_DISTR_LIST_EMAIL", group.Id.ToString(), () => Proxy(org).UpdateDynamicDistributionGroupEmailOptions(group));
    }

    #endregion

    #region Transport rules

    /// <summary>The lowest and highest priority of the organization's rules kept here (of Exchange Online or Server).</summary>
    public ExchangeTransportRuleMinMaxPriorityModel GetTransportRulesMinMaxPriority(int itemId, bool isO365)
    {
        DemandOrg(itemId);
        var priorities = _db.ExchangeTransportRule.Where(r => r.ItemID == itemId && (r.IsO365 ?? false) == isO365).Select(r => r.Priority).ToList();
        return new ExchangeTransportRuleMinMaxPriorityModel
        {
            MinPriority = priorities.Count == 0 ? 0 : priorities.Min(),
            MaxPriority = priorities.Count == 0 ? 0 : priorities.Max(),
            TransportRulesCount = priorities.Count,
        };
    }

    /// <summary>The organization's rules at the provider; the panel's copy (name, priority, state) follows what it answers.</summary>
    public List<ExchangeTransportRule> GetTransportRules(int itemId, bool getOnlyBasicInfo = true)
    {
        var org = DemandOrg(itemId);
        var rules = (Proxy(org).GetTransportRules(org.OrganizationId, org.DistinguishedName, null!, getOnlyBasicInfo) ?? Array.Empty<ExchangeTransportRule>()).ToList();
        var kept = _db.ExchangeTransportRule.Where(r => r.ItemID == itemId && r.IsO365 != true).ToList();
        foreach (var rule in rules.Where(r => r.Id != Guid.Empty))
        {
            var row = kept.FirstOrDefault(k => k.IdentityGuid == rule.Id);
            if (row == null)
                _db.ExchangeTransportRule.Add(row = new ExchangeTransportRuleEntity { ItemID = itemId, IdentityGuid = rule.Id, IsO365 = false });
            row.Name = rule.Name ?? "";
            row.Priority = rule.Priority;
            row.Enabled = rule.Enabled;
        }
        var ids = rules.Select(r => r.Id).ToHashSet();
        _db.ExchangeTransportRule.RemoveRange(kept.Where(k => !ids.Contains(k.IdentityGuid)));
        _db.SaveChanges();
        return rules.OrderBy(r => r.Priority).ToList();
    }

    public ExchangeTransportRule GetTransportRule(int itemId, string identity, bool getOnlyBasicInfo = false)
    {
        var org = DemandOrg(itemId);
        return (Proxy(org).GetTransportRules(org.OrganizationId, org.DistinguishedName, identity, getOnlyBasicInfo) ?? Array.Empty<ExchangeTransportRule>()).FirstOrDefault()!;
    }

    private void DemandTransportRule(Organization org, string identity)
    {
        if (string.IsNullOrWhiteSpace(identity) || (Proxy(org).GetTransportRules(org.OrganizationId, org.DistinguishedName, identity, true) ?? Array.Empty<ExchangeTransportRule>()).Length == 0)
            throw new InvalidOperationException($"Transport rule {identity} is not in organization {org.Id}.");
    }

    public string CreateTransportRule(int itemId, ExchangeTransportRule rule)
    {
        var org = OrgOrThrow(itemId);
        if (rule == null || string.IsNullOrWhiteSpace(rule.Name))
            throw new ArgumentException("A transport rule needs a name.");
        var identity = InTask("CREATE_TRANSPORT_RULE", rule.Name, () => Proxy(org).CreateTransportRule(org.OrganizationId, org.DistinguishedName, rule));
        if (Guid.TryParse(identity, out var guid))
        {
            _db.ExchangeTransportRule.Add(new ExchangeTransportRuleEntity { ItemID = itemId, IdentityGuid = guid, Name = rule.Name, Priority = rule.Priority, Enabled = rule.Enabled, IsO365 = false });
            _db.SaveChanges();
        }
        return identity;
    }

    public bool UpdateTransportRule(int itemId, ExchangeTransportRule rule)
    {
        var org = OrgOrThrow(itemId);
        DemandTransportRule(org, rule?.Identity ?? rule?.Id.ToString()!);
        var done = InTask("UPDATE_TRANSPORT_RULE", rule!.Name ?? "", () => Proxy(org).UpdateTransportRule(org.OrganizationId, org.DistinguishedName, rule));
        var row = _db.ExchangeTransportRule.FirstOrDefault(r => r.ItemID == itemId && r.IdentityGuid == rule.Id);
        if (done && row != null)
        {
            row.Name = rule.Name ?? row.Name;
            row.Enabled = rule.Enabled;
            _db.SaveChanges();
        }
        return done;
    }

    public bool RemoveTransportRule(int itemId, string identity)
    {
        var org = OrgOrThrow(itemId);
        DemandTransportRule(org, identity);
        var removed = InTask("DELETE_TRANSPORT_RULE", identity, () => Proxy(org).RemoveTransportRule(org.OrganizationId, identity));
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
        var org = OrgOrThrow(itemId);
        DemandTransportRule(org, identity);
        var done = InTask(enabled ? "ENABLE_TRANSPORT_RULE" : "DISABLE_TRANSPORT_RULE", identity,
            () => enabled ? Proxy(org).EnableTransportRule(org.OrganizationId, identity) : Proxy(org).DisableTransportRule(org.OrganizationId, identity));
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
        var org = OrgOrThrow(itemId);
        var rules = GetTransportRules(itemId, true);
        var index = rules.FindIndex(r => string.Equals(r.Identity, identity, StringComparison.OrdinalIgnoreCase) || r.Id.ToString() == identity);
        if (index < 0)
            return false;
        var other = moveDown ? index + 1 : index - 1;
        if (other < 0 || other >= rules.Count)
            return false;
        var rule = rules[index];
        var target = rules[other].Priority;
        var done = InTask("MOVE_TRANSPORT_RULE", identity, () => Proxy(org).UpdateTransportRulePriority(org.OrganizationId, rule.Identity ?? rule.Id.ToString(), target));
        if (done)
            GetTransportRules(itemId, true);
        return done;
    }

    #endregion

    #region Email security

    /// <summary>The space's email security service (the filtering of the organization's mail), on its Core.Server.</summary>
    private EmailSecurityProxy SecurityProxy(Organization org) =>
        ServiceProxyFactory.GetPackageServiceProxy<EmailSecurityProxy>(_db, org.PackageId, ResourceGroups.EmailSecurity);

    private bool HasEmailSecurity(Organization org) =>
        ServiceProxyFactory.GetPackageServiceId(_db, org.PackageId, ResourceGroups.EmailSecurity) != 0;

    /// <summary>Whether the account's address is protected by the email security service (false where it can't be told).</summary>
    private bool EmailSecurityFlag(int accountId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId);
        return account != null && IsEmailSecurityEnabled(account.ItemID, accountId);
    }

    public void SetEmailSecurityForMultipleUsers(int itemId, List<int> accountIds, bool security, bool restoreDailyJournalEmailState)
    {
        foreach (var id in accountIds ?? new List<int>())
        {
            var result = SetEmailSecurity(itemId, id, security, restoreDailyJournalEmailState);
            if (result < 0)
                throw new InvalidOperationException($"Email security of account {id} could not be set ({result}).");
        }
    }

    /// <summary>
    /// Adds the mailbox's address to the email security service (or removes it, its daily report with it); with
    /// <paramref name="restoreDailyJournalEmailState"/> a report that was on before comes back on.
    /// </summary>
    public int SetEmailSecurity(int itemId, int accountId, bool security, bool restoreDailyJournalEmailState = false)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (!HasEmailSecurity(org))
            return ErrorInvalidData;
        if (!SplitEmail(account.PrimaryEmailAddress, out var name, out var domain))
            return ErrorInvalidData;
        var proxy = SecurityProxy(org);
        var hadReport = _db.ExchangeAccountDailyJournalEmailEnabled.Any(j => j.AccountID == accountId);
        InTask(security ? "ENABLE_EMAIL_SECURITY" : "DISABLE_EMAIL_SECURITY", account.PrimaryEmailAddress!, () =>
        {
            if (security)
            {
                if (proxy.GetUser(null, account.PrimaryEmailAddress!) == null)
                    proxy.AddEmail(name, domain, null!);
                if (restoreDailyJournalEmailState && hadReport)
                    proxy.EnableDailyRecipientProtectionReportWithServiceSettings(domain, account.PrimaryEmailAddress!, account.PrimaryEmailAddress!, EmailSecurityRecipientProtectionReportFrequencyEnum.None);
            }
            else
            {
                if (hadReport)
                    proxy.DisableRecipientProtectionReport(domain, account.PrimaryEmailAddress!);
                proxy.DeleteEmail(account.PrimaryEmailAddress!);
            }
        });
        if (!security && !restoreDailyJournalEmailState)
        {
            _db.ExchangeAccountDailyJournalEmailEnabled.RemoveRange(_db.ExchangeAccountDailyJournalEmailEnabled.Where(j => j.AccountID == accountId));
            _db.SaveChanges();
        }
        return 0;
    }

    public bool IsEmailSecurityEnabled(int itemId, int accountId)
    {
        var org = DemandOrg(itemId);
        var account = FindAccount(itemId, accountId);
        if (account == null || string.IsNullOrEmpty(account.PrimaryEmailAddress) || !HasEmailSecurity(org))
            return false;
        return SecurityProxy(org).GetUser(null, account.PrimaryEmailAddress) != null;
    }

    public void SetDailyJournalEmailForMultipleUsers(int itemId, List<int> accountIds, bool enabled, EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
    {
        foreach (var id in accountIds ?? new List<int>())
        {
            var result = enabled ? EnableDailyJournalEmail(itemId, id, frequency) : DisableDailyJournalEmail(itemId, id);
            if (result < 0)
                throw new InvalidOperationException($"The daily report of account {id} could not be set ({result}).");
        }
    }

    /// <summary>Turns on the mailbox's protection report at the email security service and keeps that it is on.</summary>
    public int EnableDailyJournalEmail(int itemId, int accountId, EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (!HasEmailSecurity(org) || !SplitEmail(account.PrimaryEmailAddress, out _, out var domain))
            return ErrorInvalidData;
        InTask("ENABLE_DAILY_JOURNAL_EMAIL", account.PrimaryEmailAddress!, () => SecurityProxy(org)
            .EnableDailyRecipientProtectionReportWithServiceSettings(domain, account.PrimaryEmailAddress!, account.PrimaryEmailAddress!, frequency));
        if (!_db.ExchangeAccountDailyJournalEmailEnabled.Any(j => j.AccountID == accountId))
        {
            _db.ExchangeAccountDailyJournalEmailEnabled.Add(new ExchangeAccountDailyJournalEmailEnabledEntity { ItemID = itemId, AccountID = accountId });
            _db.SaveChanges();
        }
        return 0;
    }

    public int DisableDailyJournalEmail(int itemId, int accountId)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (HasEmailSecurity(org) && SplitEmail(account.PrimaryEmailAddress, out _, out var domain))
            InTask("DISABLE_DAILY_JOURNAL_EMAIL", account.PrimaryEmailAddress!, () => SecurityProxy(org).DisableRecipientProtectionReport(domain, account.PrimaryEmailAddress!));
        _db.ExchangeAccountDailyJournalEmailEnabled.RemoveRange(_db.ExchangeAccountDailyJournalEmailEnabled.Where(j => j.AccountID == accountId));
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Whether the report is on: as kept here, and (unless <paramref name="dbCheckOnly"/>) at the service too.</summary>
    public bool IsDailyJournalEmailEnabled(int itemId, int accountId, bool dbCheckOnly = false)
    {
        var org = DemandOrg(itemId);
        var kept = _db.ExchangeAccountDailyJournalEmailEnabled.Any(j => j.AccountID == accountId && j.ItemID == itemId);
        if (dbCheckOnly || !kept || !HasEmailSecurity(org))
            return kept;
        return GetRecipientProtectionReport(itemId, accountId) != null;
    }

    public EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(int itemId, int accountId)
    {
        var org = DemandOrg(itemId);
        var account = FindAccount(itemId, accountId);
        if (account == null || !HasEmailSecurity(org) || !SplitEmail(account.PrimaryEmailAddress, out _, out var domain))
            return null!;
        return SecurityProxy(org).GetRecipientProtectionReport(domain, account.PrimaryEmailAddress!);
    }

    #endregion

    #region Usage, signatures and disclaimers settings, sign-in lookups

    public ExchangeMailboxUsageLimitOnly GetExchangeMailboxUsageAndLimitOnly(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        return account == null ? null! : Proxy(DemandOrg(itemId)).GetExchangeMailboxUsageAndLimitOnly(account.AccountName!);
    }

    public void SetSignatureBlockLocal(int itemId, int accountId, bool blockLocal)
    {
        var check = AccountForChange(itemId, accountId, out _, out var account);
        if (check < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {itemId} can't be changed ({check}).");
        account.BlockLocalSignatures = blockLocal;
        _db.SaveChanges();
    }

    private const string DisclaimerSettingsName = "ExchangeDisclaimerSettings";

    /// <summary>
    /// Keeps the organization's default disclaimer (its ExchangeOrganizationSettings row); with
    /// <paramref name="updateAccountsWithoutDisclaimer"/> the mailboxes without one get it.
    /// </summary>
    public Task UpdateOrganizationEmailDisclaimerSettings(int itemId, ExchangeDisclaimerSettings settings, bool updateAccountsWithoutDisclaimer)
    {
        OrgOrThrow(itemId);
        settings ??= new ExchangeDisclaimerSettings();
        if (settings.DefaultDisclaimerId > 0 && !_db.ExchangeDisclaimers.Any(d => d.ExchangeDisclaimerId == settings.DefaultDisclaimerId && d.ItemID == itemId))
            throw new InvalidOperationException($"Disclaimer {settings.DefaultDisclaimerId} is not in organization {itemId}.");
        var text = global::System.Text.Json.JsonSerializer.Serialize(settings);
        _db.Database.ExecuteSql($"DELETE FROM ExchangeOrganizationSettings WHERE ItemID = {itemId} AND SettingsName = {DisclaimerSettingsName}");
        _db.Database.ExecuteSql($"INSERT INTO ExchangeOrganizationSettings (ItemID, SettingsName, Xml) VALUES ({itemId}, {DisclaimerSettingsName}, {text})");
        if (updateAccountsWithoutDisclaimer && settings.DefaultDisclaimerId > 0)
        {
            var types = MailboxTypes.Select(t => (int)t).ToList();
            foreach (var id in _db.ExchangeAccounts.Where(a => a.ItemID == itemId && types.Contains(a.AccountType) && a.ExchangeDisclaimerId == null).Select(a => a.AccountID).ToList())
                SetExchangeAccountDisclaimerId(itemId, id, settings.DefaultDisclaimerId);
        }
        return Task.CompletedTask;
    }

    public Task AddDisclaimerMember(int orgItemId, int accountId, int disclaimerId)
    {
        var result = SetExchangeAccountDisclaimerId(orgItemId, accountId, disclaimerId);
        return result < 0 ? throw new InvalidOperationException($"The disclaimer could not be given to account {accountId} ({result}).") : Task.CompletedTask;
    }

    /// <summary>Takes the disclaimer from the account when the account has it.</summary>
    public Task RemoveDisclaimerMember(int orgItemId, int accountId, int disclaimerId)
    {
        var account = ReadAccount(orgItemId, accountId);
        if (account?.ExchangeDisclaimerId != disclaimerId)
            return Task.CompletedTask;
        var result = SetExchangeAccountDisclaimerId(orgItemId, accountId, 0);
        return result < 0 ? throw new InvalidOperationException($"The disclaimer could not be taken from account {accountId} ({result}).") : Task.CompletedTask;
    }

    /// <summary>The live account signing in with the login (UPN or primary address): a sign-in lookup, no caller needed.</summary>
    private ExchangeAccountsEntity? LiveAccountByLogin(string login)
    {
        var lower = (login ?? "").Trim().ToLowerInvariant();
        if (lower.Length == 0)
            return null;
        return _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.AccountType != (int)ExchangeAccountType.DeletedUser && a.MailboxDeleted != true
            && ((a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower) || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower)));
    }

    public SimpleExchangeAccount GetNotDeletedSimpleExchangeAccount(string login) =>
        LiveAccountByLogin(login) is { } a ? ToSimple(a) : null!;

    public SimpleExchangeAccountLite GetNotDeletedSimpleExchangeAccountLite(string login) =>
        LiveAccountByLogin(login) is { } a ? ToLite(a) : null!;

    private static SimpleExchangeAccountLite ToLite(ExchangeAccountsEntity a) => new()
    {
        AccountID = a.AccountID,
        ItemID = a.ItemID,
        AccountType = a.AccountType,
        DeviceProfileOverride = a.DeviceProfileOverride,
    };

    public EmailSignatureSettings GetEmailSignatureSettings(int accountId)
    {
        var account = ReadAccount(accountId);
        return account == null ? null! : GetExchangeAccountEmailSignatureSettings(accountId, account.ItemID);
    }

    public SimpleExchangeAccountLite GetSimpleExchangeAccountLite(string userPrincipalName)
    {
        var lower = (userPrincipalName ?? "").Trim().ToLowerInvariant();
        var account = _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower);
        return account == null ? null! : ToLite(account);
    }

    #endregion
}
