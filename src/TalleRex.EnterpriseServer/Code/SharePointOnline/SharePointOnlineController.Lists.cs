using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.SharePointOnline;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.SharePointOnlineServices;
using LibraryUserPermission = TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission;

namespace TalleRex.EnterpriseServer.Code.SharePointOnline;

/// <summary>
/// The lists of the organization's sites, the permission levels its users and groups hold on them, and the OneDrive
/// shortcuts that the panel gives its users to a library (SharepointOnlineOneDriveShortcuts and the per-user overrides,
/// drive items and sync states under them).
/// </summary>
public partial class SharePointOnlineController
{
    private const string DocumentLibraryType = "DocumentLibrary";

    #region Lists

    public List<SiteList> GetSiteContexts(int itemId, string siteUrl) =>
        Read(itemId, (p, s) => p.GetSiteContexts(s, siteUrl))?.ToList() ?? [];

    public string GetSiteListName(int itemId, string siteUrl, Guid id) => Read(itemId, (p, s) => p.GetSharePointListNameById(s, siteUrl, id));

    /// <summary>The document libraries of every site of the tenant; a site whose lists can't be read is left out.</summary>
    public List<SiteListOfSite> GetAllDocumentsLibraries(int itemId)
    {
        var org = DemandOrg(itemId);
        var proxy = Proxy(org);
        var tenant = Tenant(org);
        var result = new List<SiteListOfSite>();
        foreach (var site in proxy.GetAllSharePointOnlineSiteCollections(tenant, false) ?? [])
        {
            try
            {
                result.AddRange(Libraries(proxy.GetSiteContexts(tenant, site.Url), site.Url, site.Title));
            }
            catch (Exception)
            {
                // A site the app can't open (locked, being deleted) has no libraries to offer.
            }
        }
        return result;
    }

    public List<SiteListOfSite> GetSiteDocumentsLibraries(int itemId, string siteUrl, string siteTitle) =>
        Libraries(Read(itemId, (p, s) => p.GetSiteContexts(s, siteUrl)), siteUrl, siteTitle);

    private static List<SiteListOfSite> Libraries(IEnumerable<SiteList>? lists, string siteUrl, string siteTitle) =>
        (lists ?? []).Where(l => string.Equals(l.Type, DocumentLibraryType, StringComparison.OrdinalIgnoreCase))
            .OrderBy(l => l.Name, StringComparer.OrdinalIgnoreCase)
            .Select(l => new SiteListOfSite { Id = l.Id, Name = l.Name, SiteUrl = siteUrl, SiteTitle = siteTitle }).ToList();

    #endregion

    #region Permissions

    /// <summary>The organization's Microsoft 365 users and groups that a list's permissions may name.</summary>
    public ExchangeAccount[] GetO365AccountsForPermissions(int orgItemId)
    {
        DemandOrg(orgItemId);
        return O365Accounts(orgItemId).Select(UserController.ToExchangeAccount).ToArray();
    }

    private List<ExchangeAccountsEntity> O365Accounts(int orgItemId) =>
        _db.ExchangeAccounts.Where(a => a.ItemID == orgItemId && a.IsO365Account && a.MailboxDeleted != true
                                        && a.AccountType != (int)ExchangeAccountType.DeletedUser && a.AccountType != (int)ExchangeAccountType.Contact)
            .OrderBy(a => a.DisplayName).ToList();

    private ExchangeAccount[] O365AccountModels(int orgItemId) => O365Accounts(orgItemId).Select(UserController.ToExchangeAccount).ToArray();

    public List<LibraryUserPermission> GetListUserPermissions(int itemId, string siteUrl, string listName)
    {
        var org = DemandOrg(itemId);
        var result = Proxy(org).GetListUserPermissions(Tenant(org), siteUrl, O365AccountModels(itemId), listName);
        return result?.Result?.ToList() ?? [];
    }

    /// <summary>Who holds what on the list, group members included, each with the OneDrive shortcut override that the panel keeps for them.</summary>
    public List<LibraryUserPermission> GetListUserPermissionsRecursive(int itemId, string siteUrl, Guid id)
    {
        var org = DemandOrg(itemId);
        var result = Proxy(org).GetListUserPermissionsById(Tenant(org), siteUrl, O365AccountModels(itemId), id);
        var permissions = result?.Result?.ToList() ?? [];
        AddShortcutStates(itemId, siteUrl, id, permissions);
        return permissions;
    }

