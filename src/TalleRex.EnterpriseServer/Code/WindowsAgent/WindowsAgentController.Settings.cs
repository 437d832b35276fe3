using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The agent's settings profiles: WinAgentSettings rows holding one WinAgentSettingsValues row per key. The platform
/// default (type WinAgentSettingsDefault, no item) is the base; a profile reads what it doesn't hold from its parent,
/// and an organization's profiles without a parent from the default. A device takes its own profile (SettingId), else
/// its organization's default profile, else the platform default. Its own settings (AD, Veeam) are JSON on the row.
/// </summary>
public partial class WindowsAgentController
{
    /// <summary>The keys whose values are secrets: kept encrypted, handed out only where passwords are asked for.</summary>
    private static readonly string[] SecretKeys =
    [
        nameof(WinAgentSettingsKey.ScreenConnectPassword), nameof(WinAgentSettingsKey.WarrantyInfoHpApiKey),
        nameof(WinAgentSettingsKey.WarrantyInfoHpApiSecret), nameof(WinAgentSettingsKey.GeolocationApiKey),
        nameof(WinAgentSettingsKey.MicrosoftDefenderDeployKey), nameof(WinAgentSettingsKey.PhishAlertOutlookPluginLicenseKey),
    ];

    #region Profiles

    private WinAgentSettingsEntity DefaultProfileRow()
    {
        var row = _db.WinAgentSettings.Where(s => s.Type == (int)WinAgentSettingsType.WinAgentSettingsDefault && s.ItemId == null)
            .OrderBy(s => s.Id).FirstOrDefault();
        if (row != null)
            return row;
        row = new WinAgentSettingsEntity { Name = "Default", Type = (int)WinAgentSettingsType.WinAgentSettingsDefault, UpdatedAt = DateTime.UtcNow };
        _db.WinAgentSettings.Add(row);
        _db.SaveChanges();
        return row;
    }

    /// <summary>The profile's own values, by key name; secrets decrypted.</summary>
    private Dictionary<string, WinAgentSettingsValue> OwnValues(int settingId) =>
        _db.WinAgentSettingsValues.Where(v => v.SettingId == settingId).Select(v => new { v.Key.Name, v.Value, v.AllowUserControl }).ToList()
            .ToDictionary(v => v.Name, v => new WinAgentSettingsValue
            {
                Key = v.Name, AllowUserControl = v.AllowUserControl,
                Value = SecretKeys.Contains(v.Name) ? Reveal(v.Value) : v.Value,
            });

    private static string Reveal(string stored)
    {
        try { return CryptoUtils.DecryptForAgent(stored); }
        catch (Exception e) when (e is FormatException or global::System.Security.Cryptography.CryptographicException or ArgumentException) { return stored; }
    }

    private WinAgentSettings ToModel(WinAgentSettingsEntity row, bool includeSecrets)
    {
        var values = OwnValues(row.Id).Values.ToList();
        var model = new WinAgentSettings
        {
            Id = row.Id, Name = row.Name, Type = (WinAgentSettingsType)row.Type, ItemId = row.ItemId, ParentId = row.ParentId,
            ParentIsNotNull = row.ParentId != null, Settings = values,
        };
        if (!includeSecrets)
            HideSecrets(model);
        return model;
    }

    private static void HideSecrets(WinAgentSettings model)
    {
        foreach (var v in model.Settings.Where(v => SecretKeys.Contains(v.Key)))
        {
            v.UseExisting = !string.IsNullOrEmpty(v.Value);
            v.Value = null!;
        }
        bool Has(string key) => model.Settings.Any(v => v.Key == key && v.UseExisting);
        model.UseExistingScreenConnectPassword = Has(nameof(WinAgentSettingsKey.ScreenConnectPassword));
        model.UseExistingWarrantyInfoHpApiKey = Has(nameof(WinAgentSettingsKey.WarrantyInfoHpApiKey));
        model.UseExistingWarrantyInfoHpApiSecret = Has(nameof(WinAgentSettingsKey.WarrantyInfoHpApiSecret));
        model.UseExistingGeolocationApiKey = Has(nameof(WinAgentSettingsKey.GeolocationApiKey));
        model.UseExistingMicrosoftDefenderDeployKey = Has(nameof(WinAgentSettingsKey.MicrosoftDefenderDeployKey));
        model.UseExistingPhishAlertOutlookPluginLicenseKey = Has(nameof(WinAgentSettingsKey.PhishAlertOutlookPluginLicenseKey));
    }

