using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

public partial class WindowsAgentController
{
    /// <summary>The system settings section that names where the agent is published and its latest version.</summary>
    internal const string AgentSystemSettings = "WindowsAgentSettings";

    #region Agent: a device's own calls

    private bool IsOrganization(int itemId) =>
        _db.ServiceItems.Any(i => i.ItemID == itemId) && _db.ExchangeOrganizations.Any(o => o.ItemID == itemId);

    /// <summary>
    /// Before a token is issued for a device: the item is an organization, and a device already registered
    /// elsewhere is not taken over by another organization.
    /// </summary>
    public bool IsOrganizationItem(int serviceItemId, string entryPoint, Guid? deviceGuid)
    {
        if (serviceItemId <= 0 || !IsOrganization(serviceItemId))
            return false;
        if (deviceGuid is Guid guid && GetDeviceOrgItemId(guid) is int other && other > 0 && other != serviceItemId)
            return false;
        return true;
    }

    /// <summary>Registers the device in the organization unless a row of it is there already (deleted ones stay deleted).</summary>
    public void EnsureDeviceForOrg(Guid guid, int orgItemId)
    {
        if (guid == Guid.Empty || !IsOrganization(orgItemId))
            throw new ArgumentException($"Item {orgItemId} is not an organization.", nameof(orgItemId));
        if (_db.Device.Any(d => d.Guid == guid && d.ItemID == orgItemId))
            return;
        _db.Device.Add(Blank(new DeviceEntity { Guid = guid, ItemID = orgItemId, Name = "", DeviceType = (int)DeviceType.Windows, LastHeartbeat = DateTime.UtcNow }));
        _db.SaveChanges();
    }

    /// <summary>A device that asks for its API key before its first heartbeat gets its row in the organization.</summary>
    public int CreateDeviceForApiKey(Guid guid, int orgItemId)
    {
        EnsureDeviceForOrg(guid, orgItemId);
        return Devices().Where(d => d.Guid == guid && d.ItemID == orgItemId).Select(d => d.ID).FirstOrDefault();
    }

