using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The organization's device workbooks, the diagnostics ring and tickets of a device, the Intune mobile devices, the
/// update dashboard's thresholds, backup report mail settings and the Azure AD migration state that the agent reports.
/// </summary>
public partial class WindowsAgentController
{
    private const string BackupNotificationSettings = "BackupReportNotificationSettings";
    private const int DefaultCurrentMaxDays = 30;
    private const int DefaultExposedMaxDays = 60;

    #region Workbooks

    private IQueryable<DeviceEntity> ReportDevices(int itemId, int packageId)
    {
        CheckOrgItemAccess(itemId);
        var query = Devices().Where(d => d.ItemID == itemId);
        return packageId > 0 ? query.Where(d => d.ServiceItem.PackageID == packageId) : query;
    }

    /// <summary>The organization's devices with their state; by location (one sheet each) where asked.</summary>
    public async Task<byte[]> GenerateDevicesReportFile(int itemId, int packageId, string directory, string file, bool excludeDeviceStorage, int organizationLocationId, bool groupByLocation)
    {
        var query = ReportDevices(itemId, packageId);
        if (organizationLocationId > 0)
            query = query.Where(d => d.OrganizationLocationId == organizationLocationId);
        var locations = await _db.OrganizationLocations.Where(l => l.ItemID == itemId).ToDictionaryAsync(l => l.ID, l => l.LocationName);
        var rows = await query.OrderBy(d => d.Name).Select(d => new
        {
            d.Name, d.FriendlyName, d.LastHeartbeat, d.OrganizationLocationId, Os = d.DeviceInfo.OsCaption, Agent = d.DeviceInfo.AgentVersion, Serial = d.DeviceInfo.SerialNumber,
            Ip = d.DeviceInfo.ExternalIp, Space = d.DeviceInfo != null ? d.DeviceInfo.LowestDiskFreeSpace : null,
            User = d.DeviceUsers.OrderByDescending(u => u.LastHeartbeat).Select(u => u.Name).FirstOrDefault(),
        }).ToListAsync();
        var header = new List<string> { "Device", "Friendly name", "Location", "Current user", "Operating system", "Agent version", "Serial number", "External IP", "Last heartbeat (UTC)" };
        if (!excludeDeviceStorage)
            header.Add("Lowest free disk space");
        var lines = rows.OrderBy(r => groupByLocation ? locations.GetValueOrDefault(r.OrganizationLocationId ?? 0) ?? "" : "").ThenBy(r => r.Name).Select(r =>
        {
            var line = new List<object> { r.Name, r.FriendlyName ?? "", locations.GetValueOrDefault(r.OrganizationLocationId ?? 0) ?? "", r.User ?? "", r.Os ?? "", r.Agent ?? "",
                r.Serial ?? "", r.Ip ?? "", r.LastHeartbeat.ToString("u") };
            if (!excludeDeviceStorage)
                line.Add(r.Space?.ToString() ?? "");
            return line.ToArray();
        });
        return Log.AuditLogController.Xlsx("Devices", header, lines);
    }

    /// <summary>The devices that no location holds, with the external IP that would place them.</summary>
    public byte[] GenerateUnknownLocationsDevicesReportFile(int itemId, int packageId, string directory, string file)
    {
        var rows = ReportDevices(itemId, packageId).Where(d => d.OrganizationLocationId == null).OrderBy(d => d.Name)
            .Select(d => new { d.Name, d.FriendlyName, d.LastHeartbeat, Ip = d.DeviceInfo.ExternalIp, IpV6 = d.DeviceInfo.ExternalIpV6 }).ToList();
        return Log.AuditLogController.Xlsx("Unknown locations", ["Device", "Friendly name", "External IP", "External IPv6", "Last heartbeat (UTC)"],
            rows.Select(r => new object[] { r.Name, r.FriendlyName ?? "", r.Ip ?? "", r.IpV6 ?? "", r.LastHeartbeat.ToString("u") }));
    }

