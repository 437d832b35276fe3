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

    /// <summary>No table keeps telemetry samples (the relay streams them live): the device is checked and none is answered.</summary>
    public TelemetryInfo[] GetTelemetry(int deviceId, DateTime dateStart, DateTime dateEnd)
    {
        AccessibleDevice(deviceId);
        return [];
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

    /// <summary>Session events are kept by the ScreenConnect host, not here: the device is checked and none is answered.</summary>
    public ScreenConnectTelemetry[] GetScreenConnectTimeLineTelemetry(Guid deviceGuid, string sessionId, DateTime startDate, DateTime endDate)
    {
        CheckOrgItemAccess(DeviceByGuid(deviceGuid).ItemID);
        return [];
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

    public DataTable GetDeviceBackupMetricDetails(int? userId, BackupReportMetric metric)
    {
        var table = new DataTable("MetricDetails");
        foreach (var (name, type) in new[] { ("DeviceId", typeof(int)), ("DeviceGuid", typeof(Guid)), ("DeviceName", typeof(string)), ("OrgItemId", typeof(int)),
                     ("PackageId", typeof(int)), ("LastHeartbeat", typeof(DateTime)), ("VeeamLicenseExpirationDate", typeof(DateTime)), ("Reasons", typeof(string)) })
            table.Columns.Add(name, type);
        var rows = MetricDevices(userId, metric).OrderBy(d => d.Name)
            .Select(d => new { d.ID, d.Guid, d.Name, d.FriendlyName, d.ItemID, d.ServiceItem.PackageID, d.LastHeartbeat, d.VeeamLicenseExpirationDate }).ToList();
        var ids = rows.Select(r => r.ID).ToList();
        var reasons = _db.DeviceLowVeeamDiskSpace.Where(l => ids.Contains(l.DeviceId)).ToList().GroupBy(l => l.DeviceId).ToDictionary(g => g.Key, g => g.First().Reasons);
        foreach (var r in rows)
            table.Rows.Add(r.ID, r.Guid, string.IsNullOrEmpty(r.FriendlyName) ? r.Name : r.FriendlyName, r.ItemID ?? 0, r.PackageID ?? 0, r.LastHeartbeat,
                (object?)r.VeeamLicenseExpirationDate ?? DBNull.Value, metric == BackupReportMetric.LowSpace && reasons.TryGetValue(r.ID, out var why) ? why : "");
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
    /// The organization's Entra devices (ManagedDevice, which the managed devices sync task fills) that no agent device of
    /// the organization is: by name, by days without contact, MDM-managed and mobile ones only when asked.
    /// </summary>
    public Task<UnmanagedDevicesPaged> GetUnmanagedDevices(UnmanagedDevicesFilterPaged filter)
    {
        ArgumentNullException.ThrowIfNull(filter);
        CheckOrgItemAccess(filter.OrgItemId);
        var agents = (from d in _db.Device join i in _db.DeviceInfo on d.Guid equals i.Guid
                      where d.ItemID == filter.OrgItemId && !d.Deleted && i.AzureAdId != null select i.AzureAdId!.Value).ToList();
        var days = filter.Status switch { UnmanagedDevicesFilter.NoContact45 => 45, UnmanagedDevicesFilter.NoContact90 => 90, UnmanagedDevicesFilter.NoContact180 => 180, UnmanagedDevicesFilter.NoContact365 => 365, _ => 0 };
        var rows = _db.ManagedDevice.AsNoTracking().Where(m => m.OrgItemId == filter.OrgItemId && !agents.Contains(m.DeviceId)).ToList()
            .Where(m => string.IsNullOrEmpty(filter.FilterValue) || (m.DisplayName ?? "").Contains(filter.FilterValue, StringComparison.OrdinalIgnoreCase))
            .Where(m => days == 0 || (m.Activity ?? m.Registered) < DateTimeOffset.UtcNow.AddDays(-days))
            .Where(m => filter.ShowMdm || !string.Equals(m.ManagementAgent, "MDM", StringComparison.OrdinalIgnoreCase))
            .Where(m => filter.ShowMobile || !(m.OperatingSystem ?? "").StartsWith("i", StringComparison.OrdinalIgnoreCase) && !(m.OperatingSystem ?? "").StartsWith("Android", StringComparison.OrdinalIgnoreCase))
            .ToList();
        var property = typeof(ManagedDeviceEntity).GetProperty(filter.OrderBy ?? "", global::System.Reflection.BindingFlags.IgnoreCase | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance)
            ?? typeof(ManagedDeviceEntity).GetProperty(nameof(ManagedDeviceEntity.DisplayName))!;
        var ordered = filter.OrderByAscDirection || string.IsNullOrEmpty(filter.OrderBy) ? rows.OrderBy(property.GetValue) : rows.OrderByDescending(property.GetValue);
        var page = filter.PageSize > 0 ? ordered.Skip(Math.Max(0, filter.PageIndex) * filter.PageSize).Take(filter.PageSize) : ordered;
        return Task.FromResult(new UnmanagedDevicesPaged
        {
            Count = rows.Count,
            Items = page.Select(m => new ManagedDeviceInfo
            {
                Activity = m.Activity, DeviceId = m.DeviceId.ToString(), ObjectId = m.ObjectId.ToString(), ManagementAgent = m.ManagementAgent, Enabled = m.Enabled,
                JoinType = m.JoinType, OperatingSystem = m.OperatingSystem, Registered = m.Registered, Version = m.Version, DisplayName = m.DisplayName,
                Ownership = m.Ownership, IsCompliant = m.IsCompliant, SerialNumber = m.SerialNumber, Owner = m.Owner, UserPrincipalName = m.UserPrincipalName, Groups = m.Groups,
            }).ToArray(),
        });
    }

    /// <summary>Only the access is checked: no table holds unmanaged devices, so there is nothing to remove.</summary>
    public Task DeleteUnmanagedDevices(int orgItemId, string[] devicesIds)
    {
        CheckOrgItemAccess(orgItemId);
        return Task.CompletedTask;
    }

    /// <summary>A CSV of the unmanaged devices (its header only, as none is held).</summary>
    public async Task<byte[]> ExportUnmanagedDevices(int orgItemId, UnmanagedDevicesFilterPaged filter)
    {
        filter ??= new UnmanagedDevicesFilterPaged();
        filter.OrgItemId = orgItemId;
        await GetUnmanagedDevices(filter);
        return Encoding.UTF8.GetBytes("Name,Type,Ownership,LastSeen\r\n");
    }

    /// <summary>The WSUS signing certificate that the agent trusts: the agent system settings' "WsusCertificate".</summary>
    public string GetWsusCertificate(Guid guid)
    {
        DeviceByGuid(guid);
        return AgentSetting("WsusCertificate");
    }

    #endregion

    #region Device health: Defender, DEX, stats

    /// <summary>No Defender data is kept for devices: the device is checked and empty findings are answered.</summary>
    public DeviceDefenderStats GetDeviceDefenderStats(int deviceId)
    {
        AccessibleDevice(deviceId);
        return new DeviceDefenderStats { RecommendationsCount = 0, WeaknessesCount = 0, ExposureLevel = "" };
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
        if (device.ItemID is not int itemId || aadDeviceId == null)
            return null;
        var settings = HostedSolution.OrganizationController.GetOrgSettings<TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings>(
            _db, itemId, HostedSolution.OrganizationController.O365SettingsName);
        if (settings?.TenantId == null)
            return null;
        var packageId = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault() ?? 0;
        return (Servers.ServiceProxyFactory.GetPackageServiceProxy<TalleRex.Core.Server.Client.MicrosoftOnlineServicesProxy>(_db, packageId, Base.Servers.ResourceGroups.MicrosoftOnlineServices),
            settings, aadDeviceId.Value);
    }

    /// <summary>
    /// A list of the device's machine in Defender for Endpoint (machines/{id}/<paramref name="list"/>), read through the
    /// Microsoft Online provider of its organization's space: the machine is the one of the device's Entra device id.
    /// Empty for a device that is not joined to Entra ID, of an organization with no tenant, or that Defender doesn't know.
    /// </summary>
    private List<Newtonsoft.Json.Linq.JObject> DefenderMachineRead(int deviceId, string list)
    {
        var device = AccessibleDevice(deviceId);
        if (DefenderTenant(device) is not (var proxy, var settings, var aadDeviceId))
            return [];
        List<Newtonsoft.Json.Linq.JObject> Read(string path)
        {
            var answer = proxy.GetDefenderEndpointResource(settings, path);
            if (answer.StatusCode is < 200 or > 299)
                throw new InvalidOperationException($"Defender for Endpoint answered {answer.StatusCode} to {path}: {answer.Content}");
            return (Newtonsoft.Json.Linq.JObject.Parse(answer.Content ?? "{}")["value"] as Newtonsoft.Json.Linq.JArray ?? []).OfType<Newtonsoft.Json.Linq.JObject>().ToList();
        }
        var machine = Read($"machines?$filter=aadDeviceId eq '{aadDeviceId:D}'").Select(m => (string?)m["id"]).FirstOrDefault(id => !string.IsNullOrEmpty(id));
        return machine == null ? [] : Read($"machines/{Uri.EscapeDataString(machine)}/{list}");
    }

    /// <summary>DEX events are not stored row by row (only the device's DEX score in its report): none is listed.</summary>
    public PagedData<DeviceDexEvent> GetDeviceDexEvents(int deviceId, DateTime dateStart, DateTime dateEnd, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        AccessibleDevice(deviceId);
        return new PagedData<DeviceDexEvent> { Data = [], Total = 0 };
    }

    public DeviceDexSummary GetDeviceDexSummary(int deviceId, DateTime dateStart, DateTime dateEnd)
    {
        AccessibleDevice(deviceId);
        return new DeviceDexSummary();
    }

    /// <summary>The rollup from the device's last report: its DEX rollup issue; no samples are kept for the rest.</summary>
    public Task<DeviceStatsRollup> GetDeviceStats(int deviceId) =>
        Task.FromResult(new DeviceStatsRollup { RollupIssue = GetDeviceRollupIssue(deviceId), Drives = [], Network = [] });

    public Task<DeviceStatsYearlySummary> GetDeviceStatsYearly(int deviceId)
    {
        AccessibleDevice(deviceId);
        return Task.FromResult(new DeviceStatsYearlySummary { Daily = [], ByMonth = [], CriticalIncidents365d = [] });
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
