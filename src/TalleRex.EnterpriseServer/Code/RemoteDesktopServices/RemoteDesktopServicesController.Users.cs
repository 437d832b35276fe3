using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;

namespace TalleRex.EnterpriseServer.Code.RemoteDesktopServices;

/// <summary>
/// A collection's users and local administrators, kept as RDSCollectionUsers rows of organization accounts. The pages
/// change them in two steps: new rows and marks first (NewRecord, MarkedForDeletion; AdminNewRecord,
/// AdminMarkedForDeletion), then one call sends the resulting list to the host and settles the rows; a reset drops
/// what the host did not get. Also the collections' remote applications and user sessions.
/// </summary>
public partial class RemoteDesktopServicesController
{
    private static OrganizationUser ToUser(ExchangeAccountsEntity a) => new()
    {
        AccountId = a.AccountID,
        ItemId = a.ItemID,
        OrgItemId = a.ItemID,
        AccountType = (ExchangeAccountType)a.AccountType,
        AccountName = a.AccountName,
        DisplayName = a.DisplayName,
        PrimaryEmailAddress = a.PrimaryEmailAddress,
        Email = a.PrimaryEmailAddress,
        SamAccountName = a.SamAccountName,
        UserPrincipalName = a.UserPrincipalName,
        IsVIP = a.IsVIP,
        IsO365Account = a.IsO365Account,
    };

    /// <summary>The collection's user rows with their accounts.</summary>
    private List<(RDSCollectionUsersEntity Row, ExchangeAccountsEntity Account)> UserRows(int collectionId) =>
        (from u in _db.RDSCollectionUsers
         join a in _db.ExchangeAccounts on u.AccountID equals a.AccountID
         where u.RdsCollectionID == collectionId
         select new { u, a }).AsEnumerable().Select(x => (x.u, x.a)).ToList();

    /// <summary>The users that the host has (rows not waiting to be added).</summary>
    private List<OrganizationUser> CurrentUsers(int collectionId) =>
        UserRows(collectionId).Where(r => r.Row.NewRecord != true).Select(r => ToUser(r.Account))
            .OrderBy(u => u.DisplayName, StringComparer.OrdinalIgnoreCase).ToList();

    /// <summary>The local administrators that the host has.</summary>
    private List<OrganizationUser> CurrentAdmins(int collectionId) =>
        UserRows(collectionId).Where(r => r.Row.IsLocalAdmin == true && r.Row.AdminNewRecord != true).Select(r => ToUser(r.Account))
            .OrderBy(u => u.DisplayName, StringComparer.OrdinalIgnoreCase).ToList();

    private static string? UserColumn(OrganizationUser u, string column) => column switch
    {
        nameof(OrganizationUser.AccountName) => u.AccountName,
        nameof(OrganizationUser.PrimaryEmailAddress) => u.PrimaryEmailAddress,
        nameof(OrganizationUser.UserPrincipalName) => u.UserPrincipalName,
        nameof(OrganizationUser.SamAccountName) => u.SamAccountName,
        _ => u.DisplayName,
    };

    private static OrganizationUsersPaged UsersPage(List<OrganizationUser> users, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var (count, page) = Paged(users, filterColumn, filterValue, sortColumn, startRow, maximumRows, UserColumn, nameof(OrganizationUser.DisplayName));
        return new OrganizationUsersPaged { RecordsCount = count, PageUsers = page };
    }

    public List<OrganizationUser> GetRdsCollectionUsers(int collectionId)
    {
        var row = DemandCollection(collectionId);
        return CurrentUsers(row.ID);
    }

