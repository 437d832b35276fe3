using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.OS;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// An organization's accounts beyond their create and edit: password-reset reminders, e-mail addresses, security
/// groups and their members, searches, counts and credential checks. A group is an ExchangeAccounts row of the
/// SecurityGroup type; its members live in the directory, so they are read from and written to the provider.
/// </summary>
public partial class OrganizationController
{
    public const int ErrorGroupNotFound = -2730;
    public const int ErrorDefaultGroup = -2731;
    public const int ErrorEmailExists = -2732;
    public const int ErrorPrimaryEmail = -2733;

    private static readonly ExchangeAccountType[] GroupAccountTypes = [ExchangeAccountType.SecurityGroup, ExchangeAccountType.DefaultSecurityGroup];

    #region Password reset reminders

    /// <summary>One reminder state an account: a new one replaces the old.</summary>
    public void AddAccountPasswordResetState(PasswordResetState passwordResetState)
    {
        var account = ReadAccount(passwordResetState.AccountId)
            ?? throw new InvalidOperationException($"Account {passwordResetState.AccountId} is not found.");
        var row = _db.ExchangeAccountPasswordResetState.FirstOrDefault(s => s.AccountID == account.AccountID);
        if (row == null)
            _db.ExchangeAccountPasswordResetState.Add(row = new ExchangeAccountPasswordResetStateEntity { AccountID = account.AccountID });
        row.NotifyAfter = passwordResetState.NotifyAfter;
        row.RestoreType = passwordResetState.RestoreType ?? "";
        row.Address = passwordResetState.Address ?? "";
        row.ResetReason = passwordResetState.ResetReason ?? "";
        row.NumberOfReminders = passwordResetState.NumberOfReminders;
        row.LastReminderTime = passwordResetState.LastReminderTime;
        _db.SaveChanges();
    }

    /// <summary>The state goes to the archive, with the time of the reset where the password was reset.</summary>
    public void RemoveAccountPasswordResetState(int accountId, bool isPasswordReseted)
    {
        ReadAccount(accountId);
        var row = _db.ExchangeAccountPasswordResetState.FirstOrDefault(s => s.AccountID == accountId);
        if (row == null)
            return;
        _db.ExchangeAccountPasswordResetStateArchive.Add(new ExchangeAccountPasswordResetStateArchiveEntity
        {
            AccountID = row.AccountID,
            NotifyAfter = row.NotifyAfter,
            RestoreType = row.RestoreType,
            Address = row.Address,
            ResetReason = row.ResetReason,
            NumberOfReminders = row.NumberOfReminders,
            LastReminderTime = row.LastReminderTime,
            TimeOfPasswordReset = isPasswordReseted ? DateTime.UtcNow : null,
        });
        _db.ExchangeAccountPasswordResetState.Remove(row);
        _db.SaveChanges();
    }

    public bool IsExistsAccountPasswordResetState(int accountId)
    {
        ReadAccount(accountId);
        return _db.ExchangeAccountPasswordResetState.Any(s => s.AccountID == accountId);
    }

    #endregion

    #region UKG status

    /// <summary>Whether the HR (UKG) sync leaves the account enabled whatever its status there says.</summary>
    public bool DoNotDisableUserOnUkgStatus(int accountId)
    {
        ReadAccount(accountId);
        return _db.ExchangeAccountUkgSettings.Where(s => s.AccountID == accountId).Select(s => s.DoNotDisableUserOnUkgStatus).FirstOrDefault();
    }