    /// <summary>The profile a device of the organization runs with when it names none.</summary>
    private int? OrgDefaultProfileId(int? itemId, DeviceType deviceType)
    {
        if (itemId == null)
            return null;
        var rows = _db.WinAgentSettings.Where(s => s.ItemId == itemId && s.ParentId == null).Select(s => new { s.Id, s.Type }).ToList();
        var wanted = deviceType == DeviceType.AzureVM ? WinAgentSettingsType.Server : WinAgentSettingsType.Workstation;
        return rows.Where(r => r.Type == (int)WinAgentSettingsType.WinAgentSettingsDefault || r.Type == (int)WinAgentSettingsType.Default).Select(r => (int?)r.Id).FirstOrDefault()
               ?? rows.Where(r => r.Type == (int)wanted).Select(r => (int?)r.Id).FirstOrDefault();
    }

    /// <summary>The settings in force for a profile: its values over its parents' over the platform default's.</summary>
    private WinAgentSettings Effective(int? settingId, bool includeSecrets)
    {
        var def = DefaultProfileRow();
        var chain = new List<WinAgentSettingsEntity>();
        var seen = new HashSet<int>();
        for (var id = settingId; id is int i && seen.Add(i);)
        {
            var row = _db.WinAgentSettings.FirstOrDefault(s => s.Id == i);
            if (row == null)
                break;
            chain.Add(row);
            id = row.ParentId;
        }
        if (!chain.Any(r => r.Id == def.Id))
            chain.Add(def);

        var merged = new Dictionary<string, WinAgentSettingsValue>();
        foreach (var row in Enumerable.Reverse(chain))
            foreach (var (k, v) in OwnValues(row.Id))
                merged[k] = v;
        var top = chain[0];
        var model = new WinAgentSettings
        {
            Id = top.Id, Name = top.Name, Type = (WinAgentSettingsType)top.Type, ItemId = top.ItemId, ParentId = top.ParentId,
            ParentIsNotNull = top.ParentId != null, Settings = merged.Values.ToList(),
        };
        if (!includeSecrets)
            HideSecrets(model);
        return model;
    }

    private DeviceEntity DeviceByGuid(Guid guid, int? orgItemId = null) =>
        FindDevice(guid, orgItemId) is { Deleted: false } d ? d : throw new ArgumentException($"Device {guid} doesn't exist.", nameof(guid));

    private int? DeviceProfileId(DeviceEntity device) => device.SettingId ?? OrgDefaultProfileId(device.ItemID, (DeviceType)device.DeviceType);

