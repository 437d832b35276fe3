using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia;

/// <summary>
/// Storage space levels (named tiers offered to resource groups), the storage spaces of each level (a quota-limited
/// root folder on a file server of an ElraLia service, or a cloud folders root that the cloud folders service made)
/// and the folders on them. Levels and spaces are the administrator's; a folder is reached by whoever reaches the
/// space (package) of the organization that holds it. The folder, its FSRM quota and share are worked on through the
/// ElraLia provider of the space's service; the file server is the one of the S2D volume that holds the space's path
/// (the volumes are the S2D service's records), else the service's own host.
/// </summary>
public class ElraLiaController : IElraLiaController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly Tasks.ITaskManager _taskManager;

    private const string TaskSource = "STORAGE_SPACES";
    /// <summary>
    /// The cloud folders service records a folder's share settings on its organization's item as "abe|eda" (1 or 0);
    /// the statuses here read and write the same record.
    /// </summary>
    private const string ShareProp = "CF.Share.";

    public ElraLiaController(EnterpriseServerContext db, SecurityContext security, Tasks.ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _taskManager = taskManager;
    }

    #region Access, services and paths

    private void DemandAdmin()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Storage spaces are managed by administrators only.");
    }

    private bool IsElraLiaService(int? serviceId) =>
        serviceId != null &&
        (from s in _db.Services
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where s.ServiceID == serviceId && g.GroupName == ResourceGroups.ElraLia
         select s.ServiceID).Any();

    private ElraLiaProxy Proxy(int serviceId) => StorageSpaceDirectController.ServiceProxy(_db, serviceId);

    private static string Normalize(string? path) => (path ?? "").Trim().Replace('/', '\\').TrimEnd('\\');

    /// <summary>The same folder, or one inside the other.</summary>
    private static bool Overlaps(string? a, string? b)
    {
        var x = Normalize(a);
        var y = Normalize(b);
        if (x.Length == 0 || y.Length == 0)
            return false;
        return string.Equals(x, y, StringComparison.OrdinalIgnoreCase)
               || x.StartsWith(y + "\\", StringComparison.OrdinalIgnoreCase)
               || y.StartsWith(x + "\\", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The service's S2D volume whose path holds the folder (the deepest one), if any.</summary>
    private static StorageVolumesEntity? VolumeOf(EnterpriseServerContext db, int? serviceId, string? path)
    {
        if (serviceId == null || string.IsNullOrWhiteSpace(path))
            return null;
        var target = Normalize(path);
        return db.StorageVolumes.Where(v => v.ServiceId == serviceId).AsEnumerable()
            .Where(v => !string.IsNullOrWhiteSpace(v.Path))
            .Where(v => string.Equals(target, Normalize(v.Path), StringComparison.OrdinalIgnoreCase)
                        || target.StartsWith(Normalize(v.Path) + "\\", StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(v => v.Path.Length).FirstOrDefault();
    }

    /// <summary>The file server that the provider works on for a path of the service ("" for the service's host).</summary>
    private string FileServer(int? serviceId, string? path) => FileServerOf(_db, serviceId, path);

    internal static string FileServerOf(EnterpriseServerContext db, int? serviceId, string? path) => VolumeOf(db, serviceId, path)?.FileServer ?? "";

    private bool SpacePathInUse(int serverId, string path, int exceptServiceId, int exceptSpaceId) =>
        (from sp in _db.StorageSpaces
         join s in _db.Services on sp.ServiceId equals s.ServiceID
         where s.ServerID == serverId && sp.ServiceId != exceptServiceId && sp.Id != exceptSpaceId
         select sp.Path).AsEnumerable().Any(p => Overlaps(p, path));

    private static IntResult Fail(string error) => StorageSpaceDirectController.Fail(error);

    private static ResultObject Error(string error)
    {
        var result = new ResultObject();
        result.AddError(error);
        return result;
    }

    #endregion

    #region Levels

    private static StorageSpaceLevel ToModel(StorageSpaceLevelsEntity l) => new() { Id = l.ID, Name = l.Name, Description = l.Description };

    /// <summary>Levels filtered on a column ('%' wildcards), sorted by "Column [DESC]" and paged.</summary>
    public StorageSpaceLevelPaged GetStorageSpaceLevelsPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        DemandAdmin();
        IEnumerable<StorageSpaceLevel> levels = _db.StorageSpaceLevels.OrderBy(l => l.Name).AsEnumerable().Select(l => ToModel(l)).ToList();
        levels = FilterLike(levels, string.IsNullOrWhiteSpace(filterColumn) ? nameof(StorageSpaceLevel.Name) : filterColumn, filterValue).ToList();
        var all = SortBy(levels, string.IsNullOrWhiteSpace(sortColumn) ? nameof(StorageSpaceLevel.Name) : sortColumn).ToList();
        return new StorageSpaceLevelPaged { RecordsCount = all.Count, Levels = Page(all, startRow, maximumRows).ToArray() };
    }

    public StorageSpaceLevel GetStorageSpaceLevelById(int id)
    {
        DemandAdmin();
        var level = _db.StorageSpaceLevels.FirstOrDefault(l => l.ID == id);
        return level == null ? null! : ToModel(level);
    }

    /// <summary>Adds the level (Id 0) or renames it, then gives it the resource groups passed; its id is the value.</summary>
    public IntResult SaveStorageSpaceLevel(StorageSpaceLevel level, List<ResourceGroupInfo> groups)
    {
        DemandAdmin();
        if (level == null || string.IsNullOrWhiteSpace(level.Name))
            return Fail("The storage space level needs a name.");
        var name = level.Name.Trim();
        if (_db.StorageSpaceLevels.Any(l => l.ID != level.Id && l.Name == name))
            return Fail($"A storage space level named {name} exists already.");
        StorageSpaceLevelsEntity row;
        if (level.Id > 0)
        {
            row = _db.StorageSpaceLevels.FirstOrDefault(l => l.ID == level.Id)!;
            if (row == null)
                return Fail($"Storage space level {level.Id} is not found.");
        }
        else
            _db.StorageSpaceLevels.Add(row = new StorageSpaceLevelsEntity());
        row.Name = name;
        row.Description = level.Description;
        _db.SaveChanges();
        var saved = SaveLevelResourceGroups(row.ID, groups ?? []);
        if (!saved.IsSuccess)
            return Fail(saved.ErrorCodes.FirstOrDefault() ?? "The level's resource groups were not saved.");
        _taskManager.WriteInfo(TaskSource, level.Id > 0 ? "UPDATE_LEVEL" : "ADD_LEVEL", name, string.Join(",", (groups ?? []).Select(g => g.GroupName ?? g.GroupId.ToString())));
        return new IntResult { IsSuccess = true, Value = row.ID };
    }

    public List<ResourceGroupInfo> GetLevelResourceGroups(int id)
    {
        DemandAdmin();
        return (from lg in _db.StorageSpaceLevelResourceGroups
                join g in _db.ResourceGroups on lg.GroupID equals g.GroupID
                where lg.LevelId == id
                orderby g.GroupOrder, g.GroupName
                select new ResourceGroupInfo { GroupId = g.GroupID, GroupName = g.GroupName }).ToList();
    }

    /// <summary>The level's resource groups become those given (by id, else by name); an unknown group is refused.</summary>
    public ResultObject SaveLevelResourceGroups(int levelId, List<ResourceGroupInfo> newGroups)
    {
        DemandAdmin();
        if (!_db.StorageSpaceLevels.Any(l => l.ID == levelId))
            return Error($"Storage space level {levelId} is not found.");
        var known = _db.ResourceGroups.Select(g => new { g.GroupID, g.GroupName }).ToList();
        var ids = new HashSet<int>();
        foreach (var group in newGroups ?? [])
        {
            var match = known.FirstOrDefault(g => g.GroupID == group.GroupId)
                        ?? known.FirstOrDefault(g => string.Equals(g.GroupName, group.GroupName, StringComparison.OrdinalIgnoreCase));
            if (match == null)
                return Error($"Resource group {group.GroupName ?? group.GroupId.ToString()} is not found.");
            ids.Add(match.GroupID);
        }
        var current = _db.StorageSpaceLevelResourceGroups.Where(lg => lg.LevelId == levelId).ToList();
        _db.StorageSpaceLevelResourceGroups.RemoveRange(current.Where(lg => !ids.Contains(lg.GroupID)));
        foreach (var id in ids.Where(id => current.All(lg => lg.GroupID != id)))
            _db.StorageSpaceLevelResourceGroups.Add(new StorageSpaceLevelResourceGroupsEntity { LevelId = levelId, GroupID = id });
        _db.SaveChanges();
        return new ResultObject { IsSuccess = true };
    }

    /// <summary>A level that spaces still belong to stays.</summary>
    public ResultObject RemoveStorageSpaceLevel(int id)
    {
        DemandAdmin();
        var level = _db.StorageSpaceLevels.FirstOrDefault(l => l.ID == id);
        if (level == null)
            return Error($"Storage space level {id} is not found.");
        if (_db.StorageSpaces.Any(s => s.LevelId == id))
            return Error($"Storage space level {level.Name} has storage spaces: move or remove them first.");
        _db.StorageSpaceLevelResourceGroups.RemoveRange(_db.StorageSpaceLevelResourceGroups.Where(lg => lg.LevelId == id));
        _db.StorageSpaceLevels.Remove(level);
        _db.SaveChanges();
        _taskManager.WriteInfo(TaskSource, "DELETE_LEVEL", level.Name, "");
        return new ResultObject { IsSuccess = true };
    }

    #endregion

    #region Spaces

    /// <summary>
    /// The spaces as the pages show them: their service, the S2D volume that holds them, whether folders use them and
    /// the size the folders' quotas take (UsedSizeBytes).
    /// </summary>
    private List<StorageSpace> Spaces(IQueryable<StorageSpacesEntity> query)
    {
        var rows = (from sp in query
                    join s in _db.Services on sp.ServiceId equals s.ServiceID into services
                    from s in services.DefaultIfEmpty()
                    select new
                    {
                        Space = sp,
                        ServiceName = s == null ? null : s.ServiceName,
                        Folders = _db.StorageSpaceFolders.Count(f => f.StorageSpaceId == sp.Id),
                        Allocated = _db.StorageSpaceFolders.Where(f => f.StorageSpaceId == sp.Id).Sum(f => (long?)f.FsrmQuotaSizeBytes) ?? 0,
                    }).ToList();
        return rows.Select(r =>
        {
            var volume = VolumeOf(_db, r.Space.ServiceId, r.Space.Path);
            return new StorageSpace
            {
                Id = r.Space.Id,
                Name = r.Space.Name!,
                ServiceId = r.Space.ServiceId ?? 0,
                ServiceName = r.ServiceName!,
                LevelId = r.Space.LevelId ?? 0,
                VolumeId = volume?.ID ?? 0,
                VolumeName = volume?.Name!,
                Path = r.Space.Path!,
                IsUsed = r.Folders > 0,
                IsDisabled = r.Space.IsDisabled,
                FsrmQuotaSizeBytes = r.Space.FsrmQuotaSizeBytes,
                FsrmQuotaType = (QuotaType)r.Space.FsrmQuotaType,
                UsedSizeBytes = r.Allocated,
            };
        }).ToList();
    }

    /// <summary>The space's folder as its file server reports it: what the files take and the drive's free space.</summary>
    private void LoadUsage(StorageSpace space)
    {
        if (!IsElraLiaService(space.ServiceId) || string.IsNullOrWhiteSpace(space.Path))
            return;
        try
        {
            var quota = Proxy(space.ServiceId).GetFolderQuota(FileServer(space.ServiceId, space.Path), space.Path);
            if (quota == null)
                return;
            space.ActuallyUsedInBytes = quota.UsageInBytes > 0 ? quota.UsageInBytes : Math.Max(quota.Usage, 0) * 1024L * 1024L;
            space.DiskFreeSpaceInBytes = quota.DiskFreeSpaceInBytes;
        }
        catch (Exception)
        {
            // The page still lists a space whose file server doesn't answer.
        }
    }

    /// <summary>
    /// Spaces filtered on a column ('%' wildcards), sorted by "Column [DESC]" and paged; with <paramref name="loadUsage"/>
    /// the spaces of the page get their use and free space from their file servers.
    /// </summary>
    public StorageSpacesPaged GetStorageSpacesPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage)
    {
        DemandAdmin();
        IEnumerable<StorageSpace> spaces = Spaces(_db.StorageSpaces);
        spaces = FilterLike(spaces, string.IsNullOrWhiteSpace(filterColumn) ? nameof(StorageSpace.Name) : filterColumn, filterValue).ToList();
        var all = SortBy(spaces.OrderBy(s => s.Name, StringComparer.OrdinalIgnoreCase),
            string.IsNullOrWhiteSpace(sortColumn) ? nameof(StorageSpace.Name) : sortColumn).ToList();
        var page = Page(all, startRow, maximumRows).ToArray();
        if (loadUsage)
            foreach (var space in page)
                LoadUsage(space);
        return new StorageSpacesPaged { RecordsCount = all.Count, Spaces = page };
    }

    /// <summary>
    /// What uses the space. The model has no members yet (no caller reads one): an existing space gives an empty
    /// usage, a missing one none.
    /// </summary>
    public StorageSpaceUssage GetStorageSpaceUssage(int storageSpaceId)
    {
        DemandAdmin();
        return _db.StorageSpaces.Any(s => s.Id == storageSpaceId) ? new StorageSpaceUssage() : null!;
    }

    public List<StorageSpace> GetStorageSpacesByLevelId(int levelId)
    {
        DemandAdmin();
        return Spaces(_db.StorageSpaces.Where(s => s.LevelId == levelId)).OrderBy(s => s.Name, StringComparer.OrdinalIgnoreCase).ToList();
    }

    public StorageSpace GetStorageSpaceById(int id)
    {
        DemandAdmin();
        var space = Spaces(_db.StorageSpaces.Where(s => s.Id == id)).FirstOrDefault();
        if (space != null)
            LoadUsage(space);
        return space!;
    }

    /// <summary>
    /// Whether a storage space on the server has the folder, or one inside it or around it; the spaces of
    /// <paramref name="currentServiceId"/> (the service being set up) don't count.
    /// </summary>
    public bool CheckIsStorageSpacePathInUse(int serverId, string path, int currentServiceId)
    {
        DemandAdmin();
        return SpacePathInUse(serverId, path, currentServiceId, 0);
    }

    /// <summary>
    /// Adds the space (Id 0) or changes it. Its folder is made on the service's file server when new or moved, and the
    /// FSRM quota set (or cleared when it drops to 0); a space whose folders exist keeps its service and path, and no
    /// two spaces of a server share a folder. The space's id is the value.
    /// </summary>
    public IntResult SaveStorageSpace(StorageSpace space)
    {
        DemandAdmin();
        if (space == null || string.IsNullOrWhiteSpace(space.Name))
            return Fail("The storage space needs a name.");
        if (string.IsNullOrWhiteSpace(space.Path))
            return Fail("The storage space needs a folder.");
        if (space.FsrmQuotaSizeBytes < 0)
            return Fail("The storage space's quota can't be negative.");
        var service = _db.Services.FirstOrDefault(s => s.ServiceID == space.ServiceId);
        if (service == null || !IsElraLiaService(service.ServiceID))
            return Fail($"Service {space.ServiceId} is no ElraLia service.");
        if (!_db.StorageSpaceLevels.Any(l => l.ID == space.LevelId))
            return Fail($"Storage space level {space.LevelId} is not found.");
        var path = space.Path.Trim().TrimEnd('\\', '/');
        if (path.EndsWith(':'))
            path += "\\";
        if (SpacePathInUse(service.ServerID, path, -1, space.Id))
            return Fail($"The folder {path} is used by another storage space of the server.");

        var row = space.Id > 0 ? _db.StorageSpaces.FirstOrDefault(s => s.Id == space.Id) : null;
        if (space.Id > 0 && row == null)
            return Fail($"Storage space {space.Id} is not found.");
        var moved = row == null || row.ServiceId != space.ServiceId || !string.Equals(Normalize(row.Path), Normalize(path), StringComparison.OrdinalIgnoreCase);
        if (row != null && moved && _db.StorageSpaceFolders.Any(f => f.StorageSpaceId == row.Id))
            return Fail($"Storage space {row.Name} holds folders: its service and folder stay.");
        var hadQuota = row != null && !moved && row.FsrmQuotaSizeBytes > 0;

        using (_taskManager.StartTask(TaskSource, row == null ? "ADD_STORAGE_SPACE" : "UPDATE_STORAGE_SPACE", space.Name.Trim()))
        {
            try
            {
                var proxy = Proxy(service.ServiceID);
                var fileServer = FileServer(service.ServiceID, path);
                if (moved && !proxy.FileOrDirectoryExists(fileServer, path))
                    proxy.CreateFolder(fileServer, path);
                if (space.FsrmQuotaSizeBytes > 0)
                    proxy.UpdateStorageSettings(fileServer, path, space.FsrmQuotaSizeBytes, space.FsrmQuotaType);
                else if (hadQuota)
                    proxy.ClearStorageSettings(fileServer, path, "");
            }
            catch (Exception ex)
            {
                _taskManager.WriteError(ex, ex.Message);
                return Fail(ex.Message);
            }
            if (row == null)
                _db.StorageSpaces.Add(row = new StorageSpacesEntity());
            row.Name = space.Name.Trim();
            row.ServiceId = space.ServiceId;
            row.Path = path;
            row.LevelId = space.LevelId;
            row.IsDisabled = space.IsDisabled;
            row.FsrmQuotaType = (int)space.FsrmQuotaType;
            row.FsrmQuotaSizeBytes = space.FsrmQuotaSizeBytes;
            _db.SaveChanges();
            return new IntResult { IsSuccess = true, Value = row.Id };
        }
    }

    /// <summary>
    /// A space that holds folders (or folders being moved to it) stays. Its quota is cleared at the file server; the
    /// folder and its files are left there.
    /// </summary>
    public ResultObject RemoveStorageSpace(int id)
    {
        DemandAdmin();
        var row = _db.StorageSpaces.FirstOrDefault(s => s.Id == id);
        if (row == null)
            return Error($"Storage space {id} is not found.");
        if (_db.StorageSpaceFolders.Any(f => f.StorageSpaceId == id) || _db.StorageMigrationFolders.Any(m => m.StorageSpaceId == id))
            return Error($"Storage space {row.Name} holds folders: move or remove them first.");
        using (_taskManager.StartTask(TaskSource, "DELETE_STORAGE_SPACE", row.Name ?? id.ToString()))
        {
            if (row.FsrmQuotaSizeBytes > 0 && IsElraLiaService(row.ServiceId) && !string.IsNullOrWhiteSpace(row.Path))
            {
                try
                {
                    Proxy(row.ServiceId!.Value).ClearStorageSettings(FileServer(row.ServiceId, row.Path), row.Path, "");
                }
                catch (Exception ex)
                {
                    _taskManager.WriteError(ex, ex.Message);
                    var failed = new ResultObject();
                    failed.AddError("The storage space's quota was not cleared at its file server", ex);
                    return failed;
                }
            }
            _db.StorageSpaces.Remove(row);
            _db.SaveChanges();
            return new ResultObject { IsSuccess = true };
        }
    }

    /// <summary>
    /// The enabled spaces that a level offers to the resource group, and the roots kept for the destination service
    /// itself (a cloud folders service's own root); a space of the destination service comes first.
    /// </summary>
    public IEnumerable<StorageSpace> GetAvailableStorageSpaces(string groupName, int? destinationServiceId)
    {
        DemandAdmin();
        var levelIds = (from lg in _db.StorageSpaceLevelResourceGroups
                        join g in _db.ResourceGroups on lg.GroupID equals g.GroupID
                        where g.GroupName == groupName
                        select (int?)lg.LevelId).Distinct().ToList();
        var query = _db.StorageSpaces.Where(s => !s.IsDisabled &&
            (levelIds.Contains(s.LevelId) || (destinationServiceId != null && s.ServiceId == destinationServiceId)));
        return Spaces(query)
            .OrderByDescending(s => destinationServiceId != null && s.ServiceId == destinationServiceId)
            .ThenBy(s => s.Name, StringComparer.OrdinalIgnoreCase).ToList();
    }

    #endregion

    #region Browsing the file server

    /// <summary>The drives of the service's host (their roots, e.g. "D:\").</summary>
    public SystemFile[] GetDriveLetters(int serviceId)
    {
        DemandAdmin();
        return (Proxy(serviceId).GetAllDriveLetters() ?? []).OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToArray();
    }

    /// <summary>The folders directly inside the path on the service's host, by full name.</summary>
    public SystemFile[] GetSystemSubFolders(int serviceId, string path)
    {
        DemandAdmin();
        if (string.IsNullOrWhiteSpace(path))
            return [];
        return (Proxy(serviceId).GetSystemSubFolders(path) ?? []).OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToArray();
    }

    #endregion

    #region Folders

    private sealed record Folder(StorageSpaceFoldersEntity Row, int? ServiceId, bool OnElraLia);

    /// <summary>The folder, if the signed-in user reaches the space of the organization that holds it (an administrator any).</summary>
    private Folder DemandFolder(int folderId)
    {
        var row = _db.StorageSpaceFolders.FirstOrDefault(f => f.ID == folderId)
                  ?? throw new InvalidOperationException($"Storage space folder {folderId} is not found.");
        if (!_security.IsAdministrator)
        {
            var owner = (from i in _db.ServiceItems
                         join p in _db.Packages on i.PackageID equals p.PackageID
                         where i.ItemID == row.ItemId
                         select (int?)p.UserID).FirstOrDefault();
            if (owner == null || !_security.CanAccessUser(_db, owner.Value))
                throw new UnauthorizedAccessException($"The signed-in user may not access storage space folder {folderId}.");
        }
        var serviceId = _db.StorageSpaces.Where(s => s.Id == row.StorageSpaceId).Select(s => s.ServiceId).FirstOrDefault();
        return new Folder(row, serviceId, IsElraLiaService(serviceId));
    }

    private static StorageSpaceFolder ToModel(StorageSpaceFoldersEntity f) => new()
    {
        Id = f.ID,
        StorageSpaceId = f.StorageSpaceId,
        AdministratorEmail = f.AdministratorEmail,
        LimitPercent = f.LimitPercent,
    };

    public List<StorageSpaceFolder> GetStorageSpaceFoldersByStorageSpaceId(int id)
    {
        DemandAdmin();
        return _db.StorageSpaceFolders.Where(f => f.StorageSpaceId == id).OrderBy(f => f.Name).AsEnumerable().Select(f => ToModel(f)).ToList();
    }

    /// <summary>The folder with who is told when it fills up; none when no folder has the id.</summary>
    public StorageSpaceFolder GetStorageSpaceFolderById(int folderId)
    {
        if (!_db.StorageSpaceFolders.Any(f => f.ID == folderId))
            return null!;
        return ToModel(DemandFolder(folderId).Row);
    }

    /// <summary>
    /// Who is told (and at which percentage of the folder's quota) when the folder fills up: kept on the folder and,
    /// for a folder with a quota on an ElraLia space, set as the quota's threshold at the file server.
    /// </summary>
    public ResultObject UpdateStorageSpaceNotifications(int storageSpaceFolderId, string administratorEmail, int? limitPercent, int storageSpaceId)
    {
        var folder = DemandFolder(storageSpaceFolderId);
        var row = folder.Row;
        if (row.StorageSpaceId != storageSpaceId)
            return Error($"Folder {row.Name} is not on storage space {storageSpaceId}.");
        if (limitPercent is < 1 or > 100)
            return Error("The notification limit is a percentage from 1 to 100.");
        var email = string.IsNullOrWhiteSpace(administratorEmail) ? "" : administratorEmail.Trim();
        if (email.Length > 0 && (email.IndexOf('@') <= 0 || email.IndexOf('@') == email.Length - 1 || email.Contains(' ')))
            return Error($"{email} is not an e-mail address.");
        if (folder.OnElraLia && row.FsrmQuotaSizeBytes > 0)
        {
            try
            {
                Proxy(folder.ServiceId!.Value).UpdateFolderQuota(FileServer(folder.ServiceId, row.Path), row.Path, row.FsrmQuotaSizeBytes,
                    (QuotaType)row.FsrmQuotaType, email, limitPercent);
            }
            catch (Exception ex)
            {
                var failed = new ResultObject();
                failed.AddError("The quota notification was not set at the file server", ex);
                return failed;
            }
        }
        row.AdministratorEmail = email;
        row.LimitPercent = limitPercent;
        row.UpdatedAt = DateTime.UtcNow;
        _db.SaveChanges();
        return new ResultObject { IsSuccess = true };
    }

    /// <summary>The recorded share flags ("abe|eda") of an organization's folder, null when none are recorded.</summary>
    private string[]? ShareFlags(StorageSpaceFoldersEntity row) =>
        row.ItemId == null ? null
            : _db.ServiceItemProperties.Where(p => p.ItemID == row.ItemId && p.PropertyName == ShareProp + row.ID)
                .Select(p => p.PropertyValue).FirstOrDefault()?.Split('|');

    private void SetShareFlag(StorageSpaceFoldersEntity row, int index, bool enabled)
    {
        if (row.ItemId == null)
            return;
        var flags = ShareFlags(row) ?? ["0", "0"];
        if (flags.Length < 2)
            flags = [flags.ElementAtOrDefault(0) ?? "0", "0"];
        flags[index] = enabled ? "1" : "0";
        var name = ShareProp + row.ID;
        var prop = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == row.ItemId && p.PropertyName == name);
        if (prop == null)
            _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = row.ItemId.Value, PropertyName = name, PropertyValue = string.Join("|", flags) });
        else
            prop.PropertyValue = string.Join("|", flags);
        _db.SaveChanges();
    }

    /// <summary>The recorded flag; with none recorded, the share's own state on an ElraLia space (false if it can't be read).</summary>
    private bool ShareFlag(Folder folder, int index, Func<ElraLiaProxy, string, string, bool> live)
    {
        var flags = ShareFlags(folder.Row);
        if (flags != null)
            return flags.ElementAtOrDefault(index) == "1";
        if (!folder.OnElraLia)
            return false;
        try
        {
            return live(Proxy(folder.ServiceId!.Value), FileServer(folder.ServiceId, folder.Row.Path), folder.Row.Path);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>Access-based enumeration of the folder's share: set on the share of an ElraLia space, and recorded.</summary>
    public void SetStorageSpaceFolderAbeStatus(int storageSpaceFolderId, bool enabled)
    {
        var folder = DemandFolder(storageSpaceFolderId);
        if (folder.OnElraLia)
            Proxy(folder.ServiceId!.Value).ShareSetAbeState(FileServer(folder.ServiceId, folder.Row.Path), folder.Row.Path, enabled);
        SetShareFlag(folder.Row, 0, enabled);
    }

    public bool GetStorageSpaceFolderAbeStatus(int storageSpaceFolderId) =>
        ShareFlag(DemandFolder(storageSpaceFolderId), 0, (proxy, server, path) => proxy.ShareGetAbeState(server, path));

    /// <summary>SMB encryption of the folder's share: set on the share of an ElraLia space, and recorded.</summary>
    public void SetStorageSpaceFolderEncryptDataAccessStatus(int storageSpaceFolderId, bool enabled)
    {
        var folder = DemandFolder(storageSpaceFolderId);
        if (folder.OnElraLia)
            Proxy(folder.ServiceId!.Value).ShareSetEncyptDataAccess(FileServer(folder.ServiceId, folder.Row.Path), folder.Row.Path, enabled);
        SetShareFlag(folder.Row, 1, enabled);
    }

    public bool GetStorageSpaceFolderEncryptDataAccessStatus(int storageSpaceFolderId) =>
        ShareFlag(DemandFolder(storageSpaceFolderId), 1, (proxy, server, path) => proxy.ShareGetEncyptDataAccessStatus(server, path));

    #endregion
}
