using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.Helpers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using SystemSettings = TalleRex.EnterpriseServer.Base.System.SystemSettings;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// Users, customers and resellers, their settings and the administrator's policies. The peers half lives in
/// UserController.Peers.cs. Reads and writes of another account go through <see cref="SecurityContext.CheckUserAccess"/>;
/// business refusals come back as negative codes, which the portal turns into API errors.
/// </summary>
public partial class UserController : IUserController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly Tasks.ITaskManager _taskManager;
    private readonly System.ISystemController _systemController;
    // The spaces' controller, which deletes an account's spaces with it (it takes this service in turn).
    private readonly IServiceProvider? _services;

    private const string AuditSource = "USER";
    private const string StatusTaskName = "CHANGE_STATUS";
    private const string IpRestrictionsSettings = "TalleRexIPRestrictions";

    public const int ErrorUserAlreadyExists = -100;
    public const int ErrorUserNotFound = -101;
    public const int ErrorCannotDeleteOwnAccount = -102;
    public const int ErrorUserOwnsPackages = -103;
    public const int ErrorWrongOwner = -104;
    public const int ErrorPasswordPolicy = -110;
    public const int ErrorAccessDenied = -55;

    /// <summary>Settings groups read in this request, by user and name; dropped on every write (and by ClearUserSettingsCache).</summary>
    private readonly Dictionary<(int, string), UserSettings> _settingsCache = new();

    public UserController(EnterpriseServerContext db, SecurityContext security, ITaskManager taskManager, ISystemController systemController,
        IServiceProvider? services = null)
    {
        _services = services;
        _db = db;
        _security = security;
        _taskManager = taskManager;
        _systemController = systemController;
    }

    #region Users

    public bool HasAccessToUser(int userId) => _security.CanAccessUser(_db, userId);

    /// <summary>
    /// The user's record. The portal offers the global administrator to every account as a recipient (the peers
    /// picker of the notification groups, which reads it here): a signed-in caller that may not reach it gets its
    /// name and e-mail alone.
    /// </summary>
    public UserInfo GetUserById(int userId)
    {
        var user = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == userId);
        if (user == null)
            return null;
        if (IsRecipientOnly(userId))
            return new UserInfo { UserId = user.UserID, EffectiveUserId = user.UserID, RoleId = user.RoleID, StatusId = user.StatusID,
                Username = user.Username, FirstName = user.FirstName, LastName = user.LastName, Email = user.Email };
        _security.CheckUserAccess(_db, userId);
        return user.ToUserInfo();
    }

    /// <summary>The global administrator, for a signed-in caller that reaches it only as the recipient that every account may choose.</summary>
    private bool IsRecipientOnly(int userId) =>
        userId == DataBase.MigrationManager.AdministratorUserId && _security.IsAuthenticated && !_security.CanAccessUser(_db, userId);

    public TinyUser GetTinyUser(int userId)
    {
        var user = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == userId);
        if (user == null)
            return null;
        _security.CheckUserAccess(_db, userId);
        return user.ToTinyUser();
    }

    public UserRole? GetUserRoleById(int userId)
    {
        var role = _db.Users.Where(u => u.UserID == userId).Select(u => (int?)u.RoleID).FirstOrDefault();
        if (role == null)
            return null;
        _security.CheckUserAccess(_db, userId);
        return (UserRole)role.Value;
    }

    public string GetUserCompany(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.Users.Where(u => u.UserID == userId).Select(u => u.CompanyName).FirstOrDefault();
    }

    /// <summary>The Base64 of the user's thumbnail (its photo when there is no thumbnail); null when it has neither.</summary>
    public string GetUserImage(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return ReadUserImage(userId);
    }

    public string GetCurrentUserImage() => _security.IsAuthenticated ? ReadUserImage(_security.UserId) : null;

    private string ReadUserImage(int userId)
    {
        var fileId = _db.Users.Where(u => u.UserID == userId).Select(u => u.ThumbnailFileId ?? u.PhotoFileId).FirstOrDefault();
        return fileId == null ? null : _db.Files.Where(f => f.FileId == fileId).Select(f => f.Base64).FirstOrDefault();
    }

    public UserInfo GetCurrentLoggedEffectiveUser()
        => _security.IsAuthenticated ? _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == _security.EffectiveUserId).ToUserInfo() : null;

    public UserInfo GetUserByUsername(string username)
    {
        if (string.IsNullOrWhiteSpace(username))
            return null;
        var user = _db.Users.AsNoTracking().FirstOrDefault(u => u.Username == username.Trim());
        if (user == null)
            return null;
        _security.CheckUserAccess(_db, user.UserID);
        return user.ToUserInfo();
    }

    /// <summary>
    /// The accounts (no peers) below the owner: its direct children, the whole tree when recursive, or with
    /// includeChildCustomers also the customers that the owner's customers own in turn.
    /// </summary>
    public List<UserInfo> GetUsers(int ownerId, bool recursive, bool includeChildCustomers)
    {
        _security.CheckUserAccess(_db, ownerId);
        var result = new List<UsersEntity>();
        var level = new List<int> { ownerId };
        var first = true;
        while (level.Count > 0)
        {
            var children = _db.Users.AsNoTracking().Where(u => u.OwnerID != null && level.Contains(u.OwnerID.Value) && !u.IsPeer).ToList();
            result.AddRange(children);
            if (!recursive && !includeChildCustomers)
                break;
            level = children.Where(c => recursive || c.RoleID == (int)UserRole.User).Select(c => c.UserID).ToList();
            if (first && !recursive)
                level = children.Where(c => c.RoleID == (int)UserRole.User).Select(c => c.UserID).ToList();
            first = false;
        }
        return result.OrderBy(u => u.Username).Select(u => u.ToUserInfo()).ToList();
    }

    /// <summary>The number of accounts of the role in the user's tree, the user left out.</summary>
    public int GetUsersCount(int userId, UserRole userRole)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = SubtreeIds(userId, includePeers: false);
        return _db.Users.Count(u => ids.Contains(u.UserID) && u.RoleID == (int)userRole);
    }

    public DataSet GetUsersPaged(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows)
        => UsersPaged(userId, false, filterColumn, filterValue, statusId, roleId, sortColumn, startRow, maximumRows);

    public DataSet GetUsersPagedRecursive(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows)
        => UsersPaged(userId, true, filterColumn, filterValue, statusId, roleId, sortColumn, startRow, maximumRows);

    /// <summary>
    /// Table 0 holds the total of matching rows (its first cell, as the portal's paged lists read it), table 1 the
    /// page. A status or role of 0 matches all; the filter is a contains match ('*' and '%' are wildcards) on one
    /// column, or on user name, names, e-mail and company when no column is given; the sort is "Column [DESC]".
    /// </summary>
    private DataSet UsersPaged(int userId, bool recursive, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = recursive ? SubtreeIds(userId, includePeers: false) : _db.Users.Where(u => u.OwnerID == userId && !u.IsPeer).Select(u => u.UserID).ToList();
        var query = _db.Users.AsNoTracking().Where(u => ids.Contains(u.UserID));
        if (statusId > 0)
            query = query.Where(u => u.StatusID == statusId);
        if (roleId > 0)
            query = query.Where(u => u.RoleID == roleId);

        var owners = new Dictionary<int, string>();
        var rows = query.ToList();
        foreach (var ownerId in rows.Where(r => r.OwnerID.HasValue).Select(r => r.OwnerID.Value).Distinct())
            owners[ownerId] = _db.Users.Where(u => u.UserID == ownerId).Select(u => u.Username).FirstOrDefault();

        var table = UsersTable();
        foreach (var u in rows)
            AddUserRow(table, u, u.OwnerID.HasValue && owners.TryGetValue(u.OwnerID.Value, out var owner) ? owner : null);

        var view = new DataView(table);
        var filter = (filterValue ?? "").Trim().Replace("*", "").Replace("%", "");
        if (filter.Length > 0)
        {
            var escaped = filter.Replace("'", "''").Replace("[", "[[]").Replace("]", "[]]").Replace("[[[]]", "[[]");
            var columns = !string.IsNullOrWhiteSpace(filterColumn) && table.Columns.Contains(filterColumn.Trim())
                ? new[] { filterColumn.Trim() }
                : new[] { "Username", "FullName", "Email", "CompanyName" };
            view.RowFilter = string.Join(" OR ", columns.Select(c => $"CONVERT([{c}], 'System.String') LIKE '%{escaped}%'"));
        }
        view.Sort = SortExpression(table, sortColumn);

        var matching = view.ToTable();
        var page = matching.Clone();
        page.TableName = "Users";
        var take = maximumRows > 0 ? maximumRows : int.MaxValue;
        foreach (var row in matching.Rows.Cast<DataRow>().Skip(Math.Max(0, startRow)).Take(take))
            page.ImportRow(row);

        var count = new DataTable("Count");
        count.Columns.Add("RecordsCount", typeof(int));
        count.Rows.Add(matching.Rows.Count);

        var ds = new DataSet();
        ds.Tables.Add(count);
        ds.Tables.Add(page);
        return ds;
    }

    private static string SortExpression(DataTable table, string sortColumn)
    {
        var parts = (sortColumn ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || !table.Columns.Contains(parts[0]))
            return "Username ASC";
        var desc = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
        return $"[{parts[0]}] {(desc ? "DESC" : "ASC")}";
    }

    private static DataTable UsersTable()
    {
        var t = new DataTable("Users");
        t.Columns.Add("UserID", typeof(int));
        t.Columns.Add("OwnerID", typeof(int));
        t.Columns.Add("RoleID", typeof(int));
        t.Columns.Add("StatusID", typeof(int));
        t.Columns.Add("IsPeer", typeof(bool));
        t.Columns.Add("Username", typeof(string));
        t.Columns.Add("FirstName", typeof(string));
        t.Columns.Add("LastName", typeof(string));
        t.Columns.Add("FullName", typeof(string));
        t.Columns.Add("Email", typeof(string));
        t.Columns.Add("CompanyName", typeof(string));
        t.Columns.Add("SubscriberNumber", typeof(string));
        t.Columns.Add("Created", typeof(DateTime));
        t.Columns.Add("Changed", typeof(DateTime));
        t.Columns.Add("OwnerUsername", typeof(string));
        return t;
    }

    private static void AddUserRow(DataTable t, UsersEntity u, string ownerName)
    {
        t.Rows.Add(u.UserID, (object)u.OwnerID ?? DBNull.Value, u.RoleID, u.StatusID, u.IsPeer, u.Username, u.FirstName, u.LastName,
            $"{u.FirstName} {u.LastName}".Trim(), u.Email, u.CompanyName, u.SubscriberNumber,
            (object)u.Created ?? DBNull.Value, (object)u.Changed ?? DBNull.Value, ownerName);
    }

    /// <summary>
    /// The accounts (no peers) directly below the user: table 0 "UsersNumber", table 1 per "StatusID", table 2 per
    /// "RoleID", each with its "UsersNumber".
    /// </summary>
    public DataSet GetUsersSummary(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var children = _db.Users.Where(u => u.OwnerID == userId && !u.IsPeer).Select(u => new { u.StatusID, u.RoleID }).ToList();

        var all = new DataTable("Total");
        all.Columns.Add("UsersNumber", typeof(int));
        all.Rows.Add(children.Count);

        var byStatus = new DataTable("ByStatus");
        byStatus.Columns.Add("StatusID", typeof(int));
        byStatus.Columns.Add("UsersNumber", typeof(int));
        foreach (var g in children.GroupBy(c => c.StatusID).OrderBy(g => g.Key))
            byStatus.Rows.Add(g.Key, g.Count());

        var byRole = new DataTable("ByRole");
        byRole.Columns.Add("RoleID", typeof(int));
        byRole.Columns.Add("UsersNumber", typeof(int));
        foreach (var g in children.GroupBy(c => c.RoleID).OrderBy(g => g.Key))
            byRole.Rows.Add(g.Key, g.Count());

        var ds = new DataSet();
        ds.Tables.Add(all);
        ds.Tables.Add(byStatus);
        ds.Tables.Add(byRole);
        return ds;
    }

    /// <summary>The owner chain from the top of the tree down to the user itself, as the breadcrumb shows it.</summary>
    public List<TinyUser> GetUserParents(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var chain = new List<TinyUser>();
        int? current = userId;
        while (current.HasValue && chain.Count < 64)
        {
            var user = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == current.Value);
            if (user == null)
                break;
            chain.Insert(0, user.ToTinyUser());
            current = user.OwnerID;
        }
        // Accounts above the caller's own are not its to see.
        var own = chain.FindIndex(u => u.UserId == _security.EffectiveUserId || u.UserId == _security.UserId);
        return _security.IsAdministrator || own < 0 ? chain : chain.Skip(own).ToList();
    }

    /// <summary>
    /// The accounts that can own customers and that the caller reaches (the administrator and the resellers), in
    /// columns "ResellerUserID" and "ResellerName".
    /// </summary>
    public DataSet GetResellers()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to list resellers.");
        var candidates = _db.Users.AsNoTracking()
            .Where(u => !u.IsPeer && (u.RoleID == (int)UserRole.Reseller || u.RoleID == (int)UserRole.Administrator))
            .OrderBy(u => u.Username)
            .Select(u => new { u.UserID, u.Username })
            .ToList();

        var t = new DataTable("Resellers");
        t.Columns.Add("ResellerUserID", typeof(int));
        t.Columns.Add("ResellerName", typeof(string));
        foreach (var c in candidates.Where(c => _security.CanAccessUser(_db, c.UserID)))
            t.Rows.Add(c.UserID, c.Username);
        var ds = new DataSet();
        ds.Tables.Add(t);
        return ds;
    }

    /// <summary>
    /// Creates an account below the owner. Only an administrator or a reseller owns accounts, and only an administrator
    /// creates administrators. A given password must meet the owner's password policy; none leaves the account
    /// without one (chosen at the first sign-in). The welcome letter goes only when a mail sender is set up.
    /// </summary>
    public int AddUser(int ownerId, UserInfo user, bool sendLetter, string password)
    {
        if (user == null || string.IsNullOrWhiteSpace(user.Username))
            return ErrorUserNotFound;
        _security.CheckUserAccess(_db, ownerId);

        var owner = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == ownerId);
        if (owner == null)
            return ErrorUserNotFound;
        if (owner.IsPeer || owner.RoleID == (int)UserRole.User)
            return ErrorWrongOwner;
        if (user.RoleId == 0)
            user.Role = UserRole.User;
        if (user.Role == UserRole.Administrator && !_security.IsAdministrator)
            return ErrorAccessDenied;
        if (user.Role == UserRole.Reseller && owner.RoleID == (int)UserRole.Reseller && !_security.IsAdministrator && _security.Role != UserRole.Reseller)
            return ErrorAccessDenied;

        var username = user.Username.Trim();
        if (_db.Users.Any(u => u.Username == username))
            return ErrorUserAlreadyExists;
        if (!string.IsNullOrEmpty(password) && !PasswordPolicyValidator.IsValid(GetPasswordPolicyInternal(ownerId), password, username))
            return ErrorPasswordPolicy;

        user.Username = username;
        user.IsPeer = false;
        if (user.StatusId == 0)
            user.Status = UserStatus.Active;
        var entity = user.ToEntity(ownerId);
        if (!string.IsNullOrEmpty(password))
        {
            entity.Salt = CryptoUtils.NewSalt();
            entity.Password = CryptoUtils.HashPassword(password, entity.Salt);
            entity.PasswordChanged = DateTime.UtcNow;
        }
        _db.Users.Add(entity);
        _db.SaveChanges();
        user.UserId = entity.UserID;

        _taskManager.WriteInfo(AuditSource, "ADD", username, $"UserId: {entity.UserID}, OwnerId: {ownerId}, Role: {user.Role}");

        if (sendLetter)
            SendAccountLetter(entity);
        return entity.UserID;
    }

    /// <summary>
    /// The account summary letter (its mail template where one is set), from the template's sender or the system's SMTP
    /// mailbox; nothing when the user has no e-mail.
    /// </summary>
    private void SendAccountLetter(UsersEntity user)
    {
        if (string.IsNullOrWhiteSpace(user.Email))
            return;
        try
        {
            var name = $"{user.FirstName} {user.LastName}".Trim();
            var body = $"Hello {(name.Length > 0 ? name : user.Username)},\r\n\r\nYour account \"{user.Username}\" has been created.\r\n";
            var values = PeerLetterValues(user, null).ToDictionary(v => v.Key, v => (string?)v.Value);
            values["CompanyName"] = user.CompanyName;
            values["Summary"] = _services.GetRequiredService<Packages.IPackageController>().GetEvaluatedAccountTemplateBody(user.UserID);
            MailTemplateLetters.Send(_db, _systemController, user.UserID, "AccountSummaryLetter", user.Email, values, "Your account", body, false, null, user.HtmlMail ?? true);
        }
        catch (Exception ex)
        {
            _taskManager.WriteWarning(AuditSource, "SEND_LETTER", user.Username, ex.Message, null);
        }
    }

    public int UpdateUserAsync(UserInfo user, bool withPamGroups) => UpdateUser(user, withPamGroups);

    /// <summary>The same update, recorded under a task of its own (the task id the caller gives is not needed here).</summary>
    public int UpdateUserTask(string taskId, UserInfo user, bool withPamGroups)
    {
        using (_taskManager.StartTask(AuditSource, "UPDATE", user?.Username))
            return UpdateUser(user, withPamGroups);
    }

    /// <summary>
    /// Writes the editable fields. The owner, password and login state keep their own members; a user can't raise
    /// its own role, and only an administrator grants the administrator role.
    /// </summary>
    private int UpdateUser(UserInfo user, bool withPamGroups)
    {
        if (user == null)
            return ErrorUserNotFound;
        _security.CheckUserAccess(_db, user.UserId);
        var entity = _db.Users.FirstOrDefault(u => u.UserID == user.UserId);
        if (entity == null)
            return ErrorUserNotFound;

        if (user.RoleId == 0)
            user.RoleId = entity.RoleID;
        if (user.StatusId == 0)
            user.StatusId = entity.StatusID;
        if (user.RoleId != entity.RoleID)
        {
            var self = user.UserId == _security.UserId || user.UserId == _security.EffectiveUserId;
            if (self && !_security.IsAdministrator || user.Role == UserRole.Administrator && !_security.IsAdministrator)
                return ErrorAccessDenied;
        }
        var username = string.IsNullOrWhiteSpace(user.Username) ? entity.Username : user.Username.Trim();
        if (username != entity.Username && _db.Users.Any(u => u.Username == username && u.UserID != entity.UserID))
            return ErrorUserAlreadyExists;
        user.Username = username;
        user.IsPeer = entity.IsPeer;

        user.CopyTo(entity);
        entity.Changed = DateTime.UtcNow;
        _db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "UPDATE", entity.Username, $"UserId: {entity.UserID}");

        if (withPamGroups && user.PAMIdentityGroups != null)
            UpdateUserPAMShadowGroups(user.UserId, user.PAMIdentityGroups);
        return 0;
    }

    /// <summary>Puts the account under another administrator or reseller, never under itself or its own tree.</summary>
    public int MoveUser(int userId, int newOwnerId)
    {
        _security.CheckUserAccess(_db, userId);
        _security.CheckUserAccess(_db, newOwnerId);
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        var owner = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == newOwnerId);
        if (user == null || owner == null)
            return ErrorUserNotFound;
        if (owner.IsPeer || owner.RoleID == (int)UserRole.User || userId == newOwnerId || SubtreeIds(userId, includePeers: false).Contains(newOwnerId))
            return ErrorWrongOwner;

        var oldOwner = user.OwnerID;
        user.OwnerID = newOwnerId;
        user.Changed = DateTime.UtcNow;
        _db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "MOVE", user.Username, $"UserId: {userId}, From: {oldOwner}, To: {newOwnerId}");
        return 0;
    }

    public void CleanUserTwoFactorToken(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        if (user == null)
            return;
        user.TwoFactorToken = null;
        _db.SaveChanges();
    }

    /// <summary>
    /// Deletes the account with its peers and the accounts below it, deepest first, with their settings, invitations,
    /// tokens and links, after their hosting spaces, nested ones first, with their organizations (whose Microsoft 365
    /// users stay for <paramref name="organizationIdsForLeaveO365Users"/>); the tenants of
    /// <paramref name="organizationsIdsForRemovePartnerRelationship"/> are queued for the partner relationship's removal.
    /// </summary>
    public int DeleteUser(int userId, int[] organizationIdsForLeaveO365Users, int[] organizationsIdsForRemovePartnerRelationship)
    {
        _security.CheckUserAccess(_db, userId);
        if (userId == _security.UserId || userId == _security.EffectiveUserId)
            return ErrorCannotDeleteOwnAccount;
        var root = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == userId);
        if (root == null)
            return ErrorUserNotFound;

        var ids = SubtreeIds(userId, includePeers: true);
        ids.Add(userId);
        var spaces = _db.Packages.Where(p => ids.Contains(p.UserID)).Select(p => p.PackageID).ToList();
        if (_services != null && spaces.Count > 0)
        {
            foreach (var orgId in organizationsIdsForRemovePartnerRelationship ?? [])
                if (_db.ServiceItems.Any(i => i.ItemID == orgId && spaces.Contains(i.PackageID ?? 0))
                    && HostedSolution.OrganizationController.GetOrgSettings<global::TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings>(_db, orgId, HostedSolution.OrganizationController.O365SettingsName)?.TenantId is Guid tenant
                    && !_db.CustomersPendingForDelete.Any(c => c.TenantId == tenant))
                    _db.CustomersPendingForDelete.Add(new CustomersPendingForDeleteEntity
                    {
                        TenantId = tenant, StartDeleteTime = DateTime.UtcNow,
                        Name = _db.ServiceItems.Where(i => i.ItemID == orgId).Select(i => i.ItemName).First()
                    });
            _db.SaveChanges();
            var packages = _services.GetRequiredService<Packages.IPackageController>();
            while (spaces.FirstOrDefault(id => !_db.Packages.Any(p => p.ParentPackageID == id)) is > 0 and var leaf)
            {
                var result = packages.DeletePackage(leaf, organizationIdsForLeaveO365Users ?? [], false);
                if (result < 0)
                    return result;
                spaces.Remove(leaf);
            }
        }
        if (_db.Packages.Any(p => ids.Contains(p.UserID)))
            return ErrorUserOwnsPackages;

        using (_taskManager.StartTask(AuditSource, "DELETE", root.Username))
        {
            using var tx = _db.Database.BeginTransaction();
            _db.UserSettings.Where(s => ids.Contains(s.UserID)).ExecuteDelete();
            _db.UserInvitations.Where(s => ids.Contains(s.UserId)).ExecuteDelete();
            _db.PeerInvitations.Where(s => ids.Contains(s.UserId)).ExecuteDelete();
            _db.UserJwtRefreshTokens.Where(s => ids.Contains(s.UserId)).ExecuteDelete();
            _db.UsersExternalLogins.Where(s => ids.Contains(s.UserId)).ExecuteDelete();
            _db.UsersPAMShadowGroup.Where(s => ids.Contains(s.UserId)).ExecuteDelete();
            _db.UsersPIMEligibleGroups.Where(s => ids.Contains(s.UserId)).ExecuteDelete();
            _db.UsersPIMEligibleRoles.Where(s => ids.Contains(s.UserId)).ExecuteDelete();
            // Rows that the scope has loaded before are gone from the database now: the tracker forgets them, so
            // that removing the users doesn't delete them a second time.
            _db.ChangeTracker.Clear();

            var users = _db.Users.Where(u => ids.Contains(u.UserID)).ToList();
            foreach (var peer in users.Where(u => u.IsPeer))
                _db.DeletedPeers.Add(new DeletedPeersEntity
                {
                    PeerId = peer.UserID, Identifier = peer.Username, Email = peer.Email,
                    FirstName = peer.FirstName, LastName = peer.LastName, DeletedDate = DateTime.UtcNow
                });
            _db.SaveChanges();

            // Children before owners: the owner link would refuse the other order.
            foreach (var user in users.OrderByDescending(u => Depth(u, users)))
            {
                _db.Users.Remove(user);
                _db.SaveChanges();
            }
            tx.Commit();
            _taskManager.WriteInfo(AuditSource, "DELETE", root.Username, $"UserId: {userId}, Accounts: {users.Count}");
        }
        _settingsCache.Clear();
        return 0;
    }

    private static int Depth(UsersEntity user, List<UsersEntity> set)
    {
        var depth = 0;
        var current = user;
        while (current?.OwnerID is int owner && depth < 64)
        {
            current = set.FirstOrDefault(u => u.UserID == owner);
            if (current == null)
                break;
            depth++;
        }
        return depth;
    }

    /// <summary>Sets a new password, which must meet the password policy the user is under; a peer is told (PeerPasswordChangedLetter).</summary>
    public int ChangeUserPassword(int userId, string password)
    {
        _security.CheckUserAccess(_db, userId);
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        if (user == null)
            return ErrorUserNotFound;
        if (!PasswordPolicyValidator.IsValid(GetPasswordPolicyInternal(userId), password, user.Username))
            return ErrorPasswordPolicy;

        user.Salt = CryptoUtils.NewSalt();
        user.Password = CryptoUtils.HashPassword(password, user.Salt);
        user.PasswordChanged = DateTime.UtcNow;
        user.Changed = DateTime.UtcNow;
        user.FailedLogins = 0;
        user.LoginLockedUtc = null;
        _db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "CHANGE_PASSWORD", user.Username, $"UserId: {userId}");
        if (user.IsPeer && !string.IsNullOrEmpty(user.Email))
            SendPeerTemplateLetter(user, "PeerPasswordChangedLetter", user.Email, PeerLetterValues(user, null));
        return 0;
    }

    /// <summary>Sets the status of the account and of every account and peer below it; one's own status is not one's to change.</summary>
    public int ChangeUserStatus(int userId, UserStatus status)
    {
        _security.CheckUserAccess(_db, userId);
        if (userId == _security.UserId || userId == _security.EffectiveUserId)
            return ErrorAccessDenied;
        var ids = SubtreeIds(userId, includePeers: true);
        ids.Add(userId);
        var users = _db.Users.Where(u => ids.Contains(u.UserID)).ToList();
        if (users.All(u => u.UserID != userId))
            return ErrorUserNotFound;
        var now = DateTime.UtcNow;
        foreach (var u in users.Where(u => u.StatusID != (int)status))
        {
            u.StatusID = (int)status;
            u.StatusChanged = now;
            u.Changed = now;
        }
        _db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, StatusTaskName, users.First(u => u.UserID == userId).Username, $"UserId: {userId}, Status: {status}, Accounts: {users.Count}");
        return 0;
    }

    public int RunChangeUserStatusTask(int userId, UserStatus status)
    {
        var username = _db.Users.Where(u => u.UserID == userId).Select(u => u.Username).FirstOrDefault();
        using (_taskManager.StartTask(AuditSource, StatusTaskName, username))
            return ChangeUserStatus(userId, status);
    }

    public bool IsUserStatusChangeTaskScheduled(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var username = _db.Users.Where(u => u.UserID == userId).Select(u => u.Username).FirstOrDefault();
        if (username == null)
            return false;
        return (_taskManager.GetRunningTasks(StatusTaskName) ?? new List<Base.Tasks.BackgroundTask>())
            .Any(t => !t.Completed && t.Source == AuditSource && t.TaskName == StatusTaskName && t.ItemName == username);
    }

    /// <summary>Ids of every account below the user (not the user itself), peers optionally.</summary>
    private List<int> SubtreeIds(int userId, bool includePeers)
    {
        var result = new List<int>();
        var level = new List<int> { userId };
        while (level.Count > 0 && result.Count < 100_000)
        {
            level = _db.Users.Where(u => u.OwnerID != null && level.Contains(u.OwnerID.Value) && (includePeers || !u.IsPeer))
                .Select(u => u.UserID).ToList().Except(result).Where(id => id != userId).ToList();
            result.AddRange(level);
        }
        return result;
    }

    /// <summary>Sign-out: the user's refresh tokens are revoked and its second factor must be passed again.</summary>
    public void Logout()
    {
        if (!_security.IsAuthenticated)
            return;
        var now = DateTime.UtcNow;
        _db.UserJwtRefreshTokens.Where(t => t.UserId == _security.UserId && t.RevokedAt == null)
            .ExecuteUpdate(s => s.SetProperty(t => t.RevokedAt, now));
        var user = _db.Users.FirstOrDefault(u => u.UserID == _security.UserId);
        if (user == null)
            return;
        user.MfaPassed = false;
        _db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "LOGOUT", user.Username, $"UserId: {user.UserID}");
    }

    #endregion

    #region Settings and policies

    /// <summary>
    /// The settings group as the user sees it: its own rows, or those of the nearest account up the owner chain that
    /// has the group. Never null: a group set nowhere comes back with no pairs, under the user's id.
    /// </summary>
    public UserSettings GetUserSettings(int userId, string settingsName)
    {
        _security.CheckUserAccess(_db, userId);
        return LoadSettings(userId, settingsName);
    }

    /// <summary>Only the user's own rows of the group, none inherited (the peer flag needs no other path: peers are users too).</summary>
    public UserSettings GetUserSettingsNotInherited(bool isPeer, int userId, string settingsName)
    {
        _security.CheckUserAccess(_db, userId);
        return ReadOwnSettings(userId, settingsName) ?? new UserSettings { UserId = userId, SettingsName = settingsName, SettingsArray = [] };
    }

    /// <summary>The group that the user's host (its owner, up the chain) holds, which the user's own copy overrides.</summary>
    public UserSettings GetUserHostSettings(int userId, string settingsName)
    {
        _security.CheckUserAccess(_db, userId);
        var ownerId = _db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefault();
        return LoadSettings(ownerId ?? userId, settingsName);
    }

    public int UpdateUserSettings(int userId, UserSettings settings) => SaveSettings(userId, settings, policyOnly: false);

    /// <summary>Account policies bind the accounts below: only an administrator or a reseller sets them.</summary>
    public int UpdateUserAccountPolicySettings(int userId, UserSettings settings) => SaveSettings(userId, settings, policyOnly: true);

    public int UpdateAssetTypesSettings(int userId, UserSettings settings) => SaveSettings(userId, settings, policyOnly: false);

    public int UpdateEcommerceCreditSettings(int userId, UserSettings settings) => SaveSettings(userId, settings, policyOnly: true);

    public int UpdateUserSettingsIPRestrictions(int userId, UserSettings settings)
    {
        if (settings != null)
            settings.SettingsName = IpRestrictionsSettings;
        return SaveSettings(userId, settings, policyOnly: false);
    }

    public void ClearUserSettingsCache(int userId, string settingsName)
    {
        foreach (var key in _settingsCache.Keys.Where(k => string.IsNullOrEmpty(settingsName) || k.Item2 == settingsName).ToList())
            _settingsCache.Remove(key);
    }

    /// <summary>
    /// Replaces the user's rows of the group with the pairs given; no pairs clears the user's own copy so that the
    /// inherited one applies again. A key listed in UseExistingKeys and sent empty keeps its stored value. A policy
    /// group is saved by an administrator or a reseller, or by the account for itself (a customer's DNS credentials).
    /// </summary>
    private int SaveSettings(int userId, UserSettings settings, bool policyOnly)
    {
        if (settings == null || string.IsNullOrWhiteSpace(settings.SettingsName))
            return ErrorUserNotFound;
        _security.CheckUserAccess(_db, userId);
        if (policyOnly && !_security.IsAdministrator && _security.Role != UserRole.Reseller && userId != _security.EffectiveUserId)
            return ErrorAccessDenied;
        if (!_db.Users.Any(u => u.UserID == userId))
            return ErrorUserNotFound;

        var name = settings.SettingsName;
        var stored = _db.UserSettings.Where(s => s.UserID == userId && s.SettingsName == name).ToList();
        var keep = new HashSet<string>(settings.UseExistingKeys ?? [], StringComparer.OrdinalIgnoreCase);
        var rows = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var pair in settings.SettingsArray ?? [])
        {
            if (pair == null || pair.Length == 0 || string.IsNullOrWhiteSpace(pair[0]))
                continue;
            var value = pair.Length > 1 ? pair[1] : null;
            if (string.IsNullOrEmpty(value) && keep.Contains(pair[0]))
                value = stored.FirstOrDefault(s => string.Equals(s.PropertyName, pair[0], StringComparison.OrdinalIgnoreCase))?.PropertyValue;
            rows[pair[0]] = value;
        }

        _db.UserSettings.RemoveRange(stored);
        _db.SaveChanges();
        foreach (var (property, value) in rows)
            _db.UserSettings.Add(new UserSettingsEntity { UserID = userId, SettingsName = name, PropertyName = property, PropertyValue = value });
        _db.SaveChanges();

        ClearUserSettingsCache(userId, name);
        _taskManager.WriteInfo(AuditSource, "UPDATE_SETTINGS", name, $"UserId: {userId}, Values: {rows.Count}");
        return 0;
    }

    private UserSettings ReadOwnSettings(int userId, string settingsName) => UserSettingsStore.ReadOwn(_db, userId, settingsName);

    /// <summary>The inherited group without an access check: for the policies the service itself applies.</summary>
    private UserSettings LoadSettings(int userId, string settingsName)
    {
        if (_settingsCache.TryGetValue((userId, settingsName), out var cached))
            return cached;

        var found = UserSettingsStore.Load(_db, userId, settingsName);
        _settingsCache[(userId, settingsName)] = found;
        return found;
    }

    /// <summary>The first administrator account (serveradmin on a new install), whose settings are the system-wide policies.</summary>
    private int AdminUserId()
        => _db.Users.Where(u => u.RoleID == (int)UserRole.Administrator && !u.IsPeer).OrderBy(u => u.UserID).Select(u => u.UserID).FirstOrDefault();

    private UserSettings AdminSettings(string settingsName)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to read the administrator's policies.");
        return LoadSettings(AdminUserId(), settingsName);
    }

    public bool IsPolicyEnabled(int userId, string policyName, string policyEnabledName)
        => GetUserSettings(userId, policyName).GetBool(policyEnabledName);

    /// <summary>The branding of the signed-in account's tree; the administrator's before anyone signs in (the sign-in page).</summary>
    public UserSettings GetCurrentUserBrandingPolicy()
        => LoadSettings(_security.IsAuthenticated ? _security.EffectiveUserId : AdminUserId(), UserSettings.BRANDING_POLICY);

    public string GetBrandingPoweredBy() => GetCurrentUserBrandingPolicy()[UserSettings.BRANDING_POLICY_POWERED_BY_TEXT];

    public UserSettings GetAdminUserAutomationIntegrationPolicy() => AdminSettings(UserSettings.USER_AUTOMATION_INTEGRATION_POLICY);

    public UserSettings GetAdminExchangePolicy() => AdminSettings(UserSettings.EXCHANGE_POLICY);

    public UserSettings GetAdminGlobalExchangeOnlineSecurityPolicy() => AdminSettings(UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY);

    public UserSettings GetAdminSecurityCompliancePolicy() => AdminSettings(UserSettings.SECURITY_COMPLIANCE_POLICY);

    public UserSettings GetAdminAzureBackupReportPolicy() => AdminSettings(UserSettings.AZURE_BACKUP_REPORT_POLICY);

    public UserSettings GetAuthorizerOwnerPolicy() => AdminSettings(UserSettings.AUTHORIZER_POLICY);

    /// <summary>
    /// The ticket defaults of the administrator's ConnectWise policy, only those organizations may see: each property
    /// is read from "ConnectWisePolicy" + its name, or "ConnectWisePolicyTicket" + its name.
    /// </summary>
    public PublicGlobalConnectWisePolicy GetAdminConnectWisePolicy()
    {
        var settings = AdminSettings(UserSettings.CONNECT_WISE_POLICY);
        var policy = new PublicGlobalConnectWisePolicy();
        foreach (var property in typeof(PublicGlobalConnectWisePolicy).GetProperties().Where(p => p.CanWrite))
        {
            var value = settings["ConnectWisePolicy" + property.Name] ?? settings["ConnectWisePolicyTicket" + property.Name];
            if (string.IsNullOrWhiteSpace(value))
                continue;
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (type == typeof(string))
                property.SetValue(policy, value);
            else if (type == typeof(bool) && bool.TryParse(value, out var b))
                property.SetValue(policy, b);
            else if (type == typeof(double) && double.TryParse(value, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var d))
                property.SetValue(policy, d);
            else if (type == typeof(int) && int.TryParse(value, out var i))
                property.SetValue(policy, i);
        }
        return policy;
    }

    private bool ResellerPolicyFlag(string name)
    {
        var value = AdminSettings(UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY)[name];
        return bool.TryParse(value, out var flag) && flag;
    }

    public Task<bool> HidePoliciesMenuForResellers() => Task.FromResult(ResellerPolicyFlag(UserSettings.TALLEREX_RESELLER_POLICY_HIDE_POLICIES_MENU_FOR_RESELLERS));

    public Task<bool> IsHostingPlansHiddenForResellers() => Task.FromResult(ResellerPolicyFlag(UserSettings.TALLEREX_RESELLER_POLICY_HIDE_HOSTING_PLANS_FOR_RESELLERS));

    public Task<bool> IsPeerRolesHiddenForResellers() => Task.FromResult(ResellerPolicyFlag(UserSettings.TALLEREX_RESELLER_POLICY_HIDE_PEER_ROLES_FOR_RESELLERS));

    public Task<bool> IsHostingAddOnsHiddenForResellers() => Task.FromResult(ResellerPolicyFlag(UserSettings.TALLEREX_RESELLER_POLICY_HIDE_HOSTING_ADDONS_FOR_RESELLERS));

    public Task<bool> IsSpaceAddOnsQuotaOverrideHiddenForResellers() => Task.FromResult(ResellerPolicyFlag(UserSettings.TALLEREX_RESELLER_POLICY_HIDE_SPACE_ADDONS_QUOTA_OVERRIDE_FOR_RESELLERS));

    public Task<bool> IsListChildCustomersInParentCustomerLists() => Task.FromResult(ResellerPolicyFlag(UserSettings.TALLEREX_RESELLER_POLICY_LIST_CHILD_CUSTOMERS_IN_PARENT_CUSTOMER_LISTS));

    public Task<bool> IsMsSqlWebsiteApplicationPoolUsersEnabled()
        => Task.FromResult(AdminSettings(UserSettings.MSSQL_POLICY).GetBool(UserSettings.DB_POLICY_ALLOW_WEBSITE_APP_POOL_USERS_AS_DATABASE_USERS));

    /// <summary>The password rules the user is under (its TalleRex policy, inherited); no rules while the policy is off.</summary>
    public UserPasswordPolicy GetPasswordPolicy(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return GetPasswordPolicyInternal(userId);
    }

    private UserPasswordPolicyExtended GetPasswordPolicyExtended(int userId)
        => UserSettingsStore.ParsePasswordPolicy(LoadSettings(userId, UserSettings.TalleRex_POLICY));

    private UserPasswordPolicy GetPasswordPolicyInternal(int userId)
        => UserSettingsStore.ToPasswordRules(GetPasswordPolicyExtended(userId));

    public bool IsTwoFactorProviderRequired(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var policy = GetPasswordPolicyExtended(userId);
        return policy.PolicyEnabled && policy.MfaRequired;
    }

    /// <summary>How many days before a password expires its owner is told: the password policy's notice, 0 without one.</summary>
    public int GetDaysAfterWhichNotify(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var policy = GetPasswordPolicyExtended(userId);
        return policy.PolicyEnabled && policy.PasswordChangeNotificationEnabled ? policy.PasswordNotificationDays ?? 0 : 0;
    }

    /// <summary>
    /// The second factors that confirm a request of the signed-in user: e-mail, its authenticator app where it has one,
    /// SMS only when the system can send text messages.
    /// </summary>
    public List<TwoFactorProvider> GetTwoFactorProviders()
    {
        var providers = new List<TwoFactorProvider> { TwoFactorProvider.Email };
        if (_db.Users.Any(u => u.UserID == _security.UserId && u.AuthenticatorOtpSecret != null && u.AuthenticatorOtpSecret != ""))
            providers.Add(TwoFactorProvider.OTP);
        if (_systemController.CheckIsTwilioEnabled())
            providers.Add(TwoFactorProvider.SMS);
        return providers;
    }

    /// <summary>
    /// Checks the stored AI reporting blob connection against the container: null when it answers, else the reason.
    /// The container is asked for its properties with the connection's SAS token, or anonymously when it has none.
    /// </summary>
    public async Task<string> TestStoredAiReportingBlobConnection(int userId, string containerName)
    {
        var connection = GetUserSettings(userId, UserSettings.AI_REPORTING_POLICY)[UserSettings.AI_REPORTING_BLOB_CONNECTION_STRING];
        if (string.IsNullOrWhiteSpace(connection))
            return "No blob connection string is stored.";
        var parts = connection.Split(';', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('=', 2)).Where(p => p.Length == 2)
            .GroupBy(p => p[0].Trim(), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First()[1].Trim(), StringComparer.OrdinalIgnoreCase);

        string endpoint = parts.GetValueOrDefault("BlobEndpoint");
        if (string.IsNullOrEmpty(endpoint) && parts.TryGetValue("AccountName", out var account))
            endpoint = $"{parts.GetValueOrDefault("DefaultEndpointsProtocol") ?? "https"}://{account}.blob.{parts.GetValueOrDefault("EndpointSuffix") ?? "core.windows.net"}";
        if (string.IsNullOrEmpty(endpoint) || !Uri.TryCreate(endpoint, UriKind.Absolute, out var baseUri))
            return "The blob connection string names no account or endpoint.";
        if (parts.ContainsKey("AccountKey") && !parts.ContainsKey("SharedAccessSignature"))
            return CheckAccountKey(parts["AccountKey"]);

        var sas = parts.GetValueOrDefault("SharedAccessSignature")?.TrimStart('?');
        var url = $"{baseUri.ToString().TrimEnd('/')}/{Uri.EscapeDataString(containerName ?? "")}?restype=container" + (string.IsNullOrEmpty(sas) ? "" : "&" + sas);
        try
        {
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
            using var request = new HttpRequestMessage(HttpMethod.Head, url);
            request.Headers.Add("x-ms-version", "2021-08-06");
            using var response = await http.SendAsync(request);
            return response.IsSuccessStatusCode ? null : $"The blob container answered {(int)response.StatusCode} {response.ReasonPhrase}.";
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            return $"The blob endpoint could not be reached: {ex.Message}";
        }
    }

    /// <summary>An account key can only be checked for its form here: signed requests need the storage SDK.</summary>
    private static string CheckAccountKey(string key)
    {
        try
        {
            return Convert.FromBase64String(key).Length > 0 ? null : "The account key is empty.";
        }
        catch (FormatException)
        {
            return "The account key is not valid Base64.";
        }
    }

    #endregion
}