    private void CheckProfileAccess(WinAgentSettingsEntity row, bool change)
    {
        if (row.ItemId != null)
            CheckOrgItemAccess(row.ItemId);
        else if (change && !_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes the platform's settings profiles.");
    }

    private IQueryable<WinAgentSettingsEntity> ListedProfiles(int? itemId)
    {
        if (itemId != null)
            CheckOrgItemAccess(itemId);
        var query = _db.WinAgentSettings.Where(s => s.Type != (int)WinAgentSettingsType.WinAgentSettingsDefault && s.Type != (int)WinAgentSettingsType.SingleDeviceSetting);
        return itemId == null ? query.Where(s => s.ItemId == null) : query.Where(s => s.ItemId == itemId || s.ItemId == null);
    }

    /// <summary>The profiles that a device of the organization may be given, with whether devices use them.</summary>
    public DataTable GetWinAgentSettingsDataSource(int? itemId)
    {
        var table = new DataTable("WinAgentSettings");
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("ItemId", typeof(int));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("ParentName", typeof(string));
        table.Columns.Add("IsUsed", typeof(bool));
        table.Columns.Add("Type", typeof(int));
        table.Columns.Add("DevicesGroupEnabled", typeof(bool));
        var rows = ListedProfiles(itemId).OrderBy(s => s.ItemId == null).ThenBy(s => s.Name)
            .Select(s => new { s.Id, s.ItemId, s.Name, ParentName = s.Parent != null ? s.Parent.Name : "", IsUsed = s.Device.Any(d => !d.Deleted), s.Type }).ToList();
        foreach (var r in rows)
        {
            var groupEnabled = _db.WinAgentSettingsValues.Where(v => v.SettingId == r.Id && v.Key.Name == nameof(WinAgentSettingsKey.AzureDevicesGroupEnabled))
                .Select(v => v.Value).FirstOrDefault();
            table.Rows.Add(r.Id, r.ItemId ?? 0, r.Name, r.ParentName, r.IsUsed, r.Type, bool.TryParse(groupEnabled, out var g) && g);
        }
        return table;
    }

    public List<WinAgentSettingsDataModel> GetWinAgentSettingsDataList(int? itemId) =>
        ListedProfiles(itemId).OrderBy(s => s.Name).Select(s => new WinAgentSettingsDataModel { Id = s.Id, Name = s.Name }).ToList();

    public WinAgentSettings GetWinAgentSettings(int id)
    {
        var row = _db.WinAgentSettings.FirstOrDefault(s => s.Id == id) ?? throw new ArgumentException($"Settings profile {id} doesn't exist.", nameof(id));
        CheckProfileAccess(row, false);
        return ToModel(row, false);
    }

    public WinAgentSettings GetWinAgentSettingsDefault() => ToModel(DefaultProfileRow(), false);

    /// <summary>
    /// Saves the profile (Id 0 adds it) and its values; a secret sent empty with its UseExisting flag keeps the value
    /// stored. Answers the profile's id.
    /// </summary>
    public int CreateOrUpdateWinAgentSettings(WinAgentSettings winAgentSettings)
    {
        ArgumentNullException.ThrowIfNull(winAgentSettings);
        WinAgentSettingsEntity row;
        if (winAgentSettings.Id > 0)
        {
            row = _db.WinAgentSettings.FirstOrDefault(s => s.Id == winAgentSettings.Id)
                  ?? throw new ArgumentException($"Settings profile {winAgentSettings.Id} doesn't exist.", nameof(winAgentSettings));
            CheckProfileAccess(row, true);
        }
        else
        {
            var type = winAgentSettings.Type ?? WinAgentSettingsType.WinAgentSettingsDevice;
            row = type == WinAgentSettingsType.WinAgentSettingsDefault && winAgentSettings.ItemId == null
                ? DefaultProfileRow()
                : new WinAgentSettingsEntity { Type = (int)type, ItemId = winAgentSettings.ItemId };
            CheckProfileAccess(row, true);
            if (row.Id == 0)
                _db.WinAgentSettings.Add(row);
        }

        if (winAgentSettings.ParentId is int parent && (parent == row.Id || !_db.WinAgentSettings.Any(s => s.Id == parent)))
            throw new ArgumentException($"Settings profile {parent} can't be the parent.", nameof(winAgentSettings));
        row.Name = string.IsNullOrWhiteSpace(winAgentSettings.Name) ? row.Name ?? "Settings" : winAgentSettings.Name.Trim();
        if (row.Id == 0 || row.Type != (int)WinAgentSettingsType.WinAgentSettingsDefault)
            row.ParentId = winAgentSettings.ParentId;
        row.UpdatedAt = DateTime.UtcNow;
        _db.SaveChanges();

        var useExisting = new Dictionary<string, bool>
        {
            [nameof(WinAgentSettingsKey.ScreenConnectPassword)] = winAgentSettings.UseExistingScreenConnectPassword,
            [nameof(WinAgentSettingsKey.WarrantyInfoHpApiKey)] = winAgentSettings.UseExistingWarrantyInfoHpApiKey,
            [nameof(WinAgentSettingsKey.WarrantyInfoHpApiSecret)] = winAgentSettings.UseExistingWarrantyInfoHpApiSecret,
            [nameof(WinAgentSettingsKey.GeolocationApiKey)] = winAgentSettings.UseExistingGeolocationApiKey,
            [nameof(WinAgentSettingsKey.MicrosoftDefenderDeployKey)] = winAgentSettings.UseExistingMicrosoftDefenderDeployKey,
            [nameof(WinAgentSettingsKey.PhishAlertOutlookPluginLicenseKey)] = winAgentSettings.UseExistingPhishAlertOutlookPluginLicenseKey,
        };
        foreach (var value in winAgentSettings.Settings ?? [])
        {
            if (string.IsNullOrEmpty(value?.Key))
                continue;
            var keep = SecretKeys.Contains(value.Key) && string.IsNullOrEmpty(value.Value) && (value.UseExisting || useExisting.GetValueOrDefault(value.Key));
            if (!keep)
                SetProfileValue(row.Id, value.Key, value.Value, value.AllowUserControl);
        }
        _db.SaveChanges();
        return row.Id;
    }

    private WinAgentSettingsKeysEntity KeyRow(string name)
    {
        var key = _db.WinAgentSettingsKeys.Local.FirstOrDefault(k => k.Name == name) ?? _db.WinAgentSettingsKeys.FirstOrDefault(k => k.Name == name);
        if (key == null)
        {
            _db.WinAgentSettingsKeys.Add(key = new WinAgentSettingsKeysEntity { Name = name });
            _db.SaveChanges();
        }
        return key;
    }

    /// <summary>Writes one value of a profile (null removes it, so that the parent's shows through).</summary>
    private void SetProfileValue(int settingId, string keyName, string? value, bool? allowUserControl)
    {
        var key = KeyRow(keyName);
        var row = _db.WinAgentSettingsValues.FirstOrDefault(v => v.SettingId == settingId && v.KeyId == key.Id);
        if (value == null)
        {
            if (row != null)
                _db.WinAgentSettingsValues.Remove(row);
            return;
        }
        var stored = SecretKeys.Contains(keyName) && value != "" ? CryptoUtils.EncryptForAgent(value) : value;
        if (row == null)
            _db.WinAgentSettingsValues.Add(new WinAgentSettingsValuesEntity { SettingId = settingId, KeyId = key.Id, Value = stored, AllowUserControl = allowUserControl });
        else
        {
            row.Value = stored;
            row.AllowUserControl = allowUserControl;
        }
    }

    /// <summary>Removes a profile: its devices fall back to their organization's default, its children take its parent.</summary>
    public void DeleteWinAgentSettings(int id)
    {
        var row = _db.WinAgentSettings.FirstOrDefault(s => s.Id == id) ?? throw new ArgumentException($"Settings profile {id} doesn't exist.", nameof(id));
        CheckProfileAccess(row, true);
        if (row.Type == (int)WinAgentSettingsType.WinAgentSettingsDefault && row.ItemId == null)
            throw new InvalidOperationException("The platform's default settings can't be deleted.");
        foreach (var d in _db.Device.Where(d => d.SettingId == id).ToList())
            d.SettingId = null;
        foreach (var child in _db.WinAgentSettings.Where(s => s.ParentId == id).ToList())
            child.ParentId = row.ParentId;
        _db.WinAgentSettingsValues.RemoveRange(_db.WinAgentSettingsValues.Where(v => v.SettingId == id));
        _db.WinAgentSettings.Remove(row);
        _db.SaveChanges();
    }

    /// <summary>The organization's devices that run with the profile go back to the organization's default.</summary>
    public void ResetWinAgentSettings(int itemId, int settingId)
    {
        CheckOrgItemAccess(itemId);
        foreach (var d in _db.Device.Where(d => d.ItemID == itemId && d.SettingId == settingId).ToList())
            d.SettingId = null;
        _db.SaveChanges();
    }

    /// <summary>Gives the device a profile of its organization or of the platform (null: the organization's default).</summary>
    public async Task SetDeviceWinAgentSettings(int deviceId, int? settingId)
    {
        var device = AccessibleDevice(deviceId);
        if (settingId is int sid && !await _db.WinAgentSettings.AnyAsync(s => s.Id == sid && (s.ItemId == null || s.ItemId == device.ItemID)))
            throw new ArgumentException($"Settings profile {sid} is not a profile of the device's organization.", nameof(settingId));
        device.SettingId = settingId;
        await _db.SaveChangesAsync();
    }

    /// <summary>A copy of the profile (values included) under a new name, for the organization or, with none, beside the source.</summary>
    public int CopyDeviceSettingsProfile(int sourceSettingsId, string name, int? orgItemId)
    {
        var source = _db.WinAgentSettings.FirstOrDefault(s => s.Id == sourceSettingsId) ?? throw new ArgumentException($"Settings profile {sourceSettingsId} doesn't exist.", nameof(sourceSettingsId));
        CheckProfileAccess(source, false);
        var itemId = orgItemId ?? source.ItemId;
        if (itemId != null)
            CheckOrgItemAccess(itemId);
        else if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator adds platform settings profiles.");
        var copy = new WinAgentSettingsEntity
        {
            Name = string.IsNullOrWhiteSpace(name) ? source.Name + " (copy)" : name.Trim(),
            Type = source.Type == (int)WinAgentSettingsType.WinAgentSettingsDefault ? (int)WinAgentSettingsType.WinAgentSettingsDevice : source.Type,
            ItemId = itemId, ParentId = itemId == null ? source.ParentId : source.ItemId == null ? source.Id : source.ParentId, UpdatedAt = DateTime.UtcNow,
        };
        _db.WinAgentSettings.Add(copy);
        _db.SaveChanges();
        foreach (var v in _db.WinAgentSettingsValues.Where(v => v.SettingId == sourceSettingsId).ToList())
            _db.WinAgentSettingsValues.Add(new WinAgentSettingsValuesEntity { SettingId = copy.Id, KeyId = v.KeyId, Value = v.Value, AllowUserControl = v.AllowUserControl });
        _db.SaveChanges();
        return copy.Id;
    }

    #endregion

    #region What the agent reads

    public WinAgentSettings GetWinAgentSettingsByDeviceGuid(Guid guid, bool includePasswords)
    {
        var device = DeviceByGuid(guid);
        return Effective(DeviceProfileId(device), includePasswords);
    }

    /// <summary>The agent's settings; a device not registered yet reads the platform default.</summary>
    public WinAgentSettings GetWinAgentSettingsByDeviceGuidType(Guid guid, DeviceType deviceType)
    {
        var device = FindDevice(guid, null);
        if (device == null || device.Deleted)
            return Effective(null, true);
        return Effective(device.SettingId ?? OrgDefaultProfileId(device.ItemID, deviceType), true);
    }

    private OrganizationDeviceSettings ToOrgDeviceSettings(WinAgentSettings s, int? itemId) => new()
    {
        Id = s.Id,
        FleetDefaultId = DefaultProfileRow().Id,
        OrganizationUnitId = itemId ?? 0,
        NumberOfDaysBeforeOrphaned = s.GetValue(nameof(WinAgentSettingsKey.NumberOfDaysBeforeOrphaned)).IntValue ?? 0,
        LowSpaceAlert = s.GetValue(nameof(WinAgentSettingsKey.LowSpaceAlert)).IntValue ?? 0,
        MaxUploadSize = s.GetValue(nameof(WinAgentSettingsKey.MaxUploadSize)).IntValue ?? 0,
        ScreenConnectIntegrationEnabled = s.GetValue(nameof(WinAgentSettingsKey.ScreenConnectIntegration)).BoolValue == true,
        WindowsPatchManagement = Read<WindowsPatchManagement>(s, nameof(WinAgentSettingsKey.WindowsPatchManagement)),
        CloudUpdateSettings = Read<CloudUpdateSettings>(s, nameof(WinAgentSettingsKey.CloudUpdateSettings)),
        CloudUpdateTemplateMode = Enum.TryParse<CloudUpdateModeEnum>(s.GetValue(nameof(WinAgentSettingsKey.CloudUpdateMode)).Value, out var mode) ? mode : CloudUpdateModeEnum.SystemDefault,
        TrustedSites = Read<TrustedSite[]>(s, nameof(WinAgentSettingsKey.TrustedSites)) ?? [],
        RemoteAppFolderName = s.GetValue(nameof(WinAgentSettingsKey.RemoteAppFolderName)).StringValue!,
        WsusServerUrl = s.GetValue(nameof(WinAgentSettingsKey.WsusServerUrl)).StringValue!,
    };

    private static T Read<T>(WinAgentSettings s, string key)
    {
        try { return s.GetValue(key).Get<T>(); }
        catch (JsonException) { return default!; }
    }

    public OrganizationDeviceSettings GetOrganizationDeviceSettingsByDeviceGuid(Guid deviceGuid, int? orgItemId)
    {
        var device = FindDevice(deviceGuid, orgItemId);
        if (device == null || device.Deleted)
            return ToOrgDeviceSettings(Effective(OrgDefaultProfileId(orgItemId, DeviceType.Windows), false), orgItemId);
        return ToOrgDeviceSettings(Effective(DeviceProfileId(device), false), device.ItemID);
    }

    /// <summary>A device that signs in with a user's login reads the settings of that user's organization.</summary>
    public OrganizationDeviceSettings GetOrganizationDeviceSettingsByLogin(DeviceType deviceType, string login)
    {
        var l = (login ?? "").Trim().ToLower();
        var domain = l.Contains('@') ? l[(l.IndexOf('@') + 1)..] : l;
        var itemId = _db.ExchangeAccounts.Where(a => (a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == l) || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == l))
                         .Select(a => (int?)a.ItemID).FirstOrDefault()
                     ?? (from od in _db.ExchangeOrganizationDomains join d in _db.Domains on od.DomainID equals d.DomainID where d.DomainName.ToLower() == domain select (int?)od.ItemID).FirstOrDefault();
        return ToOrgDeviceSettings(Effective(OrgDefaultProfileId(itemId, deviceType), false), itemId);
    }

