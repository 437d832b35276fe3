using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

public partial class WindowsAgentController
{
    #region Agent: registration, heartbeats, reports

    /// <summary>
    /// The device's heartbeat: adds the device to the organization on its first call, refreshes its name and
    /// heartbeat, and records the signed-in user of the device. Answers the device's id, or a negative code.
    /// </summary>
    public int RegisterDevice(Guid userGuid, Guid deviceGuid, DeviceType deviceType, string userName, string deviceName, int itemId,
        int accountId, bool needAzureIoT, bool firstHeartbeat, int? settingId)
    {
        if (deviceGuid == Guid.Empty || itemId <= 0)
            return ErrorInvalidDevice;
        if (!_db.ServiceItems.Any(i => i.ItemID == itemId))
            return ErrorOrganizationDeleted;

        var now = DateTime.UtcNow;
        var device = _db.Device.FirstOrDefault(d => d.Guid == deviceGuid && d.ItemID == itemId);
        if (device == null)
        {
            device = new DeviceEntity { Guid = deviceGuid, ItemID = itemId, Name = deviceName ?? "", DeviceType = (int)deviceType, SettingId = settingId };
            _db.Device.Add(Blank(device));
        }
        else if (device.Deleted)
            return ErrorDeviceNotFound;

        if (!string.IsNullOrEmpty(deviceName))
            device.Name = deviceName;
        device.DeviceType = (int)deviceType;
        if (settingId != null)
            device.SettingId = settingId;
        if (needAzureIoT && string.IsNullOrEmpty(device.IoTName))
            device.IoTName = AzureIoTHub.IoTHub.Instance.AddDevice(deviceGuid.ToString()).Id;
        device.LastHeartbeat = now;
        _db.SaveChanges();

        if (userGuid != Guid.Empty)
        {
            var user = _db.DeviceUsers.FirstOrDefault(u => u.Guid == userGuid && u.DeviceId == device.ID);
            if (user == null)
                _db.DeviceUsers.Add(user = Blank(new DeviceUsersEntity { Guid = userGuid, DeviceId = device.ID }));
            user.Name = userName ?? "";
            if (accountId > 0)
                user.AccountID = accountId;
            user.LastHeartbeat = now;
            _db.SaveChanges();
        }

        return device.ID;
    }

    public int UpdateLastHeartbeat(Guid deviceGuid)
    {
        var devices = Devices().Where(d => d.Guid == deviceGuid).ToList();
        foreach (var d in devices)
            d.LastHeartbeat = DateTime.UtcNow;
        _db.SaveChanges();
        return devices.Count > 0 ? 0 : ErrorDeviceNotFound;
    }

    /// <summary>The short heartbeat between reports: the device's and, where given, its user's time seen.</summary>
    public int LightHeartbeat(Guid deviceGuid, Guid? userGuid, int? orgItemId)
    {
        var device = FindDevice(deviceGuid, orgItemId);
        if (device == null || device.Deleted)
            return ErrorDeviceNotFound;
        var now = DateTime.UtcNow;
        device.LastHeartbeat = now;
        if (userGuid is Guid ug && _db.DeviceUsers.FirstOrDefault(u => u.Guid == ug && u.DeviceId == device.ID) is { } user)
            user.LastHeartbeat = now;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>
    /// Keeps the agent's report (the JSON of its AgentInfo) and the columns that the lists read from it. A report
    /// names its device by id: one with none, or of a device that doesn't exist, is refused.
    /// </summary>
    public int SetInfo(int deviceId, string info)
    {
        if (deviceId <= 0)
            throw new ArgumentException("The report names no device.", nameof(deviceId));
        var device = _db.Device.Include(d => d.DeviceInfo).FirstOrDefault(d => d.ID == deviceId)
            ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));

        var row = device.DeviceInfo;
        if (row == null)
            _db.DeviceInfo.Add(row = Blank(new DeviceInfoEntity { Id = device.ID, Guid = device.Guid }));
        row.Info = info;