    public OrganizationUsersPaged GetRdsCollectionUsersPaged(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) =>
        UsersPage(GetRdsCollectionUsers(collectionId), filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public OrganizationUsersPaged GetRdsLocalAdminsPaged(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var row = DemandCollection(collectionId);
        return UsersPage(CurrentAdmins(row.ID), filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public List<OrganizationUser> GetRdsCollectionLocalAdminsPaged(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) =>
        GetRdsLocalAdminsPaged(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows).PageUsers.ToList();

    /// <summary>The local administrators that the host reports, matched to the organization's accounts by name.</summary>
    public Task<List<OrganizationUser>> GetRdsCollectionLocalAdmins(int collectionId)
    {
        var row = DemandCollection(collectionId);
        var (_, orgId) = Org(row.ItemID);
        var names = (OrgProxy(row.ItemID).GetRdsCollectionLocalAdmins(orgId, row.Name, O365(row.ItemID)) ?? [])
            .Select(n => n.Contains('\\') ? n[(n.LastIndexOf('\\') + 1)..] : n).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var users = _db.ExchangeAccounts.Where(a => a.ItemID == row.ItemID).AsEnumerable()
            .Where(a => names.Contains(a.SamAccountName ?? "") || names.Contains(a.AccountName ?? "") || names.Contains(a.UserPrincipalName ?? ""))
            .Select(ToUser).ToList();
        return Task.FromResult(users);
    }

    public List<RdsCollection> GetRdsCollectionsByAccountId(int accountId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId);
        if (account == null)
            return [];
        Org(account.ItemID);
        var ids = _db.RDSCollectionUsers.Where(u => u.AccountID == accountId && u.NewRecord != true).Select(u => u.RdsCollectionID).ToList();
        return _db.RDSCollections.Where(c => ids.Contains(c.ID)).OrderBy(c => c.Name).ToList().Select(ToCollection).ToList();
    }

    /// <summary>The organization's users who are in at least one of its collections.</summary>
    public int GetOrganizationRdsUsersCount(int itemId)
    {
        Org(itemId);
        var collections = _db.RDSCollections.Where(c => c.ItemID == itemId).Select(c => c.ID);
        return _db.RDSCollectionUsers.Where(u => collections.Contains(u.RdsCollectionID) && u.NewRecord != true).Select(u => u.AccountID).Distinct().Count();
    }

    /// <summary>The accounts in a collection of any organization of the space.</summary>
    public int[] GetAllRdsAccountIds(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var collections = SpaceCollections(packageId).Select(c => c.ID);
        return _db.RDSCollectionUsers.Where(u => collections.Contains(u.RdsCollectionID)).Select(u => u.AccountID).Distinct().OrderBy(id => id).ToArray();
    }

    /// <summary>The distinct RDS users of the space's collections, the ones that <see cref="QuotaUsers"/> counts.</summary>
    private HashSet<int> SpaceRdsAccounts(int packageId)
    {
        var collections = SpaceCollections(packageId).Select(c => c.ID);
        return _db.RDSCollectionUsers.Where(u => collections.Contains(u.RdsCollectionID) && u.MarkedForDeletion != true)
            .Select(u => u.AccountID).Distinct().ToHashSet();
    }

    /// <summary>The plan's RDS.Users quota error, in the form the pages look for, when the new accounts go over it.</summary>
    private ResultObject? UsersQuotaError(int packageId, IEnumerable<int> accountIds)
    {
        var held = SpaceRdsAccounts(packageId);
        var adding = accountIds.Distinct().Count(id => !held.Contains(id));
        return adding == 0 || QuotaAllows(packageId, QuotaUsers, held.Count, adding)
            ? null
            : Fail<ResultObject>(ErrorUsersQuota, new Exception());
    }

    /// <summary>Adds the accounts (of the collection's organization) as new rows, within the plan's RDS.Users quota.</summary>
    public ResultObject AddNewRdsCollectionUsers(int packageId, int collectionId, List<OrganizationUser> users)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out _);
        if (denied != null)
            return Fail<ResultObject>(denied);
        var ids = (users ?? []).Select(u => u.AccountId).Distinct().ToList();
        var accounts = _db.ExchangeAccounts.Where(a => ids.Contains(a.AccountID) && a.ItemID == row.ItemID).Select(a => a.AccountID).ToList();
        if (accounts.Count != ids.Count)
            return Fail<ResultObject>(ErrorAccessDenied);
        var packageOfOrg = _db.ServiceItems.Where(i => i.ItemID == row.ItemID).Select(i => i.PackageID).FirstOrDefault() ?? packageId;
        var existing = _db.RDSCollectionUsers.Where(u => u.RdsCollectionID == row.ID).Select(u => u.AccountID).ToHashSet();
        var fresh = accounts.Where(id => !existing.Contains(id)).ToList();
        var over = UsersQuotaError(packageOfOrg, fresh);
        if (over != null)
            return over;
        foreach (var id in fresh)
            _db.RDSCollectionUsers.Add(new RDSCollectionUsersEntity { RdsCollectionID = row.ID, AccountID = id, NewRecord = true, IsLocalAdmin = false });
        _db.SaveChanges();
        return Ok();
    }