    public OrganizationDeviceSettings GetOrganizationDeviceSettingsBySettingId(int itemId, int? settingId, DeviceType deviceType) =>
        ToOrgDeviceSettings(Effective(settingId ?? OrgDefaultProfileId(itemId, deviceType), false), itemId);

    /// <summary>The installers that the device's settings switch on: the Software keys whose switch ("...Enabled") is set.</summary>
    public List<AppEntity> GetInstallersByDeviceGuid(Guid deviceGuid)
    {
        var s = GetWinAgentSettingsByDeviceGuid(deviceGuid, false);
        var software = WinAgentSettingsKey.Keys.Where(k => k.Type == WinAgentSettingsKeyType.Software).ToList();
        return software.Where(k => s.Settings.Any(v => v.Key == SwitchOf(k.Name) && v.BoolValue == true) && !string.IsNullOrEmpty(s.GetValue(k.Name).Value))
            .Select(_ => new AppEntity()).ToList();
    }

    private static string SwitchOf(string urlKey)
    {
        var name = urlKey.EndsWith("UrlX64") ? urlKey[..^6] : urlKey.EndsWith("Url") ? urlKey[..^3] : urlKey;
        return name + "Enabled";
    }

    public bool IsLogAnalyticsPolicyEnabled() =>
        _db.WinAgentSettingsValues.Any(v => v.Key.Name == nameof(WinAgentSettingsKey.LogAnalyticsWorkspaceId) && v.Value != "");

