using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The device list's status counts and the states kept from the device's last report (DeviceInfo's columns), and the
/// notification groups that a device's alerts go to.
/// </summary>
public partial class WindowsAgentController
{
    #region Status from the last report

    /// <summary>Devices not heard from for this long count as orphaned unless their profile says otherwise.</summary>
    private const int DefaultOrphanedDays = 30;

    /// <summary>
    /// The list's status tabs with how many of the filtered devices each holds; the filter's own status is not applied,
    /// so that every tab counts the same devices.
    /// </summary>
    public Dictionary<DeviceFilterStatus, int> GetDeviceGridStatusFilters(DevicesFilter filter)
    {
        var query = FilteredDevices(new DevicesFilter
        {
            OrgItemId = filter.OrgItemId, Deleted = filter.Deleted, OrganizationLocationId = filter.OrganizationLocationId, SettingId = filter.SettingId,
            FilterColumn = filter.FilterColumn, FilterValue = filter.FilterValue,
        });
        return StatusFilters.ToDictionary(status => status, status => WithStatus(query, status).Count());
    }

    /// <summary>The statuses that the device list counts and filters by.</summary>
    private static readonly DeviceFilterStatus[] StatusFilters =
    [
        DeviceFilterStatus.All, DeviceFilterStatus.AgentOnline, DeviceFilterStatus.AgentOffline, DeviceFilterStatus.Orphaned, DeviceFilterStatus.AntiVirusNotCompliant,
        DeviceFilterStatus.FirewallNotCompliant, DeviceFilterStatus.NotAzureAdJoined, DeviceFilterStatus.AgentNotUpToDate, DeviceFilterStatus.MissingUpdates,
        DeviceFilterStatus.LowDriveSpace, DeviceFilterStatus.NotMeetSizeSla, DeviceFilterStatus.Server, DeviceFilterStatus.Workstation,
    ];

    /// <summary>The devices of the list's status filter (all of them for a status that it doesn't count).</summary>
    /// <summary>A device whose last heartbeat is older than this is orphaned.</summary>
    private DateTime OrphanedSince() =>
        DateTime.UtcNow.AddDays(-(Effective(null, false).GetValue(nameof(WinAgentSettingsKey.NumberOfDaysBeforeOrphaned)).IntValue is int d && d > 0 ? d : DefaultOrphanedDays));

    private IQueryable<DeviceEntity> WithStatus(IQueryable<DeviceEntity> query, DeviceFilterStatus status)
    {
        var online = DateTime.UtcNow - OnlineWindow;
        switch (status)
        {
            case DeviceFilterStatus.AgentOnline: return query.Where(x => x.LastHeartbeat >= online);
            case DeviceFilterStatus.AgentOffline: return query.Where(x => x.LastHeartbeat < online);
            case DeviceFilterStatus.Orphaned:
                var orphaned = OrphanedSince();
                return query.Where(x => x.LastHeartbeat < orphaned);
            case DeviceFilterStatus.AntiVirusNotCompliant: return query.Where(x => !(x.DeviceInfo != null && x.DeviceInfo.IsAntivirusOptimal));
            case DeviceFilterStatus.FirewallNotCompliant: return query.Where(x => !(x.DeviceInfo != null && x.DeviceInfo.IsFirewallOptimal));
            case DeviceFilterStatus.NotAzureAdJoined: return query.Where(x => !(x.DeviceInfo != null && x.DeviceInfo.AzureAdJoined));
            case DeviceFilterStatus.AgentNotUpToDate:
                var latest = GetLatestAgentVersionNumber();
                return latest == "" ? query.Where(x => false) : query.Where(x => x.DeviceInfo.AgentVersion != latest);
            case DeviceFilterStatus.MissingUpdates: return query.Where(x => x.DeviceInfo != null && x.DeviceInfo.CriticalUpdatesEarliestDate != null);
            case DeviceFilterStatus.LowDriveSpace:
                var lowSpace = Effective(null, false).GetValue(nameof(WinAgentSettingsKey.LowSpaceAlert)).IntValue ?? 0;
                return query.Where(x => x.DeviceInfo != null && x.DeviceInfo.LowestDiskFreeSpace != null && x.DeviceInfo.LowestDiskFreeSpace < lowSpace);
            case DeviceFilterStatus.NotMeetSizeSla: return query.Where(x => !(x.DeviceInfo != null && x.DeviceInfo.IsOperationSystemMeetSla));
            case DeviceFilterStatus.Server: return query.Where(x => x.DeviceType == (int)DeviceType.AzureVM);
            case DeviceFilterStatus.Workstation: return query.Where(x => x.DeviceType != (int)DeviceType.AzureVM);
            default: return query;
        }
    }

    /// <summary>
    /// For the list's property filters, the values that the filtered devices hold with how many hold each: friendly
    /// name, external IPv4 and IPv6, Azure AD migration state and domain (from the report).
    /// </summary>
    public Dictionary<DevicePropertyFilter, Dictionary<string, int>> GetDeviceGridPropertyFilters(DevicesFilter filter)
    {
        var rows = FilteredDevices(new DevicesFilter
        {
            OrgItemId = filter.OrgItemId, Deleted = filter.Deleted, OrganizationLocationId = filter.OrganizationLocationId, SettingId = filter.SettingId,
            FilterColumn = filter.FilterColumn, FilterValue = filter.FilterValue, IsOnlineOnly = filter.IsOnlineOnly,
        }).Select(d => new { d.FriendlyName, d.AzureAdMigrationStatus, Ip = d.DeviceInfo.ExternalIp, IpV6 = d.DeviceInfo.ExternalIpV6, d.DeviceInfo.Info }).ToList();
        static Dictionary<string, int> Count(IEnumerable<string?> values) =>
            values.Where(v => !string.IsNullOrEmpty(v)).GroupBy(v => v!).OrderBy(g => g.Key).ToDictionary(g => g.Key, g => g.Count());
        return new Dictionary<DevicePropertyFilter, Dictionary<string, int>>
        {
            [DevicePropertyFilter.FriendlyName] = Count(rows.Select(r => r.FriendlyName)),
            [DevicePropertyFilter.ExternalIpV4] = Count(rows.Select(r => r.Ip)),
            [DevicePropertyFilter.ExternalIpV6] = Count(rows.Select(r => r.IpV6)),
            [DevicePropertyFilter.AzureAdMigrationStatus] = Count(rows.Select(r => ((Base.WindowsAgent.AzureAdMigrationStatus)r.AzureAdMigrationStatus).ToString())),
            [DevicePropertyFilter.Domain] = Count(rows.Select(r => DomainOf(r.Info))),
        };
    }

    private static string? DomainOf(string? info)
    {
        if (string.IsNullOrEmpty(info))
            return null;
        try { return (Newtonsoft.Json.Linq.JObject.Parse(info).SelectToken("SystemInfo.Domain") ?? Newtonsoft.Json.Linq.JObject.Parse(info).SelectToken("SystemInfo.System.Domain"))?.ToString(); }
        catch (Newtonsoft.Json.JsonException) { return null; }
    }

    public bool IsDeviceOperationSystemMeetSla(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        return _db.DeviceInfo.Where(i => i.Id == device.ID).Select(i => i.IsOperationSystemMeetSla).FirstOrDefault();
    }

    public DexRollupIssue? GetDeviceRollupIssue(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        return _db.DeviceInfo.Where(i => i.Id == device.ID).Select(i => i.DexRollupIssue).FirstOrDefault() is byte b ? (DexRollupIssue)b : null;
    }

    /// <summary>The geolocation key of the platform's settings, for the map of devices.</summary>
    public string GetGeoLocationApiKey() => Effective(null, true).GetValue(nameof(WinAgentSettingsKey.GeolocationApiKey)).Value ?? "";

    #endregion

    #region Notification groups

    private static NotificationGroupInfo ToGroup(NotificationGroupsEntity g) => new() { Id = g.Id, Name = g.Name, Description = g.Description, UserId = g.UserId, Recipients = [] };

    public async Task<int[]> GetDeviceNotificationGroups(int deviceId)
    {
        AccessibleDevice(deviceId);
        return await _db.Device.Where(d => d.ID == deviceId).SelectMany(d => d.NotificationGroup).Select(g => g.Id).OrderBy(i => i).ToArrayAsync();
    }

    public async Task<NotificationGroupInfo[]> GetDeviceLinkedGlobalNotificationGroups(int deviceId)
    {
        AccessibleDevice(deviceId);
        return (await _db.Device.Where(d => d.ID == deviceId).SelectMany(d => d.NotificationGroup).OrderBy(g => g.Name).ToListAsync()).Select(ToGroup).ToArray();
    }

    /// <summary>The device's alerts go to these groups (only groups of users that the caller reaches).</summary>
    public async Task SetDeviceNotificationGroups(int deviceId, int[] notificationGroupIds)
    {
        AccessibleDevice(deviceId);
        var device = await _db.Device.Include(d => d.NotificationGroup).FirstAsync(d => d.ID == deviceId);
        var ids = notificationGroupIds ?? [];
        var groups = (await _db.NotificationGroups.Where(g => ids.Contains(g.Id)).ToListAsync()).Where(g => _security.CanAccessUser(_db, g.UserId)).ToList();
        device.NotificationGroup.Clear();
        foreach (var g in groups)
            device.NotificationGroup.Add(g);
        await _db.SaveChangesAsync();
    }

    public async Task DeleteDeviceNotificationGroupConnection(int deviceId, int notificationGroupId)
    {
        AccessibleDevice(deviceId);
        var device = await _db.Device.Include(d => d.NotificationGroup).FirstAsync(d => d.ID == deviceId);
        foreach (var g in device.NotificationGroup.Where(g => g.Id == notificationGroupId).ToList())
            device.NotificationGroup.Remove(g);
        await _db.SaveChangesAsync();
    }

    public async Task<PagedData<DeviceInfo>> GetNotificationGroupDevices(int notificationGroupId, string filterValue, string orderBy, int pageSize, int pageIndex)
    {
        var group = await _db.NotificationGroups.FirstOrDefaultAsync(g => g.Id == notificationGroupId)
                    ?? throw new ArgumentException($"Notification group {notificationGroupId} doesn't exist.", nameof(notificationGroupId));
        _security.CheckUserAccess(_db, group.UserId);
        var devices = FilteredDevices(new DevicesFilter { FilterValue = filterValue }).Where(d => d.NotificationGroup.Any(g => g.Id == notificationGroupId));
        var rows = DeviceRows(devices, false);
        var (column, desc) = SortOf(orderBy);
        rows = column == "lastheartbeat"
            ? desc ? rows.OrderByDescending(r => r.LastHeartbeat) : rows.OrderBy(r => r.LastHeartbeat)
            : desc ? rows.OrderByDescending(r => r.Name) : rows.OrderBy(r => r.Name);
        var total = await rows.CountAsync();
        if (pageSize > 0)
            rows = rows.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize);
        return new PagedData<DeviceInfo> { Data = await rows.ToListAsync(), Total = total };
    }

    #endregion
}
