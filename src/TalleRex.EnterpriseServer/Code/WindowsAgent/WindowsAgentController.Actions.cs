using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// What the device page asks the agent to do (each a queued command), and the logs and diagnostic bundles that the
/// agent collects on request: a DeviceDiagnosticBundles row that is pending until the agent uploads it.
/// </summary>
public partial class WindowsAgentController
{
    /// <summary>How long a mailed-logs request waits for the agent's upload.</summary>
    internal static readonly TimeSpan LogMailRequestLifetime = TimeSpan.FromHours(24);

    /// <summary>How long a requested bundle may wait for its upload before it counts as failed.</summary>
    internal static readonly TimeSpan BundleDeliveryWindow = TimeSpan.FromDays(3);

    /// <summary>How long an uploaded bundle is kept.</summary>
    internal static readonly TimeSpan BundleRetention = TimeSpan.FromDays(30);

    #region Commands

    public void RemediateWindowsUpdate(int deviceId) => QueueCommand(deviceId, "RemediateWindowsUpdateCommand", null);

    public void RebuildWmiRepository(int deviceId) => QueueCommand(deviceId, "RebuildWmiRepositoryCommand", null);

    /// <summary>The cloud update state is evaluated again: the device's last evaluation is cleared until the agent reports.</summary>
    public void RecheckCloudUpdateStatus(int deviceId)
    {
        QueueCommand(deviceId, "RecheckCloudUpdateStatusCommand", null);
        var device = _db.Device.First(d => d.ID == deviceId);
        device.CloudUpdateReadinessEvaluatedUtc = null;
        _db.SaveChanges();
    }

    public int SendFirewallCommand(int deviceId, FirewallCommand command) =>
        QueueCommand(deviceId, "FirewallCommand", new { Command = command });

    public void ReinstallScreenConnectClient(int id) => QueueCommand(id, "ReinstallScreenConnectClientCommand", null);

    public Task UnmapDrives(int id)
    {
        QueueCommand(id, "UnmapDrivesCommand", null);
        return Task.CompletedTask;
    }

    public Task RemapDrives(int id)
    {
        QueueCommand(id, "RemapDrivesCommand", null);
        return Task.CompletedTask;
    }

    public void RunWindowsDiskCleanup(int deviceId)
    {
        var settings = Effective(DeviceProfileId(AccessibleDevice(deviceId)), false).GetValue(nameof(WinAgentSettingsKey.CleanupSettings)).Value;
        QueueCommand(deviceId, "WindowsDiskCleanupCommand", string.IsNullOrEmpty(settings) ? null : JToken.Parse(settings));
    }

    public Task RunWingetUpdates(int deviceId)
    {
        QueueCommand(deviceId, "WingetUpdatesCommand", null);
        return Task.CompletedTask;
    }

    /// <summary>The agent reads Veeam again from the start: the device's backup sync mark is cleared.</summary>
    public void ResetVeeamCheckpoint(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        device.LastBackupSyncDate = null;
        _db.SaveChanges();
        QueueCommand(deviceId, "ResetVeeamCheckpointCommand", null);
    }

    public void ForceVeeamSync(int deviceId) => QueueCommand(deviceId, "ForceVeeamSyncCommand", null);

    /// <summary>The time since the device's last start, from its report (null where it doesn't say).</summary>
    public async Task<TimeSpan?> GetUpTime(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        var info = await _db.DeviceInfo.Where(i => i.Id == device.ID).Select(i => i.Info).FirstOrDefaultAsync();
        if (string.IsNullOrEmpty(info))
            return null;
        JObject json;
        try { json = JObject.Parse(info); } catch (JsonException) { return null; }
        var boot = json.SelectToken("SystemInfo.OS.LastBootUpTime") ?? json.SelectToken("SystemInfo.LastBootUpTime");
        if (boot != null && DateTime.TryParse(boot.ToString(), null, global::System.Globalization.DateTimeStyles.AdjustToUniversal, out var started))
            return DateTime.UtcNow - started;
        var up = json.SelectToken("SystemInfo.OS.UpTime") ?? json.SelectToken("SystemInfo.UpTime");
        return up != null && TimeSpan.TryParse(up.ToString(), out var span) ? span : null;
    }

    #endregion

    #region Logs by mail

