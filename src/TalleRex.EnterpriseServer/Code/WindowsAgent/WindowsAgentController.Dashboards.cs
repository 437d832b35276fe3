using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The Windows Update and DEX dashboards over the devices the caller reaches, from the columns of their last report:
/// the quality axis by the age of the last installed update against the thresholds, the feature axis by whether the
/// operating system still meets the servicing SLA; the DEX bands and factors as the agent scored them.
/// </summary>
public partial class WindowsAgentController
{
    #region Windows Update dashboard

    private sealed record UpdateRow(int Id, Guid Guid, string Name, string? Os, string? Build, string? DisplayVersion, DateTime? LastUpdate, bool MeetsSla,
        bool HasInfo, string? Location, string Org, int OrgItemId, int PackageId, DateTime LastHeartbeat, string? ScreenConnectId, int CloudReadiness,
        int? TransitionStatus, string? TransitionError);

    private List<UpdateRow> UpdateRows(UpdateDashboardFilter filter)
    {
        var query = FilteredDevices(new DevicesFilter { OrgItemId = filter.OrgItemId ?? 0, SettingId = filter.SettingId, FilterValue = filter.NameSearch, FilterColumn = "name" });
        if (filter.UserId is int userId && (filter.OrgItemId ?? 0) == 0)
        {
            _security.CheckUserAccess(_db, userId);
            var users = Log.AuditLogController.UserTree(_db, userId).ToList();
            query = query.Where(d => users.Contains(_db.Packages.Where(p => p.PackageID == d.ServiceItem.PackageID).Select(p => p.UserID).FirstOrDefault()));
        }
        var rows = query.Select(d => new
        {
            d.ID, d.Guid, d.Name, d.LastHeartbeat, d.CloudUpdateReadiness, ItemId = d.ItemID ?? 0, PackageId = d.ServiceItem.PackageID ?? 0, Org = d.ServiceItem.ItemName,
            Location = _db.OrganizationLocations.Where(l => l.ID == d.OrganizationLocationId).Select(l => l.LocationName).FirstOrDefault(),
            HasInfo = d.DeviceInfo != null, d.DeviceInfo.OsCaption, d.DeviceInfo.OsBuildNumber, d.DeviceInfo.Info, Last = d.DeviceInfo.DateOfLastWindowsUpdate,
            Sla = d.DeviceInfo != null && d.DeviceInfo.IsOperationSystemMeetSla, d.DeviceInfo.ScreenConnectId,
            Transition = d.DeviceInfo.CloudUpdateTransitionStatus, d.DeviceInfo.CloudUpdateTransitionError,
        }).ToList();
        return rows.Select(r => new UpdateRow(r.ID, r.Guid, r.Name, r.OsCaption, r.OsBuildNumber, DisplayVersionOf(r.Info), r.Last, r.Sla, r.HasInfo, r.Location, r.Org,
                r.ItemId, r.PackageId, r.LastHeartbeat, r.ScreenConnectId, r.CloudUpdateReadiness, r.Transition, r.CloudUpdateTransitionError))
            .Where(r => filter.OsTypes is not { Length: > 0 } || filter.OsTypes.Contains(OsType(r.Os), StringComparer.OrdinalIgnoreCase))
            .Where(r => filter.OsEditions is not { Length: > 0 } || filter.OsEditions.Contains(r.Os ?? "", StringComparer.OrdinalIgnoreCase))
            .Where(r => filter.OsDisplayVersions is not { Length: > 0 } || filter.OsDisplayVersions.Contains(r.DisplayVersion ?? "", StringComparer.OrdinalIgnoreCase))
            .Where(r => filter.Locations is not { Length: > 0 } || filter.Locations.Contains(r.Location ?? "", StringComparer.OrdinalIgnoreCase))
            .ToList();
    }

    private static string OsType(string? caption) => (caption ?? "").Contains("Server", StringComparison.OrdinalIgnoreCase) ? "Server" : "Workstation";

    private static string? DisplayVersionOf(string? info)
    {
        if (string.IsNullOrEmpty(info))
            return null;
        try
        {
            var json = Newtonsoft.Json.Linq.JObject.Parse(info);
            return (json.SelectToken("SystemInfo.OS.DisplayVersion") ?? json.SelectToken("SystemInfo.DisplayVersion"))?.ToString();
        }
        catch (Newtonsoft.Json.JsonException) { return null; }
    }

    private (int Current, int Exposed) Thresholds(UpdateDashboardFilter filter)
    {
        var saved = GetUpdateDashboardQualityThresholds();
        return (filter.QualityCurrentMaxDays ?? saved.CurrentMaxDays, filter.QualityExposedMaxDays ?? saved.ExposedMaxDays);
    }