    #endregion

    #region The device's own settings (AD, Veeam, diagnostics)

    private static DeviceSettings ReadDeviceSettings(DeviceEntity device)
    {
        if (string.IsNullOrEmpty(device.Settings))
            return new DeviceSettings();
        try { return JsonConvert.DeserializeObject<DeviceSettings>(device.Settings) ?? new DeviceSettings(); }
        catch (JsonException) { return new DeviceSettings(); }
    }

    private static void WriteDeviceSettings(DeviceEntity device, DeviceSettings settings) => device.Settings = JsonConvert.SerializeObject(settings);

    public DeviceSettings GetDeviceSettings(int deviceId) => ReadDeviceSettings(AccessibleDevice(deviceId));

    public DeviceSettings GetDeviceSettingsByGuid(Guid guid) => ReadDeviceSettings(DeviceByGuid(guid));

    /// <summary>The device's settings with the policies it inherits filled in where it sets none (backup thresholds, diagnostics ring).</summary>
    public DeviceSettings GetDeviceSettingsWithPolicies(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        var settings = ReadDeviceSettings(device);
        var diagnostics = Read<DiagnosticsSettings>(Effective(DeviceProfileId(device), false), nameof(WinAgentSettingsKey.DiagnosticsSettings));
        settings.DiagnosticsProcessRing ??= diagnostics?.ProcessRing;
        return settings;
    }