    /// <summary>
    /// Asks the agent for its logs, to be mailed to the address given: a request (its guid travels with the command
    /// and comes back with the upload) and, where a profile beyond the agent's logs is asked for, a diagnostic bundle.
    /// </summary>
    public void SendLogs(string email, int id, DiagnosticCollectionProfile profile, bool generateDiagnosis, string complaint, int? ticketId)
    {
        if (string.IsNullOrWhiteSpace(email))
            throw new ArgumentException("An address to send the logs to is needed.", nameof(email));
        var device = AccessibleDevice(id);
        var request = new DeviceLogMailRequestsEntity
        {
            RequestGuid = Guid.NewGuid(), DeviceId = device.ID, RequestedByUserId = _security.UserId, Email = email.Trim(),
            RequestedAtUtc = DateTime.UtcNow, ExpiresAtUtc = DateTime.UtcNow + LogMailRequestLifetime,
        };
        _db.DeviceLogMailRequests.Add(request);
        _db.SaveChanges();
        Guid? bundle = profile == DiagnosticCollectionProfile.AgentLogs ? null : NewBundle(device, profile, generateDiagnosis, complaint, ticketId, "Logs requested by mail").BundleGuid;
        QueueCommand(id, "SendLogsCommand", new { MailRequestGuid = request.RequestGuid, Profile = profile, BundleGuid = bundle });
    }

    /// <summary>
    /// The agent's upload of its logs: mailed to the address of the request it names (or of the device's newest open
    /// request), which is then used up. An upload that no open request waits for is refused.
    /// </summary>
    public void SendLogsEmail(Guid guid, byte[] file, Guid? mailRequestGuid, int? orgItemId)
    {
        var device = DeviceByGuid(guid, orgItemId);
        var now = DateTime.UtcNow;
        var open = _db.DeviceLogMailRequests.Where(r => r.DeviceId == device.ID && r.UsedAtUtc == null && r.ExpiresAtUtc > now);
        var request = (mailRequestGuid is Guid g ? open.Where(r => r.RequestGuid == g) : open).OrderByDescending(r => r.RequestedAtUtc).FirstOrDefault()
                      ?? throw new InvalidOperationException($"No one asked for the logs of device {device.Name}.");
        request.UsedAtUtc = now;
        _db.SaveChanges();
        Users.MailTemplateLetters.Send(_db, Service<System.ISystemController>(), Users.MailTemplateLetters.ItemOwner(_db, device.ItemID ?? 0), "WinAgentLogs", request.Email,
            new Dictionary<string, string?> { ["DeviceName"] = WebUtility.HtmlEncode(device.Name) },
            $"Logs of {device.Name}", $"<p>The logs of device {WebUtility.HtmlEncode(device.Name)} are attached.</p>", true,
            [new Base.EmailAttachment { FileName = $"{device.Name}-logs.zip", Content = file ?? [], ContentType = "application/zip" }]);
    }

    #endregion

    #region Diagnostic bundles

    private DeviceDiagnosticBundlesEntity NewBundle(DeviceEntity device, DiagnosticCollectionProfile profile, bool generateDiagnosis, string? complaint, int? ticketId, string reason) =>
        NewBundle(_db, device, profile, generateDiagnosis, complaint, ticketId, reason, _security.IsAuthenticated ? _security.UserId : null, _security.UserName);

    /// <summary>A pending bundle that the device's agent is asked for (dispatched now, to be delivered within the window).</summary>
    internal static DeviceDiagnosticBundlesEntity NewBundle(Data.Entity.EnterpriseServerContext db, DeviceEntity device, DiagnosticCollectionProfile profile, bool generateDiagnosis,
        string? complaint, int? ticketId, string reason, int? requestedByUserId, string? requestedByEmail)
    {
        var now = DateTime.UtcNow;
        var bundle = Blank(new DeviceDiagnosticBundlesEntity
        {
            BundleGuid = Guid.NewGuid(), DeviceId = device.ID, OrgItemId = device.ItemID, Profile = (byte)profile, Status = (byte)DiagnosticBundleStatus.Pending,
            TriggerSource = (byte)DiagnosticBundleTriggerSource.Manual, TriggerReason = reason, RequestedByUserId = requestedByUserId,
            RequestedByEmail = requestedByEmail ?? "", GenerateDiagnosis = generateDiagnosis, Complaint = complaint ?? "", TicketId = ticketId,
            RequestedAtUtc = now, DispatchedAtUtc = now, DispatchExpiresAtUtc = now + BundleDeliveryWindow, DispatchCount = 1,
        });
        db.DeviceDiagnosticBundles.Add(bundle);
        db.SaveChanges();
        return bundle;
    }

