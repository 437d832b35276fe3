using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The rest of the devices' service: diagnostic bundle links, backup metrics, Log Analytics workspaces, the Azure AD
/// migration steps, device health and the settings editors. Where a Base model carries no fields, or no table holds
/// what a member reports, it checks access and answers from the rows that exist.
/// </summary>
public partial class WindowsAgentController
{
    #region Diagnostic bundles: analysis, artifacts, download links

    /// <summary>The server keeps a bundle's digest only; its files stay in the agent's storage.</summary>
    private const string DigestArtifact = "digest.json";

    /// <summary>Larger artifact text is cut, as the page shows it inline.</summary>
    private const int ArtifactTextLimit = 256 * 1024;

    /// <summary>How long a mailed download link lives (never beyond the bundle itself).</summary>
    internal static readonly TimeSpan DownloadLinkLifetime = TimeSpan.FromDays(3);

    /// <summary>
    /// Queues an analysis of the bundle (the analyser takes Pending rows); a bundle not yet collected, or expired, gets a
    /// rejected analysis at once so the page tells why.
    /// </summary>
    public async Task<DeviceDiagnosticAnalysisInfo> AnalyseDiagnosticBundle(int bundleId, string complaint, int? orgItemId, int? ticketId)
    {
        var bundle = AccessibleBundle(bundleId, orgItemId);
        if (!string.IsNullOrWhiteSpace(complaint))
            bundle.Complaint = complaint.Trim();
        if (ticketId != null)
            bundle.TicketId = ticketId;

        var now = DateTime.UtcNow;
        var status = ToBundleInfo(bundle).Status;
        var analysis = Blank(new DeviceDiagnosticAnalysesEntity
        {
            BundleId = bundle.Id, DeviceId = bundle.DeviceId, OrgItemId = bundle.OrgItemId, RequestedByUserId = _security.UserId > 0 ? _security.UserId : null,
            RequestedAtUtc = now, Status = (byte)DiagnosisStatus.Pending,
        });
        if (status != DiagnosticBundleStatus.Available)
        {
            analysis.Status = (byte)DiagnosisStatus.Rejected;
            analysis.CompletedAtUtc = now;
            analysis.FailureReason = $"The bundle is {status.ToString().ToLowerInvariant()}, not available for analysis.";
        }
        _db.DeviceDiagnosticAnalyses.Add(analysis);
        await _db.SaveChangesAsync();
        return ToAnalysisInfo(analysis);
    }

    /// <summary>The bundle's digest by its path; a path leaving the bundle is refused.</summary>
    public Task<DiagnosticBundleArtifact> GetDiagnosticBundleArtifact(int bundleId, string path, int? orgItemId)
    {
        var bundle = AccessibleBundle(bundleId, orgItemId);
        var clean = (path ?? "").Replace('\\', '/').Trim().TrimStart('/');
        var artifact = new DiagnosticBundleArtifact { Path = clean, Kind = Kind(clean) };
        if (clean.Length == 0 || clean.Split('/').Any(p => p == ".." || p.Contains(':')))
            artifact.RejectionReason = "The path is not inside the bundle.";
        else if (!string.Equals(clean, DigestArtifact, StringComparison.OrdinalIgnoreCase))
            artifact.RejectionReason = "Only the bundle's digest is kept by the server.";
        else if (string.IsNullOrEmpty(bundle.DigestJson))
            artifact.RejectionReason = "The bundle has no digest yet.";
        else
        {
            artifact.Found = true;
            artifact.SizeBytes = Encoding.UTF8.GetByteCount(bundle.DigestJson);
            artifact.Truncated = bundle.DigestJson.Length > ArtifactTextLimit;
            artifact.Text = artifact.Truncated ? bundle.DigestJson[..ArtifactTextLimit] : bundle.DigestJson;
        }
        return Task.FromResult(artifact);
    }

    private static string Kind(string path) => global::System.IO.Path.GetExtension(path).TrimStart('.').ToLowerInvariant() switch
    {
        "json" => "json",
        "log" or "txt" => "text",
        "xml" => "xml",
        "" => "",
        _ => "binary",
    };

    /// <summary>Gives the bundle a fresh download token and pincode for the recipient; an earlier link stops working.</summary>
    public async Task<DiagnosticBundleDownloadLink> CreateDiagnosticBundleDownloadLink(int bundleId, string sendTo, int? orgItemId)
    {
        var bundle = AccessibleBundle(bundleId, orgItemId);
        if (ToBundleInfo(bundle).Status != DiagnosticBundleStatus.Available)
            throw new InvalidOperationException($"Diagnostic bundle {bundleId} is not available for download.");
        if (string.IsNullOrWhiteSpace(sendTo))
            throw new ArgumentException("A recipient is required.", nameof(sendTo));

        var now = DateTime.UtcNow;
        var expires = now + DownloadLinkLifetime;
        bundle.DownloadTokenGuid = Guid.NewGuid();
        bundle.DownloadTokenCreatedAtUtc = now;
        bundle.DownloadTokenExpiresAtUtc = bundle.ExpiresAtUtc is DateTime e && e < expires ? e : expires;
        bundle.DownloadPincode = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        bundle.DownloadSentTo = sendTo.Trim();
        await _db.SaveChangesAsync();
        return new DiagnosticBundleDownloadLink();
    }

    public async Task<DiagnosticBundleRedemption> GetDiagnosticBundleDirectDownload(int bundleId, int? orgItemId) =>
        await Redeem(AccessibleBundle(bundleId, orgItemId));

    /// <summary>The assistant works on an available bundle only.</summary>
    public Task<DiagnosticBundleAssistantLink> GetDiagnosticBundleAssistantLink(int bundleId, int? orgItemId)
    {
        var bundle = AccessibleBundle(bundleId, orgItemId);
        if (ToBundleInfo(bundle).Status != DiagnosticBundleStatus.Available)
            throw new InvalidOperationException($"Diagnostic bundle {bundleId} is not available.");
        return Task.FromResult(new DiagnosticBundleAssistantLink());
    }

    /// <summary>The public link carries the download token; the pincode is then asked for.</summary>
    public async Task<DiagnosticBundleRedemption> RedeemDiagnosticBundlePublicLink(string linkCode, string ipAddress)
    {
        if (!Guid.TryParse(linkCode, out var token))
            return new DiagnosticBundleRedemption { Status = DiagnosticBundleRedemptionStatus.Invalid };
        var bundle = await _db.DeviceDiagnosticBundles.FirstOrDefaultAsync(b => b.DownloadTokenGuid == token);
        var status = TokenStatus(bundle);
        return new DiagnosticBundleRedemption { Status = status == DiagnosticBundleRedemptionStatus.Ready ? DiagnosticBundleRedemptionStatus.PincodeRequired : status };
    }

