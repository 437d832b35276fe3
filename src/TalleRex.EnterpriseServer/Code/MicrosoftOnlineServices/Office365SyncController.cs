using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The link between an organization's accounts (ExchangeAccounts rows, IsO365Account and AzureObjectId) and the
/// tenant's users and groups: import of what the tenant has and the panel lacks, and sync of what the panel has to the
/// tenant, through the provider.
/// </summary>
public class Office365SyncController : MicrosoftOnlineSatelliteBase, IOffice365SyncController
{
    public const int ErrorAccessDenied = -55;
    public const int ErrorInvalidData = -2707;
    public const int ErrorUsersQuota = -2734;
    public const int ErrorProvider = -2710;
    internal const string DeltaLinkSettingsName = "O365UsersDeltaLink";
    private const string UsersQuota = "HostedSolution.Users";

    private readonly Tasks.ITaskManager _taskManager;
    private readonly Packages.IPackageController _packages;
    private readonly System.ISystemController _system;

    public Office365SyncController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, Packages.IPackageController packages, System.ISystemController system) : base(db, security, orgs)
    {
        _taskManager = taskManager;
        _packages = packages;
        _system = system;
    }

    /// <summary>The state of the tenant's incremental user query, which a failed run marks.</summary>
    public sealed class DeltaLinkState
    {
        public string? DeltaLink { get; set; }
        public bool Failed { get; set; }
    }

    private static IntResult IntFailed(int value, string code)
    {
        var result = new IntResult { IsSuccess = false, Value = value };
        result.AddError(code);
        return result;
    }

    private static ResultObject Failed(string code)
    {
        var result = new ResultObject { IsSuccess = false };
        result.AddError(code);
        return result;
    }

    private bool IsLocal(int itemId, string? azureObjectId, string? name) =>
        Db.ExchangeAccounts.Any(a => a.ItemID == itemId
            && ((azureObjectId != null && a.AzureObjectId == azureObjectId) || (name != null && (a.UserPrincipalName == name || a.AccountName == name))));

    #region Groups

    public List<OrganizationSecurityGroup> GetO365GroupsForImport(int itemId)
    {
        OrgItem(itemId);
        var groups = Proxy(itemId).GetAllO365Groups(O365Settings(itemId)) ?? [];
        var localIds = Db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AzureObjectId != null).Select(a => a.AzureObjectId!).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var localNames = Db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.SecurityGroup)
            .Select(a => a.DisplayName ?? a.AccountName ?? "").ToHashSet(StringComparer.OrdinalIgnoreCase);
        return groups.Where(g => !(g.AzureObjectId != null && localIds.Contains(g.AzureObjectId)) && !localNames.Contains(g.DisplayName ?? ""))
            .OrderBy(g => g.DisplayName).ToList();
    }

    /// <summary>The tenant's groups become the organization's security groups, linked by their object id.</summary>
    public IntResult ImportO365Groups(int itemId, List<ExchangeAccount> accounts, int locationId)
    {
        OrgItem(itemId);
        var imported = 0;
        foreach (var group in accounts ?? new())
        {
            if (string.IsNullOrEmpty(group.AzureObjectId) && string.IsNullOrEmpty(group.DisplayName))
                continue;
            if (IsLocal(itemId, group.AzureObjectId, group.AccountName))
                continue;
            Db.ExchangeAccounts.Add(new ExchangeAccountsEntity
            {
                ItemID = itemId,
                AccountType = (int)ExchangeAccountType.SecurityGroup,
                AccountName = string.IsNullOrEmpty(group.AccountName) ? group.DisplayName : group.AccountName,
                DisplayName = group.DisplayName ?? group.AccountName,
                PrimaryEmailAddress = group.PrimaryEmailAddress,
                SamAccountName = group.SamAccountName,
                AzureObjectId = group.AzureObjectId,
                IsO365Account = true,
                OrganizationLocationId = locationId > 0 ? locationId : null,
                CreatedDate = DateTime.UtcNow,
            });
            imported++;
        }
        Db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "IMPORT_O365_GROUPS", itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), $"Imported: {imported}");
        return new IntResult { IsSuccess = true, Value = imported };
    }

    /// <summary>The group and its members in the tenant as the panel has them; the group takes the tenant's object id.</summary>
    public ResultObject SyncGroupWithO365(int itemId, int accountId, List<ExchangeAccount> usersToDelete, ExchangeAccount[] guestUsers,
        string[] memberAccountIdentitiesOverride)
    {
        var row = Account(itemId, accountId);
        var group = Orgs.GetSecurityGroupGeneralSettings(itemId, accountId);
        if (group == null)
            return Failed("O365_GROUP_NOT_FOUND");
        group.AzureObjectId ??= row.AzureObjectId!;
        IEnumerable<ExchangeAccount> members = group.MembersAccounts ?? [];
        if (memberAccountIdentitiesOverride is { Length: > 0 })
        {
            var names = memberAccountIdentitiesOverride.ToHashSet(StringComparer.OrdinalIgnoreCase);
            members = Db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == itemId).ToList()
                .Where(a => names.Contains(a.AccountName ?? "") || names.Contains(a.UserPrincipalName ?? "") || names.Contains(a.AzureObjectId ?? ""))
                .Select(a => new ExchangeAccount
                {
                    AccountId = a.AccountID, ItemId = a.ItemID, AccountName = a.AccountName!, DisplayName = a.DisplayName!,
                    UserPrincipalName = a.UserPrincipalName!, AzureObjectId = a.AzureObjectId!, IsO365Account = a.IsO365Account,
                    AccountType = (ExchangeAccountType)a.AccountType, PrimaryEmailAddress = a.PrimaryEmailAddress!,
                });
        }
        var all = members.Where(m => m.IsO365Account || !string.IsNullOrEmpty(m.AzureObjectId)).Concat(guestUsers ?? []).ToArray();
        var result = Proxy(itemId).SyncGroupWithO365(O365Settings(itemId), group, all, (usersToDelete ?? new()).ToArray(), false, false);
        if (!string.IsNullOrEmpty(result?.AzureObjectId))
            row.AzureObjectId = result.AzureObjectId;
        row.IsO365Account = true;
        row.O365WrongAccount = false;
        Db.SaveChanges();
        var outcome = new ResultObject { IsSuccess = true, AdditionalInfo = row.AzureObjectId! };
        outcome.InfoMessages.AddRange(result?.ResultMessages ?? []);
        return outcome;
    }

    /// <summary>The group is no longer kept in the tenant by the panel (the tenant's group stays).</summary>
    public ResultObject UnSyncGroupWithO365(int itemId, int accountId)
    {
        OrgItem(itemId);
        var row = Account(itemId, accountId);
        row.IsO365Account = false;
        row.AzureObjectId = null;
        Db.SaveChanges();
        return new ResultObject { IsSuccess = true };
    }

    #endregion

    #region Users

    /// <summary>Accounts marked as Microsoft 365 ones whose object the tenant no longer has lose the mark and their licence rows.</summary>
    public ResultObject CleanUpO365LocalOnly(int itemId)
    {
        OrgItem(itemId);
        var remote = Proxy(itemId).GetAllO365OrgUsers(O365Settings(itemId)) ?? [];
        var ids = remote.Select(u => u.AzureObjectId).Where(id => !string.IsNullOrEmpty(id)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var upns = remote.Select(u => u.UserPrincipalName).Where(n => !string.IsNullOrEmpty(n)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var localOnly = Db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.IsO365Account
                && (a.AccountType == (int)ExchangeAccountType.User || a.AccountType == (int)ExchangeAccountType.Mailbox)).ToList()
            .Where(a => !(a.AzureObjectId != null && ids.Contains(a.AzureObjectId)) && !(a.UserPrincipalName != null && upns.Contains(a.UserPrincipalName))).ToList();
        foreach (var a in localOnly)
        {
            a.IsO365Account = false;
            a.AzureObjectId = null;
        }
        var accountIds = localOnly.Select(a => a.AccountID).ToList();
        Db.O365UserLicenses.RemoveRange(Db.O365UserLicenses.Where(l => l.ItemID == itemId && accountIds.Contains(l.AccountID)));
        Db.SaveChanges();
        var result = new ResultObject { IsSuccess = true };
        result.InfoMessages.AddRange(localOnly.Select(a => a.UserPrincipalName ?? a.AccountName ?? ""));
        return result;
    }

    /// <summary>The account takes the tenant's display name, object id and alternate address.</summary>
    public ResultObject SynchronizeAadUsersAdditionalAttributes(int itemId, int accountId)
    {
        var account = Account(itemId, accountId);
        var remote = (Proxy(itemId).GetAllO365Users(O365Settings(itemId)) ?? [])
            .FirstOrDefault(u => (account.AzureObjectId != null && string.Equals(u.AzureObjectId, account.AzureObjectId, StringComparison.OrdinalIgnoreCase))
                || string.Equals(u.UserPrincipalName, account.UserPrincipalName, StringComparison.OrdinalIgnoreCase));
        if (remote == null)
            return Failed("O365_USER_NOT_FOUND");
        if (!string.IsNullOrEmpty(remote.DisplayName))
            account.DisplayName = remote.DisplayName;
        if (!string.IsNullOrEmpty(remote.AzureObjectId))
            account.AzureObjectId = remote.AzureObjectId;
        if (!string.IsNullOrEmpty(remote.AlternateEmailAddress))
            account.AlternateEmailAddress = remote.AlternateEmailAddress;
        Db.SaveChanges();
        return new ResultObject { IsSuccess = true };
    }

    public bool IsO365AccountWithOnPremiseSyncDisabled(int itemId, int accountId)
    {
        var account = Account(itemId, accountId);
        if (!account.IsO365Account)
            return false;
        return !Proxy(itemId).IsUserOnPremiseSyncEnabled(O365Settings(itemId), account.AzureObjectId ?? account.UserPrincipalName!);
    }

    public Task<bool> CheckDeltaLinkFailed(int orgItemId)
    {
        OrgItem(orgItemId);
        return Task.FromResult(GetOrgValue<DeltaLinkState>(orgItemId, DeltaLinkSettingsName)?.Failed ?? false);
    }

    /// <summary>The next users' sync starts over with a full query.</summary>
    public Task ResetDeltaLink(int orgItemId)
    {
        OrgItem(orgItemId);
        SetOrgValue<DeltaLinkState>(orgItemId, DeltaLinkSettingsName, null);
        return Task.CompletedTask;
    }

    /// <summary>On: the user is made in the tenant (or linked to the one there); off: it is removed there and loses its licence rows.</summary>
    public IntResult SetUserSynchronizationWithO365(int itemId, int accountId, bool syncStatus)
    {
        var account = Account(itemId, accountId);
        var settings = O365Settings(itemId);
        if (settings.TenantId == null)
            return IntFailed(ErrorInvalidData, "O365_TENANT_NOT_SET");
        if (!syncStatus && string.Equals(settings.Username, account.UserPrincipalName, StringComparison.OrdinalIgnoreCase))
            return IntFailed(ErrorAccessDenied, "O365_TENANT_ADMIN");
        var proxy = Proxy(itemId);
        if (syncStatus)
        {
            if (account.IsO365Account && !string.IsNullOrEmpty(account.AzureObjectId))
                return new IntResult { IsSuccess = true, Value = 0 };
            var created = proxy.CreateO365User(settings, account.UserPrincipalName!, account.AzureObjectId!, "", null!, null!, false, ToOrgUser(account));
            if (created?.Result != null && !created.Result.IsSuccess)
                return created.Result;
            account.IsO365Account = true;
            account.O365WrongAccount = false;
            account.AzureObjectId = created?.AzureObjectId ?? account.AzureObjectId;
        }
        else
        {
            if (!account.IsO365Account)
                return new IntResult { IsSuccess = true, Value = 0 };
            var removed = proxy.RemoveO365User(settings, account.UserPrincipalName!, account.AzureObjectId!);
            if (removed != null && !removed.IsSuccess)
                return removed;
            account.IsO365Account = false;
            account.AzureObjectId = null;
            Db.O365UserLicenses.RemoveRange(Db.O365UserLicenses.Where(l => l.ItemID == itemId && l.AccountID == accountId));
        }
        Db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, syncStatus ? "SYNC_USER_WITH_O365" : "UNSYNC_USER_WITH_O365", account.UserPrincipalName ?? "", $"ItemId: {itemId}");
        return new IntResult { IsSuccess = true, Value = 0 };
    }

    /// <summary>A wrongly made tenant user is removed and made again from the panel's account.</summary>
    public IntResult RecreateO365Account(int itemId, int accountId)
    {
        var account = Account(itemId, accountId);
        var settings = O365Settings(itemId);
        var proxy = Proxy(itemId);
        if (!string.IsNullOrEmpty(account.AzureObjectId))
            proxy.RemoveO365User(settings, account.UserPrincipalName!, account.AzureObjectId);
        var created = proxy.CreateO365User(settings, account.UserPrincipalName!, null!, "", null!, null!, false, ToOrgUser(account));
        if (created?.Result != null && !created.Result.IsSuccess)
            return created.Result;
        account.AzureObjectId = created?.AzureObjectId;
        account.IsO365Account = true;
        account.O365WrongAccount = false;
        Db.O365UserLicenses.RemoveRange(Db.O365UserLicenses.Where(l => l.ItemID == itemId && l.AccountID == accountId));
        Db.SaveChanges();
        return new IntResult { IsSuccess = true, Value = accountId };
    }

    public int RunSyncUsersWithO365Task(int itemId, int[] accountIds, bool syncStatus)
    {
        OrgItem(itemId);
        if (accountIds == null || accountIds.Length == 0)
            return ErrorInvalidData;
        var failed = 0;
        var rows = new List<string?[]>();
        using (_taskManager.StartTask(AuditSource, syncStatus ? "SYNC_USERS_WITH_O365" : "UNSYNC_USERS_WITH_O365", itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture)))
        {
            foreach (var accountId in accountIds.Distinct())
            {
                var name = Db.ExchangeAccounts.Where(a => a.AccountID == accountId).Select(a => a.UserPrincipalName ?? a.AccountName).FirstOrDefault() ?? accountId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                try
                {
                    var result = SetUserSynchronizationWithO365(itemId, accountId, syncStatus);
                    rows.Add([name, result.IsSuccess ? (syncStatus ? "synced" : "no longer synced") : string.Join(", ", result.ErrorCodes)]);
                    if (!result.IsSuccess)
                    {
                        failed++;
                        _taskManager.WriteWarning(AuditSource, "SYNC_USERS_WITH_O365", accountId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), string.Join(", ", result.ErrorCodes), "");
                    }
                }
                catch (Exception ex) when (ex is not UnauthorizedAccessException)
                {
                    failed++;
                    rows.Add([name, ex.Message]);
                    _taskManager.WriteError(ex, $"Account {accountId}");
                }
            }
            Users.UserTaskLetter.Send(Db, _system, _taskManager, Security.UserId, "SyncUsersWithO365Letter",
                $"{OrgItem(itemId).ItemName}: users {(syncStatus ? "synced" : "no longer synced")} with Microsoft 365", ["User", "Result"], rows,
                new Dictionary<string, string?> { ["Organization"] = OrgItem(itemId).ItemName });
        }
        return failed == 0 ? 0 : ErrorProvider;
    }

    /// <summary>The tenant's users that the organization has no account for.</summary>
    public List<ExchangeAccount> GetO365UsersForImport(int itemId)
    {
        OrgItem(itemId);
        var users = Proxy(itemId).GetAllO365Users(O365Settings(itemId)) ?? [];
        var local = Db.ExchangeAccounts.Where(a => a.ItemID == itemId).Select(a => new { a.AzureObjectId, a.UserPrincipalName }).ToList();
        var ids = local.Select(a => a.AzureObjectId).Where(x => x != null).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var upns = local.Select(a => a.UserPrincipalName).Where(x => x != null).ToHashSet(StringComparer.OrdinalIgnoreCase);
        return users.Where(u => !(u.AzureObjectId != null && ids.Contains(u.AzureObjectId)) && !(u.UserPrincipalName != null && upns.Contains(u.UserPrincipalName)))
            .OrderBy(u => u.DisplayName).ToList();
    }

    public Dictionary<string, string> GetAlternateEmailsForAllUsers(int itemId) =>
        (Proxy(itemId).GetAllO365Users(O365Settings(itemId)) ?? [])
            .Where(u => !string.IsNullOrEmpty(u.UserPrincipalName) && !string.IsNullOrEmpty(u.AlternateEmailAddress))
            .GroupBy(u => u.UserPrincipalName, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First().AlternateEmailAddress, StringComparer.OrdinalIgnoreCase);

    /// <summary>The user names of the organization's tenant; another tenant id is refused.</summary>
    public List<string> GetO365Users(int itemId, string tenantId)
    {
        var own = TenantId(itemId);
        if (!string.IsNullOrEmpty(tenantId) && !string.Equals(own, tenantId, StringComparison.OrdinalIgnoreCase))
            throw new UnauthorizedAccessException($"Tenant {tenantId} is not the tenant of organization {itemId}.");
        return (Proxy(itemId).GetAllO365OrgUsers(O365Settings(itemId)) ?? []).Select(u => u.UserPrincipalName)
            .Where(n => !string.IsNullOrEmpty(n)).OrderBy(n => n).ToList();
    }

    /// <summary>The tenant's users become the organization's accounts, within the space's users quota.</summary>
    public IntResult ImportO365Users(int itemId, List<ExchangeAccount> accounts, int locationId, int serviceLevelId, UserInfo selectedUser, bool forceResetPassword)
    {
        var item = OrgItem(itemId);
        var toImport = (accounts ?? new()).Where(a => !string.IsNullOrEmpty(a.UserPrincipalName) && !IsLocal(itemId, a.AzureObjectId, a.UserPrincipalName))
            .GroupBy(a => a.UserPrincipalName, StringComparer.OrdinalIgnoreCase).Select(g => g.First()).ToList();
        var quota = _packages.GetPackageQuota(item.PackageID ?? 0, UsersQuota);
        if (quota != null && quota.QuotaAllocatedValue != -1)
        {
            var used = Db.ExchangeAccounts.Count(a => a.ItemID == itemId && (a.AccountType == (int)ExchangeAccountType.User || a.AccountType == (int)ExchangeAccountType.Mailbox));
            if (used + toImport.Count > quota.QuotaAllocatedValue)
                return IntFailed(ErrorUsersQuota, "USERS_QUOTA_EXCEEDED");
        }
        foreach (var a in toImport)
            Db.ExchangeAccounts.Add(new ExchangeAccountsEntity
            {
                ItemID = itemId,
                AccountType = (int)ExchangeAccountType.User,
                AccountName = string.IsNullOrEmpty(a.AccountName) ? a.UserPrincipalName.Split('@')[0] : a.AccountName,
                DisplayName = a.DisplayName ?? a.UserPrincipalName,
                PrimaryEmailAddress = a.PrimaryEmailAddress ?? a.UserPrincipalName,
                UserPrincipalName = a.UserPrincipalName,
                SamAccountName = a.SamAccountName,
                AlternateEmailAddress = a.AlternateEmailAddress,
                AzureObjectId = a.AzureObjectId,
                IsO365Account = true,
                LevelID = serviceLevelId > 0 ? serviceLevelId : null,
                OrganizationLocationId = locationId > 0 ? locationId : null,
                CreatedDate = DateTime.UtcNow,
            });
        Db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "IMPORT_O365_USERS", itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture),
            $"Imported: {toImport.Count}, By: {selectedUser?.Username}, Reset password: {forceResetPassword}");
        return new IntResult { IsSuccess = true, Value = toImport.Count };
    }

    public int RunImportAADUsersTask(int itemId, List<ExchangeAccount> accounts, int locationId, int serviceLevelId, UserInfo selectedUser, bool forceResetPassword)
    {
        OrgItem(itemId);
        using (_taskManager.StartTask(AuditSource, "IMPORT_O365_USERS", itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture)))
        {
            var result = ImportO365Users(itemId, accounts, locationId, serviceLevelId, selectedUser, forceResetPassword);
            Users.UserTaskLetter.Send(Db, _system, _taskManager, selectedUser?.UserId > 0 ? selectedUser.UserId : Security.UserId, "AADUsersImportLetter",
                $"{OrgItem(itemId).ItemName}: Microsoft 365 users {(result.IsSuccess ? "imported" : "not imported")}", ["User", "Result"],
                (accounts ?? []).Select(a => new[] { a.UserPrincipalName ?? a.DisplayName, result.IsSuccess ? "imported" : string.Join(", ", result.ErrorCodes) }),
                new Dictionary<string, string?> { ["Organization"] = OrgItem(itemId).ItemName });
            return result.IsSuccess ? 0 : result.Value;
        }
    }

    #endregion
}