    /// <summary>Asks the agent to collect a diagnostic bundle of the profile; the bundle shows as pending until it is uploaded.</summary>
    public void RequestDeviceDiagnostics(int deviceId, DiagnosticCollectionProfile profile, bool generateDiagnosis, string complaint, int? ticketId)
    {
        var device = AccessibleDevice(deviceId);
        var bundle = NewBundle(device, profile, generateDiagnosis, complaint, ticketId, "Requested from the device page");
        QueueCommand(deviceId, "CollectDiagnosticsCommand", new { bundle.BundleGuid, Profile = profile });
    }

    /// <summary>
    /// The profile that the complaint calls for: Full where it speaks of crashes or freezes (withheld while a Full
    /// bundle of the device is pending), Standard otherwise (Triage, which the es client's diagnostics request takes
    /// by default, is none of the page's profiles).
    /// </summary>
    public async Task<DiagnosticProfileRecommendation> GetRecommendedDiagnosticProfile(int deviceId, string complaint)
    {
        var device = AccessibleDevice(deviceId);
        var text = (complaint ?? "").ToLowerInvariant();
        string[] severe = ["crash", "blue screen", "bsod", "bugcheck", "freez", "hang", "reboot"];
        var fullPending = await _db.DeviceDiagnosticBundles.AnyAsync(b => b.DeviceId == device.ID && b.Profile == (byte)DiagnosticCollectionProfile.Full
                                                                          && b.Status == (byte)DiagnosticBundleStatus.Pending);
        if (severe.Any(text.Contains))
            return fullPending
                ? new DiagnosticProfileRecommendation { Profile = DiagnosticCollectionProfile.Standard, FullWithheld = true, Reason = "A full collection of this device is already pending." }
                : new DiagnosticProfileRecommendation { Profile = DiagnosticCollectionProfile.Full, Reason = "The complaint speaks of crashes or freezes, which need the full dumps and event logs." };
        return string.IsNullOrWhiteSpace(text)
            ? new DiagnosticProfileRecommendation { Profile = DiagnosticCollectionProfile.Standard, Reason = "No complaint given: the standard collection." }
            : new DiagnosticProfileRecommendation { Profile = DiagnosticCollectionProfile.Standard, Reason = "The standard collection covers the complaint." };
    }

    /// <summary>The agent starts uploading: its oldest pending bundle (a new one where none was asked for) is the one.</summary>
    public Task<DiagnosticBundleUploadTicket> BeginDiagnosticBundleUpload(Guid deviceGuid, DiagnosticBundleUploadBeginRequest request, int? orgItemId)
    {
        var device = DeviceByGuid(deviceGuid, orgItemId);
        var bundle = _db.DeviceDiagnosticBundles.Where(b => b.DeviceId == device.ID && b.Status == (byte)DiagnosticBundleStatus.Pending)
                         .OrderBy(b => b.RequestedAtUtc).FirstOrDefault()
                     ?? NewBundle(device, DiagnosticCollectionProfile.AgentLogs, false, null, null, "Uploaded by the agent");
        bundle.TriggerSource = bundle.RequestedByUserId == null ? (byte)DiagnosticBundleTriggerSource.Automatic : bundle.TriggerSource;
        bundle.ProgressStage = "Uploading";
        bundle.ProgressAtUtc = DateTime.UtcNow;
        _db.SaveChanges();
        return Task.FromResult(new DiagnosticBundleUploadTicket());
    }

    /// <summary>The upload is done: the bundle that was being uploaded becomes available.</summary>
    public Task<bool> CompleteDiagnosticBundleUpload(Guid deviceGuid, DiagnosticBundleUploadCompleteRequest request)
    {
        var device = DeviceByGuid(deviceGuid);
        var bundle = _db.DeviceDiagnosticBundles.Where(b => b.DeviceId == device.ID && b.Status == (byte)DiagnosticBundleStatus.Pending && b.ProgressStage == "Uploading")
            .OrderBy(b => b.RequestedAtUtc).FirstOrDefault();
        if (bundle == null)
            return Task.FromResult(false);
        var now = DateTime.UtcNow;
        bundle.Status = (byte)DiagnosticBundleStatus.Available;
        bundle.CollectedAtUtc ??= now;
        bundle.CompletedAtUtc = now;
        bundle.ProgressPercent = 100;
        bundle.ProgressStage = "Completed";
        bundle.ProgressAtUtc = now;
        bundle.ExpiresAtUtc = now + BundleRetention;
        _db.SaveChanges();
        return Task.FromResult(true);
    }

