using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia.S2D;

/// <summary>
/// Storage Spaces Direct volumes of the ElraLia services whose settings name a storage pool (the service settings page
/// turns S2D on by saving one, with the cluster in "RemoteServer" and its file server roles in "FileServers"). The panel
/// keeps its volumes in StorageVolumes; the cluster's pools, tiers and volumes are read and changed through the
/// service's provider on its Core.Server. All of it is the administrator's: others are refused.
/// </summary>
public class StorageSpaceDirectController : IStorageSpaceDirectController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServerController _servers;
    private readonly Tasks.ITaskManager _taskManager;

    private const string TaskSource = "STORAGE_SPACES";
    private const string PoolSetting = "StoragePoolName";
    private const string RemoteServerSetting = "RemoteServer";
    private const string FileServersSetting = "FileServers";
    /// <summary>The pool's tier templates that tiered volumes are made from (a mirror tier and a parity one).</summary>
    private const string PerformanceTier = "Performance";
    private const string CapacityTier = "Capacity";
    private const string ParityResiliency = "Parity";
    private const string MirrorResiliency = "Mirror";

    public StorageSpaceDirectController(EnterpriseServerContext db, SecurityContext security, IServerController servers, Tasks.ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _servers = servers;
        _taskManager = taskManager;
    }

    #region Service, settings and provider

    private void DemandAdmin()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Storage volumes are managed by administrators only.");
    }

    private Dictionary<string, string> Settings(int serviceId) =>
        ServiceProxyFactory.GetProviderSettings(_db, serviceId)
            .Select(s => s.Split('=', 2))
            .GroupBy(p => p[0], StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.Last().Length > 1 ? g.Last()[1] : "", StringComparer.OrdinalIgnoreCase);

    private string Setting(int serviceId, string name) => Settings(serviceId).GetValueOrDefault(name) ?? "";

    private ElraLiaProxy Proxy(int serviceId) => ServiceProxy(_db, serviceId);

    internal static ElraLiaProxy ServiceProxy(EnterpriseServerContext db, int serviceId)
    {
        if (!db.Services.Any(s => s.ServiceID == serviceId))
            throw new InvalidOperationException($"Service {serviceId} is not found.");
        return ServiceProxyFactory.GetServiceProxy<ElraLiaProxy>(db, serviceId);
    }

    private static string FileSystemName(VolumeFileSystem fs) => fs switch
    {
        VolumeFileSystem.CsvFs => "CSVFS_ReFS",
        VolumeFileSystem.Csv => "CSVFS_NTFS",
        VolumeFileSystem.ReFs => "ReFS",
        _ => "NTFS",
    };

    private static bool IsCsv(VolumeFileSystem fs) => fs is VolumeFileSystem.CsvFs or VolumeFileSystem.Csv;

    private static VolumeFileSystem ParseFileSystem(string? text) =>
        Enum.TryParse<VolumeFileSystem>(text, true, out var fs) ? fs : VolumeFileSystem.CsvFs;

    internal static IntResult Fail(string error)
    {
        var result = new IntResult { IsSuccess = false };
        result.ErrorCodes.Add(error);
        return result;
    }

    private static IntResult Done(int value) => new() { IsSuccess = true, Value = value };

    /// <summary>Runs provider work as a task of the audit log; a failure is written and answered as the result's error.</summary>
    private IntResult Run(string taskName, string itemName, Func<int> work)
    {
        using (_taskManager.StartTask(TaskSource, taskName, itemName))
        {
            try
            {
                return Done(work());
            }
            catch (Exception ex)
            {
                _taskManager.WriteError(ex, ex.Message);
                return Fail(ex.Message);
            }
        }
    }

    private StorageVolume ToModel(StorageVolumesEntity v, string? serviceName) => new()
    {
        Id = v.ID,
        Name = v.Name,
        ServiceId = v.ServiceId,
        ServiceName = serviceName!,
        Path = v.Path,
        FileSystem = ParseFileSystem(v.FileSystem),
        DriveLetter = v.DriveLetter,
        FileServer = v.FileServer,
        SizeBytesPerformance = v.SizeBytesPerformance,
        SizeBytesCapacity = v.SizeBytesCapacity,
        TotalSizeBytes = v.SizeBytesPerformance + v.SizeBytesCapacity,
    };

    #endregion

    #region Services, pools and cluster checks

    /// <summary>The ElraLia services that run Storage Spaces Direct: those whose settings name a storage pool.</summary>
    public ServiceInfo[] GetStorageVolumesSupportedServices()
    {
        DemandAdmin();
        return _servers.GetServicesByGroupName(ResourceGroups.ElraLia)
            .Where(s => !string.IsNullOrWhiteSpace(Setting(s.ServiceId, PoolSetting)))
            .OrderBy(s => s.ServiceName).ToArray();
    }

    /// <summary>The service's pool when its settings name one, else the healthy pool of the cluster with the most free space.</summary>
    public StoragePool GetSuitableStoragePool(int serviceId, string remoteServer)
    {
        DemandAdmin();
        var named = Setting(serviceId, PoolSetting);
        var pools = Proxy(serviceId).GetStoragePools(remoteServer, string.IsNullOrEmpty(named) ? "*" : named) ?? [];
        return pools.Where(p => !string.Equals(p.FriendlyName, "Primordial", StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(p => string.Equals(p.FriendlyName, named, StringComparison.OrdinalIgnoreCase))
            .ThenByDescending(p => string.Equals(p.HealthStatus, "Healthy", StringComparison.OrdinalIgnoreCase))
            .ThenByDescending(p => p.Size - p.AllocatedSize)
            .FirstOrDefault()!;
    }

    public bool TestRemoteConnection(int serviceId, string remoteServer)
    {
        DemandAdmin();
        try
        {
            Proxy(serviceId).TestRemoteConnection(remoteServer);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public bool TestPoolName(int serviceId, string remoteServer, string poolName)
    {
        DemandAdmin();
        try
        {
            return Proxy(serviceId).TestPoolName(remoteServer, poolName);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public bool IsFileServer(int serviceId, string remoteServer, string fileServer)
    {
        DemandAdmin();
        try
        {
            return Proxy(serviceId).IsFileServer(remoteServer, fileServer);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public StoragePool GetStoragePool(int serviceId, string remoteServer, string poolName)
    {
        DemandAdmin();
        return (Proxy(serviceId).GetStoragePools(remoteServer, poolName) ?? [])
            .FirstOrDefault(p => string.Equals(p.FriendlyName, poolName, StringComparison.OrdinalIgnoreCase))!;
    }

    /// <summary>Parity needs the pool's parity tier template; without it volumes are mirrored only.</summary>
    public bool IsParityResiliencySupported(int serviceId)
    {
        DemandAdmin();
        try
        {
            return (Proxy(serviceId).GetStorageTiers() ?? []).Any(t => string.Equals(t.ResiliencySettingName, ParityResiliency, StringComparison.OrdinalIgnoreCase));
        }
        catch (Exception)
        {
            return false;
        }
    }

    #endregion

    #region Volumes

    /// <summary>
    /// The panel's volumes, filtered on a column by a substring, sorted ("Name", "Path", "ServiceName", "FileServer",
    /// with " DESC" for the reverse) and paged; with <paramref name="loadUsage"/> each volume of the page gets its size
    /// and use from the cluster (a volume the cluster can't answer for keeps the panel's figures).
    /// </summary>
    public StorageVolumesPaged GetStorageVolumesPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage)
    {
        DemandAdmin();
        var rows = (from v in _db.StorageVolumes
                    join s in _db.Services on v.ServiceId equals s.ServiceID into services
                    from s in services.DefaultIfEmpty()
                    select new { Volume = v, ServiceName = s == null ? null : s.ServiceName }).ToList();
        IEnumerable<(StorageVolumesEntity Volume, string? ServiceName)> list = rows.Select(r => (r.Volume, r.ServiceName));
        Func<(StorageVolumesEntity Volume, string? ServiceName), string?> column(string? name) => (name ?? "").Trim() switch
        {
            "Path" => r => r.Volume.Path,
            "ServiceName" => r => r.ServiceName,
            "FileServer" => r => r.Volume.FileServer,
            "DriveLetter" => r => r.Volume.DriveLetter,
            _ => r => r.Volume.Name,
        };
        if (!string.IsNullOrWhiteSpace(filterValue))
        {
            var value = filterValue.Trim('%', ' ');
            var get = column(filterColumn);
            list = list.Where(r => (get(r) ?? "").Contains(value, StringComparison.OrdinalIgnoreCase));
        }
        var sort = (sortColumn ?? "Name").Trim();
        var descending = sort.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase);
        var key = column(descending ? sort[..^5] : sort.Replace(" ASC", "", StringComparison.OrdinalIgnoreCase));
        list = descending ? list.OrderByDescending(r => key(r) ?? "", StringComparer.OrdinalIgnoreCase)
            : list.OrderBy(r => key(r) ?? "", StringComparer.OrdinalIgnoreCase);
        var all = list.ToList();
        var page = all.Skip(Math.Max(0, startRow));
        if (maximumRows > 0)
            page = page.Take(maximumRows);
        var volumes = page.Select(r => ToModel(r.Volume, r.ServiceName)).ToArray();
        if (loadUsage)
            foreach (var group in volumes.GroupBy(v => v.ServiceId))
                LoadUsage(group.Key, group);
        return new StorageVolumesPaged { RecordsCount = all.Count, Volumes = volumes };
    }

    private void LoadUsage(int serviceId, IEnumerable<StorageVolume> volumes)
    {
        ElraLiaProxy proxy;
        try
        {
            proxy = Proxy(serviceId);
        }
        catch (Exception)
        {
            return;
        }
        foreach (var volume in volumes)
        {
            try
            {
                var live = (proxy.GetVolume(volume.Name) ?? []).FirstOrDefault();
                if (live == null)
                    continue;
                volume.TotalSizeBytes = live.Size;
                volume.UsedSizeBytes = live.Size - live.SizeRemaining;
                volume.ActuallyUsedSizeBytes = volume.UsedSizeBytes;
                if (!string.IsNullOrEmpty(volume.Path))
                    volume.IsEmpty = proxy.FolderIsEmpty(volume.FileServer, volume.Path);
            }
            catch (Exception)
            {
                // The page still lists a volume whose host doesn't answer.
            }
        }
    }

    public StorageVolume GetStorageVolumeById(int id)
    {
        DemandAdmin();
        var volume = _db.StorageVolumes.FirstOrDefault(v => v.ID == id);
        if (volume == null)
            return null!;
        return ToModel(volume, _db.Services.Where(s => s.ServiceID == volume.ServiceId).Select(s => s.ServiceName).FirstOrDefault());
    }

    /// <summary>The cluster's labelled volumes that the panel doesn't keep yet (the system drive left out).</summary>
    public Volume[] GetStorageVolumeForImport(int serviceId)
    {
        DemandAdmin();
        var kept = _db.StorageVolumes.Where(v => v.ServiceId == serviceId).Select(v => v.Name).ToList();
        return (Proxy(serviceId).GetVolume("*") ?? [])
            .Where(v => !string.IsNullOrWhiteSpace(v.FileSystemLabel))
            .Where(v => !string.Equals(v.DriveLetter, "C", StringComparison.OrdinalIgnoreCase))
            .Where(v => !kept.Contains(v.FileSystemLabel, StringComparer.OrdinalIgnoreCase))
            .OrderBy(v => v.FileSystemLabel).ToArray();
    }

    /// <summary>Takes the named cluster volumes into the panel with their tier sizes; the names that fail are listed in the errors.</summary>
    public StringResultObject ImportStorageVolumes(int serviceId, string[] volumeNames)
    {
        DemandAdmin();
        var result = new StringResultObject { IsSuccess = true };
        var proxy = Proxy(serviceId);
        var imported = new List<string>();
        foreach (var name in (volumeNames ?? []).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct(StringComparer.OrdinalIgnoreCase))
        {
            if (_db.StorageVolumes.Any(v => v.ServiceId == serviceId && v.Name == name))
                continue;
            try
            {
                var live = (proxy.GetVolume(name) ?? []).FirstOrDefault()
                           ?? throw new InvalidOperationException($"Volume {name} is not found on the cluster.");
                var (performance, capacity) = TierSizes(proxy, name, live.Size);
                _db.StorageVolumes.Add(new StorageVolumesEntity
                {
                    Name = name,
                    ServiceId = serviceId,
                    FileSystem = live.FileSystemType.ToString(),
                    Path = VolumePath(proxy, name, live.FileSystemType, live.DriveLetter),
                    DriveLetter = live.DriveLetter ?? "",
                    FileServer = "",
                    SizeBytesPerformance = performance,
                    SizeBytesCapacity = capacity,
                });
                _db.SaveChanges();
                imported.Add(name);
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.ErrorCodes.Add($"{name}: {ex.Message}");
            }
        }
        result.Value = string.Join(";", imported);
        return result;
    }

    /// <summary>A tiered volume's performance and capacity tier sizes; an untiered one is all capacity.</summary>
    private static (long Performance, long Capacity) TierSizes(ElraLiaProxy proxy, string name, long size)
    {
        try
        {
            var tiers = proxy.GetVolumeStorageTiers(name) ?? [];
            var performance = tiers.FirstOrDefault(t => t.FriendlyName?.EndsWith("-" + PerformanceTier, StringComparison.OrdinalIgnoreCase) == true);
            var capacity = tiers.FirstOrDefault(t => t.FriendlyName?.EndsWith("-" + CapacityTier, StringComparison.OrdinalIgnoreCase) == true);
            if (performance != null && capacity != null)
                return (performance.Size, capacity.Size);
        }
        catch (Exception)
        {
            // An untiered volume has no tiers to list.
        }
        return (0, size);
    }

    /// <summary>A cluster shared volume lives under the cluster's storage path; another one at its drive's root.</summary>
    private static string VolumePath(ElraLiaProxy proxy, string name, VolumeFileSystem fs, string? driveLetter) =>
        IsCsv(fs) ? proxy.GetClusterStoragePath().TrimEnd('\\') + "\\" + name
            : string.IsNullOrEmpty(driveLetter) ? "" : driveLetter.TrimEnd(':', '\\') + ":\\";

    /// <summary>
    /// Makes the volume in the service's pool: tiered (a mirror performance tier and a parity capacity tier) when both
    /// sizes are given, else a mirror of the capacity size. Its name is unique on the service. A volume that isn't a
    /// cluster shared one is moved to the service's first file server role.
    /// </summary>
    public IntResult CreateStorageVolume(StorageVolume volume)
    {
        DemandAdmin();
        if (volume == null || string.IsNullOrWhiteSpace(volume.Name))
            return Fail("A volume needs a name.");
        var name = volume.Name.Trim();
        if (volume.SizeBytesCapacity <= 0 || volume.SizeBytesPerformance < 0)
            return Fail("A volume needs a capacity size.");
        var pool = Setting(volume.ServiceId, PoolSetting);
        if (string.IsNullOrEmpty(pool))
            return Fail($"Service {volume.ServiceId} has no storage pool: Storage Spaces Direct is off.");
        if (_db.StorageVolumes.Any(v => v.ServiceId == volume.ServiceId && v.Name == name))
            return Fail($"A volume named {name} exists already.");
        return Run("CREATE_VOLUME", name, () =>
        {
            var proxy = Proxy(volume.ServiceId);
            var tiered = volume.SizeBytesPerformance > 0;
            var size = tiered ? $"{volume.SizeBytesPerformance},{volume.SizeBytesCapacity}" : volume.SizeBytesCapacity.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            proxy.CreateVolume(name, IsCsv(volume.FileSystem), FileSystemName(volume.FileSystem), pool, size,
                tiered ? $"{PerformanceTier},{CapacityTier}" : MirrorResiliency);
            var live = (proxy.GetVolume(name) ?? []).FirstOrDefault();
            var fileServer = Setting(volume.ServiceId, FileServersSetting).Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).FirstOrDefault();
            if (!IsCsv(volume.FileSystem) && fileServer != null)
                proxy.MoveResourceToFileServer($"Cluster Virtual Disk ({name})", fileServer);
            var entity = new StorageVolumesEntity
            {
                Name = name,
                ServiceId = volume.ServiceId,
                FileSystem = volume.FileSystem.ToString(),
                DriveLetter = live?.DriveLetter ?? "",
                Path = VolumePath(proxy, name, volume.FileSystem, live?.DriveLetter),
                FileServer = IsCsv(volume.FileSystem) ? "" : fileServer ?? "",
                SizeBytesPerformance = tiered ? volume.SizeBytesPerformance : 0,
                SizeBytesCapacity = volume.SizeBytesCapacity,
            };
            _db.StorageVolumes.Add(entity);
            _db.SaveChanges();
            return entity.ID;
        });
    }

    public IntResult RenameStorageVolume(int id, string newName)
    {
        DemandAdmin();
        var volume = _db.StorageVolumes.FirstOrDefault(v => v.ID == id);
        if (volume == null)
            return Fail($"Volume {id} is not found.");
        if (string.IsNullOrWhiteSpace(newName))
            return Fail("A volume needs a name.");
        var name = newName.Trim();
        if (name == volume.Name)
            return Done(id);
        if (_db.StorageVolumes.Any(v => v.ServiceId == volume.ServiceId && v.Name == name && v.ID != id))
            return Fail($"A volume named {name} exists already.");
        return Run("RENAME_VOLUME", volume.Name, () =>
        {
            Proxy(volume.ServiceId).RenameVolume(volume.Name, name);
            if (!string.IsNullOrEmpty(volume.Path) && volume.Path.TrimEnd('\\').EndsWith(volume.Name, StringComparison.OrdinalIgnoreCase))
                volume.Path = volume.Path.TrimEnd('\\')[..^volume.Name.Length] + name;
            volume.Name = name;
            _db.SaveChanges();
            return id;
        });
    }

    /// <summary>Grows the volume (Storage Spaces Direct volumes can't shrink): its tiers when it is tiered, else its disk.</summary>
    public IntResult ResizeStorageVolume(int id, long newSizePerformance, long newSizeCapacity)
    {
        DemandAdmin();
        var volume = _db.StorageVolumes.FirstOrDefault(v => v.ID == id);
        if (volume == null)
            return Fail($"Volume {id} is not found.");
        if (newSizeCapacity < volume.SizeBytesCapacity || newSizePerformance < volume.SizeBytesPerformance)
            return Fail("A volume can't be made smaller.");
        var tiered = volume.SizeBytesPerformance > 0;
        if (!tiered && newSizePerformance > 0)
            return Fail("A volume without tiers can't get a performance tier.");
        return Run("RESIZE_VOLUME", volume.Name, () =>
        {
            var proxy = Proxy(volume.ServiceId);
            if (tiered)
                proxy.ResizeStorageTiers(volume.Name, newSizePerformance, newSizeCapacity);
            else
                proxy.ResizeVirtualDisk(volume.Name, newSizeCapacity);
            volume.SizeBytesPerformance = newSizePerformance;
            volume.SizeBytesCapacity = newSizeCapacity;
            _db.SaveChanges();
            return id;
        });
    }

    /// <summary>Deletes the volume's virtual disk and the panel's row; a volume that still holds files is kept.</summary>
    public IntResult RemoveStorageVolume(int id)
    {
        DemandAdmin();
        var volume = _db.StorageVolumes.FirstOrDefault(v => v.ID == id);
        if (volume == null)
            return Fail($"Volume {id} is not found.");
        return Run("REMOVE_VOLUME", volume.Name, () =>
        {
            var proxy = Proxy(volume.ServiceId);
            if (!string.IsNullOrEmpty(volume.Path) && !proxy.FolderIsEmpty(volume.FileServer, volume.Path))
                throw new InvalidOperationException($"Volume {volume.Name} is not empty.");
            proxy.RemoveVirtualDisk(volume.Name);
            _db.StorageVolumes.Remove(volume);
            _db.SaveChanges();
            return id;
        });
    }

    #endregion

    #region Capacity

    /// <summary>The pool's physical size and allocation, and the size and free space of the service's volumes.</summary>
    public StorageSpaceDirectInfo GetStorageSpaceDirectInfo(int serviceId)
    {
        DemandAdmin();
        var proxy = Proxy(serviceId);
        var info = new StorageSpaceDirectInfo();
        var poolName = Setting(serviceId, PoolSetting);
        if (!string.IsNullOrEmpty(poolName))
        {
            var pool = (proxy.GetStoragePools(Setting(serviceId, RemoteServerSetting), poolName) ?? [])
                .FirstOrDefault(p => string.Equals(p.FriendlyName, poolName, StringComparison.OrdinalIgnoreCase));
            if (pool != null)
            {
                info.PhysicalTotalSize = pool.Size;
                info.PhysicalAllocatedSize = pool.AllocatedSize;
            }
        }
        foreach (var name in _db.StorageVolumes.Where(v => v.ServiceId == serviceId).Select(v => v.Name).ToList())
        {
            var live = (proxy.GetVolume(name) ?? []).FirstOrDefault();
            if (live == null)
                continue;
            info.VolumesTotalSize += live.Size;
            info.VolumeFreeSize += live.SizeRemaining;
        }
        return info;
    }

    /// <summary>What the pool's tier templates can still give a new volume, and the step their sizes go in.</summary>
    public StorageTiersInfo GetStorageTiersInfo(int serviceId)
    {
        DemandAdmin();
        var proxy = Proxy(serviceId);
        StorageTierInfo Tier(string name)
        {
            var size = proxy.GetStorageTierSize(name);
            return new StorageTierInfo { PhysicalFreeSize = size?.TierSizeMax ?? 0, PhysicalDivisorSize = size?.TierSizeDivisor ?? 0 };
        }
        return new StorageTiersInfo { PerformanceTierInfo = Tier(PerformanceTier), CapacityTierInfo = Tier(CapacityTier) };
    }

    #endregion
}