    /// <summary>The three states, for either axis: current, exposed, critical (unknown where the report doesn't say).</summary>
    private static WindowsUpdateDashboardStatus QualityOf(UpdateRow r, (int Current, int Exposed) t)
    {
        if (r.LastUpdate is not DateTime last)
            return WindowsUpdateDashboardStatus.Unknown;
        var days = (DateTime.UtcNow - last).TotalDays;
        return days <= t.Current ? WindowsUpdateDashboardStatus.FeatureCurrent : days <= t.Exposed ? WindowsUpdateDashboardStatus.FeatureExposed : WindowsUpdateDashboardStatus.FeatureCritical;
    }

    private static WindowsUpdateDashboardStatus FeatureOf(UpdateRow r) =>
        !r.HasInfo || string.IsNullOrEmpty(r.Os) ? WindowsUpdateDashboardStatus.Unknown : r.MeetsSla ? WindowsUpdateDashboardStatus.FeatureCurrent : WindowsUpdateDashboardStatus.FeatureCritical;

    /// <summary>The worse of the two axes; unknown only where both are.</summary>
    private static WindowsUpdateDashboardStatus Overall(WindowsUpdateDashboardStatus a, WindowsUpdateDashboardStatus b) =>
        a == WindowsUpdateDashboardStatus.Unknown ? b : b == WindowsUpdateDashboardStatus.Unknown ? a : (WindowsUpdateDashboardStatus)Math.Max((int)a, (int)b);

    public UpdateDashboardAggregates GetUpdateDashboardAggregates(UpdateDashboardFilter filter)
    {
        ArgumentNullException.ThrowIfNull(filter);
        var t = Thresholds(filter);
        var rows = UpdateRows(filter);
        var states = rows.Select(r => (Row: r, Feature: FeatureOf(r), Quality: QualityOf(r, t))).ToList();
        int Count(Func<(UpdateRow Row, WindowsUpdateDashboardStatus Feature, WindowsUpdateDashboardStatus Quality), bool> p) => states.Count(p);
        return new UpdateDashboardAggregates
        {
            TotalDevices = rows.Count,
            FeatureCurrent = Count(s => s.Feature == WindowsUpdateDashboardStatus.FeatureCurrent),
            FeatureExposed = Count(s => s.Feature == WindowsUpdateDashboardStatus.FeatureExposed),
            FeatureCritical = Count(s => s.Feature == WindowsUpdateDashboardStatus.FeatureCritical),
            FeatureUnknown = Count(s => s.Feature == WindowsUpdateDashboardStatus.Unknown),
            QualityCurrent = Count(s => s.Quality == WindowsUpdateDashboardStatus.FeatureCurrent),
            QualityExposed = Count(s => s.Quality == WindowsUpdateDashboardStatus.FeatureExposed),
            QualityCritical = Count(s => s.Quality == WindowsUpdateDashboardStatus.FeatureCritical),
            QualityUnknown = Count(s => s.Quality == WindowsUpdateDashboardStatus.Unknown),
            OverallCurrent = Count(s => Overall(s.Feature, s.Quality) == WindowsUpdateDashboardStatus.FeatureCurrent),
            OverallExposed = Count(s => Overall(s.Feature, s.Quality) == WindowsUpdateDashboardStatus.FeatureExposed),
            OverallCritical = Count(s => Overall(s.Feature, s.Quality) == WindowsUpdateDashboardStatus.FeatureCritical),
            OverallUnknown = Count(s => Overall(s.Feature, s.Quality) == WindowsUpdateDashboardStatus.Unknown),
            CloudUpdateNotEvaluated = Count(s => s.Row.CloudReadiness == 0),
            CloudUpdateTransitionError = Count(s => !string.IsNullOrEmpty(s.Row.TransitionError)),
            OsEditionOptions = rows.Select(r => r.Os).Where(o => !string.IsNullOrEmpty(o)).Distinct().OrderBy(o => o).ToArray()!,
            OsDisplayVersionOptions = rows.Select(r => r.DisplayVersion).Where(o => !string.IsNullOrEmpty(o)).Distinct().OrderBy(o => o).ToArray()!,
            LocationOptions = rows.Select(r => r.Location).Where(o => !string.IsNullOrEmpty(o)).Distinct().OrderBy(o => o).ToArray()!,
        };
    }