    /// <summary>A mailed link: the token must be live and the pincode match.</summary>
    public async Task<DiagnosticBundleRedemption> RedeemDiagnosticBundleDownloadLink(Guid tokenGuid, string pincode)
    {
        var bundle = await _db.DeviceDiagnosticBundles.FirstOrDefaultAsync(b => b.DownloadTokenGuid == tokenGuid);
        var status = TokenStatus(bundle);
        if (status != DiagnosticBundleRedemptionStatus.Ready)
            return new DiagnosticBundleRedemption { Status = status };
        if (string.IsNullOrEmpty(pincode))
            return new DiagnosticBundleRedemption { Status = DiagnosticBundleRedemptionStatus.PincodeRequired };
        if (!CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(pincode.Trim()), Encoding.UTF8.GetBytes(bundle!.DownloadPincode ?? "")))
            return new DiagnosticBundleRedemption { Status = DiagnosticBundleRedemptionStatus.Invalid };
        return await Redeem(bundle);
    }

    private static DiagnosticBundleRedemptionStatus TokenStatus(DeviceDiagnosticBundlesEntity? bundle)
    {
        if (bundle == null)
            return DiagnosticBundleRedemptionStatus.Invalid;
        if (bundle.DownloadTokenExpiresAtUtc is not DateTime expires || expires < DateTime.UtcNow)
            return DiagnosticBundleRedemptionStatus.Expired;
        return ToBundleInfo(bundle).Status == DiagnosticBundleStatus.Available ? DiagnosticBundleRedemptionStatus.Ready : DiagnosticBundleRedemptionStatus.Deleted;
    }

    /// <summary>Counts the download and names where the bundle's file is stored.</summary>
    private async Task<DiagnosticBundleRedemption> Redeem(DeviceDiagnosticBundlesEntity bundle)
    {
        var status = ToBundleInfo(bundle).Status;
        if (status != DiagnosticBundleStatus.Available)
            return new DiagnosticBundleRedemption { Status = status == DiagnosticBundleStatus.Expired ? DiagnosticBundleRedemptionStatus.Expired : DiagnosticBundleRedemptionStatus.Deleted };
        bundle.DownloadCount++;
        bundle.LastDownloadedAtUtc = DateTime.UtcNow;
        await _db.SaveChangesAsync();
        return new DiagnosticBundleRedemption
        {
            Status = DiagnosticBundleRedemptionStatus.Success,
            DownloadUri = string.IsNullOrEmpty(bundle.BlobName) ? "" : $"{bundle.BlobContainer}/{bundle.BlobName}".TrimStart('/'),
            FileName = $"diagnostics-{bundle.BundleGuid}.zip",
            SizeBytes = bundle.SizeBytes ?? 0,
        };
    }

    #endregion

    #region Telemetry, location, remote access

    /// <summary>The device's telemetry samples of the period, as its agent sent them to the IoT hub.</summary>
    public TelemetryInfo[] GetTelemetry(int deviceId, DateTime dateStart, DateTime dateEnd) =>
        HubMessages(AccessibleDevice(deviceId), "telemetry", dateStart, dateEnd).Select(m =>
        {
            var info = m.Data.ToObject<TelemetryInfo>()!;
            info.DeviceId = deviceId;
            info.Date = m.Date;
            return info;
        }).ToArray();

    /// <summary>
    /// The messages of a type ("telemetry", "dex") that the device's agent sent to the IoT hub in the period, oldest first:
    /// a line of JSON each, its "data" and its "date" (else the time the hub received it). None for a device not on the hub.
    /// </summary>
    private static List<(DateTime Date, Newtonsoft.Json.Linq.JObject Data)> HubMessages(DeviceEntity device, string type, DateTime dateStart, DateTime dateEnd)
    {
        if (string.IsNullOrEmpty(device.IoTName))
            return [];
        IReadOnlyCollection<(DateTime Received, string Message)> stored;
        try { stored = AzureIoTHub.IoTHub.Instance.GetDevice(device.IoTName).Stored; }
        catch (KeyNotFoundException) { return []; }
        var messages = new List<(DateTime, Newtonsoft.Json.Linq.JObject)>();
        foreach (var (received, message) in stored)
        {
            Newtonsoft.Json.Linq.JObject doc;
            try { doc = Newtonsoft.Json.Linq.JObject.Parse(message); }
            catch (JsonReaderException) { continue; }
            if ((string?)doc["type"] != type || doc["data"] is not Newtonsoft.Json.Linq.JObject data)
                continue;
            var date = doc["date"]?.Type == Newtonsoft.Json.Linq.JTokenType.Date ? doc["date"]!.ToObject<DateTime>().ToUniversalTime() : received;
            if (date >= dateStart.ToUniversalTime() && date <= dateEnd.ToUniversalTime())
                messages.Add((date, data));
        }
        return messages.OrderBy(m => m.Item1).ToList();
    }

    /// <summary>
    /// The location's point: the mean of the geolocated external IPs of its devices, or else of the organization's;
    /// empty where none is known.
    /// </summary>
    public async Task<decimal[]> GeocodeOrganizationLocation(int orgItemId, int organizationLocationId)
    {
        CheckOrgItemAccess(orgItemId);
        if (!await _db.OrganizationLocations.AnyAsync(l => l.ID == organizationLocationId && l.ItemID == orgItemId))
            throw new ArgumentException($"Location {organizationLocationId} is not of organization {orgItemId}.", nameof(organizationLocationId));

        var located = _db.Device.Where(d => !d.Deleted && d.ItemID == orgItemId && d.OrganizationLocationId == organizationLocationId && d.IpGeolocationDataId != null)
            .Select(d => d.IpGeolocationDataId);
        var points = await _db.IpGeolocationData.Where(g => located.Contains(g.Id) && g.LocationLatitude != null && g.LocationLongitude != null)
            .Select(g => new { g.LocationLatitude, g.LocationLongitude }).ToListAsync();
        if (points.Count == 0)
            points = await _db.IpGeolocationData.Where(g => g.ItemId == orgItemId && g.LocationLatitude != null && g.LocationLongitude != null)
                .Select(g => new { g.LocationLatitude, g.LocationLongitude }).ToListAsync();
        return points.Count == 0 ? [] :
            [(decimal)points.Average(p => p.LocationLatitude!.Value), (decimal)points.Average(p => p.LocationLongitude!.Value)];
    }

    /// <summary>The ScreenConnect host page joining the device's session, under the profile's ScreenConnect URL.</summary>
    public string GetScreenConnectFrameUrl(int deviceId, Guid deviceGuid, string screenConnectId, string clientIp, string userName)
    {
        var device = AccessibleDevice(deviceId);
        if (device.Guid != deviceGuid)
            throw new ArgumentException($"Device {deviceId} is not {deviceGuid}.", nameof(deviceGuid));
        var settings = Effective(DeviceProfileId(device), false);
        if (settings.GetValue(nameof(WinAgentSettingsKey.ScreenConnectIntegration)).BoolValue != true)
            return "";
        var url = settings.GetValue(nameof(WinAgentSettingsKey.ScreenConnectUrl)).Value;
        var sessionId = !string.IsNullOrEmpty(screenConnectId) ? screenConnectId : _db.DeviceInfo.Where(i => i.Id == deviceId).Select(i => i.ScreenConnectId).FirstOrDefault();
        if (string.IsNullOrWhiteSpace(url) || string.IsNullOrWhiteSpace(sessionId))
            return "";
        return $"{url.TrimEnd('/')}/Host#Access///{Uri.EscapeDataString(sessionId)}/Join";
    }

    /// <summary>
    /// The events of the device's session in the period (hosts and guests connecting, ...), as the ScreenConnect host of
    /// the device's profile keeps them; none where the profile has no ScreenConnect integration or the host no such session.
    /// </summary>
    public ScreenConnectTelemetry[] GetScreenConnectTimeLineTelemetry(Guid deviceGuid, string sessionId, DateTime startDate, DateTime endDate)
    {
        var device = DeviceByGuid(deviceGuid);
        CheckOrgItemAccess(device.ItemID);
        var settings = Effective(DeviceProfileId(device), true);
        string? Value(WinAgentSettingsKey key) => settings.GetValue(key.ToString()).Value;
        if (settings.GetValue(nameof(WinAgentSettingsKey.ScreenConnectIntegration)).BoolValue != true
            || new[] { Value(WinAgentSettingsKey.ScreenConnectUrl), Value(WinAgentSettingsKey.ScreenConnectUserName), Value(WinAgentSettingsKey.ScreenConnectPassword) }.Any(string.IsNullOrEmpty))
            return [];
        var id = !string.IsNullOrEmpty(sessionId) ? sessionId : _db.DeviceInfo.Where(i => i.Id == device.ID).Select(i => i.ScreenConnectId).FirstOrDefault();
        var session = new SCHostInterface(Value(WinAgentSettingsKey.ScreenConnectUrl)!, Value(WinAgentSettingsKey.ScreenConnectUserName)!, Value(WinAgentSettingsKey.ScreenConnectPassword)!)
            .GetHostSessionInfo(id ?? "");
        if (!session.Exists())
            return [];
        return session.Details.Events.Where(e => e.Time >= startDate && e.Time <= endDate).OrderBy(e => e.Time)
            .Select(e => new ScreenConnectTelemetry { Name = e.Host, Time = e.Time, Type = e.EventType }).ToArray();
    }

    #endregion

    #region Veeam backups: metrics, events, Microsoft 365 report

    /// <summary>The agent's sync carries no rows in its package model; the sync time is recorded.</summary>
    public void SyncVeeamO365Backups(Guid deviceGuid, VeeamO365Package package)
    {
        var device = DeviceByGuid(deviceGuid);
        device.LastBackupSyncDate = DateTime.UtcNow;
        _db.SaveChanges();
    }

    private static readonly BackupReportMetric[] Metrics =
        [BackupReportMetric.Offline, BackupReportMetric.ConnectError, BackupReportMetric.LicenseError, BackupReportMetric.LowSpace, BackupReportMetric.NotSeen];

    /// <summary>The backup devices that the metric picks (as in the dashboard's object table).</summary>
    private IQueryable<DeviceEntity> MetricDevices(int? userId, BackupReportMetric metric)
    {
        var devices = BackupDevices(userId).Where(d => d.DeviceBackupJob.Any());
        var offline = DateTime.UtcNow - OnlineWindow;
        var today = DateTime.UtcNow.Date;
        var notSeen = (int)BackupReportObjectResult.NotSeen;
        return metric switch
        {
            BackupReportMetric.Offline => devices.Where(d => d.LastHeartbeat < offline),
            BackupReportMetric.LicenseError => devices.Where(d => d.VeeamLicenseExpirationDate != null && d.VeeamLicenseExpirationDate < today.AddDays(1)),
            BackupReportMetric.ConnectError => devices.Where(d => d.Settings != null && d.Settings.Contains("\"VeeamLastConnectResult\":false")),
            BackupReportMetric.LowSpace => devices.Where(d => _db.DeviceLowVeeamDiskSpace.Any(l => l.DeviceId == d.ID)),
            BackupReportMetric.NotSeen => devices.Where(d => _db.DeviceBackupReportObject.Any(r => r.DeviceId == d.ID && r.CreationTime >= today && r.Result == notSeen)),
            _ => devices,
        };
    }

    public DataTable GetDeviceBackupMetrics(int? userId)
    {
        // One row, a column a metric under the names the dashboard reads; the not-seen hours are today's checks' threshold.
        var table = new DataTable("Metrics");
        foreach (var name in new[] { "OfflineCount", "DbConnectionErrorCount", "LicenseErrorCount", "LowSpaceCount", "NotSeenVmCount", "NotSeenHours" })
            table.Columns.Add(name, typeof(int));
        var policy = GetBackupReportPolicyByDate(userId, DateTime.UtcNow);
        table.Rows.Add([.. Metrics.Select(metric => (object)MetricDevices(userId, metric).Count()),
            policy?.MaxLastSeenDaysCount is int days ? days * 24 : DBNull.Value]);
        return table;
    }

    /// <summary>
    /// The devices of a metric as the Veeam dashboard's details read them: the device, its organization (ItemId, its name as
    /// CompanyName) and space, its profile, kind, last heartbeat and agent info, the low space reasons (of that metric) and the
    /// last Veeam connection's message.
    /// </summary>
    public DataTable GetDeviceBackupMetricDetails(int? userId, BackupReportMetric metric)
    {
        var table = new DataTable("MetricDetails");
        foreach (var (name, type) in new[] { ("DeviceId", typeof(int)), ("DeviceGuid", typeof(Guid)), ("DeviceName", typeof(string)), ("ItemId", typeof(int)),
                     ("CompanyName", typeof(string)), ("PackageId", typeof(int)), ("DeviceSettingId", typeof(int)), ("DeviceType", typeof(int)),
                     ("LastHeartbeat", typeof(DateTime)), ("DeviceInfo", typeof(string)), ("VeeamLicenseExpirationDate", typeof(DateTime)),
                     ("LowSpaceReasons", typeof(string)), ("VeeamLastConnectMessage", typeof(string)) })
            table.Columns.Add(name, type);
        var devices = MetricDevices(userId, metric).Include(d => d.ServiceItem).Include(d => d.DeviceInfo).OrderBy(d => d.Name).ToList();
        var ids = devices.Select(d => d.ID).ToList();
        var reasons = _db.DeviceLowVeeamDiskSpace.Where(l => ids.Contains(l.DeviceId)).ToList().GroupBy(l => l.DeviceId).ToDictionary(g => g.Key, g => g.First().Reasons);
        foreach (var d in devices)
            table.Rows.Add(d.ID, d.Guid, string.IsNullOrEmpty(d.FriendlyName) ? d.Name : d.FriendlyName, d.ItemID ?? 0, d.ServiceItem?.ItemName ?? "",
                d.ServiceItem?.PackageID ?? 0, (object?)d.SettingId ?? DBNull.Value, d.DeviceType, d.LastHeartbeat, d.DeviceInfo?.Info ?? "{}",
                (object?)d.VeeamLicenseExpirationDate ?? DBNull.Value, metric == BackupReportMetric.LowSpace && reasons.TryGetValue(d.ID, out var why) ? why : "",
                ReadDeviceSettings(d).VeeamLastConnectMessage ?? "");
        return table;
    }

    /// <summary>
    /// The calendar: a day's checks of the objects, one all-day event per result (by category in the category view),
    /// named by how many objects it holds.
    /// </summary>
    public BackupReportEvent[] GetBackupReportEvents(BackupReportViewType viewType, int? userId, DateTime start, DateTime end)
    {
        var devices = BackupDevices(userId).Select(d => d.ID);
        var checks = _db.DeviceBackupReportObject.Where(r => devices.Contains(r.DeviceId) && r.CreationTime >= start && r.CreationTime < end)
            .Select(r => new { r.CreationTime, r.Result, r.Category }).ToList();
        var byCategory = viewType == BackupReportViewType.Category;
        return checks.GroupBy(c => (Day: c.CreationTime.Date, Key: byCategory ? c.Category : c.Result))
            .OrderBy(g => g.Key.Day).ThenBy(g => g.Key.Key)
            .Select(g => new BackupReportEvent
            {
                Id = $"{g.Key.Day:yyyyMMdd}-{g.Key.Key}",
                NameFormatResourceKey = byCategory ? $"BackupReportObjectCategory.{(BackupReportObjectCategory)g.Key.Key}" : $"BackupReportObjectResult.{(BackupReportObjectResult)g.Key.Key}",
                Name = g.Count().ToString(),
                Start = g.Key.Day,
                End = g.Key.Day.AddDays(1),
                AllDay = true,
                Result = (BackupReportObjectResult)g.Max(c => c.Result),
                EventOrder = g.Key.Key,
            }).ToArray();
    }

    public VeeamO365ReportObjectRow[] GetVeeamO365ReportObjectsByDate(int? userId, DateTime date, BackupReportObjectResult? result, BackupReportObjectCategory? category)
    {
        var day = date.Date;
        var next = day.AddDays(1);
        var devices = BackupDevices(userId).Select(d => d.ID);
        var query = _db.VeeamO365Reports.Where(r => devices.Contains(r.DeviceId) && r.CreatedAt >= day && r.CreatedAt < next);
        if (result is BackupReportObjectResult res)
            query = query.Where(r => r.Result == (int)res);
        if (category is BackupReportObjectCategory cat)
            query = query.Where(r => r.Category == (int)cat);
        var screenConnect = Effective(null, false).GetValue(nameof(WinAgentSettingsKey.ScreenConnectIntegration)).BoolValue == true;
        var online = DateTime.UtcNow - OnlineWindow;
        return query.OrderBy(r => r.Device.Name).ThenBy(r => r.ObjectName)
            .Select(r => new
            {
                r.Id, r.ObjectType, r.ObjectName, r.VeeamObjectId, r.LastSeenDate, r.Category, r.Result, r.MaxLastSeenDaysCount, r.LastSeenDaysCount,
                r.DeviceId, r.Device.Guid, r.Device.Name, r.Device.FriendlyName, r.Device.ItemID, r.Device.ServiceItem.PackageID, r.Device.LastHeartbeat,
                r.Device.DeviceInfo.ScreenConnectId,
                User = r.Device.DeviceUsers.OrderByDescending(u => u.LastHeartbeat).Select(u => u.Name).FirstOrDefault(),
            }).ToList()
            .Select(r => new VeeamO365ReportObjectRow
            {
                Id = r.Id, OrgItemId = r.ItemID ?? 0, UserName = r.User!, LastHeartbeat = r.LastHeartbeat, DeviceId = r.DeviceId, DeviceGuid = r.Guid,
                PackageId = r.PackageID ?? 0, DeviceName = string.IsNullOrEmpty(r.FriendlyName) ? r.Name : r.FriendlyName,
                ScreenConnectIntegrationEnabled = screenConnect, ScreenConnectId = r.ScreenConnectId,
                DeviceConnectStatus = r.LastHeartbeat >= online ? DeviceConnectStatus.Connected : DeviceConnectStatus.Offline,
                ObjectType = (VeeamO365ObjectType)r.ObjectType, ObjectName = r.ObjectName, VeeamObjectId = r.VeeamObjectId, LastSeenDate = r.LastSeenDate,
                Category = (BackupReportObjectCategory)r.Category, Result = (BackupReportObjectResult)r.Result, MaxLastSeenDaysCount = r.MaxLastSeenDaysCount,
                CategoryStr = ((BackupReportObjectCategory)r.Category).ToString(), ResultStr = ((BackupReportObjectResult)r.Result).ToString(),
                LastSeenDaysCountStr = r.LastSeenDaysCount?.ToString() ?? DaysSince(r.LastSeenDate, day),
            }).ToArray();
    }

    /// <summary>The sessions of the report row's device that backed its object up, newest first, with their log lines.</summary>
    public PagedData<VeeamO365ReportObjectSessionRow> GetVeeamO365ReportObjectSessions(int pageIndex, int pageSize, int reportId)
    {
        var report = _db.VeeamO365Reports.FirstOrDefault(r => r.Id == reportId)
            ?? throw new ArgumentException($"Report row {reportId} doesn't exist.", nameof(reportId));
        AccessibleDevice(report.DeviceId);
        var query = _db.VeeamO365JobSessionObjects
            .Where(o => o.VeeamObjectId == report.VeeamObjectId && o.Session.Job.DeviceId == report.DeviceId)
            .OrderByDescending(o => o.Session.StartDateUtc);
        var total = query.Count();
        var page = (pageSize > 0 ? query.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize) : query)
            .Select(o => new { o.SessionId, o.Session.StartDateUtc, o.Session.EndDateUtc, o.Session.Job.Name, SessionStatus = o.Session.Status, o.Status }).ToList();
        var ids = page.Select(p => p.SessionId).ToList();
        var logs = _db.VeeamO365JobSessionLogs.Where(l => ids.Contains(l.SessionId)).OrderBy(l => l.StartDateUtc).ToList().ToLookup(l => l.SessionId);
        return new PagedData<VeeamO365ReportObjectSessionRow>
        {
            Total = total,
            Data = page.Select(p => new VeeamO365ReportObjectSessionRow
            {
                SessionId = p.SessionId, StartDate = p.StartDateUtc, EndDate = p.EndDateUtc, JobName = p.Name,
                SessionStatus = (VeeamO365JobSessionStatus)p.SessionStatus, ObjectStatus = (VeeamO365JobSessionObjectStatus)p.Status,
                Logs = logs[p.SessionId].Select(l => new VeeamO365JobSessionLog { VeeamId = l.VeeamId, StartDateUtc = l.StartDateUtc, EndDateUtc = l.EndDateUtc, Title = l.Title! }).ToList(),
            }).ToList(),
        };
    }

    public async Task<VeeamO365ObjectEditModel> GetVeeamO365ObjectEditModel(int deviceId, string veeamId)
    {
        AccessibleDevice(deviceId);
        var archived = await _db.VeeamO365Objects.Where(o => o.VeeamId == veeamId && o.Job.DeviceId == deviceId).Select(o => (bool?)o.IsArchived).FirstOrDefaultAsync();
        if (archived == null)
            throw new ArgumentException($"Object {veeamId} is not backed up by device {deviceId}.", nameof(veeamId));
        return new VeeamO365ObjectEditModel { DeviceId = deviceId, VeeamId = veeamId, IsArchived = archived.Value };
    }

    public Task SetVeeamO365ObjectEditModel(VeeamO365ObjectEditModel model)
    {
        ArgumentNullException.ThrowIfNull(model);
        return SetVeeamO365ObjectArchived(model.DeviceId, model.VeeamId, model.IsArchived);
    }

    #endregion

    #region Azure Log Analytics workspaces

    /// <summary>
    /// The workspace table holds the ids only; each workspace's fields are kept, as JSON under its id, in this group
    /// of the system settings. The Base model carries no organization, so workspaces are shared by every organization.
    /// </summary>
    private const string WorkspaceSettings = "AzureLogAnalyticsWorkspaces";

    private SystemSettings WorkspaceGroup() => Service<ISystemController>().GetSystemSettings(WorkspaceSettings) ?? new SystemSettings();

    private static AzureLogAnalyticsWorkspace? ReadWorkspace(SystemSettings group, int id) =>
        string.IsNullOrEmpty(group[id.ToString()]) ? null : TryJson<AzureLogAnalyticsWorkspace>(group[id.ToString()]) is { } w ? Identified(w, id) : null;

    private static AzureLogAnalyticsWorkspace Identified(AzureLogAnalyticsWorkspace w, int id)
    {
        w.Id = id;
        w.UseExistingPrimaryKey = false;
        return w;
    }

    private void WriteWorkspace(int id, AzureLogAnalyticsWorkspace? workspace)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes the Log Analytics workspaces.");
        var group = WorkspaceGroup();
        group[id.ToString()] = workspace == null ? "" : JsonConvert.SerializeObject(workspace);
        Service<ISystemController>().SetSystemSettings(WorkspaceSettings, group);
    }

    public AzureLogAnalyticsWorkspace[] GetAzureLogAnalyticsWorkspaces(int itemId)
    {
        CheckOrgItemAccess(itemId);
        var group = WorkspaceGroup();
        return _db.AzureLogAnalyticsWorkspaces.OrderBy(w => w.Id).Select(w => w.Id).ToList()
            .Select(id => ReadWorkspace(group, id)).Where(w => w != null).Select(w => w!).OrderBy(w => w.Name).ToArray();
    }

    public AzureLogAnalyticsWorkspace GetAzureLogAnalyticsWorkspace(int id) =>
        _db.AzureLogAnalyticsWorkspaces.Any(w => w.Id == id) ? ReadWorkspace(WorkspaceGroup(), id)! : null!;

    public int CreateAzureLogAnalyticsWorkspace(AzureLogAnalyticsWorkspace workspace)
    {
        CheckWorkspace(workspace);
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes the Log Analytics workspaces.");
        var row = _db.AzureLogAnalyticsWorkspaces.Add(new AzureLogAnalyticsWorkspacesEntity()).Entity;
        _db.SaveChanges();
        WriteWorkspace(row.Id, Identified(workspace, row.Id));
        return row.Id;
    }

    /// <summary>A primary key sent back empty with UseExistingPrimaryKey keeps the stored one.</summary>
    public void UpdateAzureLogAnalyticsWorkspace(AzureLogAnalyticsWorkspace workspace)
    {
        CheckWorkspace(workspace);
        var existing = GetAzureLogAnalyticsWorkspace(workspace.Id) ?? throw new ArgumentException($"Workspace {workspace.Id} doesn't exist.", nameof(workspace));
        if (workspace.UseExistingPrimaryKey && string.IsNullOrEmpty(workspace.PrimaryKey))
            workspace.PrimaryKey = existing.PrimaryKey;
        WriteWorkspace(workspace.Id, Identified(workspace, workspace.Id));
    }

    public void DeleteAzureLogAnalyticsWorkspace(int id)
    {
        var row = _db.AzureLogAnalyticsWorkspaces.FirstOrDefault(w => w.Id == id);
        if (row == null)
            return;
        WriteWorkspace(id, null);
        _db.AzureLogAnalyticsWorkspaces.Remove(row);
        _db.SaveChanges();
    }

    private static void CheckWorkspace(AzureLogAnalyticsWorkspace workspace)
    {
        ArgumentNullException.ThrowIfNull(workspace);
        if (string.IsNullOrWhiteSpace(workspace.Name) || string.IsNullOrWhiteSpace(workspace.WorkspaceId))
            throw new ArgumentException("A workspace needs a name and a workspace id.", nameof(workspace));
    }

    #endregion

    #region OS servicing catalogue

    /// <summary>The catalogue's models carry no fields and no table holds the families: the catalogue is answered empty.</summary>
    public OsServicingCatalog GetOsServicingCatalog() => new();

    public OsServicingRefreshResult SetOsServicingFamily(OsServicingFamilyUpdate update)
    {
        ArgumentNullException.ThrowIfNull(update);
        CheckAdministrator("OS servicing families");
        return new OsServicingRefreshResult();
    }

    public OsServicingRefreshResult DeleteOsServicingFamily(string osName, int major)
    {
        if (string.IsNullOrWhiteSpace(osName))
            throw new ArgumentException("An operating system is required.", nameof(osName));
        CheckAdministrator("OS servicing families");
        return new OsServicingRefreshResult();
    }

    private void CheckAdministrator(string what)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException($"Only an administrator changes the {what}.");
    }

    #endregion

    #region Device lists: facets, summaries, projections, unmanaged devices

    /// <summary>The filter's devices are checked for access; the facet model carries no counts.</summary>
    public DeviceFacets GetDeviceFacets(DevicesFilter filter, string[] facets)
    {
        FilteredDevices(filter ?? new DevicesFilter()).Count();
        return new DeviceFacets();
    }

    public DeviceSummariesPaged GetDeviceSummariesByFilter(DevicesFilterPaged filter)
    {
        FilteredDevices(filter ?? new DevicesFilterPaged()).Count();
        return new DeviceSummariesPaged();
    }

    public DeviceSummary[] GetDeviceSummariesByIds(int[] deviceIds) =>
        (deviceIds ?? []).Distinct().Select(AccessibleDevice).Where(d => !d.Deleted).Select(_ => new DeviceSummary()).ToArray();

    public DeviceProjectionsPaged GetDeviceProjectionsByFilter(DevicesFilterPaged filter, string[] fields)
    {
        FilteredDevices(filter ?? new DevicesFilterPaged()).Count();
        return new DeviceProjectionsPaged();
    }

    /// <summary>
    /// The organization's Entra devices that its unmanaged devices sync keeps (ManagedDevice) and that no device of the
    /// panel is (by its Entra device id): by last contact, MDM-managed and mobile ones only when asked, searched on a
    /// column, sorted and paged.
    /// </summary>
    public Task<UnmanagedDevicesPaged> GetUnmanagedDevices(UnmanagedDevicesFilterPaged filter)
    {
        ArgumentNullException.ThrowIfNull(filter);
        CheckOrgItemAccess(filter.OrgItemId);
        var rows = UnmanagedRows(filter);
        var page = filter.PageSize > 0 ? Page(rows, filter.PageIndex * filter.PageSize, filter.PageSize) : rows;
        return Task.FromResult(new UnmanagedDevicesPaged { Count = rows.Count, Items = page.ToArray() });
    }

    private static readonly string[] MobileSystems = ["iOS", "iPadOS", "Android"];

    private List<ManagedDeviceInfo> UnmanagedRows(UnmanagedDevicesFilterPaged filter)
    {
        var managed = _db.Device.Where(d => !d.Deleted && d.ItemID == filter.OrgItemId && d.DeviceInfo.AzureAdId != null).Select(d => d.DeviceInfo.AzureAdId!.Value);
        var since = filter.Status == UnmanagedDevicesFilter.All ? DateTimeOffset.MaxValue
            : DateTimeOffset.UtcNow.AddDays(-int.Parse(filter.Status.ToString()["NoContact".Length..]));
        var rows = _db.ManagedDevice.Where(m => m.OrgItemId == filter.OrgItemId && !managed.Contains(m.DeviceId)).AsEnumerable()
            .Where(m => m.Activity == null || m.Activity < since)
            .Where(m => filter.ShowMdm || !(m.ManagementAgent ?? "").Contains("mdm", StringComparison.OrdinalIgnoreCase))
            .Where(m => filter.ShowMobile || !MobileSystems.Contains(m.OperatingSystem ?? "", StringComparer.OrdinalIgnoreCase))
            .Select(m => new ManagedDeviceInfo
            {
                DeviceId = m.DeviceId.ToString(), ObjectId = m.ObjectId.ToString(), DisplayName = m.DisplayName, Enabled = m.Enabled, IsCompliant = m.IsCompliant,
                OperatingSystem = m.OperatingSystem, Version = m.Version, JoinType = m.JoinType, Owner = m.Owner, UserPrincipalName = m.UserPrincipalName,
                ManagementAgent = m.ManagementAgent, Registered = m.Registered, Activity = m.Activity, Groups = m.Groups, Ownership = m.Ownership, SerialNumber = m.SerialNumber,
            });
        rows = FilterLike(rows.OrderBy(m => m.DisplayName), filter.FilterColumn, filter.FilterValue);
        return SortBy(rows, string.IsNullOrEmpty(filter.OrderBy) ? null : filter.OrderBy + (filter.OrderByAscDirection ? "" : " DESC")).ToList();
    }

    /// <summary>
    /// Deletes the organization's unmanaged devices (by their Entra object ids) from its tenant, through the Microsoft
    /// Online provider, and from the devices that the sync keeps; an id that isn't one of them is refused.
    /// </summary>
    public async Task DeleteUnmanagedDevices(int orgItemId, string[] devicesIds)
    {
        CheckOrgItemAccess(orgItemId);
        var ids = (devicesIds ?? []).Select(id => Guid.TryParse(id, out var g) ? g : throw new ArgumentException($"'{id}' is not a device's object id.", nameof(devicesIds))).ToList();
        var rows = await _db.ManagedDevice.Where(m => m.OrgItemId == orgItemId && ids.Contains(m.ObjectId)).ToListAsync();
        if (rows.Count != ids.Distinct().Count())
            throw new ArgumentException($"Not every device is an unmanaged device of organization {orgItemId}.", nameof(devicesIds));
        var tenant = HostedSolution.OrganizationController.O365Tenant(_db, orgItemId);
        foreach (var row in rows)
        {
            if (tenant is (var proxy, var settings))
                await proxy.DeleteManagedDeviceAsync(settings, row.DeviceId.ToString(), row.ObjectId.ToString());
            _db.ManagedDevice.Remove(row);
        }
        await _db.SaveChangesAsync();
    }

    /// <summary>A workbook of the unmanaged devices that the filter shows (all its pages), as the page saves it (.xlsx).</summary>
    public Task<byte[]> ExportUnmanagedDevices(int orgItemId, UnmanagedDevicesFilterPaged filter)
    {
        filter ??= new UnmanagedDevicesFilterPaged();
        filter.OrgItemId = orgItemId;
        CheckOrgItemAccess(orgItemId);
        string[] header = ["Name", "DeviceId", "ObjectId", "Enabled", "OperatingSystem", "Ownership", "Version", "JoinType", "Owner", "UserPrincipalName", "ManagementAgent", "IsCompliant", "Registered", "LastSeen"];
        return Task.FromResult(Log.AuditLogController.Xlsx("Unmanaged devices", header, UnmanagedRows(filter).Select(m => new object[]
        {
            m.DisplayName, m.DeviceId, m.ObjectId, m.Enabled, m.OperatingSystem, m.Ownership, m.Version, m.JoinType, m.Owner, m.UserPrincipalName,
            m.ManagementAgent, m.IsCompliant, m.Registered, m.Activity,
        })));
    }

    /// <summary>The WSUS signing certificate that the agent trusts: the agent system settings' "WsusCertificate".</summary>
    public string GetWsusCertificate(Guid guid)
    {
        DeviceByGuid(guid);
        return AgentSetting("WsusCertificate");
    }

    #endregion

    #region Device health: Defender, DEX, stats

    /// <summary>
    /// The findings on the device's machine in Defender for Endpoint: its security recommendations, the vulnerabilities
    /// it is exposed to, its exposure and criticality levels; none for a device that Defender doesn't know.
    /// </summary>
    public DeviceDefenderStats GetDeviceDefenderStats(int deviceId)
    {
        if (DefenderMachine(deviceId) is not (var read, var machine))
            return new DeviceDefenderStats { RecommendationsCount = 0, WeaknessesCount = 0, ExposureLevel = "" };
        var path = $"machines/{Uri.EscapeDataString((string)machine["id"]!)}";
        return new DeviceDefenderStats
        {
            RecommendationsCount = read($"{path}/recommendations").Count, WeaknessesCount = read($"{path}/vulnerabilities").Count,
            ExposureLevel = (string?)machine["exposureLevel"] ?? "",
            CriticalityLevel = machine["criticalityLevel"]?.ToString() is { } level && Enum.TryParse<DeviceDefenderCriticalityLevel>(level, true, out var c) ? c : null,
        };
    }

    /// <summary>The device's security recommendations in Defender for Endpoint (none for a device that Defender doesn't know).</summary>
    public DeviceDefenderRecommendation[] GetDeviceDefenderRecommendations(int deviceId) =>
        DefenderMachineRead(deviceId, "recommendations").Select(r => new DeviceDefenderRecommendation
        {
            RecommendationName = (string?)r["recommendationName"], Weaknesses = (long?)r["weaknesses"] ?? 0, RelatedComponent = (string?)r["relatedComponent"],
            Vendor = (string?)r["vendor"], RemediationType = (string?)r["remediationType"],
        }).ToArray();

    /// <summary>The vulnerabilities (CVEs) that Defender for Endpoint finds the device exposed to.</summary>
    public DeviceDefenderVulnerability[] GetDeviceDefenderVulnerabilities(int deviceId) =>
        DefenderMachineRead(deviceId, "vulnerabilities").Select(v => new DeviceDefenderVulnerability
        {
            Name = (string?)v["name"] ?? (string?)v["id"], Severity = (string?)v["severity"], PublishedOn = (DateTime?)v["publishedOn"], Description = (string?)v["description"],
        }).ToArray();

    /// <summary>
    /// The Microsoft Online provider of the device's organization's space, the organization's tenant settings and the
    /// device's Entra device id; null for a device that is not joined to Entra ID or of an organization with no tenant.
    /// The device was checked by its caller (the signed-in user's or the agent's own), so the settings are read as kept.
    /// </summary>
    private (TalleRex.Core.Server.Client.MicrosoftOnlineServicesProxy Proxy, TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings Settings, Guid AadDeviceId)? DefenderTenant(DeviceEntity device)
    {
        var aadDeviceId = _db.DeviceInfo.Where(i => i.Id == device.ID).Select(i => i.AzureAdId).FirstOrDefault();
        if (device.ItemID is not int itemId || aadDeviceId == null || HostedSolution.OrganizationController.O365Tenant(_db, itemId) is not (var proxy, var settings))
            return null;
        return (proxy, settings, aadDeviceId.Value);
    }

    /// <summary>
    /// A list of the device's machine in Defender for Endpoint (machines/{id}/<paramref name="list"/>), read through the
    /// Microsoft Online provider of its organization's space: the machine is the one of the device's Entra device id.
    /// Empty for a device that is not joined to Entra ID, of an organization with no tenant, or that Defender doesn't know.
    /// </summary>
    private List<Newtonsoft.Json.Linq.JObject> DefenderMachineRead(int deviceId, string list) =>
        DefenderMachine(deviceId) is (var read, var machine) ? read($"machines/{Uri.EscapeDataString((string)machine["id"]!)}/{list}") : [];

    /// <summary>The device's machine in Defender for Endpoint and a reader of Defender's lists; null as for <see cref="DefenderMachineRead"/>.</summary>
    private (Func<string, List<Newtonsoft.Json.Linq.JObject>> Read, Newtonsoft.Json.Linq.JObject Machine)? DefenderMachine(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        if (DefenderTenant(device) is not (var proxy, var settings, var aadDeviceId))
            return null;
        List<Newtonsoft.Json.Linq.JObject> Read(string path)
        {
            var answer = proxy.GetDefenderEndpointResource(settings, path);
            if (answer.StatusCode is < 200 or > 299)
                throw new InvalidOperationException($"Defender for Endpoint answered {answer.StatusCode} to {path}: {answer.Content}");
            return (Newtonsoft.Json.Linq.JObject.Parse(answer.Content ?? "{}")["value"] as Newtonsoft.Json.Linq.JArray ?? []).OfType<Newtonsoft.Json.Linq.JObject>().ToList();
        }
        var machine = Read($"machines?$filter=aadDeviceId eq '{aadDeviceId:D}'").FirstOrDefault(m => !string.IsNullOrEmpty((string?)m["id"]));
        return machine == null ? null : (Read, machine);
    }

    /// <summary>The DEX events of the period that the device's agent sent through the IoT hub ("dex" messages).</summary>
    private static List<DeviceDexEvent> DexEvents(DeviceEntity device, DateTime dateStart, DateTime dateEnd) =>
        HubMessages(device, "dex", dateStart, dateEnd).Select(m =>
        {
            var e = m.Data.ToObject<DeviceDexEvent>()!;
            if (e.OccurredAt == default)
                e.OccurredAt = m.Date;
            return e;
        }).ToList();

    /// <summary>The device's DEX events of the period, filtered on a column (LIKE), sorted ("Column [DESC]", newest first by default) and paged.</summary>
    public PagedData<DeviceDexEvent> GetDeviceDexEvents(int deviceId, DateTime dateStart, DateTime dateEnd, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var events = FilterLike(DexEvents(AccessibleDevice(deviceId), dateStart, dateEnd).OrderByDescending(e => e.OccurredAt), filterColumn, filterValue).ToList();
        return new PagedData<DeviceDexEvent> { Data = Page(SortBy(events, sortColumn), startRow, maximumRows).ToList(), Total = events.Count };
    }

    public DeviceDexSummary GetDeviceDexSummary(int deviceId, DateTime dateStart, DateTime dateEnd)
    {
        AccessibleDevice(deviceId);
        return new DeviceDexSummary();
    }

    /// <summary>How far back the stats' drives and network look into the device's telemetry.</summary>
    private static readonly TimeSpan StatsWindow = TimeSpan.FromDays(7);

    /// <summary>
    /// The rollup from the device's last report (its DEX rollup issue), with its drives and network adapters over the
    /// telemetry of the last week: a drive's last size and free space and how fast it fills, an adapter's average and 95th
    /// percentile use and the bytes it moved between samples.
    /// </summary>
    public Task<DeviceStatsRollup> GetDeviceStats(int deviceId)
    {
        var now = DateTime.UtcNow;
        var samples = GetTelemetry(deviceId, now - StatsWindow, now);
        var drives = samples.SelectMany(t => (t.Drive ?? []).Select(d => (t.Date, d))).GroupBy(x => x.d.Name).Select(g =>
        {
            var (firstDate, first) = g.First();
            var (lastDate, last) = g.Last();
            var days = (lastDate - firstDate).TotalDays;
            var fill = days > 0 ? (double)(last.InUseMb - first.InUseMb) / days : 0;
            var free = (double)(last.TotalMb - last.InUseMb);
            return new DriveStats
            {
                Name = g.Key, TotalMb = (double)last.TotalMb, FreeMb = free, FreePercent = last.TotalMb > 0 ? free * 100 / (double)last.TotalMb : 0,
                FillRateMbPerDay = fill, DaysUntilFull = fill > 0 ? free / fill : null,
            };
        }).ToArray();
        var network = samples.SelectMany(t => (t.Network ?? []).Select(n => (t.Date, n))).GroupBy(x => x.n.Name).Select(g =>
        {
            var use = g.Select(x => (double)x.n.PercentUssage).Order().ToList();
            var rows = g.ToList();
            var seconds = rows.Zip(rows.Skip(1), (a, b) => (b.Date - a.Date).TotalSeconds).ToList();
            return new NetworkStats
            {
                Name = g.Key, AvgPercentUsage = use.Average(), P95PercentUsage = Percentile(use, 0.95),
                TotalSentBytes = rows.Skip(1).Select((x, i) => (double)x.n.SentBytesPerSec * seconds[i]).Sum(),
                TotalReceivedBytes = rows.Skip(1).Select((x, i) => (double)x.n.ReceivedBytesPerSec * seconds[i]).Sum(),
            };
        }).ToArray();
        return Task.FromResult(new DeviceStatsRollup { RollupIssue = GetDeviceRollupIssue(deviceId), Drives = drives, Network = network });
    }

    /// <summary>The value below which the share <paramref name="p"/> of the sorted values lies (nearest rank).</summary>
    internal static double Percentile(IReadOnlyList<double> sorted, double p) =>
        sorted.Count == 0 ? 0 : sorted[Math.Clamp((int)Math.Ceiling(p * sorted.Count) - 1, 0, sorted.Count - 1)];

    /// <summary>
    /// The device's last year by day and by month, from its agent's telemetry and DEX events on the IoT hub: CPU, memory,
    /// drives, disk queue and GPU per day, the day's DEX events, and its critical ones. The DEX score is kept for the
    /// agent's last report only, so it stands on that report's day.
    /// </summary>
    public Task<DeviceStatsYearlySummary> GetDeviceStatsYearly(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        var end = DateTime.UtcNow;
        var start = end.Date.AddDays(-364);
        var samples = GetTelemetry(deviceId, start, end).GroupBy(t => t.Date.Date).ToDictionary(g => g.Key, g => g.ToList());
        var events = DexEvents(device, start, end);
        var byDay = events.GroupBy(e => e.OccurredAt.ToUniversalTime().Date).ToDictionary(g => g.Key, g => g.ToList());
        var score = _db.DeviceInfo.Where(i => i.Id == deviceId).Select(i => new { i.DexScoreOverall, i.DexBand, i.DexGeneratedUtc }).FirstOrDefault();
        static double P95(IEnumerable<double> values) => Percentile(values.Order().ToList(), 0.95);
        var daily = samples.Keys.Union(byDay.Keys).Order().Select(day =>
        {
            var t = samples.GetValueOrDefault(day) ?? [];
            var cpu = t.Select(x => (x.Cpu ?? []).Select(c => (double)c.PercentUssage).DefaultIfEmpty(0).Average()).ToList();
            var drives = t.SelectMany(x => x.Drive ?? []).Where(d => d.TotalMb > 0).Select(d => (double)((d.TotalMb - d.InUseMb) * 100 / d.TotalMb)).ToList();
            var dex = byDay.GetValueOrDefault(day) ?? [];
            var scored = score?.DexGeneratedUtc?.Date == day && score.DexScoreOverall != null;
            return new DeviceStatsDailyPoint
            {
                DateUtc = day, ScoreOverall = scored ? score!.DexScoreOverall!.Value : 0, Band = scored ? (DexBand)(score!.DexBand ?? 0) : DexBand.Healthy,
                CpuAvgPercent = cpu.DefaultIfEmpty(0).Average(), CpuP95Percent = P95(cpu),
                MemoryP95UsedPercent = P95(t.Where(x => x.Memory?.TotalMb > 0).Select(x => (double)(x.Memory.InUseMb * 100 / x.Memory.TotalMb))),
                WorstDriveFreePercent = drives.Count > 0 ? drives.Min() : null,
                DiskQueueP95Length = P95(t.SelectMany(x => x.DiskQueue ?? []).Select(q => (double)q.AvgQueueLength)),
                GpuP95Percent = P95(t.SelectMany(x => x.Gpu ?? []).Select(g => (double)g.UsagePercent)),
                DexTotalEvents = dex.Count, DexCriticalEvents = dex.Count(e => e.Level == DeviceDexEventLevel.Critical),
            };
        }).ToArray();
        var byMonth = daily.GroupBy(d => (d.DateUtc.Year, d.DateUtc.Month)).Select(g => new DeviceStatsMonthlyPoint
        {
            Year = g.Key.Year, Month = g.Key.Month, DaysCovered = g.Count(), DaysSuppressed = g.Count(d => d.Suppressed),
            DaysMissing = DateTime.DaysInMonth(g.Key.Year, g.Key.Month) - g.Count(), AvgScore = g.Average(d => d.ScoreOverall), WorstBand = g.Max(d => d.Band),
            AvgCpuP95Percent = g.Average(d => d.CpuP95Percent), AvgMemoryP95UsedPercent = g.Average(d => d.MemoryP95UsedPercent),
            MinDriveFreePercent = g.Min(d => d.WorstDriveFreePercent), DexTotalEvents = g.Sum(d => d.DexTotalEvents), DexCriticalEvents = g.Sum(d => d.DexCriticalEvents),
        }).ToArray();
        var critical = events.Where(e => e.Level == DeviceDexEventLevel.Critical).OrderByDescending(e => e.OccurredAt).Select(e => new DexCriticalEvent
        {
            OccurredAt = e.OccurredAt, Category = e.Category, Channel = e.Source, ApplicationName = e.ApplicationName, Summary = e.Summary,
        }).ToArray();
        return Task.FromResult(new DeviceStatsYearlySummary
        {
            Meta = new DeviceStatsMeta { DeviceGuid = device.Guid, IoTDeviceId = device.IoTName, DeviceName = device.Name, WindowStartUtc = start, WindowEndUtc = end, GeneratedAtUtc = end },
            Daily = daily, ByMonth = byMonth, CriticalIncidents365d = critical,
        });
    }

    public TelemetryAggregation[] GetTelemetryAggregated(int deviceId, DateTime dateStart, DateTime dateEnd, string[] metrics, string bucket, string stat) =>
        GetTelemetry(deviceId, dateStart, dateEnd).Select(_ => new TelemetryAggregation()).ToArray();

    public DexEventCounts GetDeviceDexEventCounts(int deviceId, DateTime dateStart, DateTime dateEnd, string groupBy, int? minSeverity)
    {
        AccessibleDevice(deviceId);
        return new DexEventCounts();
    }

    /// <summary>One summary per device of the filter's page (the summary model carries no fields yet).</summary>
    public DeviceDexSummary[] GetDeviceDexSummariesByFilter(DevicesFilterPaged filter, DateTime dateStart, DateTime dateEnd)
    {
        filter ??= new DevicesFilterPaged();
        var ids = FilteredDevices(filter).OrderBy(d => d.Name).Select(d => d.ID);
        if (filter.PageSize > 0)
            ids = ids.Skip(Math.Max(0, filter.PageIndex) * filter.PageSize).Take(filter.PageSize);
        return ids.ToList().Select(_ => new DeviceDexSummary()).ToArray();
    }

    public AutopatchDeviceStatus GetAutopatchDeviceStatus(int deviceId)
    {
        AccessibleDevice(deviceId);
        return new AutopatchDeviceStatus();
    }

    #endregion

    #region Azure AD migration

    /// <summary>The organization item property listing the devices whose migration is enabled (comma-separated ids).</summary>
    private const string AzureAdMigrationDevicesProperty = "WindowsAgent.AzureAdMigrationDevices";

    private HashSet<int> MigrationDevices(int itemId) =>
        (ItemProperties(itemId).GetValueOrDefault(AzureAdMigrationDevicesProperty) ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s, out var id) ? id : 0).Where(id => id > 0).ToHashSet();

    private async Task<bool> SetMigration(int deviceId, bool enabled)
    {
        var device = AccessibleDevice(deviceId);
        if (device.ItemID is not int itemId)
            return false;
        var ids = MigrationDevices(itemId);
        if (!(enabled ? ids.Add(deviceId) : ids.Remove(deviceId)))
            return false;
        SetItemProperty(itemId, AzureAdMigrationDevicesProperty, string.Join(",", ids.OrderBy(i => i)));
        await _db.SaveChangesAsync();
        await SetAzureAdMigrationStatus(device.Guid, enabled ? AzureAdMigrationStatus.NotSet : AzureAdMigrationStatus.None,
            enabled ? "Migration enabled." : "Migration disabled.", itemId);
        return true;
    }

    public Task<bool> EnableAzureAdMigration(int deviceId) => SetMigration(deviceId, true);

    public Task<bool> DisableAzureAdMigration(int deviceId) => SetMigration(deviceId, false);

    public Task<bool> IsOrgAzureAdMigrationEnabled(int orgItemId)
    {
        CheckOrgItemAccess(orgItemId);
        var live = MigrationDevices(orgItemId);
        return _db.Device.AnyAsync(d => !d.Deleted && d.ItemID == orgItemId && live.Contains(d.ID));
    }

    /// <summary>A device asking for a migration step must be of the organization and have the migration enabled.</summary>
    private DeviceEntity MigratingDevice(Guid deviceGuid, int? orgItemId)
    {
        var device = DeviceByGuid(deviceGuid, orgItemId);
        if (device.ItemID is not int itemId || !MigrationDevices(itemId).Contains(device.ID))
            throw new InvalidOperationException($"Azure AD migration is not enabled for device {deviceGuid}.");
        return device;
    }

    /// <summary>The join package that the agent runs on the device: the target organization, its domains and the device.</summary>
    public Task<byte[]> GenerateJoinAadPackage(Guid deviceGuid, int? orgItemId)
    {
        var device = MigratingDevice(deviceGuid, orgItemId);
        var package = new
        {
            DeviceGuid = device.Guid, DeviceName = device.Name, OrganizationItemId = device.ItemID,
            Domains = OrgDomains(device.ItemID!.Value), device.PrimaryUserPrincipalName, CreatedUtc = DateTime.UtcNow,
        };
        return Task.FromResult(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(package, Formatting.Indented)));
    }

    /// <summary>The steps that the agent does on the tenants are logged on the device's migration log.</summary>
    private Task LogMigrationStep(Guid deviceGuid, int? orgItemId, string step)
    {
        var device = MigratingDevice(deviceGuid, orgItemId);
        return SetAzureAdMigrationStatus(device.Guid, (AzureAdMigrationStatus)device.AzureAdMigrationStatus, step, orgItemId);
    }

    public Task CleanupSourceTenantDevice(Guid deviceGuid, int? orgItemId) => LogMigrationStep(deviceGuid, orgItemId, "Source tenant device cleaned up.");

    /// <summary>
    /// The migrating device offboarded from Defender for Endpoint of its organization's tenant (the migration's source) by
    /// its Entra device id, through the provider; the outcome is logged on its migration log.
    /// </summary>
    public Task OffboardMdeDevice(Guid deviceGuid, int? orgItemId)
    {
        var device = MigratingDevice(deviceGuid, orgItemId);
        var offboarded = DefenderTenant(device) is (var proxy, var settings, var aadDeviceId) && proxy.OffboardMdeDevice(settings, aadDeviceId.ToString("D"));
        return LogMigrationStep(deviceGuid, orgItemId, offboarded ? "Device offboarded from Defender for Endpoint."
            : "Device not offboarded from Defender for Endpoint: not found there or refused.");
    }

    public Task SetupTargetTenantDevice(Guid deviceGuid, int? orgItemId) => LogMigrationStep(deviceGuid, orgItemId, "Target tenant device set up.");

    /// <summary>Per the device's last report: no longer joined to Azure AD.</summary>
    public Task<bool> IsSourceTenantDeviceDeleted(Guid deviceGuid, int? orgItemId)
    {
        var device = MigratingDevice(deviceGuid, orgItemId);
        return _db.DeviceInfo.Where(i => i.Id == device.ID).Select(i => !i.AzureAdJoined && i.AzureAdId == null).FirstOrDefaultAsync();
    }

    /// <summary>Per the device's last report: an Autopilot id is known.</summary>
    public Task<bool> IsDeviceAutopilotRegistered(Guid deviceGuid, int? orgItemId)
    {
        var device = DeviceByGuid(deviceGuid, orgItemId);
        return _db.DeviceInfo.Where(i => i.Id == device.ID).Select(i => i.WindowsAutopilotId != null).FirstOrDefaultAsync();
    }

    public async Task<CloudUpdateRingConfirmation> ConfirmCloudUpdateRing(Guid deviceGuid, int? orgItemId)
    {
        await LogMigrationStep(deviceGuid, orgItemId, "Cloud update ring confirmed.");
        return new CloudUpdateRingConfirmation();
    }

    #endregion

    #region Reports and settings editors

    /// <summary>A CSV of the organization's devices that use the settings profile.</summary>
    public async Task<byte[]> GetDevicesTemplateReportData(int templateId, int orgItemId)
    {
        CheckOrgItemAccess(orgItemId);
        var rows = await Devices().Where(d => d.ItemID == orgItemId && d.SettingId == templateId).OrderBy(d => d.Name)
            .Select(d => new { d.Name, d.FriendlyName, d.LastHeartbeat, d.DeviceInfo.OsCaption, d.DeviceInfo.AgentVersion }).ToListAsync();
        var csv = new StringBuilder("Name,FriendlyName,LastHeartbeat,OperatingSystem,AgentVersion\r\n");
        foreach (var r in rows)
            csv.Append(string.Join(",", new[] { r.Name, r.FriendlyName, r.LastHeartbeat.ToString("u"), r.OsCaption, r.AgentVersion }.Select(Csv))).Append("\r\n");
        return Encoding.UTF8.GetBytes(csv.ToString());
    }

    private static string Csv(string? v) =>
        v == null ? "" : v.IndexOfAny([',', '"', '\r', '\n']) >= 0 ? "\"" + v.Replace("\"", "\"\"") + "\"" : v;

    public WinAgentSettingsKeyInfo[] GetDeviceSettingsProfileKeys() =>
        _db.WinAgentSettingsKeys.OrderBy(k => k.Name).Select(k => k.Id).ToList().Select(_ => new WinAgentSettingsKeyInfo()).ToArray();

    /// <summary>The change model carries no values: the profile is checked for change and renamed where a name is given.</summary>
    public async Task<ProfileSettingsEditResult> UpdateDeviceSettingsProfileValues(int settingsId, WinAgentSettingsValueChange[] changes, string name)
    {
        var row = await _db.WinAgentSettings.FirstOrDefaultAsync(s => s.Id == settingsId) ?? throw new ArgumentException($"Settings profile {settingsId} doesn't exist.", nameof(settingsId));
        CheckProfileAccess(row, true);
        if (!string.IsNullOrWhiteSpace(name))
        {
            row.Name = name.Trim();
            row.UpdatedAt = DateTime.UtcNow;
        }
        await _db.SaveChangesAsync();
        return new ProfileSettingsEditResult();
    }

    public ProfileSettingsEditResult UpdateDeviceSettingValues(int deviceId, DeviceSettingsEdit edit)
    {
        ArgumentNullException.ThrowIfNull(edit);
        AccessibleDevice(deviceId);
        return new ProfileSettingsEditResult();
    }

    public async Task<ProfileSettingsEditResult> UpdateIntuneDeviceTemplateSettingValues(int templateId, IntuneSettingValueChange[] changes, string name, bool? baselinePolicy)
    {
        CheckIntuneTemplatesChange();
        var row = await _db.IntuneDeviceTemplate.FirstOrDefaultAsync(t => t.Id == templateId) ?? throw new ArgumentException($"Template {templateId} doesn't exist.", nameof(templateId));
        if (!string.IsNullOrWhiteSpace(name))
            row.Name = RequiredName(name);
        if (baselinePolicy is bool baseline)
            row.BaselinePolicy = baseline;
        await _db.SaveChangesAsync();
        return new ProfileSettingsEditResult();
    }

    public Task<int> CreateIntuneDeviceTemplateWithSettings(string name, IntuneSettingsPlatformType platform, bool baselinePolicy, IntuneSettingValueChange[] settings) =>
        CreateIntuneDeviceTemplate(new IntuneDeviceTemplate { Name = name, Platform = platform, BaselinePolicy = baselinePolicy });

    public async Task<ProfileSettingsEditResult> UpdateIntuneAgentlessDeviceProfileSettingValues(int profileId, IntuneSettingValueChange[] changes)
    {
        await AgentlessRow(profileId);
        return new ProfileSettingsEditResult();
    }

    public Task<int> CreateIntuneAgentlessDeviceProfileWithSettings(int orgItemId, IntuneSettingsPlatformType platform, IntuneDeviceOwnershipType ownership, IntuneSettingValueChange[] settings) =>
        CreateIntuneAgentlessDeviceProfile(new IntuneAgentlessDeviceProfile { OrgItemId = orgItemId, Platform = platform, OwnershipType = ownership });

    public async Task<ProfileSettingsEditResult> UpdateIntuneComplianceProfileSettingValues(int templateId, IntuneSettingValueChange[] changes, string name)
    {
        CheckIntuneTemplatesChange();
        var row = await _db.IntuneComplianceProfile.FirstOrDefaultAsync(p => p.Id == templateId) ?? throw new ArgumentException($"Profile {templateId} doesn't exist.", nameof(templateId));
        if (!string.IsNullOrWhiteSpace(name))
            row.Name = RequiredName(name);
        await _db.SaveChangesAsync();
        return new ProfileSettingsEditResult();
    }

    public Task<int> CreateIntuneComplianceProfileWithSettings(string name, IntuneComplianceProfilePlatform platform, IntuneSettingValueChange[] settings) =>
        SetIntuneComplianceProfile(new IntuneComplianceDevicesProfile { Name = name, Platform = platform });

    public async Task<ProfileSettingsEditResult> UpdateIntuneComplianceAgentlessProfileSettingValues(int profileId, IntuneSettingValueChange[] changes)
    {
        await ComplianceAgentlessRow(profileId);
        return new ProfileSettingsEditResult();
    }

    public Task<int> CreateIntuneComplianceAgentlessProfileWithSettings(int orgItemId, IntuneComplianceProfilePlatform platform, IntuneDeviceOwnershipType ownership, IntuneSettingValueChange[] settings) =>
        SetIntuneComplianceAgentlessProfile(new IntuneComplianceAgentlessProfile { OrgItemId = orgItemId, Platform = platform, Ownership = ownership });

    #endregion
}
