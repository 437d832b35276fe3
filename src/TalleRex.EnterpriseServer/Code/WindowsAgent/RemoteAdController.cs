using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The Active Directory users that a device acting as a domain controller reports (RemoteAdUsers, the reported user
/// kept whole as JSON in Info), imported into the panel and mapped to the organization's users. The agent's sync runs
/// without a panel user; the page's calls reach a device through the owner of its organization's space.
/// </summary>
public class RemoteAdController : IRemoteAdController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    public RemoteAdController(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    private bool CanAccessOrgItem(int? itemId)
    {
        if (itemId is not int id)
            return _security.IsAdministrator;
        var owner = (from i in _db.ServiceItems join p in _db.Packages on i.PackageID equals p.PackageID where i.ItemID == id select (int?)p.UserID).FirstOrDefault();
        return owner is int userId && _security.CanAccessUser(_db, userId);
    }

    private void CheckOrgItemAccess(int? itemId)
    {
        if (!CanAccessOrgItem(itemId))
            throw new UnauthorizedAccessException($"The signed-in user may not access the devices of organization {itemId}.");
    }

    private DeviceEntity AccessibleDevice(int deviceId)
    {
        var device = _db.Device.FirstOrDefault(d => d.ID == deviceId) ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));
        CheckOrgItemAccess(device.ItemID);
        return device;
    }

    private static OrganizationUser? Reported(string info)
    {
        if (string.IsNullOrEmpty(info))
            return null;
        try { return JsonConvert.DeserializeObject<OrganizationUser>(info); }
        catch (JsonException) { return null; }
    }

    private RemoteAdUser ToUser(RemoteAdUsersEntity u, string? mappedName, bool withInfo)
    {
        var reported = Reported(u.Info);
        return new RemoteAdUser
        {
            Id = u.ID, DeviceId = u.DeviceId, DisplayName = u.DisplayName, UserPrincipalName = u.UserPrincipalName, MappedAccountId = u.MappedAccountId ?? 0,
            MappedAccount = mappedName!, IsImported = u.IsImported == true ? 1 : 0, Info = withInfo ? u.Info : null!,
            LocalDN = reported?.DistinguishedName!, Email = reported?.PrimaryEmailAddress!,
        };
    }

    public bool IsRemoteAdUser(int accountId) => _db.RemoteAdUsers.Any(u => u.MappedAccountId == accountId && !u.Device.Deleted);

    public bool AnyMappedRemoteAdUser(int deviceId)
    {
        AccessibleDevice(deviceId);
        return _db.RemoteAdUsers.Any(u => u.DeviceId == deviceId && u.MappedAccountId != null);
    }

    public bool AnyRemoteAdDevice(int orgItemId)
    {
        CheckOrgItemAccess(orgItemId);
        return _db.Device.Any(d => d.ItemID == orgItemId && d.IsRemoteAd == true && !d.Deleted);
    }

    public RemoteAdUsersPaged GetRemoteAdUsersPaged(int deviceId, bool isImported, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool withInfo)
    {
        AccessibleDevice(deviceId);
        var query = _db.RemoteAdUsers.Where(u => u.DeviceId == deviceId && (u.IsImported == true) == isImported);
        var v = (filterValue ?? "").Replace("%", "").Trim().ToLower();
        if (v != "")
            query = (filterColumn ?? "").ToLowerInvariant() switch
            {
                "userprincipalname" => query.Where(u => u.UserPrincipalName.ToLower().Contains(v)),
                "displayname" => query.Where(u => u.DisplayName.ToLower().Contains(v)),
                _ => query.Where(u => u.DisplayName.ToLower().Contains(v) || u.UserPrincipalName.ToLower().Contains(v)),
            };
        var s = (sortColumn ?? "").Trim();
        var desc = s.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase);
        query = s.StartsWith("UserPrincipalName", StringComparison.OrdinalIgnoreCase)
            ? desc ? query.OrderByDescending(u => u.UserPrincipalName) : query.OrderBy(u => u.UserPrincipalName)
            : desc ? query.OrderByDescending(u => u.DisplayName) : query.OrderBy(u => u.DisplayName);
        var count = query.Count();
        if (maximumRows > 0)
            query = query.Skip(Math.Max(0, startRow)).Take(maximumRows);
        var rows = query.Select(u => new { User = u, Mapped = u.MappedAccount != null ? u.MappedAccount.DisplayName : null }).ToList();
        return new RemoteAdUsersPaged { Count = count, Items = rows.Select(r => ToUser(r.User, r.Mapped, withInfo)).ToArray() };
    }

    public RemoteAdUser GetRemoteAdUser(int deviceId, int userId)
    {
        AccessibleDevice(deviceId);
        var row = _db.RemoteAdUsers.Where(u => u.DeviceId == deviceId && u.ID == userId)
            .Select(u => new { User = u, Mapped = u.MappedAccount != null ? u.MappedAccount.DisplayName : null }).FirstOrDefault();
        return row == null ? null! : ToUser(row.User, row.Mapped, true);
    }

    /// <summary>
    /// The agent's sync: the domain's users as it reads them, each by its sign-in name; users no longer in the domain
    /// go (with their mapping), the rest keep theirs.
    /// </summary>
    public void UpdateRemoteAdUsers(int deviceId, List<OrganizationUser> users)
    {
        if (!_db.Device.Any(d => d.ID == deviceId && !d.Deleted))
            throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));
        var rows = _db.RemoteAdUsers.Where(u => u.DeviceId == deviceId).ToList();
        var seen = new HashSet<int>();
        foreach (var user in (users ?? []).Where(u => !string.IsNullOrEmpty(u?.UserPrincipalName ?? u?.SamAccountName)))
        {
            var upn = user.UserPrincipalName ?? user.SamAccountName;
            var row = rows.FirstOrDefault(r => string.Equals(r.UserPrincipalName, upn, StringComparison.OrdinalIgnoreCase));
            if (row == null)
            {
                row = new RemoteAdUsersEntity { DeviceId = deviceId, UserPrincipalName = upn, IsImported = false };
                _db.RemoteAdUsers.Add(row);
                rows.Add(row);
            }
            row.DisplayName = user.DisplayName ?? upn;
            row.Info = JsonConvert.SerializeObject(user);
            seen.Add(rows.IndexOf(row));
        }
        _db.RemoteAdUsers.RemoveRange(rows.Where((r, i) => !seen.Contains(i)));
        _db.SaveChanges();
    }

    public void SetDeviceRemoteAd(int deviceId, bool isEnabled)
    {
        var device = _db.Device.FirstOrDefault(d => d.ID == deviceId) ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));
        if (_security.IsAuthenticated)
            CheckOrgItemAccess(device.ItemID);
        device.IsRemoteAd = isEnabled;
        _db.SaveChanges();
    }

    private List<RemoteAdUsersEntity> Rows(int deviceId, IEnumerable<int> ids)
    {
        var list = (ids ?? []).ToList();
        return _db.RemoteAdUsers.Where(u => u.DeviceId == deviceId && list.Contains(u.ID)).ToList();
    }

    /// <summary>The organization's user whose sign-in name (or mail address) is the remote user's.</summary>
    private int? MatchingAccount(int? itemId, string upn)
    {
        var n = (upn ?? "").ToLower();
        return _db.ExchangeAccounts.Where(a => a.ItemID == itemId && ((a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == n) || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == n)))
            .Select(a => (int?)a.AccountID).FirstOrDefault();
    }

    public void ImportRemoteAdUsers(int deviceId, List<int> userIds, bool autoMapping)
    {
        var device = AccessibleDevice(deviceId);
        foreach (var row in Rows(deviceId, userIds))
        {
            row.IsImported = true;
            if (autoMapping && row.MappedAccountId == null)
                row.MappedAccountId = MatchingAccount(device.ItemID, row.UserPrincipalName);
        }
        _db.SaveChanges();
    }

    public void DetachRemoteAdUsers(int deviceId, List<int> userIds)
    {
        AccessibleDevice(deviceId);
        foreach (var row in Rows(deviceId, userIds))
        {
            row.IsImported = false;
            row.MappedAccountId = null;
        }
        _db.SaveChanges();
    }

    /// <summary>
    /// Creates an organization user for each remote user (its name before the "@" in the domain given, a random
    /// password, the level given) and maps the remote user to it.
    /// </summary>
    public void AddNewRemoteUsers(int deviceId, List<int> userIds, string domainName, int levelId)
    {
        var device = AccessibleDevice(deviceId);
        if (device.ItemID is not int itemId)
            throw new InvalidOperationException($"Device {deviceId} belongs to no organization.");
        var organizations = (IOrganizationController)(_services.GetService(typeof(IOrganizationController)) ?? throw new InvalidOperationException("The organizations service is not registered."));
        foreach (var row in Rows(deviceId, userIds).Where(r => r.MappedAccountId == null))
        {
            var name = (row.UserPrincipalName ?? "").Split('@')[0];
            if (name == "")
                continue;
            var password = Convert.ToBase64String(RandomNumberGenerator.GetBytes(18)) + "a1!";
            var accountId = organizations.CreateUser(itemId, row.DisplayName ?? name, name, domainName, password, null!, null!, true, false, null!, false, null!, null);
            if (accountId <= 0)
                throw new InvalidOperationException($"The user {name}@{domainName} could not be created ({accountId}).");
            var account = _db.ExchangeAccounts.First(a => a.AccountID == accountId);
            if (levelId > 0)
                account.LevelID = levelId;
            row.MappedAccountId = accountId;
            row.IsImported = true;
        }
        _db.SaveChanges();
    }

    /// <summary>Maps the remote user to a user of the device's own organization.</summary>
    public void MapRemoteAdUsers(int deviceId, int remoteUserId, int localUserId)
    {
        var device = AccessibleDevice(deviceId);
        var row = Rows(deviceId, [remoteUserId]).FirstOrDefault() ?? throw new ArgumentException($"Remote user {remoteUserId} doesn't exist.", nameof(remoteUserId));
        if (!_db.ExchangeAccounts.Any(a => a.AccountID == localUserId && a.ItemID == device.ItemID))
            throw new ArgumentException($"Account {localUserId} is not a user of the device's organization.", nameof(localUserId));
        row.MappedAccountId = localUserId;
        row.IsImported = true;
        _db.SaveChanges();
    }

    public void UnmapRemoteAdUsers(int deviceId, int remoteUserId)
    {
        AccessibleDevice(deviceId);
        foreach (var row in Rows(deviceId, [remoteUserId]))
            row.MappedAccountId = null;
        _db.SaveChanges();
    }

    /// <summary>The remote user mapped to the account, as the edit form shows it (from what the domain reported).</summary>
    public RemoteAdUserEditModel GetRemoteAdUserEditModel(int deviceId, int accountId)
    {
        AccessibleDevice(deviceId);
        var row = _db.RemoteAdUsers.FirstOrDefault(u => u.DeviceId == deviceId && u.MappedAccountId == accountId);
        if (row == null)
            return null!;
        var u = Reported(row.Info) ?? new OrganizationUser();
        return new RemoteAdUserEditModel
        {
            AccountId = accountId, DisplayName = row.DisplayName, FirstName = u.FirstName, Initials = u.Initials, LastName = u.LastName, JobTitle = u.JobTitle,
            Department = u.Department, Office = u.Office, BusinessPhone = u.BusinessPhone, Fax = u.Fax, Address = u.Address, City = u.City, State = u.State,
            Zip = u.Zip, CountryCode = u.Country,
        };
    }

    /// <summary>The edits are kept on the remote user (the next sync from the domain reports what the domain holds).</summary>
    public void UpdateRemoteAdUser(int deviceId, RemoteAdUserEditModel user)
    {
        ArgumentNullException.ThrowIfNull(user);
        AccessibleDevice(deviceId);
        var row = _db.RemoteAdUsers.FirstOrDefault(u => u.DeviceId == deviceId && u.MappedAccountId == user.AccountId)
                  ?? throw new ArgumentException($"No remote user of device {deviceId} is mapped to account {user.AccountId}.", nameof(user));
        var u = Reported(row.Info) ?? new OrganizationUser { UserPrincipalName = row.UserPrincipalName };
        u.DisplayName = user.DisplayName; u.FirstName = user.FirstName; u.Initials = user.Initials; u.LastName = user.LastName; u.JobTitle = user.JobTitle;
        u.Department = user.Department; u.Office = user.Office; u.BusinessPhone = user.BusinessPhone; u.Fax = user.Fax; u.Address = user.Address;
        u.City = user.City; u.State = user.State; u.Zip = user.Zip; u.Country = user.CountryCode;
        row.DisplayName = string.IsNullOrWhiteSpace(user.DisplayName) ? row.DisplayName : user.DisplayName;
        row.Info = JsonConvert.SerializeObject(u);
        _db.SaveChanges();
    }

    public List<RemoteAdUser> GetOrgUserRemoteUsers(int itemId, int orgUserId)
    {
        CheckOrgItemAccess(itemId);
        return _db.RemoteAdUsers.Where(u => u.MappedAccountId == orgUserId && u.Device.ItemID == itemId && !u.Device.Deleted)
            .Select(u => new { User = u, Mapped = u.MappedAccount != null ? u.MappedAccount.DisplayName : null }).ToList()
            .Select(r => ToUser(r.User, r.Mapped, false)).ToList();
    }
}