    /// <summary>The dashboard's devices with their two states, filtered by the overall state where asked, sorted and paged.</summary>
    public DeviceUpdateDiagnosticsResult GetDashboardDevicesPaged(UpdateDashboardFilter filter)
    {
        ArgumentNullException.ThrowIfNull(filter);
        var t = Thresholds(filter);
        var online = DateTime.UtcNow - OnlineWindow;
        var screenConnect = Effective(null, false).GetValue(nameof(WinAgentSettingsKey.ScreenConnectIntegration)).BoolValue == true;
        var items = UpdateRows(filter).Select(r => new DeviceUpdateDiagnostic
        {
            DeviceId = r.Id, Guid = r.Guid, Name = r.Name, OsCaption = r.Os!, OsBuildNumber = r.Build!, OsDisplayVersion = r.DisplayVersion!,
            DashboardFeatureStatus = FeatureOf(r), DashboardQualityStatus = QualityOf(r, t), DateOfLastWindowsUpdate = r.LastUpdate, LocationName = r.Location!,
            OrganizationName = r.Org, Online = r.LastHeartbeat >= online, OrgItemId = r.OrgItemId, PackageId = r.PackageId, ScreenConnectId = r.ScreenConnectId!,
            ScreenConnectIntegration = screenConnect,
        });
        if (filter.StatusFilter is WindowsUpdateDashboardStatus wanted)
            items = items.Where(i => Overall(i.DashboardFeatureStatus ?? default, i.DashboardQualityStatus ?? default) == wanted);
        var (column, desc) = SortOf(filter.OrderBy);
        items = column switch
        {
            "dateoflastwindowsupdate" => desc ? items.OrderByDescending(i => i.DateOfLastWindowsUpdate) : items.OrderBy(i => i.DateOfLastWindowsUpdate),
            "organizationname" => desc ? items.OrderByDescending(i => i.OrganizationName) : items.OrderBy(i => i.OrganizationName),
            "oscaption" => desc ? items.OrderByDescending(i => i.OsCaption) : items.OrderBy(i => i.OsCaption),
            _ => desc ? items.OrderByDescending(i => i.Name) : items.OrderBy(i => i.Name),
        };
        var list = items.ToList();
        var page = filter.PageSize > 0 ? list.Skip(Math.Max(0, filter.PageIndex) * filter.PageSize).Take(filter.PageSize).ToList() : list;
        return new DeviceUpdateDiagnosticsResult { Count = list.Count, CurrentMaxDays = t.Current, ExposedMaxDays = t.Exposed, Items = page };
    }

    /// <summary>The device list's filter on the update dashboard's terms.</summary>
    public DeviceUpdateDiagnosticsResult GetDeviceUpdateDiagnostics(DevicesFilterPaged filter) =>
        GetDashboardDevicesPaged(new UpdateDashboardFilter
        {
            OrgItemId = filter.OrgItemId, SettingId = filter.SettingId, NameSearch = filter.FilterValue, PageIndex = filter.PageIndex, PageSize = filter.PageSize,
            OrderBy = filter.OrderBy,
        });

    #endregion

    #region DEX dashboard

    private sealed record DexRow(int Id, Guid Guid, string Name, DateTime LastHeartbeat, int ItemId, string Org, string? Location, string? User, string? Os,
        int? Score, byte? Band, int? Reasons, short? TopFactor, string? TopText, byte? Rollup, byte? Connection, string? ScreenConnectId);

    /// <summary>The devices that the DEX filter takes (all but the band and factor, which the counts are made of).</summary>
    private List<DexRow> DexRows(DexDashboardFilter filter)
    {
        ArgumentNullException.ThrowIfNull(filter);
        var query = FilteredDevices(new DevicesFilter { OrgItemId = filter.OrgItemId ?? 0 });
        if (filter.UserId > 0 && (filter.OrgItemId ?? 0) == 0)
        {
            _security.CheckUserAccess(_db, filter.UserId);
            var users = Log.AuditLogController.UserTree(_db, filter.UserId).ToList();
            query = query.Where(d => users.Contains(_db.Packages.Where(p => p.PackageID == d.ServiceItem.PackageID).Select(p => p.UserID).FirstOrDefault()));
        }
        var rows = query.Select(d => new DexRow(d.ID, d.Guid, d.Name, d.LastHeartbeat, d.ItemID ?? 0, d.ServiceItem.ItemName,
            _db.OrganizationLocations.Where(l => l.ID == d.OrganizationLocationId).Select(l => l.LocationName).FirstOrDefault(),
            d.DeviceUsers.OrderByDescending(u => u.LastHeartbeat).Select(u => u.Name).FirstOrDefault(),
            d.DeviceInfo != null ? d.DeviceInfo.OsCaption : null, d.DeviceInfo != null ? d.DeviceInfo.DexScoreOverall : null, d.DeviceInfo != null ? d.DeviceInfo.DexBand : null,
            d.DeviceInfo != null ? d.DeviceInfo.DexReasons : null, d.DeviceInfo != null ? d.DeviceInfo.TopIssueFactor : null, d.DeviceInfo != null ? d.DeviceInfo.TopIssueText : null,
            d.DeviceInfo != null ? d.DeviceInfo.DexRollupIssue : null, d.DeviceInfo != null ? d.DeviceInfo.ConnectionType : null,
            d.DeviceInfo != null ? d.DeviceInfo.ScreenConnectId : null)).ToList();
        return rows
            .Where(r => filter.OsCaptionContainsAny is not { Length: > 0 } || filter.OsCaptionContainsAny.Any(o => (r.Os ?? "").Contains(o, StringComparison.OrdinalIgnoreCase)))
            .Where(r => filter.ConnectionType is not { } c || r.Connection == (byte)c)
            .Where(r => filter.LocationNamesIn is not { Length: > 0 } || filter.LocationNamesIn.Contains(r.Location ?? "", StringComparer.OrdinalIgnoreCase))
            .ToList();
    }

