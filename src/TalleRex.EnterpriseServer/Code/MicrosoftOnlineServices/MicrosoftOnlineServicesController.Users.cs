using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Models;
using System.Linq;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using System.Collections.Generic;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using global::System.Data;
using RiskyUser = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser;
using RiskStatusFilter = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

using System.Threading;
using Microsoft.EntityFrameworkCore;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The organization's users in the tenant (password, enabling, attributes, photo, phone, roles), the records that the
/// panel keeps about them (cloud object IDs, Microsoft 365 roles, risky-user tickets) and the organization's PIM lists.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    /// <summary>PimAuthorizationRequiredItems.AccessItemType: 1 a directory role, 2 a group.</summary>
    private const int PimRoleRow = 1, PimGroupRow = 2;

    #region Users in the tenant

    public ResultObject SetO365UserPassword(int itemId, int accountId, string password)
    {
        var account = MsolAccount(itemId, accountId);
        var result = MsolTenantCall(itemId, (p, s) => p.SetO365UserPassword(s, account.UserPrincipalName!, password, account.AzureObjectId!));
        if (result?.IsSuccess == true)
            _taskManager.WriteInfo("MICROSOFT_ONLINE", "SET_USER_PASSWORD", account.UserPrincipalName!, $"ItemID={itemId};AccountID={accountId}");
        return result!;
    }

    /// <summary>Writes the user's attributes (and manager, an account of the same organization) into the tenant.</summary>
    public ResultObject UpdateO365UserAttributes(OrganizationUser orgUser, int itemId, int accountId, string managerAccountName)
    {
        var account = MsolAccount(itemId, accountId);
        var manager = string.IsNullOrEmpty(managerAccountName) ? null
            : _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.ItemID == itemId && a.AccountName == managerAccountName);
        return MsolResult(() =>
        {
            var settings = MsolTenantSettings(itemId);
            MsolUserProxy(itemId).SyncUserAttributesFromOrgUser(orgUser, orgUser, account.UserPrincipalName, account.AzureObjectId,
                manager?.UserPrincipalName!, manager?.AzureObjectId, settings, settings.SyncImmutableId);
        });
    }

    public ResultObject UpdateUserThumbnailPhoto(int itemId, int accountId, byte[] photo)
    {
        var account = MsolAccount(itemId, accountId);
        return MsolResult(() => MsolUserProxy(itemId).UpdateUserThumbnailPhoto(MsolTenantSettings(itemId), account.AzureObjectId, account.UserPrincipalName, photo ?? Array.Empty<byte>()));
    }

    public byte[] GetUserThumbnailPhoto(int itemId, int accountId)
    {
        var account = MsolAccount(itemId, accountId);
        return MsolUserProxy(itemId).GetUserThumbnailPhoto(MsolTenantSettings(itemId), account.AzureObjectId, account.UserPrincipalName);
    }

    public ResultObject UpdateAzureADUserMobilePhone(int itemId, int accountId, string mobilePhone)
    {
        var account = MsolAccount(itemId, accountId);
        return MsolResult(() => MsolUserProxy(itemId).SyncUserMobilePhone(MsolTenantSettings(itemId), account.UserPrincipalName!, account.AzureObjectId, mobilePhone ?? ""));
    }

    /// <summary>
    /// The external address of a cloud user lives in the tenant only; the Microsoft Online provider has no call that
    /// writes it, so after its checks the request is recorded as a warning in the task log (the user page asks it on
    /// each opening, so it is not refused).
    /// </summary>
    public void SetExternalEmail(int itemId, int accountId, string userPrincipalName, string primaryEmailAddress)
    {
        var account = MsolAccount(itemId, accountId);
        if (!string.Equals(account.UserPrincipalName, userPrincipalName, StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException($"{userPrincipalName} is not the user name of account {accountId}.");
        _taskManager.WriteWarning("MICROSOFT_ONLINE", "SET_EXTERNAL_EMAIL", userPrincipalName,
            $"The Microsoft Online provider has no call that sets a cloud user's external e-mail address ({primaryEmailAddress}).", "");
    }

    public bool O365UserHasMailbox(int itemId, string userPrincipalName)
    {
        var type = MsolOrgProxy(itemId).GetMailboxTypeIfExists(MsolTenantId(itemId), userPrincipalName);
        return !string.IsNullOrWhiteSpace(type);
    }

    public void UpdateExchangeAccountAzureObjectId(int accountId, string azureObjectId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId)
            ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        MsoOrganization(account.ItemID);
        if (!string.IsNullOrEmpty(azureObjectId) && !Guid.TryParse(azureObjectId, out _))
            throw new ArgumentException("A cloud object ID is a GUID.", nameof(azureObjectId));
        account.AzureObjectId = string.IsNullOrEmpty(azureObjectId) ? null : azureObjectId;
        _db.SaveChanges();
    }

    public void SetO365UserEnabling(int itemId, int accountId, bool enabled)
    {
        var account = MsolAccount(itemId, accountId);
        MsolSetEnabling(itemId, account.UserPrincipalName!, account.AzureObjectId!, enabled);
    }

    /// <summary>By name: the guest users of the tenant that the panel keeps no account for.</summary>
    public void SetO365UserEnablingByUpn(int itemId, string userPrincipalName, string azureObjectId, bool enabled) =>
        MsolSetEnabling(itemId, userPrincipalName, azureObjectId, enabled);

    private void MsolSetEnabling(int itemId, string userPrincipalName, string azureObjectId, bool enabled)
    {
        var result = MsolTenantCall(itemId, (p, s) => p.SetO365UserEnabling(s, userPrincipalName, azureObjectId, enabled));
        if (result?.IsSuccess != true)
            throw new InvalidOperationException($"{userPrincipalName} was not {(enabled ? "enabled" : "disabled")}: {string.Join("; ", result?.ErrorCodes ?? new List<string>())}");
        _taskManager.WriteInfo("MICROSOFT_ONLINE", enabled ? "ENABLE_USER" : "DISABLE_USER", userPrincipalName, $"ItemID={itemId}");
    }

    private MicrosoftOnlineUserProxy MsolUserProxy(int itemId) =>
        Servers.ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineUserProxy>(_db, MsoOrganization(itemId).PackageId,
            TalleRex.EnterpriseServer.Base.Servers.ResourceGroups.MicrosoftOnlineServices);

    #endregion

    #region Microsoft 365 roles

    /// <summary>Gives the user the roles in the tenant and keeps them (one row a role).</summary>
    public void SetUserO365Roles(int itemId, int accountId, O365UserRoles roles)
    {
        var account = MsolAccount(itemId, accountId);
        MsolTenantDo(itemId, (p, s) => p.SetO365UserRoles(s, account.UserPrincipalName!, account.AzureObjectId!, roles));
        MsolKeepRoles(itemId, accountId, roles);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "SET_USER_ROLES", account.UserPrincipalName!, $"ItemID={itemId};Roles={roles}");
    }

    /// <summary>The roles that the panel keeps for the user.</summary>
    public O365UserRoles GetUserO365Roles(int itemId, int accountId)
    {
        MsolAccount(itemId, accountId);
        return _db.O365UserRoles.Where(r => r.ItemID == itemId && r.AccountID == accountId).Select(r => r.O365UserRole).ToList()
            .Aggregate(O365UserRoles.None, (all, r) => all | (O365UserRoles)r);
    }

    /// <summary>Reads the user's roles from the tenant into the panel's records.</summary>
    public O365UserRolesResult SyncUserO365Roles(int itemId, int accountId)
    {
        var result = new O365UserRolesResult();
        try
        {
            var account = MsolAccount(itemId, accountId);
            result.Value = MsolTenantCall(itemId, (p, s) => p.GetO365UserRoles(s, account.UserPrincipalName!, account.AzureObjectId!));
            MsolKeepRoles(itemId, accountId, result.Value);
            result.IsSuccess = true;
        }
        catch (UnauthorizedAccessException)
        {
            throw;
        }
        catch (Exception ex)
        {
            result.IsSuccess = false;
            result.ErrorCodes.Add(ex.Message);
        }
        return result;
    }

    private void MsolKeepRoles(int itemId, int accountId, O365UserRoles roles)
    {
        _db.O365UserRoles.RemoveRange(_db.O365UserRoles.Where(r => r.AccountID == accountId));
        foreach (var role in Enum.GetValues<O365UserRoles>().Where(r => r != O365UserRoles.None && roles.HasFlag(r)))
            _db.O365UserRoles.Add(new O365UserRolesEntity { ItemID = itemId, AccountID = accountId, O365UserRole = (int)role });
        _db.SaveChanges();
    }

    #endregion

    #region PIM lists of the organization

    public PimEligibleEntraGroup[] GetPimEligibleGroupsForOrg(int itemId)
    {
        MsoOrganization(itemId);
        return _db.PimEligibleEntraGroups.AsNoTracking().Where(g => g.OrgItemId == itemId).OrderBy(g => g.GroupDisplayName).ToList()
            .Select(g => new PimEligibleEntraGroup { Id = g.Id, OrgItemId = g.OrgItemId, GroupId = g.GroupId, GroupDisplayName = g.GroupDisplayName })
            .ToArray();
    }

    /// <summary>
    /// The organization's PIM-eligible groups become the given ones (names cut to the column's 64 characters). The
    /// settings page sends the groups' IDs only: a group given without a name keeps its own, else takes its tenant's.
    /// </summary>
    public void UpdatePimEligibleGroupsForOrg(int itemId, PimEligibleEntraGroup[] groups)
    {
        MsoOrganization(itemId);
        var wanted = (groups ?? Array.Empty<PimEligibleEntraGroup>()).Where(g => !string.IsNullOrWhiteSpace(g.GroupId))
            .GroupBy(g => g.GroupId.Trim(), StringComparer.OrdinalIgnoreCase).Select(g => g.First()).ToList();
        if (wanted.Any(g => !Guid.TryParse(g.GroupId, out _)))
            throw new ArgumentException("A group ID is a GUID.", nameof(groups));
        var rows = _db.PimEligibleEntraGroups.Where(g => g.OrgItemId == itemId).ToList();
        OrganizationSecurityGroup[]? tenantGroups = null;
        _db.PimEligibleEntraGroups.RemoveRange(rows.Where(r => !wanted.Any(w => string.Equals(w.GroupId.Trim(), r.GroupId, StringComparison.OrdinalIgnoreCase))));
        foreach (var group in wanted)
        {
            var id = group.GroupId.Trim();
            var row = rows.FirstOrDefault(r => string.Equals(r.GroupId, id, StringComparison.OrdinalIgnoreCase));
            if (row == null)
                _db.PimEligibleEntraGroups.Add(row = new PimEligibleEntraGroupsEntity { OrgItemId = itemId, GroupId = id });
            var name = !string.IsNullOrWhiteSpace(group.GroupDisplayName) ? group.GroupDisplayName
                : !string.IsNullOrEmpty(row.GroupDisplayName) ? row.GroupDisplayName
                : (tenantGroups ??= GetAllO365SecurityGroups(itemId)).FirstOrDefault(g => string.Equals(g.AzureObjectId, id, StringComparison.OrdinalIgnoreCase))?.DisplayName ?? "";
            row.GroupDisplayName = name.Length > 64 ? name[..64] : name;
        }
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "UPDATE_PIM_GROUPS", itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), $"Groups={wanted.Count}");
    }

    public PimAuthorizationRequiredItem[] GetAuthorizationRequiredPimItems(int itemId, PimAccessItemType pimAccessItemType)
    {
        MsoOrganization(itemId);
        var rowType = pimAccessItemType == PimAccessItemType.DirectoryRole ? PimRoleRow : PimGroupRow;
        return _db.PimAuthorizationRequiredItems.AsNoTracking().Where(i => i.OrgItemId == itemId && i.AccessItemType == rowType).ToList()
            .Select(i => new PimAuthorizationRequiredItem { OrgItemId = i.OrgItemId, AccessItemId = i.AccessItemId, AccessItemType = pimAccessItemType })
            .ToArray();
    }

    /// <summary>
    /// The items that need an authorization become the given ones, for each kind that the list names (a kind that it
    /// does not name keeps its items); items of other organizations are refused.
    /// </summary>
    public void UpdateAuthorizationRequiredPimItems(int itemId, PimAuthorizationRequiredItem[] items)
    {
        MsoOrganization(itemId);
        var list = items ?? Array.Empty<PimAuthorizationRequiredItem>();
        if (list.Any(i => i.OrgItemId != 0 && i.OrgItemId != itemId))
            throw new UnauthorizedAccessException($"The items of another organization are not changed through organization {itemId}.");
        foreach (var kind in list.Select(i => i.AccessItemType).Distinct())
        {
            var rowType = kind == PimAccessItemType.DirectoryRole ? PimRoleRow : PimGroupRow;
            var wanted = list.Where(i => i.AccessItemType == kind && !string.IsNullOrWhiteSpace(i.AccessItemId))
                .Select(i => i.AccessItemId.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var rows = _db.PimAuthorizationRequiredItems.Where(i => i.OrgItemId == itemId && i.AccessItemType == rowType).ToList();
            _db.PimAuthorizationRequiredItems.RemoveRange(rows.Where(r => !wanted.Contains(r.AccessItemId, StringComparer.OrdinalIgnoreCase)));
            foreach (var id in wanted.Where(w => !rows.Any(r => string.Equals(r.AccessItemId, w, StringComparison.OrdinalIgnoreCase))))
                _db.PimAuthorizationRequiredItems.Add(new PimAuthorizationRequiredItemsEntity { OrgItemId = itemId, AccessItemId = id, AccessItemType = rowType });
        }
        _db.SaveChanges();
    }

    #endregion

    #region Risky users

    /// <summary>
    /// Records the user as risky (one record a user). The ticket's number is the ConnectWise ticket's; this service
    /// has no ConnectWise client, so the record carries none (0) until a ticket is tied to it.
    /// </summary>
    public void CreateRiskTicketForOrganizationUser(int itemId, int accountId, string riskDescription)
    {
        var account = MsolAccount(itemId, accountId);
        if (!Guid.TryParse(account.AzureObjectId, out var objectId))
            throw new InvalidOperationException($"Account {accountId} has no cloud user.");
        if (_db.ConnectWiseRiskyUser.Any(r => r.ItemId == itemId && r.RiskyUserId == objectId))
            return;
        _db.ConnectWiseRiskyUser.Add(new ConnectWiseRiskyUserEntity { ItemId = itemId, RiskyUserId = objectId, TicketId = 0, CreatedDate = DateTime.UtcNow });
        _db.SaveChanges();
        _taskManager.WriteWarning("MICROSOFT_ONLINE", "RISKY_USER", account.UserPrincipalName!, riskDescription ?? "", $"ItemID={itemId};AccountID={accountId}");
    }

    public bool OrganizationUserIsRisky(int itemId, int accountId) => MsolRiskRecord(itemId, accountId) != null;

    public int GetOrganizationUserRiskyTicketId(int itemId, int accountId) => MsolRiskRecord(itemId, accountId)?.TicketId ?? 0;

    public Dictionary<int, int> GetOrganizationUserRiskyTicketIds(int itemId, int[] accountIds)
    {
        MsoOrganization(itemId);
        var ids = (accountIds ?? Array.Empty<int>()).Distinct().ToList();
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == itemId && ids.Contains(a.AccountID) && a.AzureObjectId != null)
            .Select(a => new { a.AccountID, a.AzureObjectId }).ToList();
        var risky = _db.ConnectWiseRiskyUser.AsNoTracking().Where(r => r.ItemId == itemId).ToList();
        var result = new Dictionary<int, int>();
        foreach (var a in accounts)
            if (Guid.TryParse(a.AzureObjectId, out var g) && risky.FirstOrDefault(r => r.RiskyUserId == g) is { } row)
                result[a.AccountID] = row.TicketId;
        return result;
    }

    public void CloseRiskTicketForOrganizationUser(int itemId, int accountId)
    {
        var row = MsolRiskRecord(itemId, accountId, track: true);
        if (row == null)
            return;
        _db.ConnectWiseRiskyUser.Remove(row);
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "RISKY_USER_CLEARED", accountId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), $"ItemID={itemId};TicketId={row.TicketId}");
    }

    /// <summary>
    /// The risky users of the organizations the caller reaches. The panel keeps open risks only (a cleared one's record
    /// goes), so Cleared answers none.
    /// </summary>
    public RiskyUser[] GetActiveRiskyUsers(RiskStatusFilter filter)
    {
        if (filter == RiskStatusFilter.Cleared)
            return Array.Empty<RiskyUser>();
        var rows = (from r in _db.ConnectWiseRiskyUser.AsNoTracking()
                    join i in _db.ServiceItems on r.ItemId equals i.ItemID
                    join p in _db.Packages on i.PackageID equals p.PackageID
                    select new { Risk = r, i.ItemName, p.PackageID, p.UserID }).ToList()
            .Where(x => _security.CanAccessUser(_db, x.UserID)).ToList();
        var itemIds = rows.Select(x => x.Risk.ItemId).Distinct().ToList();
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => itemIds.Contains(a.ItemID) && a.AzureObjectId != null)
            .Select(a => new { a.ItemID, a.AccountID, a.AzureObjectId, a.DisplayName, a.UserPrincipalName }).ToList();
        return rows.Select(x =>
        {
            var objectId = x.Risk.RiskyUserId.ToString("D");
            var account = accounts.FirstOrDefault(a => a.ItemID == x.Risk.ItemId && string.Equals(a.AzureObjectId, objectId, StringComparison.OrdinalIgnoreCase));
            return new RiskyUser
            {
                TicketId = x.Risk.TicketId, TicketExists = x.Risk.TicketId > 0, AzureObjectId = objectId, ItemId = x.Risk.ItemId,
                OrganizationName = x.ItemName!, AccountId = account?.AccountID ?? 0, UserDisplayName = account?.DisplayName!,
                UserPrincipalName = account?.UserPrincipalName!, CustomerId = x.UserID, PackageId = x.PackageID,
                CreatedDate = new DateTimeOffset(DateTime.SpecifyKind(x.Risk.CreatedDate, DateTimeKind.Utc)),
            };
        }).OrderByDescending(u => u.CreatedDate).ToArray();
    }

    private ConnectWiseRiskyUserEntity? MsolRiskRecord(int itemId, int accountId, bool track = false)
    {
        var account = MsolAccount(itemId, accountId);
        if (!Guid.TryParse(account.AzureObjectId, out var objectId))
            return null;
        var query = track ? _db.ConnectWiseRiskyUser : _db.ConnectWiseRiskyUser.AsNoTracking();
        return query.FirstOrDefault(r => r.ItemId == itemId && r.RiskyUserId == objectId);
    }

    #endregion
}