    /// <summary>
    /// Saves what the page edits; the last results that the agent reported stay, and a password sent empty with its
    /// UseExisting flag keeps the one stored.
    /// </summary>
    public void SetDeviceSettings(int deviceId, DeviceSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        var device = AccessibleDevice(deviceId);
        var old = ReadDeviceSettings(device);
        if (settings.UseExistingVeeamPass && string.IsNullOrEmpty(settings.VeeamPass))
            settings.VeeamPass = old.VeeamPass;
        if (settings.UseExistingVeeamO365ApiPass && string.IsNullOrEmpty(settings.VeeamO365ApiPass))
            settings.VeeamO365ApiPass = old.VeeamO365ApiPass;
        if (settings.UseExistingAdPass && string.IsNullOrEmpty(settings.AdPass))
            settings.AdPass = old.AdPass;
        settings.UseExistingVeeamPass = settings.UseExistingVeeamO365ApiPass = settings.UseExistingAdPass = false;
        settings.AdLastLoginResult = old.AdLastLoginResult;
        settings.AdLastLoginMessage = old.AdLastLoginMessage;
        settings.VeeamLastConnectResult = old.VeeamLastConnectResult;
        settings.VeeamLastConnectMessage = old.VeeamLastConnectMessage;
        settings.VeeamO365LastConnectResult = old.VeeamO365LastConnectResult;
        settings.VeeamO365LastConnectMessage = old.VeeamO365LastConnectMessage;
        if (settings.AutoDiagnosisExcluded != old.AutoDiagnosisExcluded || settings.AutoDiagnosisExclusionReason != old.AutoDiagnosisExclusionReason)
        {
            settings.AutoDiagnosisExclusionUpdatedByUserId = _security.IsAuthenticated ? _security.UserId : null;
            settings.AutoDiagnosisExclusionUpdatedBy = _security.UserName;
            settings.AutoDiagnosisExclusionUpdatedOnUtc = DateTime.UtcNow;
        }
        WriteDeviceSettings(device, settings);
        _db.SaveChanges();
    }