    public DexDashboardAggregates GetDexDashboardAggregates(DexDashboardFilter filter)
    {
        var rows = DexRows(filter);
        var factors = Enum.GetValues<DexReason>().Where(r => r != DexReason.None)
            .ToDictionary(r => r, r => rows.Count(x => x.Reasons is int m && (m & (int)r) != 0));
        var locations = rows.Select(r => r.Location).Where(l => !string.IsNullOrEmpty(l)).Distinct().OrderBy(l => l).ToArray();
        return new DexDashboardAggregates
        {
            Total = rows.Count,
            Healthy = rows.Count(r => r.Band == (byte)DexBand.Healthy), Caution = rows.Count(r => r.Band == (byte)DexBand.Caution),
            Degraded = rows.Count(r => r.Band == (byte)DexBand.Degraded), Critical = rows.Count(r => r.Band == (byte)DexBand.Critical),
            NoScore = rows.Count(r => r.Band == null), FactorCounts = factors, LocationOptions = locations!, HasMultipleLocations = locations.Length > 1,
            Ranking = rows.GroupBy(r => (r.ItemId, r.Org)).Select(g => new DexDashboardRankingRow
            {
                OrgItemId = g.Key.ItemId, GroupName = g.Key.Org, DeviceCount = g.Count(),
                AvgDexScoreOverall = g.Any(x => x.Score != null) ? g.Where(x => x.Score != null).Average(x => (double)x.Score!.Value) : null,
            }).OrderBy(r => r.AvgDexScoreOverall ?? double.MaxValue).ToArray(),
        };
    }

    /// <summary>The dashboard's devices, narrowed to a band (or no score) and to the factors of the mask where asked, sorted and paged.</summary>
    public DeviceDexDiagnosticsResult GetDexDashboardDevicesPaged(DexDashboardFilter filter)
    {
        var online = DateTime.UtcNow - OnlineWindow;
        var screenConnect = Effective(null, false).GetValue(nameof(WinAgentSettingsKey.ScreenConnectIntegration)).BoolValue == true;
        var rows = DexRows(filter).AsEnumerable();
        if (filter.FilterNoScore)
            rows = rows.Where(r => r.Band == null);
        else if (filter.FilterBand is DexBand band)
            rows = rows.Where(r => r.Band == (byte)band);
        if (filter.DexReasonsMask is int mask && mask != 0)
            rows = rows.Where(r => r.Reasons is int m && (m & mask) != 0);
        var (column, desc) = SortOf(filter.OrderBy);
        rows = column switch
        {
            "dexscoreoverall" => desc ? rows.OrderByDescending(r => r.Score) : rows.OrderBy(r => r.Score),
            "organizationname" => desc ? rows.OrderByDescending(r => r.Org) : rows.OrderBy(r => r.Org),
            "oscaption" => desc ? rows.OrderByDescending(r => r.Os) : rows.OrderBy(r => r.Os),
            _ => desc ? rows.OrderByDescending(r => r.Name) : rows.OrderBy(r => r.Name),
        };
        var list = rows.ToList();
        var page = filter.PageSize > 0 ? list.Skip(Math.Max(0, filter.PageIndex) * filter.PageSize).Take(filter.PageSize) : list;
        return new DeviceDexDiagnosticsResult
        {
            Count = list.Count,
            Items = page.Select(r => new DeviceDexDiagnostic
            {
                DeviceId = r.Id, Guid = r.Guid, Name = r.Name, Online = r.LastHeartbeat >= online, OrganizationName = r.Org, OrgItemId = r.ItemId,
                LocationName = r.Location!, CurrentUser = r.User!, OsCaption = r.Os!, DexScoreOverall = r.Score, DexBand = (DexBand?)r.Band,
                TopIssueFactor = r.TopFactor, TopIssueText = r.TopText!, RollupIssue = (DexRollupIssue?)r.Rollup, ScreenConnectId = r.ScreenConnectId!,
                ScreenConnectIntegration = screenConnect,
            }).ToList(),
        };
    }

    #endregion
}
