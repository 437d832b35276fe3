using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The applications that devices report (Applications rows, shared by the devices that have them), the organizations'
/// lists of applications whose updates are blocked, and the platform's risk groups of applications (by name).
/// </summary>
public partial class WindowsAgentController
{
    #region Applications

    /// <summary>The devices whose applications the caller sees: an organization's, or with none every one reached.</summary>
    private IQueryable<DeviceEntity> AppDevices(int? orgItemId) => FilteredDevices(new DevicesFilter { OrgItemId = orgItemId ?? 0 });

    private IQueryable<ApplicationsEntity> VisibleApps(int? orgItemId)
    {
        var devices = AppDevices(orgItemId).Select(d => d.ID);
        return _db.Applications.Where(a => a.Device.Any(d => devices.Contains(d.ID)));
    }

    private async Task<List<ApplicationInfo>> AppInfos(IQueryable<ApplicationsEntity> apps, int? orgItemId)
    {
        var devices = AppDevices(orgItemId).Select(d => d.ID);
        var rows = await apps.Select(a => new
        {
            a.Id, a.Name, a.Version, a.Vendor, KeyName = a.WinAgentSettingsKey != null ? a.WinAgentSettingsKey.Name : null,
            Count = a.Device.Count(d => devices.Contains(d.ID)),
            Blocked = a.ApplicationsWithBlockedUpdates.Any(b => b.OrgItemId == orgItemId),
        }).ToListAsync();
        var names = rows.Select(r => r.Name).Distinct().ToList();
        var intune = await _db.IntuneApps.Where(i => !i.IsDeleted && names.Contains(i.Name) && (orgItemId == null || i.OrgItemId == null || i.OrgItemId == orgItemId))
            .Select(i => new { i.Id, i.Name, i.OrgItemId, i.LogoUrl, Org = i.OrgItem != null ? i.OrgItem.OrganizationID : null }).ToListAsync();
        var groups = await GroupsOfApps(names);
        return rows.Select(r =>
        {
            var i = intune.FirstOrDefault(x => x.Name == r.Name);
            groups.TryGetValue(r.Name, out var g);
            return new ApplicationInfo
            {
                Id = r.Id, Name = r.Name, Version = r.Version, Vendor = r.Vendor, DeviceCount = r.Count, UpdatesBlocked = r.Blocked,
                IntuneAppId = i?.Id, IntuneOrgItemId = i?.OrgItemId, OwnerOrgName = i?.Org!, LogoUrl = i?.LogoUrl!, WinAgentSettingsKey = r.KeyName!,
                RiskLevel = g?.GroupRiskLevel, RiskGroupName = g?.GroupName!,
            };
        }).ToList();
    }

    public async Task<ApplicationInfo> GetApplicationById(int? orgItemId, int id) =>
        (await AppInfos(VisibleApps(orgItemId).Where(a => a.Id == id), orgItemId)).FirstOrDefault()!;