    private void UpdateDeviceSettings(Guid guid, Action<DeviceSettings> change)
    {
        var device = DeviceByGuid(guid);
        var settings = ReadDeviceSettings(device);
        change(settings);
        WriteDeviceSettings(device, settings);
        _db.SaveChanges();
    }

    public void UpdateDeviceSettingsAdLastLoginResult(Guid guid, bool result, string message) =>
        UpdateDeviceSettings(guid, s => { s.AdLastLoginResult = result; s.AdLastLoginMessage = message; });

    public void UpdateDeviceSettingsVeeamLastConnectResult(Guid guid, bool result, string message) =>
        UpdateDeviceSettings(guid, s => { s.VeeamLastConnectResult = result; s.VeeamLastConnectMessage = message; });

    public void UpdateDeviceSettingsVeeamO365LastConnectResult(Guid guid, bool result, string message) =>
        UpdateDeviceSettings(guid, s => { s.VeeamO365LastConnectResult = result; s.VeeamO365LastConnectMessage = message; });

    /// <summary>The devices of the organization whose agent syncs Active Directory users.</summary>
    public List<DeviceInfo> GetAdSyncEnabledDevices(int itemId)
    {
        CheckOrgItemAccess(itemId);
        var ids = Devices().Where(d => d.ItemID == itemId && d.Settings != null && d.Settings != "").Select(d => new { d.ID, d.Settings }).ToList()
            .Where(d => ReadDeviceSettings(new DeviceEntity { Settings = d.Settings }).AdEnabled).Select(d => d.ID).ToList();
        return DeviceRows(Devices().Where(d => ids.Contains(d.ID)), false).OrderBy(d => d.Name).ToList();
    }