    public Task ReportDiagnosticBundleProgress(Guid deviceGuid, DiagnosticBundleProgressRequest request)
    {
        var device = DeviceByGuid(deviceGuid);
        var bundle = _db.DeviceDiagnosticBundles.Where(b => b.DeviceId == device.ID && b.Status == (byte)DiagnosticBundleStatus.Pending)
            .OrderBy(b => b.RequestedAtUtc).FirstOrDefault();
        if (bundle != null)
        {
            bundle.ProgressAtUtc = DateTime.UtcNow;
            bundle.ProgressStage = string.IsNullOrEmpty(bundle.ProgressStage) ? "Collecting" : bundle.ProgressStage;
            _db.SaveChanges();
        }
        return Task.CompletedTask;
    }

    public Task AbandonDiagnosticBundleUpload(Guid deviceGuid, Guid bundleGuid, string reason)
    {
        var device = DeviceByGuid(deviceGuid);
        var bundle = _db.DeviceDiagnosticBundles.FirstOrDefault(b => b.DeviceId == device.ID && b.BundleGuid == bundleGuid);
        if (bundle != null && bundle.Status == (byte)DiagnosticBundleStatus.Pending)
        {
            bundle.Status = (byte)DiagnosticBundleStatus.Failed;
            bundle.FailedCollectors = reason ?? "";
            bundle.ProgressStage = "Abandoned";
            bundle.CompletedAtUtc = DateTime.UtcNow;
            _db.SaveChanges();
        }
        return Task.CompletedTask;
    }

    private static DeviceDiagnosticBundleInfo ToBundleInfo(DeviceDiagnosticBundlesEntity b)
    {
        var status = (DiagnosticBundleStatus)b.Status;
        var now = DateTime.UtcNow;
        if (status == DiagnosticBundleStatus.Pending && b.DispatchExpiresAtUtc < now)
            status = DiagnosticBundleStatus.Failed;
        else if (status == DiagnosticBundleStatus.Available && b.ExpiresAtUtc < now)
            status = DiagnosticBundleStatus.Expired;
        return new DeviceDiagnosticBundleInfo
        {
            Id = b.Id, BundleGuid = b.BundleGuid, DeviceId = b.DeviceId, Profile = (DiagnosticCollectionProfile)b.Profile, Status = status,
            TriggerSource = (DiagnosticBundleTriggerSource)b.TriggerSource, TriggerReason = b.TriggerReason, TicketId = b.TicketId,
            RequestedByUserId = b.RequestedByUserId, RequestedAtUtc = b.RequestedAtUtc, CollectedAtUtc = b.CollectedAtUtc, CompletedAtUtc = b.CompletedAtUtc,
            SizeBytes = b.SizeBytes, IsPartial = b.IsPartial, FailedCollectors = b.FailedCollectors, ProgressPercent = b.ProgressPercent,
            ProgressStage = b.ProgressStage, ProgressAtUtc = b.ProgressAtUtc, DeliverUntilUtc = b.DispatchExpiresAtUtc, ExpiresAtUtc = b.ExpiresAtUtc,
        };
    }

    /// <summary>A bundle that the caller reaches (through its device's organization), of the organization where one is named.</summary>
    private DeviceDiagnosticBundlesEntity AccessibleBundle(int bundleId, int? orgItemId)
    {
        var bundle = _db.DeviceDiagnosticBundles.FirstOrDefault(b => b.Id == bundleId && (orgItemId == null || b.OrgItemId == orgItemId))
                     ?? throw new ArgumentException($"Diagnostic bundle {bundleId} doesn't exist.", nameof(bundleId));
        AccessibleDevice(bundle.DeviceId);
        return bundle;
    }

    public async Task<DeviceDiagnosticBundleInfo[]> GetDeviceDiagnosticBundles(int deviceId, int? orgItemId)
    {
        var device = AccessibleDevice(deviceId);
        if (orgItemId != null && device.ItemID != orgItemId)
            return [];
        return (await _db.DeviceDiagnosticBundles.Where(b => b.DeviceId == deviceId).OrderByDescending(b => b.RequestedAtUtc).ToListAsync())
            .Select(ToBundleInfo).ToArray();
    }

    public Task<DeviceDiagnosticBundleInfo> GetDeviceDiagnosticBundle(int bundleId, int? orgItemId) =>
        Task.FromResult(ToBundleInfo(AccessibleBundle(bundleId, orgItemId)));