/// <summary>
/// The proxy of TalleRex.Core.Server.Client with the user routes that Core.Server's Microsoft Online controller holds and the proxy lacks
/// (attributes, photo, mobile phone), sent as its other calls are: one POST with the arguments as named fields.
/// </summary>
public class MicrosoftOnlineUserProxy : MicrosoftOnlineServicesProxy
{
    public void SyncUserAttributesFromOrgUser(OrganizationUser orgUser, OrganizationUser adUser, string? userPrincipalName, string? azureObjectId,
        string managerPrincipalName, string? managerAzureObjectId, OrganizationO365Settings o365Settings, bool syncImmutableId)
    {
        var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncUserAttributesFromOrgUser"),
            new { orgUser, adUser, userPrincipalName, azureObjectId, managerPrincipalName, managerAzureObjectId, o365Settings, syncImmutableId }));
        if (!response.IsSuccess)
            throw response.GetException();
    }

    public void UpdateUserThumbnailPhoto(OrganizationO365Settings settings, string? objectId, string? userPrincipalName, byte[] photo)
    {
        var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateUserThumbnailPhoto"),
            new { settings, objectId, userPrincipalName, photo }));
        if (!response.IsSuccess)
            throw response.GetException();
    }

    public byte[] GetUserThumbnailPhoto(OrganizationO365Settings settings, string? objectId, string? userPrincipalName)
    {
        var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserThumbnailPhoto"),
            new { settings, objectId, userPrincipalName }, true, default(CancellationToken)));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
    }

    public void SyncUserMobilePhone(OrganizationO365Settings o365Settings, string userPrincipalName, string? azureObjectId, string mobilePhone)
    {
        var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncUserMobilePhone"),
            new { o365Settings, userPrincipalName, azureObjectId, mobilePhone }));
        if (!response.IsSuccess)
            throw response.GetException();
    }
}