    /// <summary>A group's members as they get the group's permission levels on the list, with their shortcut overrides.</summary>
    public List<LibraryUserPermission> GetGroupMembersWithOverrides(int orgItemId, string siteUrl, Guid listId, string groupDisplayName, List<RoleDefinition> permissionLevels)
    {
        var members = Read(orgItemId, (p, s) => p.GetO365GroupMembers(s, groupDisplayName)) ?? [];
        var levels = permissionLevels ?? [];
        var known = O365Accounts(orgItemId).Where(a => a.UserPrincipalName != null)
            .GroupBy(a => a.UserPrincipalName!, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
        var result = members.Select(m => new LibraryUserPermission
        {
            User = m.UserPrincipalName != null && known.TryGetValue(m.UserPrincipalName, out var a) ? UserController.ToExchangeAccount(a) : m,
            UserPrincipalName = m.UserPrincipalName!,
            MemberType = MemberType.User,
            PermissionLevels = levels.ToList(),
            PermissionLevelsStr = string.Join(", ", levels),
        }).OrderBy(p => p.UserPrincipalName, StringComparer.OrdinalIgnoreCase).ToList();
        AddShortcutStates(orgItemId, siteUrl, listId, result);
        return result;
    }

    /// <summary>One user's levels on the list (none when the tenant answers nothing).</summary>
    public LibraryUserPermission GetListOneUserPermissions(int itemId, string userPrincipalName, string siteUrl, Guid listId)
    {
        var org = DemandOrg(itemId);
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.ItemID == itemId && a.UserPrincipalName == userPrincipalName) is { } entity
            ? UserController.ToExchangeAccount(entity)
            : new ExchangeAccount { UserPrincipalName = userPrincipalName, ItemId = itemId };
        var permission = Proxy(org).GetListOneUserPermissions(Tenant(org), siteUrl, account, listId)?.Result
                         ?? new LibraryUserPermission { User = account, UserPrincipalName = userPrincipalName };
        permission.PermissionLevels ??= [];
        return permission;
    }