    /// <summary>Removes the bundle with its analyses and their feedback.</summary>
    public async Task<bool> DeleteDeviceDiagnosticBundle(int bundleId, int? orgItemId)
    {
        var bundle = AccessibleBundle(bundleId, orgItemId);
        var analyses = await _db.DeviceDiagnosticAnalyses.Where(a => a.BundleId == bundleId).Select(a => a.Id).ToListAsync();
        _db.DeviceDiagnosticAnalysisFeedback.RemoveRange(_db.DeviceDiagnosticAnalysisFeedback.Where(f => f.BundleId == bundleId || (f.AnalysisId != null && analyses.Contains(f.AnalysisId.Value))));
        _db.DeviceDiagnosticAnalyses.RemoveRange(_db.DeviceDiagnosticAnalyses.Where(a => a.BundleId == bundleId));
        _db.DeviceDiagnosticBundles.Remove(bundle);
        await _db.SaveChangesAsync();
        return true;
    }

    private static DeviceDiagnosticAnalysisInfo ToAnalysisInfo(DeviceDiagnosticAnalysesEntity a) => new()
    {
        Id = a.Id, BundleId = a.BundleId, DeviceId = a.DeviceId, Status = (DiagnosisStatus)a.Status, RequestedByUserId = a.RequestedByUserId,
        RequestedAtUtc = a.RequestedAtUtc, CompletedAtUtc = a.CompletedAtUtc, ModelName = a.ModelName, PromptVersion = a.PromptVersion,
        FailureReason = a.FailureReason, InputTokens = a.InputTokens, OutputTokens = a.OutputTokens, DurationMs = a.DurationMs,
        Result = string.IsNullOrEmpty(a.ResultJson) ? null! : TryJson<DiagnosticAnalysisResult>(a.ResultJson)!,
    };

    private static T? TryJson<T>(string json) where T : class
    {
        try { return JsonConvert.DeserializeObject<T>(json); }
        catch (JsonException) { return null; }
    }

    public async Task<DeviceDiagnosticAnalysisInfo[]> GetDiagnosticBundleAnalyses(int bundleId, int? orgItemId)
    {
        AccessibleBundle(bundleId, orgItemId);
        return (await _db.DeviceDiagnosticAnalyses.Where(a => a.BundleId == bundleId).OrderByDescending(a => a.RequestedAtUtc).ToListAsync())
            .Select(ToAnalysisInfo).ToArray();
    }

    public async Task<DeviceDiagnosticAnalysisInfo> GetLatestDiagnosticBundleAnalysis(int bundleId, int? orgItemId) =>
        (await GetDiagnosticBundleAnalyses(bundleId, orgItemId)).FirstOrDefault()!;

    public async Task<DeviceDiagnosticTimelineInfo> GetLatestDiagnosticBundleTimeline(int bundleId, int? orgItemId)
    {
        AccessibleBundle(bundleId, orgItemId);
        var a = await _db.DeviceDiagnosticAnalyses.Where(x => x.BundleId == bundleId).OrderByDescending(x => x.RequestedAtUtc).FirstOrDefaultAsync();
        if (a == null)
            return null!;
        return new DeviceDiagnosticTimelineInfo
        {
            AnalysisId = a.Id,
            Items = string.IsNullOrEmpty(a.TimelineJson) ? [] : TryJson<List<DiagnosisTimelineItemInfo>>(a.TimelineJson) ?? [],
            Findings = string.IsNullOrEmpty(a.FindingsJson) ? [] : TryJson<List<DiagnosisTimelineItemInfo>>(a.FindingsJson) ?? [],
        };
    }

    public async Task<bool> DeleteDiagnosticBundleAnalysis(int analysisId, int? orgItemId)
    {
        var a = await _db.DeviceDiagnosticAnalyses.FirstOrDefaultAsync(x => x.Id == analysisId && (orgItemId == null || x.OrgItemId == orgItemId));
        if (a == null)
            return false;
        AccessibleDevice(a.DeviceId);
        _db.DeviceDiagnosticAnalysisFeedback.RemoveRange(_db.DeviceDiagnosticAnalysisFeedback.Where(f => f.AnalysisId == analysisId));
        _db.DeviceDiagnosticAnalyses.Remove(a);
        await _db.SaveChangesAsync();
        return true;
    }