        JObject? json = null;
        try { json = string.IsNullOrEmpty(info) ? null : JObject.Parse(info); } catch (Newtonsoft.Json.JsonException) { }
        if (json != null)
        {
            row.AgentVersion = Text(json, "AgentVersion", "SystemInfo.AgentVersion") ?? row.AgentVersion;
            row.OsCaption = Text(json, "SystemInfo.OS.Caption", "SystemInfo.Os.Caption", "SystemInfo.OperatingSystem.Caption", "SystemInfo.OsCaption") ?? row.OsCaption;
            row.ExternalIp = Text(json, "SystemInfo.Ip.ExternalIp") ?? row.ExternalIp;
            row.ExternalIpV6 = Text(json, "SystemInfo.Ip.ExternalIpV6") ?? row.ExternalIpV6;
            row.SerialNumber = Text(json, "SystemInfo.Bios.SerialNumber", "SystemInfo.SerialNumber") ?? row.SerialNumber;
        }
        _db.SaveChanges();
        return 0;
    }

    private static string? Text(JObject json, params string[] paths) =>
        paths.Select(p => json.SelectToken(p)).FirstOrDefault(t => t != null && t.Type != JTokenType.Null && t.Type != JTokenType.Object && t.Type != JTokenType.Array)?.ToString();

    /// <summary>
    /// The applications that the device's report lists: each is one Applications row per name, version and vendor,
    /// shared by the devices that have it; the device's list is replaced by the reported one.
    /// </summary>
    public async Task SetDeviceApplications(int deviceId, List<DeviceInfo_App> applications)
    {
        var device = await _db.Device.Include(d => d.Application).FirstOrDefaultAsync(d => d.ID == deviceId)
            ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));

        var reported = (applications ?? new List<DeviceInfo_App>())
            .Select(a => (Name: AppField(a, "Name", "DisplayName"), Version: AppField(a, "Version", "DisplayVersion") ?? "", Vendor: AppField(a, "Vendor", "Publisher") ?? ""))
            .Where(a => !string.IsNullOrEmpty(a.Name))
            .Distinct()
            .ToList();

        var rows = new List<ApplicationsEntity>();
        foreach (var app in reported)
        {
            var row = _db.Applications.Local.FirstOrDefault(x => x.Name == app.Name && x.Version == app.Version && x.Vendor == app.Vendor)
                ?? await _db.Applications.FirstOrDefaultAsync(x => x.Name == app.Name && x.Version == app.Version && x.Vendor == app.Vendor)
                ?? Blank(new ApplicationsEntity { Name = app.Name!, Version = app.Version ?? "", Vendor = app.Vendor ?? "" });
            rows.Add(row);
        }
        // Only the changes: EF deletes the links of a list cleared and filled again with the same rows.
        foreach (var gone in device.Application.Except(rows).ToList())
            device.Application.Remove(gone);
        foreach (var row in rows.Except(device.Application).ToList())
            device.Application.Add(row);
        await _db.SaveChangesAsync();
    }

    private static string? AppField(DeviceInfo_App app, params string[] names)
    {
        if (app?.AdditionalData == null)
            return null;
        foreach (var name in names)
        {
            var hit = app.AdditionalData.FirstOrDefault(kv => string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase));
            if (hit.Value != null && hit.Value.Type != JTokenType.Null)
                return hit.Value.ToString();
        }
        return null;
    }

    public int SetDeviceAntivirusStatus(Guid guid, string status)
    {
        var users = (from u in _db.DeviceUsers where u.Device.Guid == guid && !u.Device.Deleted select u).ToList();
        foreach (var u in users)
            u.AntivirusStatus = status;
        _db.SaveChanges();
        return users.Count > 0 ? 0 : ErrorDeviceNotFound;
    }

    #endregion

    #region Agent: API keys and the organization's registration key

    public int SetDeviceApiKey(Guid guid, string apiKey, int? orgItemId)
    {
        var device = FindDevice(guid, orgItemId);
        if (device == null)
            return ErrorDeviceNotFound;
        device.ApiKey = apiKey;
        _db.SaveChanges();
        return 0;
    }

    public bool CheckGuidApiKeyAccess(Guid deviceGuid, string apiKey) => CheckGuidApiKeyAccessAndGetOrgItemId(deviceGuid, apiKey) != null;

    /// <summary>The organization of the device whose key matches; null where none does (an empty key never does).</summary>
    public int? CheckGuidApiKeyAccessAndGetOrgItemId(Guid deviceGuid, string apiKey)
    {
        if (string.IsNullOrEmpty(apiKey))
            return null;
        var match = Devices().Where(d => d.Guid == deviceGuid && d.ApiKey != null).Select(d => new { d.ApiKey, d.ItemID }).ToList()
            .FirstOrDefault(d => CryptographicOperations.FixedTimeEquals(global::System.Text.Encoding.UTF8.GetBytes(d.ApiKey), global::System.Text.Encoding.UTF8.GetBytes(apiKey)));
        return match?.ItemID;
    }

    private const string UserlessKeyProperty = "WindowsAgent.UserlessKey";
    private const string UserlessKeyExpiresProperty = "WindowsAgent.UserlessKeyExpires";
    private const string UserlessKeyLifetimeProperty = "WindowsAgent.UserlessKeyLifetime";

    /// <summary>
    /// The organization's registration key, that its administrators give to devices that register without a user
    /// (their login is the organization's domain); kept in the organization's item properties.
    /// </summary>
    public DeviceUserlessCredentials GetUserlessKey(int itemId)
    {
        CheckOrgItemAccess(itemId);
        var props = ItemProperties(itemId);
        if (!props.TryGetValue(UserlessKeyProperty, out var key) || string.IsNullOrEmpty(key))
            return null!;
        return new DeviceUserlessCredentials
        {
            Key = key,
            DomainName = OrgDomains(itemId).FirstOrDefault()!,
            ExpirationUtcTime = props.TryGetValue(UserlessKeyExpiresProperty, out var exp) && DateTime.TryParse(exp, null, global::System.Globalization.DateTimeStyles.RoundtripKind, out var e) ? e : DateTime.MinValue,
            UserlessKeyLifetime = props.TryGetValue(UserlessKeyLifetimeProperty, out var lt) && Enum.TryParse<UserlessKeyLifetime>(lt, out var l) ? l : default,
        };
    }

    /// <summary>Issues a new registration key (the old one stops working) that lives for the chosen time.</summary>
    public void RenewUserlessKey(int itemId, UserlessKeyLifetime lifeTime)
    {
        CheckOrgItemAccess(itemId);
        var expires = DateTime.UtcNow + lifeTime switch
        {
            UserlessKeyLifetime.TwoDays => TimeSpan.FromDays(2),
            UserlessKeyLifetime.Week => TimeSpan.FromDays(7),
            UserlessKeyLifetime.Month => TimeSpan.FromDays(30),
            UserlessKeyLifetime.HalfYear => TimeSpan.FromDays(182),
            _ => TimeSpan.FromDays(365),
        };
        SetItemProperty(itemId, UserlessKeyProperty, Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)));
        SetItemProperty(itemId, UserlessKeyExpiresProperty, expires.ToString("O"));
        SetItemProperty(itemId, UserlessKeyLifetimeProperty, lifeTime.ToString());
        _db.SaveChanges();
    }

    public bool CheckUserlessCredentials(string login, string password, int? orgItemId)
    {
        try { return CheckUserlessCredentialsWithExceptions(login, password, orgItemId); }
        catch (UnauthorizedAccessException) { return false; }
    }

    /// <summary>Login is an organization's domain, password its registration key; an expired key throws.</summary>
    public bool CheckUserlessCredentialsWithExceptions(string login, string password, int? orgItemId)
    {
        if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
            return false;
        var items = (from od in _db.ExchangeOrganizationDomains
                     join d in _db.Domains on od.DomainID equals d.DomainID
                     where d.DomainName == login && (orgItemId == null || od.ItemID == orgItemId)
                     select od.ItemID).Distinct().ToList();
        foreach (var itemId in items)
        {
            var props = ItemProperties(itemId);
            if (!props.TryGetValue(UserlessKeyProperty, out var key) || string.IsNullOrEmpty(key)
                || !CryptographicOperations.FixedTimeEquals(global::System.Text.Encoding.UTF8.GetBytes(key), global::System.Text.Encoding.UTF8.GetBytes(password)))
                continue;
            if (props.TryGetValue(UserlessKeyExpiresProperty, out var exp) && DateTime.TryParse(exp, null, global::System.Globalization.DateTimeStyles.RoundtripKind, out var e)
                && e < DateTime.UtcNow)
                throw new UnauthorizedAccessException($"The registration key of {login} has expired.");
            return true;
        }
        return false;
    }

    /// <summary>A device registered with the organization's key has no user; its users are kept off it.</summary>
    public void SetUserlessRegistred(int deviceId)
    {
        var users = _db.DeviceUsers.Where(u => u.DeviceId == deviceId && u.AccountID != null).ToList();
        foreach (var u in users)
            u.AccountID = null;
        _db.SaveChanges();
    }

    private Dictionary<string, string> ItemProperties(int itemId) =>
        _db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName.StartsWith("WindowsAgent."))
            .ToList().GroupBy(p => p.PropertyName).ToDictionary(g => g.Key, g => g.Last().PropertyValue);

    private void SetItemProperty(int itemId, string name, string value)
    {
        var row = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == itemId && p.PropertyName == name);
        if (row == null)
            _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = name, PropertyValue = value });
        else
            row.PropertyValue = value;
    }

    private List<string> OrgDomains(int itemId) =>
        (from od in _db.ExchangeOrganizationDomains
         join d in _db.Domains on od.DomainID equals d.DomainID
         where od.ItemID == itemId
         orderby od.IsHost descending
         select d.DomainName).ToList();

    #endregion

    #region Devices: lookups

    public DeviceInfoBase GetDevice(Guid guid, bool withInfo, int? orgItemId) =>
        _db.Device.Where(d => d.Guid == guid && !d.Deleted && (orgItemId == null || d.ItemID == orgItemId))
            .Select(d => new DeviceInfoBase
            {
                ID = d.ID, Guid = d.Guid, ItemId = d.ItemID ?? 0, SettingName = d.Setting.Name, ApiKey = d.ApiKey,
                Info = withInfo ? d.DeviceInfo.Info : null,
            }).FirstOrDefault()!;

    public DeviceInfoLite GetDeviceLite(Guid guid, bool? deleted) =>
        _db.Device.Where(d => d.Guid == guid && (deleted == null || d.Deleted == deleted)).OrderBy(d => d.Deleted)
            .ThenByDescending(d => d.LastHeartbeat).AsEnumerable().Select(ToLite).FirstOrDefault()!;

    public DeviceInfoLite GetDeviceLiteForOrg(Guid guid, int orgItemId) =>
        Devices().Where(d => d.Guid == guid && d.ItemID == orgItemId).AsEnumerable().Select(ToLite).FirstOrDefault()!;

    public DeviceInfoLiteApiKey GetDeviceLiteWithApiKey(Guid guid) =>
        Devices().Where(d => d.Guid == guid).OrderByDescending(d => d.LastHeartbeat)
            .Select(d => new DeviceInfoLiteApiKey { Id = d.ID, Guid = d.Guid, ItemId = d.ItemID ?? 0, ApiKey = d.ApiKey }).FirstOrDefault()!;

    public DeviceInfoLiteApiKey GetDeviceLiteWithApiKeyForOrg(Guid guid, int orgItemId) =>
        Devices().Where(d => d.Guid == guid && d.ItemID == orgItemId)
            .Select(d => new DeviceInfoLiteApiKey { Id = d.ID, Guid = d.Guid, ItemId = d.ItemID ?? 0, ApiKey = d.ApiKey }).FirstOrDefault()!;

    public int? GetDeviceOrgItemId(Guid deviceGuid) =>
        Devices().Where(d => d.Guid == deviceGuid).OrderByDescending(d => d.LastHeartbeat).Select(d => d.ItemID).FirstOrDefault();

    public bool IsDeviceDeletedInOrg(Guid guid, int orgItemId) => _db.Device.Any(d => d.Guid == guid && d.ItemID == orgItemId && d.Deleted);

    /// <summary>
    /// The device's details for its page: the report, the applications that it listed, the tabs that its profile turns
    /// on (telemetry, geolocation, warranty, Intune ownership), the IP geolocation policy and the plan's backup report quota.
    /// </summary>
    public DeviceInfo GetDeviceById(int id, bool withInfo)
    {
        var device = AccessibleDevice(id);
        var info = DeviceRows(_db.Device.Where(d => d.ID == device.ID), withInfo).First();
        info.Applications = AppInfos(_db.Applications.Where(a => a.Device.Any(d => d.ID == device.ID)), device.ItemID).GetAwaiter().GetResult().ToArray();
        var profile = Effective(DeviceProfileId(device), false);
        bool On(string key) => profile.GetValue(key).BoolValue == true;
        info.TelemetryEnabled = On(nameof(WinAgentSettingsKey.TelemetryEnabled));
        info.GeolocationEnabled = On(nameof(WinAgentSettingsKey.GeolocationEnabled));
        info.WarrantyInfoEnabled = On(nameof(WinAgentSettingsKey.WarrantyInfoEnabled));
        info.IntuneDeviceOwnershipEnabled = On(nameof(WinAgentSettingsKey.IntuneDeviceOwnershipEnabled));
        info.GeolocationApiEnabled = Service<Servers.IServerController>().CheckIfIpGeolocationAPIEnabled();
        var packageId = _db.ServiceItems.Where(i => i.ItemID == device.ItemID).Select(i => i.PackageID).FirstOrDefault();
        info.DeviceBackupReportEnabled = packageId != null
            && Service<Packages.IPackageController>().GetPackageQuota(packageId.Value, "HostedSolution.DeviceBackupReportEnabled") is { QuotaAllocatedValue: not 0 };
        return info;
    }

    public DeviceInfo[] GetDevicesByAccountId(int accountId) =>
        DeviceRows(Devices().Where(d => d.DeviceUsers.Any(u => u.AccountID == accountId)), false).OrderBy(d => d.Name).ToArray();

    public int GetDevicesCountByOrgItemId(int orgItemId)
    {
        CheckOrgItemAccess(orgItemId);
        return Devices().Count(d => d.ItemID == orgItemId);
    }

    public List<DeviceUserInfo> GetDeviceUsers(int deviceId, int itemId)
    {
        var device = AccessibleDevice(deviceId);
        if (device.ItemID != itemId)
            return new List<DeviceUserInfo>();
        return (from u in _db.DeviceUsers
                where u.DeviceId == deviceId
                orderby u.LastHeartbeat descending
                select new DeviceUserInfo
                {
                    Name = u.Name,
                    AccountId = u.AccountID ?? 0,
                    AccountType = u.Account != null ? (ExchangeAccountType)u.Account.AccountType : default,
                    AccountDisplayName = u.Account.DisplayName,
                    UserPrincipalName = (u.Account != null ? u.Account.UserPrincipalName : u.Name) ?? "",
                }).ToList();
    }

    #endregion

    #region Devices: the organization's list

    public DevicesPaged GetDevicesPaged(int itemId, string filterColumns, string filterValue, string sortColumn, int startRow, int maximumRows,
        bool deleted, int organizationLocationId, int? settingId, bool withInfo) =>
        GetDevicesPagedByFilter(new DevicesFilterPaged
        {
            OrgItemId = itemId, FilterColumn = filterColumns, FilterValue = filterValue, OrderBy = sortColumn, OrderByAscDirection = true,
            PageIndex = maximumRows > 0 ? startRow / maximumRows : 0, PageSize = maximumRows, Deleted = deleted,
            OrganizationLocationId = organizationLocationId, SettingId = settingId, WithInfo = withInfo,
        });

    /// <summary>
    /// An organization's devices (or, with no organization, those of every organization that the caller reaches),
    /// filtered by name, user, operating system or a named column, then sorted and paged.
    /// </summary>
    public DevicesPaged GetDevicesPagedByFilter(DevicesFilterPaged filter)
    {
        var query = FilteredDevices(filter);
        var rows = DeviceRows(query, filter.WithInfo);

        var desc = !filter.OrderByAscDirection;
        var order = (filter.OrderBy ?? "").Trim();
        if (order.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase)) { desc = true; order = order[..^5].Trim(); }
        else if (order.EndsWith(" ASC", StringComparison.OrdinalIgnoreCase)) { desc = false; order = order[..^4].Trim(); }
        rows = order.ToLowerInvariant() switch
        {
            "lastheartbeat" => desc ? rows.OrderByDescending(r => r.LastHeartbeat) : rows.OrderBy(r => r.LastHeartbeat),
            "operatingsystem" => desc ? rows.OrderByDescending(r => r.OperatingSystem) : rows.OrderBy(r => r.OperatingSystem),
            "agentversion" => desc ? rows.OrderByDescending(r => r.AgentVersion) : rows.OrderBy(r => r.AgentVersion),
            "id" => desc ? rows.OrderByDescending(r => r.ID) : rows.OrderBy(r => r.ID),
            _ => desc ? rows.OrderByDescending(r => r.Name) : rows.OrderBy(r => r.Name),
        };

        var count = rows.Count();
        if (filter.PageSize > 0)
            rows = rows.Skip(Math.Max(0, filter.PageIndex) * filter.PageSize).Take(filter.PageSize);
        return new DevicesPaged { Count = count, Items = rows.ToArray() };
    }

    private IQueryable<DeviceEntity> FilteredDevices(DevicesFilter filter)
    {
        IQueryable<DeviceEntity> query = Devices(filter.Deleted);
        if (filter.OrgItemId > 0)
        {
            CheckOrgItemAccess(filter.OrgItemId);
            query = query.Where(d => d.ItemID == filter.OrgItemId);
        }
        else
        {
            var reachable = _db.ServiceItems.Join(_db.Packages, i => i.PackageID, p => p.PackageID, (i, p) => new { i.ItemID, p.UserID })
                .ToList().Where(x => _security.CanAccessUser(_db, x.UserID)).Select(x => (int?)x.ItemID).ToList();
            query = query.Where(d => reachable.Contains(d.ItemID));
        }

        if (filter.OrganizationLocationId > 0)
            query = query.Where(d => d.OrganizationLocationId == filter.OrganizationLocationId);
        if (filter.SettingId is int sid && sid > 0)
            query = query.Where(d => d.SettingId == sid);
        if (filter.IsOnlineOnly)
        {
            var since = DateTime.UtcNow - OnlineWindow;
            query = query.Where(d => d.LastHeartbeat >= since);
        }

        query = WithStatus(query, filter.FilterStatus);

        var v = (filter.FilterValue ?? "").Replace("%", "").Replace("*", "").Trim().ToLower();
        if (v.Length > 0)
        {
            query = (filter.FilterColumn ?? "").ToLowerInvariant() switch
            {
                "name" => query.Where(d => d.Name.ToLower().Contains(v) || (d.FriendlyName != null && d.FriendlyName.ToLower().Contains(v))),
                "username" or "currentuser" => query.Where(d => d.DeviceUsers.Any(u => u.Name.ToLower().Contains(v))),
                "operatingsystem" => query.Where(d => d.DeviceInfo.OsCaption.ToLower().Contains(v)),
                "agentversion" => query.Where(d => d.DeviceInfo.AgentVersion.ToLower().Contains(v)),
                "application" => query.Where(d => d.Application.Any(a => a.Name.ToLower().Contains(v))),
                _ => query.Where(d => d.Name.ToLower().Contains(v) || (d.FriendlyName != null && d.FriendlyName.ToLower().Contains(v))
                    || d.DeviceUsers.Any(u => u.Name.ToLower().Contains(v)) || d.DeviceInfo.OsCaption.ToLower().Contains(v)),
            };
        }
        return query;
    }

    #endregion

    #region Remote access (ScreenConnect)

    public OrganizationUser[] GetDeviceRemoteAccessUsers(int deviceId) =>
        (from r in _db.DeviceRemoteAccessUsers
         where r.DeviceId == deviceId
         select new OrganizationUser
         {
             AccountId = r.AccountId, ItemId = r.Account.ItemID, DisplayName = r.Account.DisplayName,
             AccountName = r.Account.AccountName, PrimaryEmailAddress = r.Account.PrimaryEmailAddress,
         }).ToArray();

    public void SetDeviceRemoteAccessUsers(int deviceId, int[] accountIds)
    {
        var device = AccessibleDevice(deviceId);
        _db.DeviceRemoteAccessUsers.RemoveRange(_db.DeviceRemoteAccessUsers.Where(r => r.DeviceId == deviceId));
        AddRemoteAccess(new[] { device }, accountIds);
        _db.SaveChanges();
    }

    public void AddDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds)
    {
        AddRemoteAccess((deviceIds ?? []).Select(AccessibleDevice).ToArray(), accountIds);
        _db.SaveChanges();
    }

    public void RemoveDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds)
    {
        foreach (var id in deviceIds ?? [])
            AccessibleDevice(id);
        var ids = accountIds ?? [];
        _db.DeviceRemoteAccessUsers.RemoveRange(_db.DeviceRemoteAccessUsers.Where(r => deviceIds!.Contains(r.DeviceId) && ids.Contains(r.AccountId)));
        _db.SaveChanges();
    }

    /// <summary>Only accounts of the device's own organization are given access; a pair is kept once.</summary>
    private void AddRemoteAccess(DeviceEntity[] devices, int[] accountIds)
    {
        foreach (var device in devices)
        {
            var valid = _db.ExchangeAccounts.Where(a => (accountIds ?? Array.Empty<int>()).Contains(a.AccountID) && a.ItemID == device.ItemID).Select(a => a.AccountID).ToList();
            var existing = _db.DeviceRemoteAccessUsers.Where(r => r.DeviceId == device.ID).Select(r => r.AccountId).ToList();
            foreach (var accountId in valid.Except(existing))
                _db.DeviceRemoteAccessUsers.Add(new DeviceRemoteAccessUsersEntity { DeviceId = device.ID, AccountId = accountId });
        }
    }

    /// <summary>The devices that an organization user may reach remotely, for the WebDAV portal's ScreenConnect panel.</summary>
    public DeviceInfoLiteExt[] GetDevicesByRemoteAccessAccountId(int accountId) =>
        (from r in _db.DeviceRemoteAccessUsers
         where r.AccountId == accountId && !r.Device.Deleted
         orderby r.Device.Name
         select r.Device).Distinct().AsEnumerable()
        .Select(d => new DeviceInfoLiteExt
        {
            Id = d.ID, Guid = d.Guid, ItemId = d.ItemID ?? 0, Name = d.Name, IsRemoteAd = d.IsRemoteAd == true,
            IsApiKeySet = !string.IsNullOrEmpty(d.ApiKey), OrganizationLocationId = d.OrganizationLocationId ?? 0,
            DisableIpBasedLocation = d.DisableIpBasedLocation,
        }).OrderBy(d => d.Name).ToArray();

    #endregion
}
