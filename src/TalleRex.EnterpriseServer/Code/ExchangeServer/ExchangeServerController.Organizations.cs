using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ExchangeServer;

public partial class ExchangeServerController
{
    #region Organization-wide provider data

    public List<ExchangeRMSTemplate> GetRMSTemplate(int itemId) =>
        (Proxy(DemandOrg(itemId)).GetRMSTemplate() ?? Array.Empty<ExchangeRMSTemplate>()).ToList();

    public List<ExchangeOMEConfiguration> GetOMEConfiguration(int itemId) =>
        (Proxy(DemandOrg(itemId)).GetOMEConfiguration() ?? Array.Empty<ExchangeOMEConfiguration>()).ToList();

    public List<ExchangeDataClassification> GetDataClassification(int itemId) =>
        (Proxy(DemandOrg(itemId)).GetDataClassification() ?? Array.Empty<ExchangeDataClassification>()).ToList();

    public List<ExchangeOutboundConnector> GetOutboundConnector(int itemId) =>
        (Proxy(DemandOrg(itemId)).GetOutboundConnector() ?? Array.Empty<ExchangeOutboundConnector>()).ToList();

    #endregion

    #region Organizations

    /// <summary>The space's organizations that have the Exchange service (their space gives the group).</summary>
    private List<Organization> ExchangeOrganizations(int packageId, bool recursive) =>
        (_orgs.GetOrganizations(packageId, recursive) ?? new List<Organization>())
            .Where(o => ServiceProxyFactoryHasExchange(o.PackageId)).ToList();

    private bool ServiceProxyFactoryHasExchange(int packageId) =>
        Servers.ServiceProxyFactory.GetPackageServiceId(_db, packageId, ResourceGroups.Exchange) != 0;

    public DataSet GetRawExchangeOrganizationsPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var paged = GetExchangeOrganizationsPaged(packageId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        var count = new DataTable("Count");
        count.Columns.Add("Count", typeof(int));
        count.Rows.Add(paged.RecordsCount);
        var rows = paged.PageItems.Select(o => new
        {
            ItemID = o.Id,
            ItemName = o.Name,
            o.PackageId,
            OrganizationID = o.OrganizationId,
            o.UserId,
            o.CreatedDate,
            o.IsDefault,
        });
        var ds = new DataSet();
        ds.Tables.Add(count);
        ds.Tables.Add(ToTable("Organizations", rows));
        return ds;
    }