    /// <summary>The updates that each device's last report lists as missing ("SystemInfo.Updates.Missing" or "MissingUpdates").</summary>
    public async Task<byte[]> GenerateMissingUpdatesReportFile(int itemId, int packageId, string directory, string file)
    {
        var rows = await ReportDevices(itemId, packageId).OrderBy(d => d.Name)
            .Select(d => new { d.Name, Info = d.DeviceInfo.Info, Earliest = d.DeviceInfo.CriticalUpdatesEarliestDate }).ToListAsync();
        var lines = new List<object[]>();
        foreach (var r in rows)
        {
            JObject? json = null;
            try { json = string.IsNullOrEmpty(r.Info) ? null : JObject.Parse(r.Info); } catch (Newtonsoft.Json.JsonException) { }
            var missing = (json?.SelectToken("SystemInfo.Updates.Missing") ?? json?.SelectToken("MissingUpdates")) as JArray;
            foreach (var u in missing ?? [])
                lines.Add([r.Name, (u is JObject o ? o.Value<string>("Title") ?? o.Value<string>("Name") : u.ToString()) ?? "",
                    u is JObject k ? k.Value<string>("KB") ?? "" : "", r.Earliest?.ToString("u") ?? ""]);
        }
        return Log.AuditLogController.Xlsx("Missing updates", ["Device", "Update", "KB", "Critical updates missing since (UTC)"], lines);
    }

    public byte[] GenerateDevicesSoftwareReportFile(int itemId, int packageId, string directory, string file)
    {
        var rows = (from d in ReportDevices(itemId, packageId)
                    from a in d.Application
                    orderby d.Name, a.Name
                    select new { Device = d.Name, a.Name, a.Version, a.Vendor }).ToList();
        return Log.AuditLogController.Xlsx("Software", ["Device", "Application", "Version", "Vendor"], rows.Select(r => new object[] { r.Device, r.Name, r.Version, r.Vendor }));
    }

    #endregion

    #region Diagnostics ring and tickets

    /// <summary>
    /// Whether the device's processes are watched: the device's own choice, else its profile's diagnostics settings;
    /// by health band, on while the device's DEX band is at the threshold or worse.
    /// </summary>
    public DeviceProcessRingInfo GetDeviceProcessRing(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        var diagnostics = Read<DiagnosticsSettings>(Effective(DeviceProfileId(device), false), nameof(WinAgentSettingsKey.DiagnosticsSettings));
        var orgMode = diagnostics?.ProcessRing ?? ProcessRingMode.Off;
        var own = ReadDeviceSettings(device).DiagnosticsProcessRing;
        var inherited = own ?? orgMode;
        var band = _db.DeviceInfo.Where(i => i.Id == device.ID).Select(i => i.DexBand).FirstOrDefault();
        var threshold = diagnostics?.ProcessRingHealthBandThreshold ?? default;
        var resolved = inherited == ProcessRingMode.ByHealthBand
            ? band is byte b && b >= (byte)threshold ? ProcessRingMode.On : ProcessRingMode.Off
            : inherited;
        var ringSize = Devices().Where(d => d.ItemID == device.ItemID).Count(d => d.Settings != null && d.Settings.Contains("\"DiagnosticsProcessRing\":1"));
        return new DeviceProcessRingInfo
        {
            OrganizationMode = orgMode, DeviceOverride = own, InheritedMode = inherited, ResolvedMode = resolved, HealthBandThreshold = threshold, RingSize = ringSize,
            Reason = own != null ? "Set on the device." : inherited == ProcessRingMode.ByHealthBand ? $"By health band (device band {band?.ToString() ?? "unknown"})." : "From the device's settings profile.",
        };
    }