    /// <summary>The technician's verdict on an analysis; the cause that the analysis judged is kept beside it.</summary>
    public async Task<DiagnosticAnalysisFeedback> SubmitDiagnosisFeedback(int analysisId, DiagnosisFeedbackVerdict verdict, string actualCause, int? orgItemId)
    {
        var a = await _db.DeviceDiagnosticAnalyses.FirstOrDefaultAsync(x => x.Id == analysisId && (orgItemId == null || x.OrgItemId == orgItemId))
                ?? throw new ArgumentException($"Analysis {analysisId} doesn't exist.", nameof(analysisId));
        AccessibleDevice(a.DeviceId);
        var judged = "";
        if (!string.IsNullOrEmpty(a.ResultJson))
            try { judged = JObject.Parse(a.ResultJson).SelectToken("Causes[0].Title")?.ToString() ?? JObject.Parse(a.ResultJson).SelectToken("Summary")?.ToString() ?? ""; }
            catch (JsonException) { }
        var row = Blank(new DeviceDiagnosticAnalysisFeedbackEntity
        {
            AnalysisId = a.Id, BundleId = a.BundleId, DeviceId = a.DeviceId, OrgItemId = a.OrgItemId, Verdict = (byte)verdict, ActualCause = actualCause ?? "",
            JudgedCause = judged, ModelName = a.ModelName, PromptVersion = a.PromptVersion, UserId = _security.IsAuthenticated ? _security.UserId : null, CreatedAtUtc = DateTime.UtcNow,
        });
        _db.DeviceDiagnosticAnalysisFeedback.Add(row);
        await _db.SaveChangesAsync();
        return ToFeedback(row);
    }

    private static DiagnosticAnalysisFeedback ToFeedback(DeviceDiagnosticAnalysisFeedbackEntity f) => new()
    {
        Id = f.Id, AnalysisId = f.AnalysisId, Verdict = (DiagnosisFeedbackVerdict)f.Verdict, ActualCause = f.ActualCause, JudgedCause = f.JudgedCause,
        ModelName = f.ModelName, PromptVersion = f.PromptVersion, UserId = f.UserId, CreatedAtUtc = f.CreatedAtUtc,
    };

    public async Task<DiagnosticAnalysisFeedback[]> GetDiagnosisFeedback(int analysisId, int? orgItemId)
    {
        var a = await _db.DeviceDiagnosticAnalyses.FirstOrDefaultAsync(x => x.Id == analysisId && (orgItemId == null || x.OrgItemId == orgItemId));
        if (a == null)
            return [];
        AccessibleDevice(a.DeviceId);
        return (await _db.DeviceDiagnosticAnalysisFeedback.Where(f => f.AnalysisId == analysisId).OrderByDescending(f => f.CreatedAtUtc).ToListAsync())
            .Select(ToFeedback).ToArray();
    }

    /// <summary>The devices (of those the caller reaches) whose analyses found the signature within the last days.</summary>
    public async Task<DiagnosticSignatureFleet> GetDiagnosticSignatureFleet(string signature, int days, int? orgItemId)
    {
        var since = DateTime.UtcNow.AddDays(-Math.Max(1, days));
        var rows = await _db.DeviceDiagnosticFindingSignatures.Where(s => s.Signature == signature && s.CollectedAtUtc >= since)
            .Select(s => new { s.DeviceId, s.OrgItemId, Seen = s.LastSeenUtc ?? s.CollectedAtUtc, s.Count }).ToListAsync();
        var fleet = rows.Select(r => r.DeviceId).Distinct().Count();
        var visible = rows.Where(r => (orgItemId == null || r.OrgItemId == orgItemId) && CanAccessOrgItem(r.OrgItemId)).GroupBy(r => r.DeviceId).ToList();
        var ids = visible.Select(g => g.Key).ToList();
        var devices = await _db.Device.Where(d => ids.Contains(d.ID))
            .Select(d => new { d.ID, d.Guid, d.Name, d.ItemID, d.ServiceItem.PackageID, Org = d.ServiceItem.ItemName }).ToListAsync();
        return new DiagnosticSignatureFleet
        {
            Signature = signature, Days = days, FleetDeviceCount = fleet, VisibleDeviceCount = visible.Count,
            Devices = (from g in visible
                       join d in devices on g.Key equals d.ID
                       orderby g.Max(x => x.Seen) descending
                       select new DiagnosticSignatureFleetDevice
                       {
                           DeviceId = d.ID, DeviceGuid = d.Guid, DeviceName = d.Name, OrgItemId = d.ItemID, PackageId = d.PackageID,
                           OrganizationName = d.Org, LastSeenUtc = g.Max(x => x.Seen), Count = g.Sum(x => x.Count),
                       }).ToList(),
        };
    }

    #endregion
}