    public OrganizationsPaged GetExchangeOrganizationsPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var rows = FilterSort(ExchangeOrganizations(packageId, recursive), filterColumn == "ItemName" ? "Name" : filterColumn, filterValue,
            sortColumn?.Replace("ItemName", "Name"), nameof(Organization.Name), nameof(Organization.OrganizationId)).ToList();
        return new OrganizationsPaged
        {
            RecordsCount = rows.Count,
            PageItems = rows.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToArray(),
        };
    }

    public List<Organization> GetExchangeOrganizations(int packageId, bool recursive) => ExchangeOrganizations(packageId, recursive);

    public Organization GetOrganization(int itemId) => ReadOrg(itemId)!;

    /// <summary>The organization of the account that signs in with the login (its UPN or primary address).</summary>
    public Organization GetOrganizationByLogin(string login)
    {
        var lower = (login ?? "").Trim().ToLowerInvariant();
        var itemId = _db.ExchangeAccounts.Where(a => (a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower)
                || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower))
            .Select(a => (int?)a.ItemID).FirstOrDefault();
        return itemId == null ? null! : ReadOrg(itemId.Value)!;
    }

    /// <summary>The organization of the account that the device (by its GUID) is given to.</summary>
    public Organization GetOrganizationByDeviceGuid(Guid deviceGuid)
    {
        var itemId = _db.Device.Where(d => d.Guid == deviceGuid && d.ItemID != null).Select(d => d.ItemID).FirstOrDefault();
        return itemId == null ? null! : ReadOrg(itemId.Value)!;
    }

    public OrganizationStatistics GetOrganizationStatistics(int itemId) => _orgs.GetOrganizationStatistics(itemId);

    public OrganizationStatistics GetOrganizationStatisticsByOrganization(int itemId) => _orgs.GetOrganizationStatisticsByOrganization(itemId);

    /// <summary>
    /// Removes the organization's Exchange side (its address lists, address book, policy and accepted domains at the
    /// provider; its plans, tags, disclaimers and rules here), then the organization itself through its service.
    /// </summary>
    public int DeleteOrganization(int itemId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        if (ServiceProxyFactoryHasExchange(org.PackageId))
        {
            var domains = OrgDomains(itemId).Select(d => new ExchangeDomainName { DomainName = d }).ToArray();
            var done = InTask("DELETE_ORGANIZATION", org.Name ?? org.OrganizationId, () => Proxy(org).DeleteOrganization(org.OrganizationId,
                org.DistinguishedName, org.GlobalAddressList, org.AddressList, org.RoomsAddressList, org.OfflineAddressBook,
                org.SecurityGroup, org.AddressBookPolicy, domains));
            if (!done)
                return ErrorProvider;
        }
        var planIds = _db.ExchangeMailboxPlans.Where(p => p.ItemID == itemId).Select(p => p.MailboxPlanId).ToList();
        foreach (var account in _db.ExchangeAccounts.Where(a => a.ItemID == itemId && (a.MailboxPlanId != null || a.ArchivingMailboxPlanID != null)))
        {
            account.MailboxPlanId = null;
            account.ArchivingMailboxPlanID = null;
        }
        var orgRow = _db.ExchangeOrganizations.FirstOrDefault(o => o.ItemID == itemId);
        if (orgRow != null)
            orgRow.ExchangeMailboxPlanID = null;
        _db.ExchangeMailboxPlanRetentionPolicyTags.RemoveRange(_db.ExchangeMailboxPlanRetentionPolicyTags.Where(t => planIds.Contains(t.MailboxPlanId)));
        _db.ExchangeMailboxPlans.RemoveRange(_db.ExchangeMailboxPlans.Where(p => p.ItemID == itemId));
        _db.ExchangeRetentionPolicyTags.RemoveRange(_db.ExchangeRetentionPolicyTags.Where(t => t.ItemID == itemId));
        _db.ExchangeDisclaimers.RemoveRange(_db.ExchangeDisclaimers.Where(d => d.ItemID == itemId));
        _db.ExchangeMailboxRules.RemoveRange(_db.ExchangeMailboxRules.Where(r => r.ItemID == itemId));
        _db.SaveChanges();
        return _orgs.DeleteOrganization(itemId, false);
    }

    private const string IssueWarningKBProperty = "IssueWarningKB";
    private const string ProhibitSendKBProperty = "ProhibitSendKB";
    private const string ProhibitSendReceiveKBProperty = "ProhibitSendReceiveKB";
    private const string KeepDeletedItemsDaysProperty = "KeepDeletedItemsDays";

    /// <summary>The organization with its storage limits among its properties (IssueWarningKB... -1: unlimited).</summary>
    public Organization GetOrganizationStorageLimits(int itemId)
    {
        var org = DemandOrg(itemId);
        foreach (var name in new[] { IssueWarningKBProperty, ProhibitSendKBProperty, ProhibitSendReceiveKBProperty, KeepDeletedItemsDaysProperty })
            if (!org.Properties.ContainsKey(name))
                org.Properties[name] = name == KeepDeletedItemsDaysProperty ? "14" : "-1";
        return org;
    }

    public int SetOrganizationStorageLimits(int itemId, int issueWarningKB, int prohibitSendKB, int prohibitSendReceiveKB, int keepDeletedItemsDays, bool applyToMailboxes)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        if (applyToMailboxes)
            InTask("SET_ORGANIZATION_STORAGE_LIMITS", org.OrganizationId,
                () => Proxy(org).SetOrganizationStorageLimits(org.DistinguishedName, issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays));
        SetItemProperty(itemId, IssueWarningKBProperty, issueWarningKB.ToString(CultureInfo.InvariantCulture));
        SetItemProperty(itemId, ProhibitSendKBProperty, prohibitSendKB.ToString(CultureInfo.InvariantCulture));
        SetItemProperty(itemId, ProhibitSendReceiveKBProperty, prohibitSendReceiveKB.ToString(CultureInfo.InvariantCulture));
        SetItemProperty(itemId, KeepDeletedItemsDaysProperty, keepDeletedItemsDays.ToString(CultureInfo.InvariantCulture));
        _db.SaveChanges();
        return 0;
    }

    private void SetItemProperty(int itemId, string name, string value)
    {
        var row = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == itemId && p.PropertyName == name);
        if (row == null)
            _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = name, PropertyValue = value });
        else
            row.PropertyValue = value;
    }

    public ExchangeItemStatistics[] GetMailboxesStatistics(int itemId)
    {
        var org = DemandOrg(itemId);
        return Proxy(org).GetMailboxesStatistics(org.DistinguishedName) ?? Array.Empty<ExchangeItemStatistics>();
    }

    public ExchangeMailboxStatistics GetMailboxStatistics(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        return account == null ? null! : Proxy(DemandOrg(itemId)).GetMailboxStatistics(account.AccountName!);
    }

    /// <summary>Sums the organization's mailbox sizes (MB) from the provider and keeps each mailbox's figures.</summary>
    public int CalculateOrganizationDiskspace(int itemId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var stats = Proxy(org).GetMailboxesStatistics(org.DistinguishedName) ?? Array.Empty<ExchangeItemStatistics>();
        var mailboxes = _db.ExchangeAccounts.Where(a => a.ItemID == itemId).ToList();
        foreach (var s in stats)
        {
            var account = mailboxes.FirstOrDefault(a => string.Equals(a.AccountName, s.ItemName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(a.DisplayName, s.ItemName, StringComparison.OrdinalIgnoreCase));
            if (account == null)
                continue;
            var row = _db.ExchangeMailboxesStatistics.FirstOrDefault(r => r.ExchangeAccountId == account.AccountID);
            if (row == null)
                _db.ExchangeMailboxesStatistics.Add(row = new ExchangeMailboxesStatisticsEntity { ExchangeAccountId = account.AccountID });
            row.ItemsCount = s.TotalItems;
            row.TotalSizeInBytes = s.TotalSizeMB * 1024L * 1024L;
            row.LastLogonTime = s.LastLogon == default ? null : s.LastLogon;
            row.LastLogoffTime = s.LastLogoff == default ? null : s.LastLogoff;
            row.ArchiveSizeInBytes = s.ArchivingTotalSizeMb * 1024L * 1024L;
            row.LitigationSizeInBytes = s.LitigationHoldTotalSizeMb * 1024L * 1024L;
        }
        _db.SaveChanges();
        return stats.Sum(s => s.TotalSizeMB);
    }

    public ExchangeActiveSyncPolicy GetActiveSyncPolicy(int itemId)
    {
        var org = DemandOrg(itemId);
        return Proxy(org).GetActiveSyncPolicy(org.OrganizationId);
    }

    public int SetActiveSyncPolicy(int itemId, bool allowNonProvisionableDevices, bool attachmentsEnabled, int maxAttachmentSizeKB, bool uncAccessEnabled, bool wssAccessEnabled, bool devicePasswordEnabled, bool alphanumericPasswordRequired, bool passwordRecoveryEnabled, bool deviceEncryptionEnabled, bool allowSimplePassword, int maxPasswordFailedAttempts, int minPasswordLength, int inactivityLockMin, int passwordExpirationDays, int passwordHistory, int refreshInteval)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        InTask("SET_ACTIVESYNC_POLICY", org.OrganizationId, () => Proxy(org).SetActiveSyncPolicy(org.OrganizationId, allowNonProvisionableDevices,
            attachmentsEnabled, maxAttachmentSizeKB, uncAccessEnabled, wssAccessEnabled, devicePasswordEnabled, alphanumericPasswordRequired,
            passwordRecoveryEnabled, deviceEncryptionEnabled, allowSimplePassword, maxPasswordFailedAttempts, minPasswordLength,
            inactivityLockMin, passwordExpirationDays, passwordHistory, refreshInteval));
        return 0;
    }

    /// <summary>Every organization of the spaces that the caller reaches (all for an administrator), by name.</summary>
    public List<ExchangeOrganizationExt> GetAllExchangeOrganizations() =>
        (_orgs.GetAllOrganizations() ?? Array.Empty<Organization>())
            .Select(o => new ExchangeOrganizationExt { ItemId = o.Id, OrganizationName = o.Name }).ToList();

    /// <summary>Makes a domain of the organization an accepted domain of Exchange.</summary>
    public int AddAcceptedDomain(int itemId, int domainId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var domain = _orgs.GetOrganizationDomain(itemId, domainId);
        if (domain == null)
            return ErrorDomainNotFound;
        InTask("ADD_ACCEPTED_DOMAIN", domain.DomainName, () => Proxy(org).AddAcceptedDomain(domain.DomainName));
        return 0;
    }

    /// <summary>The Autodiscover redirect host of the organization's Exchange service (its setting), null when unset.</summary>
    public string GetAutodiscoverRedirectServerFqdn(int itemId) =>
        ServiceSetting(DemandOrg(itemId), "AutodiscoverRedirectServerFqdn") ?? ServiceSetting(DemandOrg(itemId), "AutodiscoverDomain")!;

    /// <summary>The server that runs the organization's Exchange service (its password left out).</summary>
    public ServerInfo GetServerInfo(int itemId)
    {
        var serviceId = ExchangeServiceId(DemandOrg(itemId));
        var server = (from s in _db.Services
                      join sv in _db.Servers on s.ServerID equals sv.ServerID
                      where s.ServiceID == serviceId
                      select sv).FirstOrDefault();
        return server == null ? null! : new ServerInfo
        {
            ServerId = server.ServerID,
            ServerName = server.ServerName,
            ServerUrl = server.ServerUrl,
            Comments = server.Comments,
            VirtualServer = server.VirtualServer,
            ADRootDomain = server.ADRootDomain,
            ADEnabled = server.ADEnabled,
        };
    }

    public int DeleteAuthoritativeDomain(int itemId, int domainId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var domain = _orgs.GetOrganizationDomain(itemId, domainId);
        if (domain == null)
            return ErrorDomainNotFound;
        var used = domain.DomainName.ToLowerInvariant();
        if (_db.ExchangeAccounts.Any(a => a.ItemID == itemId && a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower().EndsWith("@" + used)))
            return -2705;
        InTask("DELETE_AUTHORITATIVE_DOMAIN", domain.DomainName, () => Proxy(org).DeleteAuthoritativeDomain(domain.DomainName));
        return 0;
    }

    #endregion

    #region Accounts

    /// <summary>The organization's accounts of the types given ("1,5,6"; all without any), filtered, sorted and paged.</summary>
    public ExchangeAccountsPaged GetAccountsPaged(int itemId, string accountTypes, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool archiving, int organizationLocationId, bool populateEmailSecurity = false)
    {
        DemandOrg(itemId);
        var types = (accountTypes ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(t => int.TryParse(t, out var v) ? v : -1).Where(v => v >= 0).ToList();
        var query = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.MailboxDeleted != true);
        if (types.Count > 0)
            query = query.Where(a => types.Contains(a.AccountType));
        if (archiving)
            query = query.Where(a => a.EnableArchiving == true);
        if (organizationLocationId > 0)
            query = query.Where(a => a.OrganizationLocationId == organizationLocationId);
        var rows = FilterSort(ToAccounts(itemId, query.ToList()), filterColumn, filterValue, sortColumn ?? nameof(ExchangeAccount.DisplayName),
            nameof(ExchangeAccount.DisplayName), nameof(ExchangeAccount.PrimaryEmailAddress), nameof(ExchangeAccount.AccountName)).ToList();
        var page = rows.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToArray();
        if (populateEmailSecurity)
        {
            var ids = page.Select(a => a.AccountId).ToList();
            var journal = _db.ExchangeAccountDailyJournalEmailEnabled.Where(j => ids.Contains(j.AccountID)).Select(j => j.AccountID).ToList();
            foreach (var a in page)
            {
                a.DailyJournalEmailEnabled = journal.Contains(a.AccountId);
                a.Security = EmailSecurityFlag(a.AccountId);
            }
        }
        return new ExchangeAccountsPaged { RecordsCount = rows.Count, PageItems = page };
    }

    public List<ExchangeAccount> GetAccounts(int itemId, ExchangeAccountType accountType)
    {
        DemandOrg(itemId);
        return ToAccounts(itemId, _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AccountType == (int)accountType).OrderBy(a => a.DisplayName).ToList());
    }

    public List<ExchangeAccount> GetExchangeAccountByMailboxPlanId(int itemId, int mailboxPlanId)
    {
        DemandOrg(itemId);
        return ToAccounts(itemId, _db.ExchangeAccounts.Where(a => a.ItemID == itemId
            && (a.MailboxPlanId == mailboxPlanId || a.ArchivingMailboxPlanID == mailboxPlanId)).ToList());
    }

    public List<ExchangeAccount> SearchAccounts(int itemId, int userId, bool includeMailboxes, bool includeSharedMailboxes, bool includeContacts, bool includeDistributionLists, bool includeRooms, bool includeEquipment, bool includeSecurityGroups, string filterColumn, string filterValue, string sortColumn)
    {
        var types = new List<ExchangeAccountType>();
        if (includeMailboxes) types.Add(ExchangeAccountType.Mailbox);
        if (includeSharedMailboxes) types.Add(ExchangeAccountType.SharedMailbox);
        if (includeContacts) types.Add(ExchangeAccountType.Contact);
        if (includeDistributionLists) types.Add(ExchangeAccountType.DistributionList);
        if (includeRooms) types.Add(ExchangeAccountType.Room);
        if (includeEquipment) types.Add(ExchangeAccountType.Equipment);
        if (includeSecurityGroups) { types.Add(ExchangeAccountType.SecurityGroup); types.Add(ExchangeAccountType.DefaultSecurityGroup); }
        return SearchAccountsByTypes(itemId, types.ToArray(), filterColumn, filterValue, sortColumn);
    }

    public List<ExchangeAccount> SearchAccountsByTypes(int itemId, ExchangeAccountType[] types, string filterColumn, string filterValue, string sortColumn)
    {
        DemandOrg(itemId);
        var t = (types ?? Array.Empty<ExchangeAccountType>()).Select(x => (int)x).ToList();
        var rows = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && t.Contains(a.AccountType) && a.MailboxDeleted != true).ToList();
        return FilterSort(ToAccounts(itemId, rows), filterColumn, filterValue, sortColumn ?? nameof(ExchangeAccount.DisplayName),
            nameof(ExchangeAccount.DisplayName), nameof(ExchangeAccount.PrimaryEmailAddress), nameof(ExchangeAccount.AccountName)).ToList();
    }

    public ExchangeAccount GetAccount(int itemId, int accountId) =>
        ReadAccount(itemId, accountId) is { } a ? ToAccount(a, PlanNames(itemId)) : null!;

    /// <summary>Sets the status of the account signing in with the UPN (e.g. pending mailbox creation, active).</summary>
    public void UpdateAccountStatus(string userPrincipalName, ExchangeAccountStatus status)
    {
        var lower = (userPrincipalName ?? "").ToLowerInvariant();
        foreach (var account in _db.ExchangeAccounts.Where(a => a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower).ToList())
        {
            DemandOrg(account.ItemID);
            account.AccountStatus = (int)status;
        }
        _db.SaveChanges();
    }

    public ExchangeAccount GetAccountByAccountNameWithoutItemId(string accountName)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountName == accountName);
        if (account == null)
            return null!;
        DemandOrg(account.ItemID);
        return ToAccount(account, PlanNames(account.ItemID));
    }

    public FullExchangeAccount GetUserByAccountName(string accountName)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountName == accountName);
        if (account == null)
            return null!;
        DemandOrg(account.ItemID);
        return new FullExchangeAccount { AccountID = account.AccountID };
    }

    public ExchangeAccount[] GetAccountsByAccountName(string userPrincipalName)
    {
        var lower = (userPrincipalName ?? "").ToLowerInvariant();
        var rows = _db.ExchangeAccounts.Where(a => (a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower)
            || (a.AccountName != null && a.AccountName.ToLower() == lower)).ToList();
        foreach (var itemId in rows.Select(r => r.ItemID).Distinct())
            DemandOrg(itemId);
        return rows.Select(r => ToAccount(r)).ToArray();
    }

    public SimpleExchangeAccount GetSharedFoldersUserByAccountName(string accountName)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountName == accountName || a.UserPrincipalName == accountName);
        if (account == null)
            return null!;
        DemandOrg(account.ItemID);
        return ToSimple(account);
    }

    private static SimpleExchangeAccount ToSimple(ExchangeAccountsEntity a) => new()
    {
        AccountID = a.AccountID,
        ItemID = a.ItemID,
        AccountName = a.AccountName!,
        DisplayName = a.DisplayName!,
        IsO365Account = a.IsO365Account,
    };

    public ExchangeAccount SearchAccount(ExchangeAccountType accountType, string primaryEmailAddress)
    {
        var lower = (primaryEmailAddress ?? "").ToLowerInvariant();
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountType == (int)accountType
            && a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower);
        if (account == null)
            return null!;
        DemandOrg(account.ItemID);
        return ToAccount(account);
    }

    /// <summary>Whether the mailbox's address and password sign in at the organization's Exchange.</summary>
    public bool CheckAccountCredentials(int itemId, string email, string password)
    {
        var org = DemandOrg(itemId);
        var lower = (email ?? "").ToLowerInvariant();
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.ItemID == itemId && ((a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower)
            || (a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower)));
        if (account == null || string.IsNullOrEmpty(password))
            return false;
        return Proxy(org).CheckAccountCredentials(account.UserPrincipalName ?? account.PrimaryEmailAddress!, password);
    }

    /// <summary>Writes a CSV of the organization's distribution lists (of the types given) and their members into the space's folder.</summary>
    public void GenerateDistributionListReport(int itemId, string accountTypes, int packageID, string directory, string file)
    {
        DemandOrg(itemId);
        var lists = GetAccountsPaged(itemId, string.IsNullOrEmpty(accountTypes) ? ((int)ExchangeAccountType.DistributionList).ToString(CultureInfo.InvariantCulture) : accountTypes,
            null!, null!, nameof(ExchangeAccount.DisplayName), 0, int.MaxValue, false, 0).PageItems;
        var text = new global::System.Text.StringBuilder("DisplayName,PrimaryEmailAddress,Members\r\n");
        foreach (var list in lists)
        {
            string members;
            try
            {
                members = string.Join(";", GetDistributionListGeneralSettings(itemId, list.AccountId)?.MembersAccounts?.Select(m => m.PrimaryEmailAddress ?? m.AccountName) ?? Array.Empty<string>());
            }
            catch (Exception ex) when (ex is not UnauthorizedAccessException)
            {
                members = "";
            }
            text.Append(Csv(list.DisplayName)).Append(',').Append(Csv(list.PrimaryEmailAddress)).Append(',').Append(Csv(members)).Append("\r\n");
        }
        var folder = global::System.IO.Path.Combine(directory ?? "", "");
        if (!string.IsNullOrEmpty(folder))
            global::System.IO.Directory.CreateDirectory(folder);
        global::System.IO.File.WriteAllText(global::System.IO.Path.Combine(folder, file), text.ToString());
    }

    private static string Csv(string? value) =>
        value == null ? "" : value.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";

    public int GetAccountsCount(int itemId, ExchangeAccountType? accountType = default)
    {
        DemandOrg(itemId);
        return accountType == null
            ? _db.ExchangeAccounts.Count(a => a.ItemID == itemId)
            : _db.ExchangeAccounts.Count(a => a.ItemID == itemId && a.AccountType == (int)accountType.Value);
    }

    #endregion
}