    /// <summary>The tickets that the device's diagnoses were attached to; on refresh the open ones first take their ConnectWise status.</summary>
    public async Task<List<DeviceTicketInfo>> GetDeviceTickets(int deviceId, bool refresh)
    {
        AccessibleDevice(deviceId);
        if (refresh)
        {
            await DeviceDiagnosisTicketStatusTask.TakeStatus(_db, await _db.DeviceDiagnosisTickets.Where(t => t.DeviceId == deviceId && !t.IsTicketClosed).ToListAsync());
            await _db.SaveChangesAsync();
        }
        return (await _db.DeviceDiagnosisTickets.Where(t => t.DeviceId == deviceId).OrderByDescending(t => t.LastAppendedUtc ?? t.CreatedUtc).ToListAsync())
            .Select(t => new DeviceTicketInfo
            {
                TicketId = t.TicketId, Summary = t.Summary, StatusName = t.LastStatusName, IsClosed = t.IsTicketClosed, OpenedUtc = t.CreatedUtc,
                LastUpdatedUtc = t.LastAppendedUtc, ClosedUtc = t.ClosedUtc, FirstAnalysisId = t.FirstAnalysisId, LastAnalysisId = t.LastAnalysisId, AttachmentOutcome = t.AttachmentOutcome,
            }).ToList();
    }

    #endregion

    #region Intune mobile devices

    /// <summary>The organization's Intune devices of the signed-in organization user (matched by sign-in name).</summary>
    public async Task<ManagedDeviceInfo[]> GetMyMobileDevices(int orgItemId)
    {
        var upn = (_security.UserName ?? "").ToLower();
        return (await _db.ManagedDevice.Where(m => m.OrgItemId == orgItemId && m.UserPrincipalName.ToLower() == upn).OrderBy(m => m.DisplayName).ToListAsync())
            .Select(m => new ManagedDeviceInfo
            {
                DeviceId = m.DeviceId.ToString(), ObjectId = m.ObjectId.ToString(), DisplayName = m.DisplayName, OperatingSystem = m.OperatingSystem, Version = m.Version,
                Enabled = m.Enabled, JoinType = m.JoinType, ManagementAgent = m.ManagementAgent, Registered = m.Registered, Activity = m.Activity, Ownership = m.Ownership,
                IsCompliant = m.IsCompliant, SerialNumber = m.SerialNumber, Owner = m.Owner,
            }).ToArray();
    }

    #endregion

    #region Update dashboard thresholds

    /// <summary>How many days behind a device may be and still count as current, and as merely exposed (system settings).</summary>
    public UpdateDashboardQualityThresholds GetUpdateDashboardQualityThresholds()
    {
        var s = Service<System.ISystemController>().GetSystemSettings(Base.System.SystemSettings.UpdateDashboardSettings);
        return new UpdateDashboardQualityThresholds
        {
            CurrentMaxDays = s?.GetValueOrDefault("CurrentMaxDays", DefaultCurrentMaxDays) ?? DefaultCurrentMaxDays,
            ExposedMaxDays = s?.GetValueOrDefault("ExposedMaxDays", DefaultExposedMaxDays) ?? DefaultExposedMaxDays,
        };
    }

    public int SaveUpdateDashboardQualityThresholds(UpdateDashboardQualityThresholds thresholds)
    {
        ArgumentNullException.ThrowIfNull(thresholds);
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator sets the update dashboard's thresholds.");
        if (thresholds.CurrentMaxDays <= 0 || thresholds.ExposedMaxDays < thresholds.CurrentMaxDays)
            throw new ArgumentException("The current limit must be positive and the exposed limit no smaller.", nameof(thresholds));
        var system = Service<System.ISystemController>();
        var s = system.GetSystemSettings(Base.System.SystemSettings.UpdateDashboardSettings) ?? new Base.System.SystemSettings();
        s["CurrentMaxDays"] = thresholds.CurrentMaxDays.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        s["ExposedMaxDays"] = thresholds.ExposedMaxDays.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        return system.SetSystemSettings(Base.System.SystemSettings.UpdateDashboardSettings, s);
    }

    #endregion

    #region Backup report mail