    public void SetDoNotDisableUserOnUkgStatus(int accountId, bool doNotDisableUserOnUkgStatus)
    {
        var account = ReadAccount(accountId) ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        if (OrgForChange(account.ItemID, out _) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change account {accountId}.");
        var row = _db.ExchangeAccountUkgSettings.FirstOrDefault(s => s.AccountID == accountId);
        if (row == null)
            _db.ExchangeAccountUkgSettings.Add(row = new ExchangeAccountUkgSettingsEntity { AccountID = accountId });
        row.DoNotDisableUserOnUkgStatus = doNotDisableUserOnUkgStatus;
        _db.SaveChanges();
    }

    #endregion

    #region Accounts by login

    /// <summary>The account whose user principal name (or, failing that, primary e-mail) is the one given.</summary>
    public OrganizationUser GetAccountByUserPrincipalName(string userPrincipalName)
    {
        var account = AccountByLogin(userPrincipalName);
        if (account == null)
            return null!;
        ReadOrgItem(account.ItemID);
        return ToOrganizationUser(account, LocationNames(account.ItemID));
    }

    public int? GetUserOrgItemId(string login) => AccountByLogin(login)?.ItemID;

    /// <summary>The organization's domain that the login's (or the e-mail's) domain part names.</summary>
    public OrganizationDomainName GetOrganizationDomainByDomain(string login)
    {
        var name = (login ?? "").Trim().ToLowerInvariant();
        var at = name.LastIndexOf('@');
        if (at >= 0)
            name = name[(at + 1)..];
        if (name.Length == 0)
            return null!;
        var row = (from od in _db.ExchangeOrganizationDomains
                   join d in _db.Domains on od.DomainID equals d.DomainID
                   where d.DomainName.ToLower() == name
                   select new { od, d.DomainName, d.ZoneItemID }).FirstOrDefault();
        if (row == null)
            return null!;
        return new OrganizationDomainName
        {
            DomainId = row.od.DomainID ?? 0,
            DomainTypeId = row.od.DomainTypeID,
            ItemId = row.od.ItemID,
            DomainName = row.DomainName,
            IsDefault = row.od.IsHost ?? false,
            ZoneItemID = row.ZoneItemID ?? 0,
            MosDomainType = (TalleRex.Providers.Base.MicrosoftOnlineServices.MosDomainTypes)row.od.MosDomainType,
            MosIsVerified = row.od.MosIsVerified,
        };
    }

    private ExchangeAccountsEntity? AccountByLogin(string? login)
    {
        if (string.IsNullOrWhiteSpace(login))
            return null;
        var lower = login.Trim().ToLower();
        return _db.ExchangeAccounts.Where(a => a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower).FirstOrDefault()
            ?? _db.ExchangeAccounts.Where(a => a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower).FirstOrDefault();
    }

    #endregion

    #region E-mail addresses

    /// <summary>The primary address first, then the others as kept.</summary>
    public ExchangeEmailAddress[] GetMailboxEmailAddresses(int itemId, int accountId)
    {
        DemandOrgItem(itemId);
        var account = FindAccount(itemId, accountId);
        if (account == null)
            return [];
        var addresses = _db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == accountId).OrderBy(e => e.AddressID)
            .Select(e => e.EmailAddress).ToList();
        if (!string.IsNullOrEmpty(account.PrimaryEmailAddress) && !addresses.Contains(account.PrimaryEmailAddress, StringComparer.OrdinalIgnoreCase))
            addresses.Insert(0, account.PrimaryEmailAddress);
        return addresses.OrderByDescending(a => string.Equals(a, account.PrimaryEmailAddress, StringComparison.OrdinalIgnoreCase))
            .Select(a =>
            {
                var primary = string.Equals(a, account.PrimaryEmailAddress, StringComparison.OrdinalIgnoreCase);
                return new ExchangeEmailAddress
                {
                    Email = a,
                    EmailAddress = a,
                    IsPrimary = primary,
                    Primary = primary,
                    IsUserPrincipalName = string.Equals(a, account.UserPrincipalName, StringComparison.OrdinalIgnoreCase),
                };
            }).ToArray();
    }