    public void AddListUserPermissionLevel(int itemId, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
    {
        var org = DemandOrgForChange(itemId);
        Change(org, "ADD_LIST_PERMISSION", $"{userPrincipalName} {roleDefinition}",
            (p, s) => p.AddListUserPermissionLevel(s, siteUrl, userPrincipalName, listId, roleDefinition));
    }

    public void RemoveListUserPermissionLevel(int itemId, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
    {
        var org = DemandOrgForChange(itemId);
        Change(org, "REMOVE_LIST_PERMISSION", $"{userPrincipalName} {roleDefinition}",
            (p, s) => p.RemoveListUserPermissionLevel(s, siteUrl, userPrincipalName, listId, roleDefinition));
    }

    #endregion

    #region OneDrive shortcuts

    private IQueryable<SharepointOnlineOneDriveShortcutsEntity> LiveShortcuts(int orgItemId) =>
        _db.SharepointOnlineOneDriveShortcuts.Where(s => s.OrgItemId == orgItemId && s.DeletedAt == null);

    private SharepointOnlineOneDriveShortcutsEntity? FindShortcut(int orgItemId, string siteUrl, Guid listId)
    {
        var url = Key(siteUrl);
        return LiveShortcuts(orgItemId).Where(s => s.ListId == listId).ToList()
            .FirstOrDefault(s => string.Equals(Key(s.SiteUrl), url, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Each user's override of the library's shortcut and the state of its last sync, down into group members.</summary>
    private void AddShortcutStates(int orgItemId, string siteUrl, Guid listId, IEnumerable<LibraryUserPermission> permissions)
    {
        var shortcut = FindShortcut(orgItemId, siteUrl, listId);
        if (shortcut == null)
            return;
        var overrides = _db.SharepointOnlineOneDriveShortcutOverride.Where(o => o.ShortcutId == shortcut.Id).ToList();
        var states = _db.SharepointOnlineOneDriveShortcutSyncStatus.Where(s => s.ShortcutId == shortcut.Id).ToList();
        void Apply(LibraryUserPermission permission)
        {
            var upn = permission.UserPrincipalName ?? permission.User?.UserPrincipalName;
            if (upn != null)
            {
                var o = overrides.FirstOrDefault(x => string.Equals(x.UserPrincipalName, upn, StringComparison.OrdinalIgnoreCase));
                permission.ShortcutOverrideEnabled = o != null;
                permission.OverridenShortcutName = o?.Name!;
                var state = states.Where(x => string.Equals(x.UserPrincipalName, upn, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(x => x.LastSyncDate).FirstOrDefault();
                if (state != null)
                {
                    permission.ShortcutSyncStatus = (OneDriveShortcutSyncStatus)state.Status;
                    permission.ShortcutSyncMessage = state.Message;
                }
            }
            foreach (var member in permission.Members ?? [])
                Apply(member);
        }
        foreach (var permission in permissions)
            Apply(permission);
    }

    public string GetOneDriveShortcutName(int orgItemId, string siteUrl, Guid listId)
    {
        DemandOrg(orgItemId);
        return FindShortcut(orgItemId, siteUrl, listId)?.Name!;
    }

    /// <summary>
    /// Names the shortcut that the library's users get in their OneDrive; an empty name withdraws it. The users'
    /// shortcuts made already are renamed (or deleted) in their drives, and each user's outcome is kept as its sync state.
    /// </summary>
    public void SetOneDriveShortcut(int orgItemId, string siteUrl, Guid listId, string listName, string name)
    {
        var org = DemandOrgForChange(orgItemId);
        var shortcut = FindShortcut(orgItemId, siteUrl, listId);
        if (string.IsNullOrWhiteSpace(name))
        {
            if (shortcut == null)
                return;
            shortcut.DeletedAt = DateTime.UtcNow;
            _db.SaveChanges();
            SyncUsers(org, shortcut, (p, s, user) => p.DeleteOneDriveSharepointShortcut(s, user.UserPrincipalName, user.DriveItemId), true);
            return;
        }
        if (shortcut == null)
        {
            _db.SharepointOnlineOneDriveShortcuts.Add(new SharepointOnlineOneDriveShortcutsEntity
            {
                OrgItemId = orgItemId, SiteUrl = Key(siteUrl), ListId = listId, ListName = listName ?? "", Name = name.Trim(),
            });
            _db.SaveChanges();
            return;
        }
        var renamed = shortcut.Name != name.Trim();
        shortcut.Name = name.Trim();
        shortcut.ListName = listName ?? shortcut.ListName;
        _db.SaveChanges();
        if (renamed)
        {
            var overridden = _db.SharepointOnlineOneDriveShortcutOverride.Where(o => o.ShortcutId == shortcut.Id)
                .Select(o => o.UserPrincipalName).ToList();
            SyncUsers(org, shortcut, (p, s, user) =>
            {
                if (!overridden.Contains(user.UserPrincipalName, StringComparer.OrdinalIgnoreCase))
                {
                    p.RenameOneDriveSharepointShortcut(s, user.UserPrincipalName, user.DriveItemId, shortcut.Name);
                    user.ShortcutName = shortcut.Name;
                }
            }, false);
        }
    }

    /// <summary>Runs the work for every user who has the shortcut in their drive and records how it went for each.</summary>
    private void SyncUsers(MicrosoftOnlineServicesProxy? proxy, Organization org,
        SharepointOnlineOneDriveShortcutsEntity shortcut, Action<MicrosoftOnlineServicesProxy, OrganizationO365Settings, SharepointOnlineOneDriveShortcutUsersEntity> work, bool dropUsers)
    {
        var users = _db.SharepointOnlineOneDriveShortcutUsers.Where(u => u.ShortcutId == shortcut.Id && u.DriveItemId != null).ToList();
        if (users.Count == 0)
            return;
        proxy ??= Proxy(org);
        var tenant = Tenant(org);
        foreach (var user in users)
        {
            var state = _db.SharepointOnlineOneDriveShortcutSyncStatus.FirstOrDefault(s => s.ShortcutId == shortcut.Id && s.UserPrincipalName == user.UserPrincipalName);
            if (state == null)
                _db.SharepointOnlineOneDriveShortcutSyncStatus.Add(state = new SharepointOnlineOneDriveShortcutSyncStatusEntity { ShortcutId = shortcut.Id, UserPrincipalName = user.UserPrincipalName, Message = "" });
            try
            {
                work(proxy, tenant, user);
                state.Status = (byte)OneDriveShortcutSyncStatus.Ok;
                state.Message = "";
                if (dropUsers)
                    _db.SharepointOnlineOneDriveShortcutUsers.Remove(user);
            }
            catch (Exception ex)
            {
                state.Status = (byte)OneDriveShortcutSyncStatus.Error;
                state.Message = ex.Message;
            }
            state.LastSyncDate = DateTime.UtcNow;
        }
        _db.SaveChanges();
    }

    private void SyncUsers(Organization org, SharepointOnlineOneDriveShortcutsEntity shortcut,
        Action<MicrosoftOnlineServicesProxy, OrganizationO365Settings, SharepointOnlineOneDriveShortcutUsersEntity> work, bool dropUsers) =>
        SyncUsers(null, org, shortcut, work, dropUsers);

    /// <summary>
    /// The library shortcuts checked against who may read each library (its permissions, group members included): a user
    /// whose drive lacks the shortcut, or whose last sync of it failed, is an error. Unless only finding them, the shortcut
    /// is made in that user's drive under its name (the user's own where overridden) and the outcome kept as the user's
    /// sync state. Answers each error found with what became of it.
    /// </summary>
    public List<(string Shortcut, string UserPrincipalName, string Outcome)> RepairOneDriveShortcuts(int orgItemId, bool findErrorsOnly)
    {
        var org = findErrorsOnly ? DemandOrg(orgItemId) : DemandOrgForChange(orgItemId);
        var result = new List<(string, string, string)>();
        foreach (var shortcut in LiveShortcuts(orgItemId).Where(s => s.ListId != null).ToList())
        {
            var upns = GetListUserPermissionsRecursive(orgItemId, shortcut.SiteUrl, shortcut.ListId!.Value)
                .SelectMany(p => new[] { p }.Concat(p.Members ?? [])).Where(p => p.MemberType == MemberType.User)
                .Select(p => p.UserPrincipalName ?? p.User?.UserPrincipalName).Where(u => !string.IsNullOrEmpty(u)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            foreach (var upn in upns)
            {
                var user = _db.SharepointOnlineOneDriveShortcutUsers.FirstOrDefault(u => u.ShortcutId == shortcut.Id && u.UserPrincipalName == upn);
                var state = _db.SharepointOnlineOneDriveShortcutSyncStatus.FirstOrDefault(s => s.ShortcutId == shortcut.Id && s.UserPrincipalName == upn);
                var error = user?.DriveItemId == null ? "no shortcut in the user's OneDrive"
                    : state?.Status == (byte)OneDriveShortcutSyncStatus.Error ? state.Message : null;
                if (error == null)
                    continue;
                if (findErrorsOnly)
                {
                    result.Add((shortcut.Name, upn!, error));
                    continue;
                }
                var name = _db.SharepointOnlineOneDriveShortcutOverride.Where(o => o.ShortcutId == shortcut.Id && o.UserPrincipalName == upn).Select(o => o.Name).FirstOrDefault() ?? shortcut.Name;
                if (state == null)
                    _db.SharepointOnlineOneDriveShortcutSyncStatus.Add(state = new SharepointOnlineOneDriveShortcutSyncStatusEntity { ShortcutId = shortcut.Id, UserPrincipalName = upn!, Message = "" });
                try
                {
                    var driveItemId = Proxy(org).AddOneDriveSharepointShortcut(Tenant(org), upn, name, shortcut.SiteUrl, shortcut.ListId.Value);
                    if (user == null)
                        _db.SharepointOnlineOneDriveShortcutUsers.Add(user = new SharepointOnlineOneDriveShortcutUsersEntity { ShortcutId = shortcut.Id, UserPrincipalName = upn! });
                    (user.DriveItemId, user.ShortcutName, state.Status, state.Message) = (driveItemId, name, (byte)OneDriveShortcutSyncStatus.Ok, "");
                    result.Add((shortcut.Name, upn!, $"{error}: repaired"));
                }
                catch (Exception ex)
                {
                    (state.Status, state.Message) = ((byte)OneDriveShortcutSyncStatus.Error, ex.Message);
                    result.Add((shortcut.Name, upn!, $"{error}: not repaired ({ex.Message})"));
                }
                state.LastSyncDate = DateTime.UtcNow;
                _db.SaveChanges();
            }
        }
        return result;
    }

    /// <summary>The organization's library shortcuts with how their users' syncs went.</summary>
    public ICollection<SharepointOnlineOneDriveShortcut> GetOneDriveShoutcuts(int orgItemId)
    {
        DemandOrg(orgItemId);
        var shortcuts = LiveShortcuts(orgItemId).OrderBy(s => s.Name).ToList();
        var ids = shortcuts.Select(s => s.Id).ToList();
        var states = _db.SharepointOnlineOneDriveShortcutSyncStatus.Where(s => ids.Contains(s.ShortcutId)).ToList();
        return shortcuts.Select(s =>
        {
            var mine = states.Where(x => x.ShortcutId == s.Id).ToList();
            return new SharepointOnlineOneDriveShortcut
            {
                SiteId = SharePointOnlineSiteCollection.GetId(s.SiteUrl),
                SiteUrl = s.SiteUrl,
                ListId = s.ListId ?? Guid.Empty,
                ListName = s.ListName,
                Name = s.Name,
                SyncErrorCount = mine.Count(x => x.Status == (byte)OneDriveShortcutSyncStatus.Error),
                SyncWarningCount = mine.Count(x => x.Status == (byte)OneDriveShortcutSyncStatus.Warning),
                LastSyncDate = mine.Count == 0 ? null : mine.Max(x => x.LastSyncDate),
            };
        }).ToList();
    }

    /// <summary>
    /// Gives the users their own name for the library's shortcut, or takes it back (they get the shortcut's name again);
    /// the shortcut is made under <paramref name="parentShourtcutName"/> when the library has none yet.
    /// </summary>
    public void SetOneDriveShoutcutsOverride(int orgItemId, string siteUrl, Guid listId, string listName, string parentShourtcutName,
        string[] userPrincipalNames, bool overriden, string shourtcutName)
    {
        DemandOrgForChange(orgItemId);
        if (overriden && string.IsNullOrWhiteSpace(shourtcutName))
            throw new ArgumentException("An overridden shortcut needs a name.", nameof(shourtcutName));
        var shortcut = FindShortcut(orgItemId, siteUrl, listId);
        if (shortcut == null)
        {
            if (string.IsNullOrWhiteSpace(parentShourtcutName))
                throw new InvalidOperationException("The library has no shortcut to override.");
            shortcut = new SharepointOnlineOneDriveShortcutsEntity
            {
                OrgItemId = orgItemId, SiteUrl = Key(siteUrl), ListId = listId, ListName = listName ?? "", Name = parentShourtcutName.Trim(),
            };
            _db.SharepointOnlineOneDriveShortcuts.Add(shortcut);
            _db.SaveChanges();
        }
        var upns = (userPrincipalNames ?? []).Where(u => !string.IsNullOrWhiteSpace(u)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        var current = _db.SharepointOnlineOneDriveShortcutOverride.Where(o => o.ShortcutId == shortcut.Id).ToList();
        foreach (var upn in upns)
        {
            var row = current.FirstOrDefault(o => string.Equals(o.UserPrincipalName, upn, StringComparison.OrdinalIgnoreCase));
            if (!overriden)
            {
                if (row != null)
                    _db.SharepointOnlineOneDriveShortcutOverride.Remove(row);
            }
            else if (row == null)
                _db.SharepointOnlineOneDriveShortcutOverride.Add(new SharepointOnlineOneDriveShortcutOverrideEntity { ShortcutId = shortcut.Id, UserPrincipalName = upn, Name = shourtcutName.Trim() });
            else
                row.Name = shourtcutName.Trim();
        }
        _db.SaveChanges();
    }

    #endregion
}