    /// <summary>Which backup results the user is mailed about, and where (the user's settings).</summary>
    public BackupReportNotificationSettings GetNotificationSettings(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var s = Service<Users.IUserController>().GetUserSettings(userId, BackupNotificationSettings);
        return new BackupReportNotificationSettings
        {
            Enabled = bool.TryParse(s?["Enabled"], out var e) && e,
            Email = s?["Email"]!,
            ResultFlag = Enum.TryParse<BackupReportObjectResultFlag>(s?["ResultFlag"], out var f) ? f : BackupReportObjectResultFlag.None,
        };
    }

    public void SetNotificationSettings(int userId, BackupReportNotificationSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        _security.CheckUserAccess(_db, userId);
        var s = new UserSettings { UserId = userId, SettingsName = BackupNotificationSettings };
        s["Enabled"] = settings.Enabled.ToString();
        s["Email"] = settings.Email ?? "";
        s["ResultFlag"] = settings.ResultFlag.ToString();
        Service<Users.IUserController>().UpdateUserSettings(userId, s);
    }

    #endregion

    #region Azure AD migration state

    /// <summary>The agent reports where the device's move to Azure AD stands; each change is logged.</summary>
    public async Task SetAzureAdMigrationStatus(Guid deviceGuid, AzureAdMigrationStatus status, string description, int? orgItemId)
    {
        var device = DeviceByGuid(deviceGuid, orgItemId);
        if (device.AzureAdMigrationStatus != (int)status || device.AzureAdMigrationStatusDescription != description)
            _db.DeviceAzureAdMigrationLog.Add(new DeviceAzureAdMigrationLogEntity
            {
                DeviceId = device.ID, OldStatus = device.AzureAdMigrationStatus, NewStatus = (int)status, Description = description ?? "", Date = DateTime.UtcNow,
                Source = 0,
            });
        device.AzureAdMigrationStatus = (int)status;
        device.AzureAdMigrationStatusDescription = description ?? "";
        await _db.SaveChangesAsync();
    }

    /// <summary>The device's migration log, newest first (the model carries no fields yet: one entry per change).</summary>
    public DeviceAzureAdMigrationLogInfo[] GetDeviceAzureAdMigrationLog(int deviceId)
    {
        AccessibleDevice(deviceId);
        return _db.DeviceAzureAdMigrationLog.Where(l => l.DeviceId == deviceId).OrderByDescending(l => l.Date).Select(l => l.Id).ToList()
            .Select(_ => new DeviceAzureAdMigrationLogInfo()).ToArray();
    }

    #endregion

    /// <summary>
    /// The organization's devices in the CSV that Windows Autopilot imports (serial number, product id, hardware hash),
    /// as their reports give them; devices whose report has no hash are left out.
    /// </summary>
    public async Task<string> ExportHardwareHash(int orgItemId)
    {
        CheckOrgItemAccess(orgItemId);
        var rows = await Devices().Where(d => d.ItemID == orgItemId).OrderBy(d => d.Name).Select(d => new { d.DeviceInfo.SerialNumber, d.DeviceInfo.Info }).ToListAsync();
        var csv = new global::System.Text.StringBuilder("Device Serial Number,Windows Product ID,Hardware Hash\r\n");
        foreach (var r in rows)
        {
            JObject? json = null;
            try { json = string.IsNullOrEmpty(r.Info) ? null : JObject.Parse(r.Info); } catch (Newtonsoft.Json.JsonException) { }
            var hash = (json?.SelectToken("SystemInfo.HardwareHash") ?? json?.SelectToken("HardwareHash"))?.ToString();
            if (string.IsNullOrEmpty(hash))
                continue;
            var productId = (json?.SelectToken("SystemInfo.OS.ProductId") ?? json?.SelectToken("SystemInfo.ProductId"))?.ToString() ?? "";
            csv.Append(r.SerialNumber ?? "").Append(',').Append(productId).Append(',').Append(hash).Append("\r\n");
        }
        return csv.ToString();
    }
}