    /// <summary>An address is taken once in the whole panel.</summary>
    public int AddMailboxEmailAddress(int itemId, int accountId, string emailAddress)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        var address = emailAddress?.Trim();
        if (string.IsNullOrEmpty(address) || !address.Contains('@'))
            return ErrorInvalidData;
        if (EmailTaken(address))
            return ErrorEmailExists;
        _db.ExchangeAccountEmailAddresses.Add(new ExchangeAccountEmailAddressesEntity { AccountID = accountId, EmailAddress = address });
        _db.SaveChanges();
        return PushProxyAddresses(itemId, account);
    }

    public int SetMailboxPrimaryEmailAddress(int itemId, int accountId, string emailAddress)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        var address = emailAddress?.Trim();
        if (string.IsNullOrEmpty(address))
            return ErrorInvalidData;
        var known = _db.ExchangeAccountEmailAddresses.Any(e => e.AccountID == accountId && e.EmailAddress.ToLower() == address.ToLower());
        if (!known)
            return ErrorInvalidData;
        account.PrimaryEmailAddress = address;
        _db.SaveChanges();
        return PushProxyAddresses(itemId, account);
    }

    /// <summary>The primary address is kept.</summary>
    public int DeleteMailboxEmailAddresses(int itemId, int accountId, string[] emailAddresses)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        var list = (emailAddresses ?? []).Select(e => e.Trim().ToLower()).ToList();
        if (account.PrimaryEmailAddress != null && list.Contains(account.PrimaryEmailAddress.ToLower()))
            return ErrorPrimaryEmail;
        _db.ExchangeAccountEmailAddresses.RemoveRange(_db.ExchangeAccountEmailAddresses
            .Where(e => e.AccountID == accountId && list.Contains(e.EmailAddress.ToLower())));
        _db.SaveChanges();
        return PushProxyAddresses(itemId, account);
    }

    private bool EmailTaken(string address)
    {
        var lower = address.ToLower();
        return _db.ExchangeAccountEmailAddresses.Any(e => e.EmailAddress.ToLower() == lower)
            || _db.ExchangeAccounts.Any(a => a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower);
    }

    /// <summary>The directory account's proxy addresses follow the kept ones.</summary>
    private int PushProxyAddresses(int itemId, ExchangeAccountsEntity account)
    {
        var item = FindOrgItem(itemId)!;
        var others = _db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == account.AccountID).Select(e => e.EmailAddress).ToList()
            .Where(e => !string.Equals(e, account.PrimaryEmailAddress, StringComparison.OrdinalIgnoreCase)).ToArray();
        return InTask("UPDATE_EMAIL_ADDRESSES", account.DisplayName ?? account.AccountName ?? "", () =>
        {
            OrgProxy(item).AddProxyAddresses(OrgId(itemId), account.AccountName, account.PrimaryEmailAddress, others);
            return 0;
        });
    }

    #endregion

    #region Security groups

    public int CreateSecurityGroup(int itemId, string displayName)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        var name = displayName?.Trim();
        if (string.IsNullOrEmpty(name))
            return ErrorInvalidData;
        if (item.PackageID is int packageId && QuotaExceeded(packageId, SecurityGroupsQuota, OrgAccounts(itemId, ExchangeAccountType.SecurityGroup).Count()))
            return ErrorQuotaExceeded;
        var accountName = NewGroupAccountName(name);
        return InTask("CREATE_SECURITY_GROUP", name, () =>
        {
            OrgProxy(item).CreateSecurityGroup(OrgId(itemId), accountName);
            var row = new ExchangeAccountsEntity
            {
                ItemID = itemId,
                AccountType = (int)ExchangeAccountType.SecurityGroup,
                AccountName = accountName,
                SamAccountName = accountName,
                DisplayName = name,
                CreatedDate = DateTime.UtcNow,
            };
            _db.ExchangeAccounts.Add(row);
            _db.SaveChanges();
            return row.AccountID;
        });
    }

    /// <summary>The group as the directory gives it, its members matched to the organization's accounts.</summary>
    public OrganizationSecurityGroup GetSecurityGroupGeneralSettings(int itemId, int accountId)
    {
        var item = DemandOrgItem(itemId);
        var group = OrgAccounts(itemId, GroupAccountTypes).FirstOrDefault(a => a.AccountID == accountId);
        if (group == null)
            return null!;
        var fromDirectory = OrgProxy(item).GetSecurityGroupGeneralSettings(group.AccountName, OrgId(itemId), false)
            ?? new OrganizationSecurityGroup();
        var memberNames = (fromDirectory.MembersAccounts ?? []).Select(m => m.AccountName ?? m.SamAccountName).Where(n => n != null).ToList();
        var members = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && memberNames.Contains(a.AccountName!)).ToList();
        return new OrganizationSecurityGroup
        {
            DisplayName = group.DisplayName!,
            AccountName = group.AccountName!,
            SAMAccountName = group.SamAccountName!,
            AzureObjectId = group.AzureObjectId!,
            Notes = fromDirectory.Notes,
            IsDefault = group.AccountType == (int)ExchangeAccountType.DefaultSecurityGroup,
            O365WrongAccount = group.O365WrongAccount ?? false,
            IsO365Group = !string.IsNullOrEmpty(group.AzureObjectId),
            LocationId = group.OrganizationLocationId ?? 0,
            MembersAccounts = members.Select(ToAccountModel).ToArray(),
        };
    }

    /// <summary>The default group of the organization is kept.</summary>
    public int DeleteSecurityGroup(int itemId, int accountId)
    {
        var check = AccountForChange(itemId, accountId, out var group);
        if (check < 0)
            return check;
        if (group.AccountType == (int)ExchangeAccountType.DefaultSecurityGroup)
            return ErrorDefaultGroup;
        if (group.AccountType != (int)ExchangeAccountType.SecurityGroup)
            return ErrorGroupNotFound;
        var item = FindOrgItem(itemId)!;
        return InTask("DELETE_SECURITY_GROUP", group.DisplayName ?? "", () =>
        {
            OrgProxy(item).DeleteSecurityGroup(group.AccountName, OrgId(itemId));
            _db.ExchangeAccountEmailAddresses.RemoveRange(_db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == accountId));
            _db.ExchangeAccounts.Remove(group);
            _db.SaveChanges();
            return 0;
        });
    }

    /// <summary>Name and location are kept here; members and notes go to the directory.</summary>
    public int SetSecurityGroupGeneralSettings(int itemId, int accountId, string displayName, string[] memberAccounts, string notes, int organizationLocationId)
    {
        var check = AccountForChange(itemId, accountId, out var group);
        if (check < 0)
            return check;
        if (!GroupAccountTypes.Contains((ExchangeAccountType)group.AccountType))
            return ErrorGroupNotFound;
        var name = displayName?.Trim();
        if (string.IsNullOrEmpty(name))
            return ErrorInvalidData;
        if (organizationLocationId > 0 && !_db.OrganizationLocations.Any(l => l.ID == organizationLocationId && l.ItemID == itemId))
            return ErrorLocationNotFound;
        var item = FindOrgItem(itemId)!;
        return InTask("UPDATE_SECURITY_GROUP", name, () =>
        {
            OrgProxy(item).SetSecurityGroupGeneralSettings(OrgId(itemId), group.AccountName, memberAccounts ?? [], notes);
            group.DisplayName = name;
            group.OrganizationLocationId = organizationLocationId > 0 ? organizationLocationId : null;
            _db.SaveChanges();
            return 0;
        });
    }

    /// <summary>A location of 0 or less gives the groups of every location.</summary>
    public ExchangeAccountsPaged GetOrganizationSecurityGroupsPaged(int itemId, string filterColumn, string filterValue, string sortColumn,
        int startRow, int maximumRows, int organizationLocationId)
    {
        DemandOrgItem(itemId);
        var query = OrgAccounts(itemId, GroupAccountTypes);
        if (organizationLocationId > 0)
            query = query.Where(a => a.OrganizationLocationId == organizationLocationId);
        var all = FilterAndSort(query.ToList(), filterColumn, filterValue, sortColumn);
        var page = all.Skip(Math.Max(0, startRow));
        if (maximumRows > 0)
            page = page.Take(maximumRows);
        return new ExchangeAccountsPaged { RecordsCount = all.Count, PageItems = page.ToArray() };
    }

    /// <summary>Puts the account (by its ID) into the group named by its account name.</summary>
    public int AddObjectToSecurityGroup(int itemId, int accountId, string groupName) =>
        ChangeMembership(itemId, accountId, groupName, true);

    public int DeleteObjectFromSecurityGroup(int itemId, int accountId, string groupName) =>
        ChangeMembership(itemId, accountId, groupName, false);

    /// <summary>The organization's groups that the directory names as the account's.</summary>
    public ExchangeAccount[] GetSecurityGroupsByMember(int itemId, int accountId) => GroupsOfMember(itemId, accountId);

    public ExchangeAccount[] GetSecurityGroupsByMemberFast(int itemId, int accountId) => GroupsOfMember(itemId, accountId);

    /// <summary>Takes the account out of every security group of the organization, except the default one.</summary>
    public void RemoveFromAllGroups(int orgItemId, int accountId)
    {
        var check = AccountForChange(orgItemId, accountId, out var account);
        if (check < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {orgItemId} can't be changed ({check}).");
        foreach (var group in GroupsOfMember(orgItemId, accountId).Where(g => g.AccountType == ExchangeAccountType.SecurityGroup))
            ChangeMembership(orgItemId, accountId, group.AccountName, false);
    }

    private int ChangeMembership(int itemId, int accountId, string groupName, bool add)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        var group = OrgAccounts(itemId, GroupAccountTypes).FirstOrDefault(g => g.AccountName == groupName);
        if (group == null)
            return ErrorGroupNotFound;
        var item = FindOrgItem(itemId)!;
        return InTask(add ? "ADD_TO_SECURITY_GROUP" : "REMOVE_FROM_SECURITY_GROUP", group.DisplayName ?? groupName, () =>
        {
            if (add)
                OrgProxy(item).AddObjectToSecurityGroup(OrgId(itemId), account.AccountName, group.AccountName);
            else
                OrgProxy(item).DeleteObjectFromSecurityGroup(OrgId(itemId), account.AccountName, group.AccountName);
            return 0;
        });
    }

    private ExchangeAccount[] GroupsOfMember(int itemId, int accountId)
    {
        var item = DemandOrgItem(itemId);
        var account = FindAccount(itemId, accountId);
        if (account == null)
            return [];
        var distinguishedName = GetItemProperty(itemId, nameof(Organization.DistinguishedName)) ?? OrgId(itemId);
        var names = OrgProxy(item).GetSecurityGroupsByMember(account.AccountName, distinguishedName) ?? [];
        return OrgAccounts(itemId, GroupAccountTypes).Where(g => names.Contains(g.AccountName!) || names.Contains(g.SamAccountName!))
            .OrderBy(g => g.DisplayName).ToList().Select(ToAccountModel).ToArray();
    }

    /// <summary>A directory name from the display name: letters and digits, at most 20, numbered where taken.</summary>
    private string NewGroupAccountName(string displayName)
    {
        var stem = new string(displayName.Where(char.IsLetterOrDigit).Take(20).ToArray());
        if (stem.Length == 0)
            stem = "group";
        var name = stem;
        for (var i = 2; _db.ExchangeAccounts.Any(a => a.AccountName == name); i++)
            name = stem[..Math.Min(stem.Length, 20 - i.ToString().Length)] + i;
        return name;
    }

    #endregion

    #region Searches and counts

    /// <summary>The users and groups of the organization for a picker (only the groups with the flag).</summary>
    public List<ExchangeAccount> SearchOrganizationAccounts(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeOnlySecurityGroups)
    {
        DemandOrgItem(itemId);
        var types = includeOnlySecurityGroups ? GroupAccountTypes : UserAccountTypes.Concat(GroupAccountTypes).ToArray();
        return FilterAndSort(OrgAccounts(itemId, types).ToList(), filterColumn, filterValue, sortColumn);
    }

    /// <summary>The accounts that a folder permission can name: users (no rooms or shared mailboxes) and groups.</summary>
    public List<ExchangeAccount> SearchOrganizationAccountsWithFoldersPermissions(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeOnlySecurityGroups)
    {
        DemandOrgItem(itemId);
        var types = includeOnlySecurityGroups
            ? GroupAccountTypes
            : new[] { ExchangeAccountType.User, ExchangeAccountType.Mailbox }.Concat(GroupAccountTypes).ToArray();
        return FilterAndSort(OrgAccounts(itemId, types).Where(a => a.DisabledByCustomer != true).ToList(), filterColumn, filterValue, sortColumn);
    }

    /// <summary>The users of each organization that the caller reaches, as ID and display name.</summary>
    public OrgEntities[] GetAllOrgUsers(int[] orgItemIds)
    {
        var result = new List<OrgEntities>();
        foreach (var id in (orgItemIds ?? []).Distinct())
        {
            var item = FindOrgItem(id);
            if (item == null || !CanAccessPackage(item.PackageID))
                continue;
            result.Add(new OrgEntities
            {
                OrgItemId = id,
                OrgItemName = item.ItemName!,
                Entities = OrgUsers(id).OrderBy(a => a.DisplayName)
                    .Select(a => new IntKeyValue { Key = a.AccountID, Value = a.DisplayName! }).ToArray(),
            });
        }
        return result.ToArray();
    }

    public string GetOrgUserDisplayName(int orgUserId) => ReadAccount(orgUserId)?.DisplayName!;

    public async Task<int> GetOrganizationUsersCount(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        return await OrgUsers(orgItemId).CountAsync();
    }

    public async Task<int> GetOrganizationActiveUsersCount(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        return await OrgUsers(orgItemId).CountAsync(a => a.DisabledByCustomer != true);
    }

    public async Task<int> GetOrganizationDisabledUsersCount(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        return await OrgUsers(orgItemId).CountAsync(a => a.DisabledByCustomer == true);
    }

    public async Task<int> GetOrganizationDeletedUsersCount(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        return await OrgAccounts(orgItemId, ExchangeAccountType.DeletedUser).CountAsync();
    }

    /// <summary>The organization's users that may receive another's mailbox: active users other than rooms and equipment.</summary>
    public OrganizationUser[] GetMigrationDestinationUsers(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        var names = LocationNames(orgItemId);
        return OrgAccounts(orgItemId, ExchangeAccountType.User, ExchangeAccountType.Mailbox)
            .Where(a => a.DisabledByCustomer != true).OrderBy(a => a.DisplayName)
            .ToList().Select(a => ToOrganizationUser(a, names)).ToArray();
    }

    /// <summary>
    /// The account models whose filter column (a property of <see cref="ExchangeAccount"/>; display name, e-mail and
    /// login where none is named) matches the LIKE pattern, ordered by the sort column (display name where none).
    /// </summary>
    private static List<ExchangeAccount> FilterAndSort(IEnumerable<ExchangeAccountsEntity> rows, string? column, string? value, string? sortColumn)
    {
        var models = rows.Select(ToAccountModel);
        if (!string.IsNullOrEmpty(value))
        {
            var prop = string.IsNullOrEmpty(column) ? null
                : typeof(ExchangeAccount).GetProperty(column, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.IgnoreCase);
            models = prop == null
                ? models.Where(a => Like(a.DisplayName, value) || Like(a.PrimaryEmailAddress, value) || Like(a.UserPrincipalName, value))
                : models.Where(a => Like(prop.GetValue(a)?.ToString(), value));
        }
        return SortBy(models.OrderBy(a => a.DisplayName), string.IsNullOrWhiteSpace(sortColumn) ? nameof(ExchangeAccount.DisplayName) : sortColumn).ToList();
    }

    /// <summary>The model of an account for lists and pickers.</summary>
    private static ExchangeAccount ToAccountModel(ExchangeAccountsEntity a) => new()
    {
        AccountId = a.AccountID,
        ItemId = a.ItemID,
        AccountType = (ExchangeAccountType)a.AccountType,
        AccountName = a.AccountName!,
        SamAccountName = a.SamAccountName!,
        DisplayName = a.DisplayName!,
        PrimaryEmailAddress = a.PrimaryEmailAddress!,
        AlternateEmailAddress = a.AlternateEmailAddress!,
        UserPrincipalName = a.UserPrincipalName!,
        MailEnabledPublicFolder = a.MailEnabledPublicFolder ?? false,
        MailboxPlanId = a.MailboxPlanId ?? 0,
        ArchivingMailboxPlanId = a.ArchivingMailboxPlanID ?? 0,
        EnableArchiving = a.EnableArchiving ?? false,
        AccountStatus = (ExchangeAccountStatus)a.AccountStatus,
        Disabled = a.DisabledByCustomer == true,
        LevelId = a.LevelID ?? 0,
        IsVIP = a.IsVIP,
        IsO365Account = a.IsO365Account,
        IsO365PasswordSynced = a.IsO365PasswordSynced,
        O365WrongAccount = a.O365WrongAccount ?? false,
        AzureObjectId = a.AzureObjectId!,
        OrganizationLocationId = a.OrganizationLocationId,
        PeerId = a.PeerId,
        MailboxDeleted = a.MailboxDeleted ?? false,
        JournalingRuleId = a.JournalingRuleId,
        SubscriberNumber = a.SubscriberNumber!,
        CreationDateTime = a.CreatedDate,
    };

    #endregion

    #region Credentials

    /// <summary>The directory's check of the login's password, without the organization's access rules.</summary>
    public bool ValidateCredentialsUnsafe(string login, string password)
    {
        var account = AccountByLogin(login);
        return account != null && DirectoryValidates(account, login, password);
    }

    /// <summary>False where the login is not an enabled account (of that organization, where one is named).</summary>
    public bool ValidateCredentials(string login, string password, int? orgItemId)
    {
        var account = AccountByLogin(login);
        if (account == null || (orgItemId is int id && account.ItemID != id) || account.DisabledByCustomer == true)
            return false;
        return DirectoryValidates(account, login, password);
    }

    /// <summary>Like <see cref="ValidateCredentials"/>, saying why it refuses.</summary>
    public bool ValidateCredentialsWithExceptions(string login, string password, int? orgItemId)
    {
        var account = AccountByLogin(login) ?? throw new InvalidOperationException($"No account has the login {login}.");
        if (orgItemId is int id && account.ItemID != id)
            throw new UnauthorizedAccessException($"The account {login} is not in organization {id}.");
        if (account.DisabledByCustomer == true)
            throw new InvalidOperationException($"The account {login} is disabled.");
        if (!DirectoryValidates(account, login, password))
            throw new UnauthorizedAccessException("The login or password is wrong.");
        return true;
    }

    private bool DirectoryValidates(ExchangeAccountsEntity account, string login, string password)
    {
        if (string.IsNullOrEmpty(password))
            return false;
        var item = FindOrgItem(account.ItemID);
        if (item == null)
            return false;
        var distinguishedName = GetItemProperty(item.ItemID, nameof(Organization.DistinguishedName)) ?? OrgId(item.ItemID);
        return OrgProxy(item).ValidateCredentials(account.UserPrincipalName ?? login, password, distinguishedName);
    }

    #endregion
}