    public async Task<PagedData<ApplicationInfo>> GetApplicationsPaged(int? orgItemId, bool isIntuneAppsOnly, int pageSize, int pageIndex, string searchColumn,
        string searchInput, string orderBy)
    {
        var apps = VisibleApps(orgItemId);
        if (isIntuneAppsOnly)
        {
            var intuneNames = _db.IntuneApps.Where(i => !i.IsDeleted && (orgItemId == null || i.OrgItemId == null || i.OrgItemId == orgItemId)).Select(i => i.Name);
            apps = apps.Where(a => intuneNames.Contains(a.Name));
        }
        var v = (searchInput ?? "").Trim().ToLower();
        if (v != "")
            apps = (searchColumn ?? "").ToLowerInvariant() switch
            {
                "vendor" => apps.Where(a => a.Vendor.ToLower().Contains(v)),
                "version" => apps.Where(a => a.Version.ToLower().Contains(v)),
                "name" => apps.Where(a => a.Name.ToLower().Contains(v)),
                _ => apps.Where(a => a.Name.ToLower().Contains(v) || a.Vendor.ToLower().Contains(v)),
            };
        var (column, desc) = SortOf(orderBy);
        var devices = AppDevices(orgItemId).Select(d => d.ID);
        apps = column switch
        {
            "vendor" => desc ? apps.OrderByDescending(a => a.Vendor) : apps.OrderBy(a => a.Vendor),
            "version" => desc ? apps.OrderByDescending(a => a.Version) : apps.OrderBy(a => a.Version),
            "devicecount" => desc ? apps.OrderByDescending(a => a.Device.Count(d => devices.Contains(d.ID))) : apps.OrderBy(a => a.Device.Count(d => devices.Contains(d.ID))),
            _ => desc ? apps.OrderByDescending(a => a.Name).ThenByDescending(a => a.Version) : apps.OrderBy(a => a.Name).ThenBy(a => a.Version),
        };
        var total = await apps.CountAsync();
        if (pageSize > 0)
            apps = apps.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize);
        return new PagedData<ApplicationInfo> { Data = await AppInfos(apps, orgItemId), Total = total };
    }

    /// <summary>For each Intune application, the reported application of the same name (its newest version).</summary>
    public async Task<Dictionary<int, int>> GetApplicationIdsByIntuneAppIds(int? orgItemId, int[] intuneAppIds)
    {
        var ids = intuneAppIds ?? [];
        var intune = await _db.IntuneApps.Where(i => ids.Contains(i.Id)).Select(i => new { i.Id, i.Name }).ToListAsync();
        var names = intune.Select(i => i.Name).ToList();
        var apps = await VisibleApps(orgItemId).Where(a => names.Contains(a.Name)).Select(a => new { a.Id, a.Name, a.Version }).ToListAsync();
        var result = new Dictionary<int, int>();
        foreach (var i in intune)
            if (apps.Where(a => a.Name == i.Name).OrderByDescending(a => Version.TryParse(a.Version, out var p) ? p : new Version()).FirstOrDefault() is { } hit)
                result[i.Id] = hit.Id;
        return result;
    }

    private IQueryable<DeviceEntity> AppDevicesOf(int? orgItemId, int applicationId) =>
        AppDevices(orgItemId).Where(d => d.Application.Any(a => a.Id == applicationId));

    public async Task<PagedData<ApplicationDeviceInfo>> GetApplicationDevicesPaged(int? orgItemId, int applicationId, int pageSize, int pageIndex, string searchColumn,
        string searchInput, string orderBy)
    {
        var query = AppDevicesOf(orgItemId, applicationId);
        var v = (searchInput ?? "").Trim().ToLower();
        if (v != "")
            query = (searchColumn ?? "").ToLowerInvariant() switch
            {
                "organizationid" => query.Where(d => d.ServiceItem.ItemName.ToLower().Contains(v)),
                "devicename" => query.Where(d => d.Name.ToLower().Contains(v)),
                "friendlyname" => query.Where(d => d.FriendlyName != null && d.FriendlyName.ToLower().Contains(v)),
                "operatingsystem" => query.Where(d => d.DeviceInfo.OsCaption.ToLower().Contains(v)),
                "appversion" => query.Where(d => d.Application.Any(a => a.Id == applicationId && a.Version.ToLower().Contains(v))),
                "currentuser" => query.Where(d => d.DeviceUsers.Any(u => u.Name.ToLower().Contains(v))),
                _ => query.Where(d => d.Name.ToLower().Contains(v) || (d.FriendlyName != null && d.FriendlyName.ToLower().Contains(v)) || d.DeviceUsers.Any(u => u.Name.ToLower().Contains(v))),
            };
        var (column, desc) = SortOf(orderBy);
        query = column switch
        {
            "lastheartbeat" => desc ? query.OrderByDescending(d => d.LastHeartbeat) : query.OrderBy(d => d.LastHeartbeat),
            _ => desc ? query.OrderByDescending(d => d.Name) : query.OrderBy(d => d.Name),
        };
        var total = await query.CountAsync();
        if (pageSize > 0)
            query = query.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize);
        return new PagedData<ApplicationDeviceInfo> { Data = await AppDeviceRows(query, applicationId), Total = total };
    }

    private async Task<List<ApplicationDeviceInfo>> AppDeviceRows(IQueryable<DeviceEntity> query, int applicationId)
    {
        var version = await _db.Applications.Where(a => a.Id == applicationId).Select(a => a.Version).FirstOrDefaultAsync();
        var rows = await query.Select(d => new
        {
            d.ID, d.Guid, d.Name, d.FriendlyName, d.LastHeartbeat, ItemId = d.ItemID ?? 0, PackageId = d.ServiceItem.PackageID ?? 0,
            UserId = _db.Packages.Where(p => p.PackageID == d.ServiceItem.PackageID).Select(p => p.UserID).FirstOrDefault(), OrgId = d.ServiceItem.ItemName, Os = d.DeviceInfo.OsCaption,
            Users = d.DeviceUsers.OrderByDescending(u => u.LastHeartbeat)
                .Select(u => new { u.Name, u.AccountID, Email = u.Account != null ? u.Account.PrimaryEmailAddress : null }).ToList(),
        }).ToListAsync();
        var online = DateTime.UtcNow - OnlineWindow;
        return rows.Select(r => new ApplicationDeviceInfo
        {
            DeviceId = r.ID, DeviceGuid = r.Guid, DeviceName = r.Name, FriendlyName = r.FriendlyName, LastHeartbeat = r.LastHeartbeat, OrgItemId = r.ItemId,
            PackageId = r.PackageId, UserId = r.UserId, OrganizationId = r.OrgId, OperatingSystem = r.Os, AppVersion = version!,
            DeviceConnectStatus = r.LastHeartbeat >= online ? DeviceConnectStatus.Online : DeviceConnectStatus.Offline,
            CurrentUser = r.Users.Select(u => u.Name).FirstOrDefault()!,
            LoadedUsers = r.Users.Select(u => new LoadedUser { UserName = u.Name, AccountId = u.AccountID, Email = u.Email!, IsOrgUser = u.AccountID != null }).ToArray(),
        }).ToList();
    }

    public async Task<byte[]> ExportApplications(int? orgItemId)
    {
        var apps = await AppInfos(VisibleApps(orgItemId).OrderBy(a => a.Name).ThenBy(a => a.Version), orgItemId);
        return Log.AuditLogController.Xlsx("Applications", ["Name", "Version", "Vendor", "Devices", "Updates blocked", "Risk group"],
            apps.Select(a => new object[] { a.Name, a.Version, a.Vendor, a.DeviceCount, a.UpdatesBlocked ? "Yes" : "No", a.RiskGroupName ?? "" }));
    }

    public async Task<byte[]> ExportApplicationDevices(int? orgItemId, int applicationId)
    {
        var rows = await AppDeviceRows(AppDevicesOf(orgItemId, applicationId).OrderBy(d => d.Name), applicationId);
        return Log.AuditLogController.Xlsx("Devices", ["Device", "Friendly name", "Organization", "Operating system", "Current user", "Last heartbeat (UTC)", "Version"],
            rows.Select(r => new object[] { r.DeviceName, r.FriendlyName ?? "", r.OrganizationId, r.OperatingSystem ?? "", r.CurrentUser ?? "", r.LastHeartbeat.ToString("u"), r.AppVersion ?? "" }));
    }

    #endregion

    #region Blocked updates

    /// <summary>The organization's list (with none, the platform's, which an administrator keeps) of applications whose updates the agent holds back.</summary>
    public async Task AddApplicationsToBlockList(int? orgItemId, int[] applicationIds)
    {
        CheckBlockListAccess(orgItemId);
        var ids = (applicationIds ?? []).Distinct().ToList();
        var existing = await _db.ApplicationsWithBlockedUpdates.Where(b => b.OrgItemId == orgItemId && ids.Contains(b.ApplicationId)).Select(b => b.ApplicationId).ToListAsync();
        var known = await _db.Applications.Where(a => ids.Contains(a.Id)).Select(a => a.Id).ToListAsync();
        foreach (var id in known.Except(existing))
            _db.ApplicationsWithBlockedUpdates.Add(new ApplicationsWithBlockedUpdatesEntity { ApplicationId = id, OrgItemId = orgItemId });
        await _db.SaveChangesAsync();
    }

    public async Task RemoveApplicationsFromBlockList(int? orgItemId, int[] applicationIds)
    {
        CheckBlockListAccess(orgItemId);
        var ids = applicationIds ?? [];
        _db.ApplicationsWithBlockedUpdates.RemoveRange(_db.ApplicationsWithBlockedUpdates.Where(b => b.OrgItemId == orgItemId && ids.Contains(b.ApplicationId)));
        await _db.SaveChangesAsync();
    }

    private void CheckBlockListAccess(int? orgItemId)
    {
        if (orgItemId is int id && id > 0)
            CheckOrgItemAccess(id);
        else if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator keeps the platform's list of blocked updates.");
    }

    /// <summary>The names of the device's applications whose updates its organization or the platform blocks, for the agent.</summary>
    public async Task<string[]> GetApplicationsWithBlockedUpdates(Guid deviceGuid)
    {
        var device = DeviceByGuid(deviceGuid);
        return await _db.ApplicationsWithBlockedUpdates
            .Where(b => (b.OrgItemId == null || b.OrgItemId == device.ItemID) && b.Application.Device.Any(d => d.ID == device.ID))
            .Select(b => b.Application.Name).Distinct().OrderBy(n => n).ToArrayAsync();
    }

    #endregion

    #region Risk groups of applications

    private void CheckAppGroupsChange()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator keeps the application risk groups.");
    }

    private static DeviceAppGroupInfo ToGroupInfo(DeviceAppGroupEntity g) => new()
    {
        Id = g.Id, Name = g.Name, Description = g.Description, RiskLevel = g.RiskLevel, LastUpdated = g.LastUpdated,
        AppNames = g.Members.Select(m => m.AppName).OrderBy(n => n).ToList(), AppCount = g.Members.Count,
    };

    public async Task<List<DeviceAppGroupInfo>> GetDeviceAppGroups() =>
        (await _db.DeviceAppGroups.Include(g => g.Members).OrderBy(g => g.Name).ToListAsync()).Select(ToGroupInfo).ToList();

    public async Task<DeviceAppGroupInfo> GetDeviceAppGroup(int id) =>
        await _db.DeviceAppGroups.Include(g => g.Members).FirstOrDefaultAsync(g => g.Id == id) is { } g ? ToGroupInfo(g) : null!;

    public async Task<int> CreateDeviceAppGroup(DeviceAppGroupInfo info)
    {
        CheckAppGroupsChange();
        ArgumentNullException.ThrowIfNull(info);
        if (string.IsNullOrWhiteSpace(info.Name))
            throw new ArgumentException("A group needs a name.", nameof(info));
        var row = new DeviceAppGroupEntity { Name = info.Name.Trim(), Description = info.Description ?? "", RiskLevel = info.RiskLevel, LastUpdated = DateTimeOffset.UtcNow };
        foreach (var name in (info.AppNames ?? []).Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n.Trim()).Distinct())
            row.Members.Add(new DeviceAppGroupMemberEntity { AppName = name });
        _db.DeviceAppGroups.Add(row);
        await _db.SaveChangesAsync();
        return row.Id;
    }

    public async Task UpdateDeviceAppGroup(DeviceAppGroupInfo info)
    {
        CheckAppGroupsChange();
        ArgumentNullException.ThrowIfNull(info);
        var row = await _db.DeviceAppGroups.FirstOrDefaultAsync(g => g.Id == info.Id) ?? throw new ArgumentException($"Group {info.Id} doesn't exist.", nameof(info));
        row.Name = string.IsNullOrWhiteSpace(info.Name) ? row.Name : info.Name.Trim();
        row.Description = info.Description ?? "";
        row.RiskLevel = info.RiskLevel;
        row.LastUpdated = DateTimeOffset.UtcNow;
        await _db.SaveChangesAsync();
    }

    public async Task DeleteDeviceAppGroup(int id)
    {
        CheckAppGroupsChange();
        _db.DeviceAppGroupMembers.RemoveRange(_db.DeviceAppGroupMembers.Where(m => m.DeviceAppGroupId == id));
        _db.DeviceAppGroups.RemoveRange(_db.DeviceAppGroups.Where(g => g.Id == id));
        await _db.SaveChangesAsync();
    }

    /// <summary>An application (by name) belongs to one risk group: adding it here takes it out of any other.</summary>
    public async Task AddAppsToDeviceAppGroup(int groupId, string[] appNames)
    {
        CheckAppGroupsChange();
        var group = await _db.DeviceAppGroups.FirstOrDefaultAsync(g => g.Id == groupId) ?? throw new ArgumentException($"Group {groupId} doesn't exist.", nameof(groupId));
        var names = (appNames ?? []).Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n.Trim()).Distinct().ToList();
        _db.DeviceAppGroupMembers.RemoveRange(_db.DeviceAppGroupMembers.Where(m => names.Contains(m.AppName) && m.DeviceAppGroupId != groupId));
        var present = await _db.DeviceAppGroupMembers.Where(m => m.DeviceAppGroupId == groupId).Select(m => m.AppName).ToListAsync();
        foreach (var name in names.Except(present))
            _db.DeviceAppGroupMembers.Add(new DeviceAppGroupMemberEntity { DeviceAppGroupId = groupId, AppName = name });
        group.LastUpdated = DateTimeOffset.UtcNow;
        await _db.SaveChangesAsync();
    }

    public async Task RemoveAppsFromDeviceAppGroup(int groupId, string[] appNames)
    {
        CheckAppGroupsChange();
        var names = appNames ?? [];
        _db.DeviceAppGroupMembers.RemoveRange(_db.DeviceAppGroupMembers.Where(m => m.DeviceAppGroupId == groupId && names.Contains(m.AppName)));
        if (await _db.DeviceAppGroups.FirstOrDefaultAsync(g => g.Id == groupId) is { } group)
            group.LastUpdated = DateTimeOffset.UtcNow;
        await _db.SaveChangesAsync();
    }

    public Task<Dictionary<string, DeviceAppGroupAppInfo>> GetDeviceAppGroupMembershipByAppNames(string[] appNames) => GroupsOfApps(appNames ?? []);

    private async Task<Dictionary<string, DeviceAppGroupAppInfo>> GroupsOfApps(IEnumerable<string> appNames)
    {
        var names = appNames.Distinct().ToList();
        var rows = await _db.DeviceAppGroupMembers.Where(m => names.Contains(m.AppName))
            .Select(m => new { m.AppName, m.DeviceAppGroupId, m.DeviceAppGroup.Name, m.DeviceAppGroup.RiskLevel }).ToListAsync();
        return rows.GroupBy(r => r.AppName).ToDictionary(g => g.Key, g =>
        {
            var top = g.OrderByDescending(r => r.RiskLevel).First();
            return new DeviceAppGroupAppInfo { AppName = g.Key, GroupId = top.DeviceAppGroupId, GroupName = top.Name, GroupRiskLevel = top.RiskLevel, RiskLevel = top.RiskLevel };
        });
    }

    #endregion
}