    public void RDSCollectionUsersMarkForDeletion(int collectionId, List<OrganizationUser> users) =>
        Mark(collectionId, users, r => r.MarkedForDeletion = true);

    public void RDSLocalAdminsMarkForDeletion(int collectionId, List<OrganizationUser> users) =>
        Mark(collectionId, users, r => r.AdminMarkedForDeletion = true);

    public void AddNewRdsLocalAdmins(int collectionId, List<OrganizationUser> users) =>
        Mark(collectionId, users, r =>
        {
            if (r.IsLocalAdmin == true)
                return;
            r.IsLocalAdmin = true;
            r.AdminNewRecord = true;
        });

    private void Mark(int collectionId, List<OrganizationUser>? users, Action<RDSCollectionUsersEntity> change)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out _);
        if (denied != null)
            throw new UnauthorizedAccessException($"The signed-in user may not change RDS collection {collectionId}.");
        var ids = (users ?? []).Select(u => u.AccountId).ToList();
        foreach (var r in _db.RDSCollectionUsers.Where(u => u.RdsCollectionID == row.ID && ids.Contains(u.AccountID)))
            change(r);
        _db.SaveChanges();
    }

    /// <summary>Drops the user changes that the host did not get: new rows go, marks are cleared.</summary>
    public void RdsCollectionUsersResetParams(int collectionId)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out _);
        if (denied != null)
            throw new UnauthorizedAccessException($"The signed-in user may not change RDS collection {collectionId}.");
        var rows = _db.RDSCollectionUsers.Where(u => u.RdsCollectionID == row.ID).ToList();
        _db.RDSCollectionUsers.RemoveRange(rows.Where(r => r.NewRecord == true));
        rows.Where(r => r.NewRecord != true).ToList().ForEach(r => r.MarkedForDeletion = false);
        _db.SaveChanges();
    }

    /// <summary>Drops the administrator changes that the host did not get.</summary>
    public void RDSCollectionUsersResetLocalAdmins(int collectionId)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out _);
        if (denied != null)
            throw new UnauthorizedAccessException($"The signed-in user may not change RDS collection {collectionId}.");
        foreach (var r in _db.RDSCollectionUsers.Where(u => u.RdsCollectionID == row.ID))
        {
            if (r.AdminNewRecord == true)
                r.IsLocalAdmin = false;
            r.AdminNewRecord = false;
            r.AdminMarkedForDeletion = false;
        }
        _db.SaveChanges();
    }

    /// <summary>The account's directory name as the host knows it.</summary>
    private static string HostName(ExchangeAccountsEntity a) =>
        !string.IsNullOrEmpty(a.SamAccountName) ? a.SamAccountName : a.UserPrincipalName ?? a.AccountName ?? "";

    /// <summary>
    /// Sends the collection's users (its rows less those marked) to the host, then settles the rows: marked ones go,
    /// new ones become current.
    /// </summary>
    public ResultObject SetUsersToRdsCollection(int itemId, int collectionId)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out var orgId);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        var rows = UserRows(row.ID);
        var users = rows.Where(r => r.Row.MarkedForDeletion != true).Select(r => HostName(r.Account)).ToList();
        var result = Try(() => OrgProxy(itemId).SetUsersInCollection(orgId, row.Name, users, O365(itemId)));
        if (!result.IsSuccess)
            return result;
        _db.RDSCollectionUsers.RemoveRange(rows.Where(r => r.Row.MarkedForDeletion == true).Select(r => r.Row));
        foreach (var (r, _) in rows.Where(r => r.Row.MarkedForDeletion != true))
            r.NewRecord = false;
        _db.SaveChanges();
        return result;
    }

    /// <summary>Puts one user in exactly the organization's collections listed (within the plan's RDS.Users quota).</summary>
    public ResultObject SetUserToRDSCollections(int itemId, int accountId, List<int> rdsCollectionIds)
    {
        var denied = CheckOrgWrite(itemId, out var item, out var orgId);
        if (denied != null)
            return Fail<ResultObject>(denied);
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId && a.ItemID == itemId);
        if (account == null)
            return Fail<ResultObject>(ErrorAccessDenied);
        var wanted = (rdsCollectionIds ?? []).ToHashSet();
        if (wanted.Count > 0)
        {
            var over = UsersQuotaError(item.PackageID ?? 0, [accountId]);
            if (over != null)
                return over;
        }
        var proxy = OrgProxy(itemId);
        var o365 = O365(itemId);
        foreach (var collection in _db.RDSCollections.Where(c => c.ItemID == itemId).ToList())
        {
            var row = _db.RDSCollectionUsers.FirstOrDefault(u => u.RdsCollectionID == collection.ID && u.AccountID == accountId);
            var isIn = wanted.Contains(collection.ID);
            if (isIn == (row != null))
                continue;
            var others = UserRows(collection.ID).Where(r => r.Account.AccountID != accountId).Select(r => HostName(r.Account)).ToList();
            if (isIn)
                others.Add(HostName(account));
            var result = Try(() => proxy.SetUsersInCollection(orgId, collection.Name, others, o365));
            if (!result.IsSuccess)
                return result;
            if (isIn)
                _db.RDSCollectionUsers.Add(new RDSCollectionUsersEntity { RdsCollectionID = collection.ID, AccountID = accountId, NewRecord = false, IsLocalAdmin = false });
            else
                _db.RDSCollectionUsers.Remove(row!);
            _db.SaveChanges();
        }
        return Ok();
    }

    /// <summary>Sends the collection's local administrators (less those marked) to its hosts, then settles the marks.</summary>
    public ResultObject SaveRdsCollectionLocalAdmins(int collectionId)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out var orgId);
        if (denied != null)
            return Fail<ResultObject>(denied);
        var rows = UserRows(row.ID);
        var admins = rows.Where(r => r.Row.IsLocalAdmin == true && r.Row.AdminMarkedForDeletion != true).Select(r => HostName(r.Account)).ToList();
        var hosts = _db.RDSServers.Where(s => s.RdsCollectionID == row.ID).Select(s => s.FqdName).ToList();
        var result = Try(() => OrgProxy(row.ItemID).SaveRdsCollectionLocalAdmins(admins, hosts, orgId, row.Name, O365(row.ItemID)));
        if (!result.IsSuccess)
            return result;
        foreach (var (r, _) in rows)
        {
            if (r.AdminMarkedForDeletion == true)
                r.IsLocalAdmin = false;
            r.AdminMarkedForDeletion = false;
            r.AdminNewRecord = false;
        }
        _db.SaveChanges();
        return result;
    }

    /// <summary>Sends the recorded local administrators to the collection's hosts again (a host that joined later gets them).</summary>
    public Task UpdateRDSLocalAdmins(int collectionId)
    {
        var row = DemandCollection(collectionId);
        var (_, orgId) = Org(row.ItemID);
        var admins = UserRows(row.ID).Where(r => r.Row.IsLocalAdmin == true && r.Row.AdminNewRecord != true).Select(r => HostName(r.Account)).ToList();
        var hosts = _db.RDSServers.Where(s => s.RdsCollectionID == row.ID).Select(s => s.FqdName).ToList();
        OrgProxy(row.ItemID).SaveRdsCollectionLocalAdmins(admins, hosts, orgId, row.Name, O365(row.ItemID));
        return Task.CompletedTask;
    }

    #region Remote applications

    /// <summary>The organization's collection by name, for a caller who reaches the organization.</summary>
    private RDSCollectionsEntity OrgCollection(int itemId, string collectionName)
    {
        Org(itemId);
        return _db.RDSCollections.FirstOrDefault(c => c.ItemID == itemId && c.Name == collectionName)
            ?? throw new InvalidOperationException($"The organization has no RDS collection {collectionName}.");
    }

    public List<RemoteApplication> GetCollectionRemoteApplications(int itemId, string collectionName)
    {
        var row = OrgCollection(itemId, collectionName);
        return (OrgProxy(itemId).GetCollectionRemoteApplications(row.Name) ?? []).ToList();
    }

    /// <summary>The start menu programs of the collection's hosts that it does not publish yet.</summary>
    public List<StartMenuApp> GetAvailableRemoteApplications(int itemId, string collectionName, int collectionId)
    {
        var row = collectionId > 0 ? DemandCollection(collectionId) : OrgCollection(itemId, collectionName);
        var proxy = OrgProxy(row.ItemID);
        var published = (proxy.GetCollectionRemoteApplications(row.Name) ?? []).Select(a => a.FilePath ?? "").ToHashSet(StringComparer.OrdinalIgnoreCase);
        return (proxy.GetAvailableRemoteApplications(row.Name) ?? []).Where(a => !published.Contains(a.FilePath ?? "")).ToList();
    }

    public ResultObject AddRemoteApplicationToCollection(int itemId, RdsCollection collection, RemoteApplication application)
    {
        var denied = CheckCollectionWrite(collection?.Id ?? 0, out var row, out _);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        if (string.IsNullOrWhiteSpace(application?.FilePath))
            return Fail<ResultObject>("REMOTE_DESKTOP_SERVICES_APPLICATION_PATH_MISSING");
        try
        {
            return OrgProxy(itemId).AddRemoteApplication(row.Name, application) ?? Ok();
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
    }

    public ResultObject RemoveRemoteApplicationFromCollection(int itemId, RdsCollection collection, RemoteApplication application)
    {
        var denied = CheckCollectionWrite(collection?.Id ?? 0, out var row, out _);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        try
        {
            return OrgProxy(itemId).RemoveRemoteApplication(row.Name, application) ? Ok() : Fail<ResultObject>(ErrorProvider);
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
    }

    /// <summary>Publishes exactly the applications listed (matched by alias): the others are removed, the new ones added.</summary>
    public ResultObject SetRemoteApplicationsToRdsCollection(int itemId, int collectionId, List<RemoteApplication> remoteApps)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out _);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        var wanted = (remoteApps ?? []).Where(a => !a.IsFullDesktop).ToList();
        var proxy = OrgProxy(itemId);
        try
        {
            var current = (proxy.GetCollectionRemoteApplications(row.Name) ?? []).ToList();
            static string Key(RemoteApplication a) => string.IsNullOrEmpty(a.Alias) ? a.FilePath ?? "" : a.Alias;
            var wantedKeys = wanted.Select(Key).ToHashSet(StringComparer.OrdinalIgnoreCase);
            var currentKeys = current.Select(Key).ToHashSet(StringComparer.OrdinalIgnoreCase);
            foreach (var app in current.Where(a => !wantedKeys.Contains(Key(a))))
                proxy.RemoveRemoteApplication(row.Name, app);
            // One by one: Core.Server's AddRemoteApplications route reads a list where the proxy sends an array.
            foreach (var app in wanted.Where(a => !currentKeys.Contains(Key(a))))
            {
                var added = proxy.AddRemoteApplication(row.Name, app);
                if (added != null && !added.IsSuccess)
                    return added;
            }
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
        return Ok();
    }

    /// <summary>The collection's alias on the host: the recorded one, else the host's answer (then recorded).</summary>
    private string Alias(RDSCollectionsEntity row)
    {
        if (!string.IsNullOrEmpty(row.Alias))
            return row.Alias;
        var alias = OrgProxy(row.ItemID).GetRdsCollectionAlias(row.Name);
        if (!string.IsNullOrEmpty(alias))
        {
            row.Alias = alias;
            _db.SaveChanges();
        }
        return alias ?? row.Name;
    }

    public void SetFullDesktopSettings(int itemId, int collectionId, RdsFullDesktopSettings settings)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out _);
        if (denied != null || row.ItemID != itemId)
            throw new UnauthorizedAccessException($"The signed-in user may not change RDS collection {collectionId}.");
        OrgProxy(itemId).SetFullDesktopSettings(Alias(row), settings ?? new RdsFullDesktopSettings());
    }

    public RdsFullDesktopSettings GetFullDesktopSettings(int itemId, int collectionId)
    {
        var row = DemandCollection(collectionId);
        return OrgProxy(row.ItemID).GetFullDesktopSettings(Alias(row)) ?? new RdsFullDesktopSettings();
    }

    public List<string> GetApplicationUserGroups(int itemId, int collectionId, RemoteApplication remoteApp)
    {
        var row = DemandCollection(collectionId);
        return (OrgProxy(row.ItemID).GetApplicationUserGroups(row.Name, remoteApp?.DisplayName ?? "") ?? []).ToList();
    }

    /// <summary>Limits the application to the organization's groups named (none: all the collection's users).</summary>
    public ResultObject SetApplicationUserGroups(int itemId, int collectionId, RemoteApplication remoteApp, List<string> userGroups)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out _);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        try
        {
            return OrgProxy(itemId).SetApplicationUserGroups(row.Name, remoteApp, (userGroups ?? []).ToArray()) ? Ok() : Fail<ResultObject>(ErrorProvider);
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
    }

    #endregion

    #region Sessions and messages

    /// <summary>The sessions on the collection's hosts (or on all the organization's collections'), each with its organization and collection.</summary>
    public List<RdsUserSession> GetRdsUserSessions(int? collectionId, int? itemId)
    {
        var collections = collectionId is int c
            ? [DemandCollection(c)]
            : itemId is int i
                ? GetOrganizationRdsCollections(i).Select(x => _db.RDSCollections.First(r => r.ID == x.Id)).ToList()
                : new List<RDSCollectionsEntity>();
        var result = new List<RdsUserSession>();
        foreach (var row in collections)
        {
            foreach (var s in OrgProxy(row.ItemID).GetRdsUserSessions(row.Name) ?? [])
            {
                s.ItemId = row.ItemID;
                s.CollectionName = row.Name;
                result.Add(s);
            }
        }
        return result;
    }

    public ResultObject LogOffRdsUser(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId)
    {
        var denied = CheckOrgWrite(itemId, out _, out _);
        if (denied != null)
            return Fail<ResultObject>(denied);
        if (!_db.RDSServers.Any(s => s.ItemID == itemId && (s.FqdName == hostServer || s.Name == hostServer || s.NetBiosName == hostServer)))
            return Fail<ResultObject>(ErrorServerNotFound);
        return Try(() => Proxy(ServiceFor(itemId, azureServiceId, serverId)).LogOffRdsUser(unifiedSessionId, hostServer));
    }

    public ResultObject RdsCollectionLogOffRdsUser(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId) =>
        LogOffRdsUser(itemId, unifiedSessionId, hostServer, serverId, azureServiceId);

    /// <summary>Shows the message in the sessions named (each on a host of the organization) and records it on the collection.</summary>
    public ResultObject SendMessage(RdsMessageRecipient[] recipients, string text, int itemId, int rdsCollectionId, string userName)
    {
        var denied = CheckCollectionWrite(rdsCollectionId, out var row, out _);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        if (string.IsNullOrWhiteSpace(text))
            return Fail<ResultObject>("REMOTE_DESKTOP_SERVICES_MESSAGE_EMPTY");
        var result = Try(() => OrgProxy(itemId).SendMessage(recipients ?? [], text));
        if (!result.IsSuccess)
            return result;
        _db.RDSMessages.Add(new RDSMessagesEntity
        {
            RdsCollectionID = row.ID,
            MessageText = text,
            Username = string.IsNullOrEmpty(userName) ? _security.UserName ?? "" : userName,
            Date = DateTime.UtcNow,
        });
        _db.SaveChanges();
        return result;
    }

    /// <summary>The collection's messages, newest first; none for a collection that doesn't exist (the users page asks before one is chosen).</summary>
    public List<RdsMessage> GetRdsMessagesByCollectionId(int rdsCollectionId)
    {
        if (FindCollection(rdsCollectionId) is not { } row)
            return [];
        return _db.RDSMessages.Where(m => m.RdsCollectionID == row.ID).OrderByDescending(m => m.Date).AsEnumerable()
            .Select(m => new RdsMessage { Id = m.ID, RdsCollectionId = m.RdsCollectionID, MessageText = m.MessageText, UserName = m.Username, Date = m.Date })
            .ToList();
    }

    #endregion
}
