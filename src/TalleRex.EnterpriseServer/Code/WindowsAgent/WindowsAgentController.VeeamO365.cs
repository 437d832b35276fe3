using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>The Veeam Backup for Microsoft 365 jobs, sessions and objects that a device reads, and the devices on the map.</summary>
public partial class WindowsAgentController
{
    #region Veeam Backup for Microsoft 365

    public VeeamO365Job GetVeeamO365Job(int id)
    {
        var job = _db.VeeamO365Jobs.FirstOrDefault(j => j.Id == id);
        if (job == null)
            return null!;
        AccessibleDevice(job.DeviceId);
        return new VeeamO365Job { Id = job.Id, VeeamId = job.VeeamId, Name = job.Name };
    }

    /// <summary>The session with its job, its log lines and the objects it backed up.</summary>
    public VeeamO365JobSession GetVeeamO365JobSession(int id)
    {
        var s = _db.VeeamO365JobSessions.FirstOrDefault(x => x.Id == id);
        if (s == null)
            return null!;
        var job = GetVeeamO365Job(s.JobId);
        return new VeeamO365JobSession
        {
            Id = s.Id, JobId = s.JobId, VeeamId = s.VeeamId, StartDateUtc = s.StartDateUtc, EndDateUtc = s.EndDateUtc, Status = (VeeamO365JobSessionStatus)s.Status, Job = job,
            Logs = _db.VeeamO365JobSessionLogs.Where(l => l.SessionId == id).OrderBy(l => l.StartDateUtc)
                .Select(l => new VeeamO365JobSessionLog { VeeamId = l.VeeamId, StartDateUtc = l.StartDateUtc, EndDateUtc = l.EndDateUtc, Title = l.Title! }).ToList(),
            Objects = _db.VeeamO365JobSessionObjects.Where(o => o.SessionId == id).OrderBy(o => o.ObjectName)
                .Select(o => new VeeamO365JobSessionObject { VeeamObjectId = o.VeeamObjectId, Status = (VeeamO365JobSessionObjectStatus)o.Status, ObjectType = (VeeamO365ObjectType)o.ObjectType, ObjectName = o.ObjectName }).ToList(),
        };
    }

    /// <summary>An archived object is left out of the backup report's checks.</summary>
    public async Task SetVeeamO365ObjectArchived(int deviceId, string veeamId, bool archived)
    {
        AccessibleDevice(deviceId);
        var jobs = _db.VeeamO365Jobs.Where(j => j.DeviceId == deviceId).Select(j => j.Id);
        var objects = await _db.VeeamO365Objects.Where(o => o.VeeamId == veeamId && jobs.Contains(o.JobId)).ToListAsync();
        if (objects.Count == 0)
            throw new ArgumentException($"Object {veeamId} is not backed up by device {deviceId}.", nameof(veeamId));
        foreach (var o in objects)
            o.IsArchived = archived;
        await _db.SaveChangesAsync();
    }

    #endregion

    #region Map

    /// <summary>
    /// The filtered devices' markers: with the IP geolocation API on, those placed by the geolocation of their external
    /// IP (those with none are left out); with it off, every one, which the portal places by its organization location.
    /// </summary>
    public async Task<DeviceMapInfo[]> GetDevicesOnMapByFilter(DevicesFilterPaged filter, bool geoLocationApiEnabled)
    {
        var query = FilteredDevices(filter);
        if (geoLocationApiEnabled)
            query = query.Where(d => d.IpGeolocationDataId != null);
        var rows = await query.Select(d => new
        {
            d.ID, d.Guid, d.Name, d.LastHeartbeat, ItemId = d.ItemID ?? 0, PackageId = d.ServiceItem.PackageID ?? 0, OrgName = d.ServiceItem.ItemName,
            UserId = _db.Packages.Where(p => p.PackageID == d.ServiceItem.PackageID).Select(p => p.UserID).FirstOrDefault(), d.OrganizationLocationId, d.IpGeolocationDataId,
            User = d.DeviceUsers.OrderByDescending(u => u.LastHeartbeat).Select(u => u.Name).FirstOrDefault(),
        }).ToListAsync();
        var geoIds = rows.Select(r => r.IpGeolocationDataId).ToList();
        var points = geoLocationApiEnabled
            ? await _db.IpGeolocationData.Where(g => geoIds.Contains(g.Id) && g.LocationLatitude != null && g.LocationLongitude != null)
                .ToDictionaryAsync(g => g.Id, g => (Lat: (decimal?)g.LocationLatitude, Lon: (decimal?)g.LocationLongitude))
            : [];
        var (online, orphaned) = (DateTime.UtcNow - OnlineWindow, OrphanedSince());
        return rows.Where(r => !geoLocationApiEnabled || points.ContainsKey(r.IpGeolocationDataId!.Value)).Select(r => new DeviceMapInfo
        {
            Id = r.ID, Guid = r.Guid, Name = r.Name, LastHeartbeat = r.LastHeartbeat, OrgItemId = r.ItemId, PackageId = r.PackageId, UserId = r.UserId,
            OrganizationName = r.OrgName!, OrganizationLocationId = r.OrganizationLocationId, CurrentUser = r.User!,
            Status = r.LastHeartbeat >= online ? "Online" : r.LastHeartbeat < orphaned ? "Orphaned" : "Offline",
            Latitude = geoLocationApiEnabled ? points[r.IpGeolocationDataId!.Value].Lat : null,
            Longitude = geoLocationApiEnabled ? points[r.IpGeolocationDataId!.Value].Lon : null,
        }).ToArray();
    }

    #endregion
}
