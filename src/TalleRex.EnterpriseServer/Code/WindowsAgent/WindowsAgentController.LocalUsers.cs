using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The Windows local users and groups that a device's report lists (DeviceLocalUser, DeviceLocalGroup and their
/// memberships), and the changes to them that the page sends to the agent as commands.
/// </summary>
public partial class WindowsAgentController
{
    #region The agent's report

    /// <summary>
    /// Replaces the device's local users, groups and memberships with those of the report: "Users", "Groups" and
    /// "Memberships" (each membership names the user's and the group's SID), as the agent's LocalUsersInfo has them.
    /// A user or group keeps its id while its SID stays.
    /// </summary>
    public void SetLocalUsersInfo(int deviceId, LocalUsersInfo localUsersInfo)
    {
        var device = _db.Device.FirstOrDefault(d => d.ID == deviceId) ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));
        var data = localUsersInfo?.AdditionalData ?? new Dictionary<string, JToken>();
        var now = DateTime.UtcNow;

        var users = _db.DeviceLocalUser.Where(u => u.DeviceId == deviceId).ToList();
        var reportedUsers = Items(data, "Users", "LocalUsers").ToList();
        foreach (var item in reportedUsers)
        {
            var sid = Str(item, "SID", "Sid");
            if (string.IsNullOrEmpty(sid))
                continue;
            var row = users.FirstOrDefault(u => u.SID == sid);
            if (row == null)
            {
                _db.DeviceLocalUser.Add(row = Blank(new DeviceLocalUserEntity { Id = Guid.NewGuid(), DeviceId = deviceId, SID = sid }));
                users.Add(row);
            }
            row.Name = Str(item, "Name") ?? "";
            row.FullName = Str(item, "FullName") ?? "";
            row.Caption = Str(item, "Caption") ?? "";
            row.Description = Str(item, "Description") ?? "";
            row.Domain = Str(item, "Domain") ?? "";
            row.Status = Str(item, "Status") ?? "";
            row.AccountType = (int?)Tok(item, "AccountType") ?? 0;
            row.Disabled = Bool(item, "Disabled");
            row.Lockout = Bool(item, "Lockout");
            row.PasswordChangeable = Bool(item, "PasswordChangeable");
            row.PasswordExpires = Bool(item, "PasswordExpires");
            row.PasswordRequired = Bool(item, "PasswordRequired");
            row.PasswordExpired = Bool(item, "PasswordExpired");
            row.LocalAccount = Tok(item, "LocalAccount") is not { } la || (bool)la;
            row.LastLogin = Date(item, "LastLogin");
            row.LastPasswordSet = Date(item, "LastPasswordSet");
            row.InstallDate = Date(item, "InstallDate");
            row.Loaded = Bool(item, "Loaded");
            row.LastUpdate = now;
        }

        var groups = _db.DeviceLocalGroup.Where(g => g.DeviceId == deviceId).ToList();
        foreach (var item in Items(data, "Groups", "LocalGroups"))
        {
            var sid = Str(item, "SID", "Sid");
            if (string.IsNullOrEmpty(sid))
                continue;
            var row = groups.FirstOrDefault(g => g.SID == sid);
            if (row == null)
            {
                _db.DeviceLocalGroup.Add(row = Blank(new DeviceLocalGroupEntity { Id = Guid.NewGuid(), DeviceId = deviceId, SID = sid }));
                groups.Add(row);
            }
            row.Name = Str(item, "Name") ?? "";
            row.Caption = Str(item, "Caption") ?? "";
            row.Description = Str(item, "Description") ?? "";
            row.Domain = Str(item, "Domain") ?? "";
            row.Status = Str(item, "Status") ?? "";
            row.InstallDate = Date(item, "InstallDate");
            row.LastUpdate = now;
        }

        // Only the lists that the report holds are replaced; memberships name a user and a group of the device by SID.
        var reportedGroups = Items(data, "Groups", "LocalGroups").Any();
        var goneUsers = reportedUsers.Count > 0 ? users.Where(u => u.LastUpdate != now).ToList() : [];
        var goneGroups = reportedGroups ? groups.Where(g => g.LastUpdate != now).ToList() : [];
        var memberships = Items(data, "Memberships", "MemberOf", "GroupMembers").ToList();
        var goneSids = goneUsers.Select(u => u.SID).Concat(goneGroups.Select(g => g.SID)).ToList();
        _db.DeviceLocalUserMemberOf.RemoveRange(_db.DeviceLocalUserMemberOf.Where(m => m.DeviceId == deviceId
            && (memberships.Count > 0 || goneSids.Contains(m.UserSID) || goneSids.Contains(m.GroupSID))));
        _db.SaveChanges();
        _db.DeviceLocalUser.RemoveRange(goneUsers);
        _db.DeviceLocalGroup.RemoveRange(goneGroups);
        _db.SaveChanges();
        users = users.Except(goneUsers).ToList();
        groups = groups.Except(goneGroups).ToList();

        foreach (var m in memberships)
        {
            var userSid = Str(m, "UserSID", "UserSid");
            var groupSid = Str(m, "GroupSID", "GroupSid");
            var user = users.FirstOrDefault(u => u.SID == userSid);
            var group = groups.FirstOrDefault(g => g.SID == groupSid);
            if (user == null || group == null)
                continue;
            _db.DeviceLocalUserMemberOf.Add(new DeviceLocalUserMemberOfEntity
            {
                Id = Guid.NewGuid(), DeviceId = deviceId, UserSID = user.SID, GroupSID = group.SID, LastUpdate = now, UserName = user.Name, GroupName = group.Name,
            });
        }
        _db.SaveChanges();
    }

    private static IEnumerable<JObject> Items(IDictionary<string, JToken> data, params string[] names) =>
        names.Select(n => data.FirstOrDefault(kv => string.Equals(kv.Key, n, StringComparison.OrdinalIgnoreCase)).Value)
            .FirstOrDefault(v => v is JArray) is JArray a ? a.OfType<JObject>() : [];

    private static JToken? Tok(JObject o, string name) =>
        o.GetValue(name, StringComparison.OrdinalIgnoreCase) is { Type: not JTokenType.Null } t ? t : null;

    private static string? Str(JObject o, params string[] names) => names.Select(n => Tok(o, n)?.ToString()).FirstOrDefault(v => v != null);

    private static bool Bool(JObject o, string name) => Tok(o, name) is { } t && (t.Type == JTokenType.Boolean ? (bool)t : bool.TryParse(t.ToString(), out var b) && b);

    private static DateTime? Date(JObject o, string name) =>
        Tok(o, name) is { } t && (t.Type == JTokenType.Date ? (DateTime?)t : DateTime.TryParse(t.ToString(), null, global::System.Globalization.DateTimeStyles.AdjustToUniversal, out var d) ? d : null) is DateTime dt ? dt : null;

    #endregion

    #region The page's lists

    private static string LikeValue(string value) => (value ?? "").Replace("%", "").Trim().ToLower();

    private bool IsOnline(int deviceId)
    {
        var since = DateTime.UtcNow - OnlineWindow;
        return _db.Device.Any(d => d.ID == deviceId && d.LastHeartbeat >= since);
    }

    private DeviceLocalUser ToLocalUser(DeviceLocalUserEntity u, bool online) => new()
    {
        Id = u.Id, Name = u.Name, FullName = u.FullName, Caption = u.Caption, Description = u.Description, Domain = u.Domain, SID = u.SID,
        Status = u.Status, Disabled = u.Disabled, Lockout = u.Lockout, PasswordChangeable = u.PasswordChangeable, PasswordExpires = u.PasswordExpires,
        PasswordExpired = u.PasswordExpired, LastLogin = u.LastLogin, LastPasswordSet = u.LastPasswordSet, LastUpdate = u.LastUpdate,
        LocalAccount = u.LocalAccount ?? true, OrganizationUnitId = u.Device?.ItemID ?? 0, IsOnline = online,
    };

    private DeviceLocalGroup ToLocalGroup(DeviceLocalGroupEntity g, bool online) => new()
    {
        Id = g.Id, DeviceId = g.DeviceId, Name = g.Name, Description = g.Description, Domain = g.Domain, SID = g.SID, Status = g.Status,
        LastUpdate = g.LastUpdate, OrganizationUnitId = g.Device?.ItemID ?? 0, IsOnline = online, LocalAccount = g.Domain,
    };

    public DeviceLocalUsersPaged GetDeviceLocalUsers(int deviceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        AccessibleDevice(deviceId);
        var query = _db.DeviceLocalUser.Where(u => u.DeviceId == deviceId);
        var v = LikeValue(filterValue);
        if (v != "")
            query = (filterColumn ?? "").ToLowerInvariant() switch
            {
                "fullname" => query.Where(u => u.FullName.ToLower().Contains(v)),
                "description" => query.Where(u => u.Description.ToLower().Contains(v)),
                "name" => query.Where(u => u.Name.ToLower().Contains(v)),
                _ => query.Where(u => u.Name.ToLower().Contains(v) || u.FullName.ToLower().Contains(v) || u.Description.ToLower().Contains(v)),
            };
        var (column, desc) = SortOf(sortColumn);
        query = column switch
        {
            "fullname" => desc ? query.OrderByDescending(u => u.FullName) : query.OrderBy(u => u.FullName),
            "lastlogin" => desc ? query.OrderByDescending(u => u.LastLogin) : query.OrderBy(u => u.LastLogin),
            "disabled" => desc ? query.OrderByDescending(u => u.Disabled) : query.OrderBy(u => u.Disabled),
            _ => desc ? query.OrderByDescending(u => u.Name) : query.OrderBy(u => u.Name),
        };
        var count = query.Count();
        if (maximumRows > 0)
            query = query.Skip(Math.Max(0, startRow)).Take(maximumRows);
        var online = IsOnline(deviceId);
        return new DeviceLocalUsersPaged { Count = count, Items = query.ToList().Select(u => ToLocalUser(u, online)).ToArray() };
    }

    public DeviceLocalGroupsPaged GetDeviceLocalGroups(int deviceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        AccessibleDevice(deviceId);
        var query = _db.DeviceLocalGroup.Where(g => g.DeviceId == deviceId);
        var v = LikeValue(filterValue);
        if (v != "")
            query = (filterColumn ?? "").ToLowerInvariant() switch
            {
                "description" => query.Where(g => g.Description.ToLower().Contains(v)),
                "name" => query.Where(g => g.Name.ToLower().Contains(v)),
                _ => query.Where(g => g.Name.ToLower().Contains(v) || g.Description.ToLower().Contains(v)),
            };
        var (column, desc) = SortOf(sortColumn);
        query = column == "description"
            ? desc ? query.OrderByDescending(g => g.Description) : query.OrderBy(g => g.Description)
            : desc ? query.OrderByDescending(g => g.Name) : query.OrderBy(g => g.Name);
        var count = query.Count();
        if (maximumRows > 0)
            query = query.Skip(Math.Max(0, startRow)).Take(maximumRows);
        var online = IsOnline(deviceId);
        return new DeviceLocalGroupsPaged { Count = count, Items = query.ToList().Select(g => ToLocalGroup(g, online)).ToArray() };
    }

    private static (string Column, bool Desc) SortOf(string sortColumn)
    {
        var s = (sortColumn ?? "").Trim();
        var desc = s.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase);
        if (desc || s.EndsWith(" ASC", StringComparison.OrdinalIgnoreCase))
            s = s[..s.LastIndexOf(' ')].Trim();
        return (s.ToLowerInvariant(), desc);
    }

    private DeviceLocalUserEntity LocalUserRow(Guid id)
    {
        var row = _db.DeviceLocalUser.FirstOrDefault(u => u.Id == id) ?? throw new ArgumentException($"Local user {id} doesn't exist.", nameof(id));
        AccessibleDevice(row.DeviceId);
        return row;
    }

    private DeviceLocalGroupEntity LocalGroupRow(Guid id)
    {
        var row = _db.DeviceLocalGroup.FirstOrDefault(g => g.Id == id) ?? throw new ArgumentException($"Local group {id} doesn't exist.", nameof(id));
        AccessibleDevice(row.DeviceId);
        return row;
    }

    public DeviceLocalUser GetDeviceLocalUser(Guid id) => ToLocalUser(LocalUserRow(id), IsOnline(LocalUserRow(id).DeviceId));

    public DeviceLocalGroup GetDeviceLocalGroup(Guid id) => ToLocalGroup(LocalGroupRow(id), IsOnline(LocalGroupRow(id).DeviceId));

    public List<DeviceLocalGroup> GetDeviceLocalGroupsForUser(Guid localUserId)
    {
        var user = LocalUserRow(localUserId);
        var sids = _db.DeviceLocalUserMemberOf.Where(m => m.DeviceId == user.DeviceId && m.UserSID == user.SID).Select(m => m.GroupSID).ToList();
        var online = IsOnline(user.DeviceId);
        return _db.DeviceLocalGroup.Where(g => g.DeviceId == user.DeviceId && sids.Contains(g.SID)).OrderBy(g => g.Name).ToList()
            .Select(g => ToLocalGroup(g, online)).ToList();
    }

    public DeviceLocalUser[] GetDeviceUsersForLocalGroup(Guid localGroupId)
    {
        var group = LocalGroupRow(localGroupId);
        var sids = _db.DeviceLocalUserMemberOf.Where(m => m.DeviceId == group.DeviceId && m.GroupSID == group.SID).Select(m => m.UserSID).ToList();
        var online = IsOnline(group.DeviceId);
        return _db.DeviceLocalUser.Where(u => u.DeviceId == group.DeviceId && sids.Contains(u.SID)).OrderBy(u => u.Name).ToList()
            .Select(u => ToLocalUser(u, online)).ToArray();
    }

    /// <summary>The sign-ins that the device recorded for the local user (matched by its id, as the agent reports it).</summary>
    public DeviceActiveUsersHistoryItem[] GetLoginHistoryByLocalUserId(Guid localUserId)
    {
        var user = LocalUserRow(localUserId);
        return _db.DeviceActiveUsersHistory.Where(h => h.DeviceId == user.DeviceId && h.UserGuid == localUserId)
            .OrderByDescending(h => h.LoginDate).Select(h => new DeviceActiveUsersHistoryItem { LoginDate = h.LoginDate }).ToArray();
    }

    #endregion

    #region Changes sent to the agent

    public void DeleteLocalUserCommand(Guid localUserId)
    {
        var user = LocalUserRow(localUserId);
        QueueCommand(user.DeviceId, "DeleteLocalUserCommand", new { LocalUserId = user.Id, user.SID, user.Name });
    }

    public void DeleteLocalGroupCommand(Guid groupId)
    {
        var group = LocalGroupRow(groupId);
        QueueCommand(group.DeviceId, "DeleteLocalGroupCommand", new { LocalGroupId = group.Id, group.SID, group.Name });
    }

    /// <summary>The page's changes go to the agent; a new password only where it is given and confirmed.</summary>
    public void UpdateLocalUserCommand(DeviceLocalUserToUpdate deviceLocalUserToUpdate)
    {
        ArgumentNullException.ThrowIfNull(deviceLocalUserToUpdate);
        var u = deviceLocalUserToUpdate;
        var user = LocalUserRow(u.Id);
        if (!string.IsNullOrEmpty(u.Password) && u.Password != u.ConfirmPassword)
            throw new ArgumentException("The password and its confirmation differ.", nameof(deviceLocalUserToUpdate));
        QueueCommand(user.DeviceId, "UpdateLocalUserCommand", new
        {
            LocalUserId = user.Id, user.SID, user.Name, u.FullName, u.Description, u.Disabled, u.PasswordChangeable, u.PasswordExpires, u.PasswordExpired,
            Password = string.IsNullOrEmpty(u.Password) ? null : CryptoUtils.EncryptForAgent(u.Password),
        });
    }

    public void UpdateLocalGroupCommand(DeviceLocalGroup deviceLocalGroup)
    {
        ArgumentNullException.ThrowIfNull(deviceLocalGroup);
        var group = LocalGroupRow(deviceLocalGroup.Id);
        QueueCommand(group.DeviceId, "UpdateLocalGroupCommand", new { LocalGroupId = group.Id, group.SID, Name = deviceLocalGroup.Name ?? group.Name, deviceLocalGroup.Description });
    }

    /// <summary>The new password travels to the agent encrypted with the agent's key.</summary>
    public void ResetPasswordLocalUserCommand(Guid localUserId, string newPassword)
    {
        if (string.IsNullOrEmpty(newPassword))
            throw new ArgumentException("A new password is needed.", nameof(newPassword));
        var user = LocalUserRow(localUserId);
        QueueCommand(user.DeviceId, "ResetPasswordLocalUserCommand", new { LocalUserId = user.Id, user.SID, user.Name, Password = CryptoUtils.EncryptForAgent(newPassword) });
    }

    public void AddUserToLocalGroupCommand(int deviceId, Guid groupId, Guid userId) => MembershipCommand(deviceId, groupId, userId, "AddUserToLocalGroupCommand");

    public void DeleteUserFromGroupCommand(int deviceId, Guid groupId, Guid userId) => MembershipCommand(deviceId, groupId, userId, "DeleteUserFromGroupCommand");

    private void MembershipCommand(int deviceId, Guid groupId, Guid userId, string command)
    {
        var group = LocalGroupRow(groupId);
        var user = LocalUserRow(userId);
        if (group.DeviceId != deviceId || user.DeviceId != deviceId)
            throw new ArgumentException($"The user and the group are not both of device {deviceId}.", nameof(deviceId));
        QueueCommand(deviceId, command, new { LocalGroupId = group.Id, GroupSID = group.SID, GroupName = group.Name, LocalUserId = user.Id, UserSID = user.SID, UserName = user.Name });
    }

    #endregion

    #region Reports

    private static readonly string[] LocalUsersReportHeader =
        ["Organization", "Device", "User", "Full name", "Description", "Disabled", "Locked out", "Password expires", "Last login", "Last password set", "Groups"];

    private IEnumerable<object[]> LocalUsersReportLines(IQueryable<DeviceEntity> devices)
    {
        var rows = (from u in _db.DeviceLocalUser
                    join d in devices on u.DeviceId equals d.ID
                    orderby d.ServiceItem.ItemName, d.Name, u.Name
                    select new { Org = d.ServiceItem.ItemName, Device = d.Name, u.DeviceId, u.SID, u.Name, u.FullName, u.Description, u.Disabled, u.Lockout, u.PasswordExpires, u.LastLogin, u.LastPasswordSet }).ToList();
        var deviceIds = rows.Select(r => r.DeviceId).Distinct().ToList();
        var groups = _db.DeviceLocalUserMemberOf.Where(m => deviceIds.Contains(m.DeviceId)).Select(m => new { m.DeviceId, m.UserSID, m.GroupName }).ToList()
            .ToLookup(m => (m.DeviceId, m.UserSID), m => m.GroupName);
        return rows.Select(r => new object[]
        {
            r.Org, r.Device, r.Name, r.FullName, r.Description, r.Disabled ? "Yes" : "No", r.Lockout ? "Yes" : "No", r.PasswordExpires ? "Yes" : "No",
            r.LastLogin?.ToString("u") ?? "", r.LastPasswordSet?.ToString("u") ?? "", string.Join(", ", groups[(r.DeviceId, r.SID)]),
        });
    }

    public byte[] GenerateDevicesLocalUsersReportExcel(int itemId)
    {
        CheckOrgItemAccess(itemId);
        return Log.AuditLogController.Xlsx("Local users", LocalUsersReportHeader, LocalUsersReportLines(Devices().Where(d => d.ItemID == itemId)));
    }

    /// <summary>The local users of every device that the caller reaches, mailed as a workbook (the caller's DevicesLocalUsersLetter mail template, [Count] the users).</summary>
    public void GenerateAllDevicesLocalUsersReportAndSendEmail(string emailToNotify)
    {
        if (string.IsNullOrWhiteSpace(emailToNotify))
            throw new ArgumentException("An address to send the report to is needed.", nameof(emailToNotify));
        var lines = LocalUsersReportLines(FilteredDevices(new DevicesFilter())).ToList();
        var file = Log.AuditLogController.Xlsx("Local users", LocalUsersReportHeader, lines);
        Users.MailTemplateLetters.Send(_db, Service<System.ISystemController>(), _security.EffectiveUserId, "DevicesLocalUsersLetter", emailToNotify,
            new Dictionary<string, string?> { ["Count"] = lines.Count.ToString(global::System.Globalization.CultureInfo.InvariantCulture) },
            "Devices local users report", "<p>The local users of your devices are attached.</p>", true,
            [new Base.EmailAttachment { FileName = "DevicesLocalUsers.xlsx", Content = file, ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" }]);
    }

    #endregion
}