    /// <summary>The Veeam thresholds that the device's backup report checks: the device's own where set.</summary>
    public BackupReportPolicy GetDeviceBackupReportPolicy(int deviceId)
    {
        var s = ReadDeviceSettings(AccessibleDevice(deviceId));
        return new BackupReportPolicy
        {
            MaxLastSeenDaysCount = s.VeeamMaxLastSeenDaysCount, MinRestorePointsCount = s.VeeamMinRestorePointsCount,
            MinValidCopyCount = s.VeeamMinCopiesCount, MinRpoDaysAllowed = s.VeeamMinRpoDaysAllowed, AllowCustomerOverride = true,
        };
    }

    /// <summary>The platform's limits on automatic deep-dives (no setting holds them).</summary>
    private const int DeepDiveHysteresisMinutes = 30, DeepDiveCooldownHours = 24, DeepDiveMaxPerHourPerOrganization = 5, DeepDiveMaxPerHourPlatform = 50,
        DeepDiveMaxConcurrentPerOrganization = 3;

    /// <summary>The device's automatic deep-dive: its own switch overrides the platform's (off unless set).</summary>
    public DeviceAutoDeepDivePolicy GetDeviceAutoDeepDivePolicy(int deviceId)
    {
        var s = ReadDeviceSettings(AccessibleDevice(deviceId));
        var enabled = s.AutoDeepDiveEnabled ?? false;
        return new DeviceAutoDeepDivePolicy
        {
            Source = s.AutoDeepDiveEnabled == null ? SettingsSource.platform : SettingsSource.OverrideHost,
            OverrideEnabled = s.AutoDeepDiveEnabled != null,
            Enabled = enabled && !s.AutoDiagnosisExcluded,
            OnCaution = false, OnDegraded = enabled, OnCritical = enabled,
            HysteresisMinutes = DeepDiveHysteresisMinutes, CooldownHours = DeepDiveCooldownHours, MaxPerHourPerOrganization = DeepDiveMaxPerHourPerOrganization,
            MaxPerHourPlatform = DeepDiveMaxPerHourPlatform, MaxConcurrentPerOrganization = DeepDiveMaxConcurrentPerOrganization,
        };
    }

    #endregion
}