    /// <summary>The login (an organization user's sign-in name, or the organization's domain) and the key name the same organization as the device.</summary>
    public bool CheckLoginGuidApiKeyAccess(string login, Guid deviceGuid, string apiKey)
    {
        var orgItemId = CheckGuidApiKeyAccessAndGetOrgItemId(deviceGuid, apiKey);
        if (orgItemId == null || string.IsNullOrEmpty(login))
            return false;
        var l = login.Trim().ToLower();
        var domain = l.Contains('@') ? l[(l.IndexOf('@') + 1)..] : l;
        return _db.ExchangeAccounts.Any(a => a.ItemID == orgItemId && ((a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == l)
                   || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == l)))
               || OrgDomains(orgItemId.Value).Any(d => d.ToLower() == domain);
    }

    /// <summary>The agent tells the name that Windows gives the device now; the row follows it.</summary>
    public DeviceRenamedResult DeviceRenamed(Guid deviceGuid, string name, int? orgItemId)
    {
        var device = FindDevice(deviceGuid, orgItemId);
        if (device == null || device.Deleted)
            throw new ArgumentException($"Device {deviceGuid} doesn't exist.", nameof(deviceGuid));
        if (!string.IsNullOrWhiteSpace(name))
        {
            device.Name = name.Trim();
            _db.SaveChanges();
        }
        return new DeviceRenamedResult();
    }

    public void UpdateDeviceName(int deviceId, string name)
    {
        var device = AccessibleDevice(deviceId);
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException("A device needs a name.", nameof(name));
        device.Name = name.Trim();
        _db.SaveChanges();
    }

    /// <summary>
    /// The device's name, or where another device of its organization has it already, the name with the lowest
    /// free number appended ("PC-2"), as a rename should give it.
    /// </summary>
    public string GetUniqueDeviceName(int deviceId)
    {
        var device = _db.Device.FirstOrDefault(d => d.ID == deviceId) ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));
        var taken = Devices().Where(d => d.ItemID == device.ItemID && d.ID != deviceId).Select(d => d.Name.ToLower()).ToHashSet();
        var name = string.IsNullOrEmpty(device.Name) ? "Device" : device.Name;
        if (!taken.Contains(name.ToLower()))
            return name;
        for (var n = 2; ; n++)
            if (!taken.Contains($"{name}-{n}".ToLower()))
                return $"{name}-{n}";
    }

    public void SetUpdateInProcess(Guid guid, bool value, int? orgItemId)
    {
        var device = FindDevice(guid, orgItemId) ?? throw new ArgumentException($"Device {guid} doesn't exist.", nameof(guid));
        device.UpdateInProcess = value;
        _db.SaveChanges();
    }

    public void UpdateScreenConnectId(Guid guid, string clientId)
    {
        foreach (var device in Devices().Include(d => d.DeviceInfo).Where(d => d.Guid == guid).ToList())
        {
            if (device.DeviceInfo == null)
                _db.DeviceInfo.Add(device.DeviceInfo = Blank(new DeviceInfoEntity { Id = device.ID, Guid = device.Guid }));
            device.DeviceInfo.ScreenConnectId = clientId ?? "";
        }
        _db.SaveChanges();
    }

    public DeviceUserInfo GetDeviceUser(Guid deviceUserGuid) =>
        (from u in _db.DeviceUsers
         where u.Guid == deviceUserGuid
         orderby u.LastHeartbeat descending
         select new DeviceUserInfo
         {
             Name = u.Name,
             AccountId = u.AccountID ?? 0,
             AccountType = u.Account != null ? (ExchangeAccountType)u.Account.AccountType : default,
             AccountDisplayName = u.Account.DisplayName,
         }).FirstOrDefault()!;

    #endregion

    #region Locations

    /// <summary>The organization location whose addresses hold the device's external IP; 0 where none does.</summary>
    public int GetLocationByIPAddress(string ipAddress, int orgItemId)
    {
        if (string.IsNullOrWhiteSpace(ipAddress))
            return 0;
        var ip = ipAddress.Trim();
        return (from pa in _db.PackageIPAddresses
                join a in _db.IPAddresses on pa.AddressID equals a.AddressID
                where pa.LocationId != null && (pa.OrgID == orgItemId || pa.ItemID == orgItemId) && a.ExternalIP == ip
                orderby pa.IsPrimary descending
                select pa.LocationId).FirstOrDefault() ?? 0;
    }

    /// <summary>
    /// Places the device at a location of its own organization (null: none). A user's choice is checked against the
    /// caller's access; the agent's, found from its IP, is not.
    /// </summary>
    public void UpdateDeviceOrgLocationById(int deviceId, int? organizationLocationId, bool setLocationByUser)
    {
        var device = setLocationByUser ? AccessibleDevice(deviceId)
            : _db.Device.FirstOrDefault(d => d.ID == deviceId) ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));
        if (organizationLocationId is int loc && loc > 0 && !_db.OrganizationLocations.Any(l => l.ID == loc && l.ItemID == device.ItemID))
            throw new ArgumentException($"Location {loc} is not a location of the device's organization.", nameof(organizationLocationId));
        device.OrganizationLocationId = organizationLocationId is > 0 ? organizationLocationId : null;
        _db.SaveChanges();
    }

    public void UpdateDeviceDisableIpBasedLocation(int deviceId, bool disableIpBasedLocation)
    {
        var device = AccessibleDevice(deviceId);
        device.DisableIpBasedLocation = disableIpBasedLocation;
        _db.SaveChanges();
    }

    /// <summary>The locations that the filtered devices are placed at.</summary>
    public OrganizationLocation[] GetDevicesOrgLocations(DevicesFilter filter)
    {
        var ids = FilteredDevices(new DevicesFilter
        {
            OrgItemId = filter.OrgItemId, Deleted = filter.Deleted, SettingId = filter.SettingId, IsOnlineOnly = filter.IsOnlineOnly,
            FilterColumn = filter.FilterColumn, FilterValue = filter.FilterValue,
        }).Where(d => d.OrganizationLocationId != null).Select(d => d.OrganizationLocationId).Distinct().ToList();
        return _db.OrganizationLocations.Where(l => ids.Contains(l.ID)).OrderBy(l => l.LocationName).ToList()
            .Select(l => new OrganizationLocation { Id = l.ID, ItemId = l.ItemID, LocationName = l.LocationName, LocationId = l.LocationId })
            .ToArray();
    }

    #endregion

    #region Devices: lists across organizations

    /// <summary>Each organization asked for that the caller reaches, with its devices (id and name).</summary>
    public OrgEntities[] GetAllOrgDevices(int[] orgItemIds)
    {
        var result = new List<OrgEntities>();
        foreach (var itemId in (orgItemIds ?? []).Distinct())
        {
            if (!CanAccessOrgItem(itemId))
                continue;
            var name = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault();
            if (name == null)
                continue;
            result.Add(new OrgEntities
            {
                OrgItemId = itemId,
                OrgItemName = name,
                Entities = Devices().Where(d => d.ItemID == itemId).OrderBy(d => d.Name)
                    .Select(d => new IntKeyValue { Key = d.ID, Value = d.FriendlyName != null && d.FriendlyName != "" ? d.FriendlyName : d.Name }).ToArray(),
            });
        }
        return result.ToArray();
    }

    public bool CheckDevicesAccess(int orgItemId) => orgItemId > 0 && CanAccessOrgItem(orgItemId);

    /// <summary>The organizations of the user's spaces (and their customers') that hold agent devices.</summary>
    public OrgItemInfo[] GetOrgsWithAgentDevices(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var users = Code.Log.AuditLogController.UserTree(_db, userId);
        return (from d in Devices()
                join i in _db.ServiceItems on d.ItemID equals i.ItemID
                join p in _db.Packages on i.PackageID equals p.PackageID
                where users.Contains(p.UserID)
                select new { i.ItemID, i.ItemName }).Distinct().ToList()
            .OrderBy(o => o.ItemName).Select(o => new OrgItemInfo { OrgItemId = o.ItemID, Name = o.ItemName }).ToArray();
    }

    /// <summary>The devices that the organization user (its account id, as the asset editor gives it) has signed in on.</summary>
    public async global::System.Threading.Tasks.Task<DeviceInfo[]> GetDevicesByUserId(int userId, DeviceType? deviceType)
    {
        var itemId = await _db.ExchangeAccounts.Where(a => a.AccountID == userId).Select(a => (int?)a.ItemID).FirstOrDefaultAsync();
        if (itemId == null)
            return [];
        CheckOrgItemAccess(itemId);
        var query = Devices().Where(d => d.ItemID == itemId && d.DeviceUsers.Any(u => u.AccountID == userId));
        if (deviceType is DeviceType t)
            query = query.Where(d => d.DeviceType == (int)t);
        return await DeviceRows(query, false).OrderBy(d => d.Name).ToArrayAsync();
    }

    /// <summary>The devices the organization user may manage: those signed in on with the account and those given remote access to it.</summary>
    public DeviceInfo[] GetMyManagedDevices(int accountId) =>
        DeviceRows(Devices().Where(d => d.DeviceUsers.Any(u => u.AccountID == accountId) || d.DeviceRemoteAccessUsers.Any(r => r.AccountId == accountId)), false)
            .OrderBy(d => d.Name).ToArray();

    public void UpdateDeviceExclusionReasonData(int deviceId, bool excludeFromIntuneCompliance, string exclusionReason, int? exclusionReasonUpdatedBy)
    {
        var device = AccessibleDevice(deviceId);
        device.ExcludeFromIntuneCompliance = excludeFromIntuneCompliance;
        device.ExclusionReason = excludeFromIntuneCompliance ? exclusionReason ?? "" : "";
        device.ExclusionReasonUpdatedBy = exclusionReasonUpdatedBy ?? (_security.IsAuthenticated ? _security.UserId : null);
        device.ExclusionReasonUpdatedOn = DateTime.UtcNow;
        _db.SaveChanges();
    }

    /// <summary>Links the device to an asset of the asset manager (null unlinks); an asset has one device at most.</summary>
    public async global::System.Threading.Tasks.Task UpdateDeviceAssetId(int deviceId, int? assetId)
    {
        var device = AccessibleDevice(deviceId);
        if (assetId is int a)
            foreach (var other in await _db.Device.Where(d => d.AssetId == a && d.ID != deviceId).ToListAsync())
                other.AssetId = null;
        device.AssetId = assetId;
        await _db.SaveChangesAsync();
    }

    public async global::System.Threading.Tasks.Task<int?> GetDeviceIdByAssetId(int assetId)
    {
        var device = await Devices().Where(d => d.AssetId == assetId).Select(d => new { d.ID, d.ItemID }).FirstOrDefaultAsync();
        return device != null && CanAccessOrgItem(device.ItemID) ? device.ID : null;
    }

    #endregion

    #region The agent's package

    private string AgentSetting(string name) =>
        Service<ISystemController>().GetSystemSettings(AgentSystemSettings)?[name] ?? "";

    /// <summary>Where the portal offers the agent's installer: the system settings' "AgentDownloadUrl".</summary>
    public string GetDownloadAgentUrl() => AgentSetting("AgentDownloadUrl");

    /// <summary>The published version (system settings), or where none is set, the newest that a device reports.</summary>
    public string GetLatestAgentVersionNumber()
    {
        var published = AgentSetting("AgentLatestVersion");
        return !string.IsNullOrEmpty(published) ? published : NewestVersion(_db.DeviceInfo.Select(i => i.AgentVersion).Distinct().ToList());
    }

    /// <summary>The latest version of an agent package (the profiles' AgentPackage value; empty is the base package).</summary>
    public string GetAgentLatestVersionByPackageName(string packageName)
    {
        if (string.IsNullOrEmpty(packageName))
            return GetLatestAgentVersionNumber();
        var published = AgentSetting("AgentLatestVersion." + packageName);
        if (!string.IsNullOrEmpty(published))
            return published;
        var profiles = _db.WinAgentSettingsValues.Where(v => v.Key.Name == nameof(WinAgentSettingsKey.AgentPackage) && v.Value == packageName)
            .Select(v => (int?)v.SettingId).ToList();
        return NewestVersion(Devices().Where(d => profiles.Contains(d.SettingId)).Select(d => d.DeviceInfo.AgentVersion).Distinct().ToList());
    }

    private static string NewestVersion(IEnumerable<string?> versions) =>
        versions.Where(v => !string.IsNullOrEmpty(v)).Select(v => (Text: v!, Ok: Version.TryParse(v, out var parsed), Parsed: parsed))
            .Where(v => v.Ok).OrderByDescending(v => v.Parsed).Select(v => v.Text).FirstOrDefault() ?? "";

    #endregion

    #region Mail to the device's users

    /// <summary>
    /// The device's report listed application updates: the users signed in on it are told which need a restart
    /// (all of them where the report doesn't say).
    /// </summary>
    public void SendRebootRequiredLetter(List<DeviceInfo_AppUpdateInfo> appsUpdateInfo, int deviceId)
    {
        var apps = (appsUpdateInfo ?? new List<DeviceInfo_AppUpdateInfo>()).Where(a => a?.AdditionalData != null).ToList();
        var needing = apps.Where(a => Field(a.AdditionalData!, "RebootRequired") is not { } r || r.Type != JTokenType.Boolean || r.Value<bool>()).ToList();
        if (needing.Count == 0)
            return;
        var device = _db.Device.FirstOrDefault(d => d.ID == deviceId) ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));
        var to = _db.DeviceUsers.Where(u => u.DeviceId == deviceId && u.Account != null && u.Account.PrimaryEmailAddress != null && u.Account.PrimaryEmailAddress != "")
            .Select(u => u.Account.PrimaryEmailAddress).Distinct().ToList();
        if (to.Count == 0)
            return;
        var names = needing.Select(a => WebUtility.HtmlEncode(Field(a.AdditionalData!, "Name", "DisplayName", "Title")?.ToString() ?? "an application")).Distinct();
        var deviceName = WebUtility.HtmlEncode(device.FriendlyName is { Length: > 0 } f ? f : device.Name);
        var list = "<ul>" + string.Concat(names.Select(n => $"<li>{n}</li>")) + "</ul>";
        var body = $"<p>Updates were installed on {deviceName} that need a restart to complete:</p>" + list + "<p>Please restart the device when you can.</p>";
        Users.MailTemplateLetters.Send(_db, Service<ISystemController>(), Users.MailTemplateLetters.ItemOwner(_db, device.ItemID ?? 0), "DeviceAppsRebootNotificationDefaultTemplate", string.Join(";", to),
            new Dictionary<string, string?> { ["DeviceName"] = deviceName, ["Applications"] = list }, "Your device needs a restart", body, true);
    }

    private static JToken? Field(IDictionary<string, JToken> data, params string[] names) =>
        names.Select(n => data.FirstOrDefault(kv => string.Equals(kv.Key, n, StringComparison.OrdinalIgnoreCase)).Value)
            .FirstOrDefault(v => v != null && v.Type != JTokenType.Null);

    #endregion
}
