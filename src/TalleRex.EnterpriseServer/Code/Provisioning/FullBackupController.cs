using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Files;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Provisioning
{
    /// <summary>
    /// Full backup and restore of what the Enterprise Server keeps for a user's tree, a space, a service or a server:
    /// the spaces' service items with their properties and the files of each space's home folder (read through the
    /// space's OS service on Core.Server), in one zip archive stored in a space's folder or in a folder of the
    /// Enterprise Server's host. The providers' own data (site configuration, mailboxes, databases) has no backup call
    /// on Core.Server, so a restore brings back the records and files and the providers keep what they hold.
    /// </summary>
    public class FullBackupController : IFullBackupController
    {
        public const int ErrorNoScope = -3500;
        public const int ErrorNoDestination = -3501;
        public const int ErrorBackupNotFound = -3502;
        public const int ErrorBackupInvalid = -3503;

        internal const string Source = "BACKUP";
        private const string ManifestName = "backup.json";
        private const string FilesFolder = "files/";

        private static readonly JsonSerializerOptions Json = new() { WriteIndented = true };

        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;
        private readonly ITaskManager _tasks;
        private readonly IFilesController _files;
        private readonly IServiceScopeFactory _scopes;

        public FullBackupController(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, IFilesController files, IServiceScopeFactory scopes)
        {
            _db = db;
            _security = security;
            _tasks = tasks;
            _files = files;
            _scopes = scopes;
        }

        /// <summary>The backupable items of the scope by their type's name, each with its items' names joined by commas.</summary>
        public KeyValueBunch GetBackupContentSummary(int userId, int packageId, int serviceId, int serverId)
        {
            var check = CheckScope(userId, packageId, serviceId, serverId);
            if (check < 0)
                throw new UnauthorizedAccessException(BusinessErrorCodes.Localize(check));

            var items = ItemsQuery(userId, packageId, serviceId, serverId)
                .Join(_db.ServiceItemTypes.Where(t => t.Backupable), i => i.ItemTypeID, t => t.ItemTypeID,
                    (i, t) => new { Type = t.DisplayName ?? t.TypeName, i.ItemName })
                .ToList();
            var summary = new KeyValueBunch();
            foreach (var group in items.GroupBy(i => i.Type ?? string.Empty).OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase))
                summary.Settings[group.Key] = string.Join(",", group.Select(i => i.ItemName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase));
            return summary;
        }

        public int Backup(bool async, string taskId, int userId, int packageId, int serviceId, int serverId, string backupFileName,
            int storePackageId, string storePackageFolder, string storeServerFolder, bool deleteTempBackup)
        {
            var check = CheckScope(userId, packageId, serviceId, serverId);
            if (check < 0)
                return check;
            var storeInPackage = storePackageId > 0;
            var storeOnServer = !string.IsNullOrWhiteSpace(storeServerFolder);
            if (!storeInPackage && !storeOnServer)
                return ErrorNoDestination;
            // A folder of the Enterprise Server's own host is an administrator's place.
            if (storeOnServer && !_security.IsAdministrator)
                return PackageController.ErrorAccessDenied;
            if (storeInPackage)
            {
                var owner = Scheduling.Scheduler.OwnerOf(_db, storePackageId);
                if (owner == null)
                    return PackageController.ErrorPackageNotFound;
                if (!_security.CanAccessUser(_db, owner.Value))
                    return PackageController.ErrorAccessDenied;
            }

            var fileName = ArchiveName(backupFileName, userId, packageId, serviceId, serverId);
            if (!async)
                return RunBackup(userId, packageId, serviceId, serverId, fileName, storePackageId, storePackageFolder, storeServerFolder, deleteTempBackup);

            BackgroundController.Start(_scopes, _security, Source, "BACKUP", fileName, services =>
                services.GetRequiredService<FullBackupController>()
                    .RunBackup(userId, packageId, serviceId, serverId, fileName, storePackageId, storePackageFolder, storeServerFolder, deleteTempBackup));
            return 0;
        }

        public int Restore(bool async, string taskId, int userId, int packageId, int serviceId, int serverId, int storePackageId,
            string storePackageBackupPath, string storeServerBackupPath)
        {
            var check = CheckScope(userId, packageId, serviceId, serverId, allowAll: true);
            if (check < 0)
                return check;
            var fromPackage = storePackageId > 0 && !string.IsNullOrWhiteSpace(storePackageBackupPath);
            var fromServer = !string.IsNullOrWhiteSpace(storeServerBackupPath);
            if (!fromPackage && !fromServer)
                return ErrorBackupNotFound;
            if (!fromPackage && !_security.IsAdministrator)
                return PackageController.ErrorAccessDenied;

            var itemName = fromPackage ? storePackageBackupPath : storeServerBackupPath;
            if (!async)
                return RunRestore(userId, packageId, serviceId, serverId, fromPackage ? storePackageId : 0, storePackageBackupPath, storeServerBackupPath);

            BackgroundController.Start(_scopes, _security, Source, "RESTORE", itemName, services =>
                services.GetRequiredService<FullBackupController>()
                    .RunRestore(userId, packageId, serviceId, serverId, fromPackage ? storePackageId : 0, storePackageBackupPath, storeServerBackupPath));
            return 0;
        }

        #region Backup

        /// <summary>Writes the archive in a temporary folder, then stores it where asked; 0 or the first failure's code.</summary>
        internal int RunBackup(int userId, int packageId, int serviceId, int serverId, string fileName, int storePackageId,
            string? storePackageFolder, string? storeServerFolder, bool deleteTempBackup)
        {
            var tempFolder = Path.Combine(Path.GetTempPath(), "TalleRexBackups", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempFolder);
            var tempFile = Path.Combine(tempFolder, fileName);
            try
            {
                var set = ReadBackupSet(userId, packageId, serviceId, serverId);
                var fileCount = 0;
                using (var archive = ZipFile.Open(tempFile, ZipArchiveMode.Create))
                {
                    var skip = storePackageId > 0 ? Combine(storePackageFolder, fileName) : null;
                    foreach (var space in set.Packages)
                        fileCount += AddSpaceFiles(archive, space.PackageId, storePackageId == space.PackageId ? skip : null);
                    using var manifest = archive.CreateEntry(ManifestName).Open();
                    JsonSerializer.Serialize(manifest, set, Json);
                }
                _tasks.Write($"Backed up {set.Items.Count} item(s) of {set.Packages.Count} space(s) and {fileCount} file(s) into {fileName}.");

                var content = File.ReadAllBytes(tempFile);
                if (storePackageId > 0)
                {
                    var folder = Normalize(storePackageFolder);
                    if (folder.Length > 0)
                        _files.CreateFolder(storePackageId, folder); // an existing folder answers "exists"; the write below tells.
                    var result = _files.UpdateFileBinaryContent(storePackageId, Combine(folder, fileName), content);
                    if (result < 0)
                    {
                        _tasks.WriteError(new InvalidOperationException(BusinessErrorCodes.Localize(result)), $"The backup could not be stored in space {storePackageId}: {BusinessErrorCodes.Localize(result)}");
                        return result;
                    }
                    _tasks.Write($"Stored in space {storePackageId} at \\{Combine(folder, fileName)}.");
                }
                if (!string.IsNullOrWhiteSpace(storeServerFolder))
                {
                    Directory.CreateDirectory(storeServerFolder);
                    File.Copy(tempFile, Path.Combine(storeServerFolder, fileName), true);
                    _tasks.Write($"Stored on the server at {Path.Combine(storeServerFolder, fileName)}.");
                }
                return 0;
            }
            finally
            {
                if (deleteTempBackup)
                    TryDelete(tempFolder);
                else
                    _tasks.Write($"The temporary copy is kept at {tempFile}.");
            }
        }

        /// <summary>The records of the scope: its spaces and their service items with the items' properties and types.</summary>
        private BackupSet ReadBackupSet(int userId, int packageId, int serviceId, int serverId)
        {
            var items = ItemsQuery(userId, packageId, serviceId, serverId).AsNoTracking().Include(i => i.ServiceItemProperties).ToList();
            var packageIds = PackageScope(userId, packageId);
            if (packageIds == null)
                packageIds = items.Where(i => i.PackageID != null).Select(i => i.PackageID!.Value).Distinct().ToList();
            var typeIds = items.Where(i => i.ItemTypeID != null).Select(i => i.ItemTypeID!.Value).Distinct().ToList();
            var types = _db.ServiceItemTypes.AsNoTracking().Where(t => typeIds.Contains(t.ItemTypeID)).ToDictionary(t => t.ItemTypeID);
            var groups = _db.ResourceGroups.AsNoTracking().ToDictionary(g => g.GroupID, g => g.GroupName);

            return new BackupSet
            {
                Created = DateTime.UtcNow,
                UserId = userId, PackageId = packageId, ServiceId = serviceId, ServerId = serverId,
                Packages = _db.Packages.AsNoTracking().Where(p => packageIds.Contains(p.PackageID))
                    .Select(p => new BackupPackage { PackageId = p.PackageID, ParentPackageId = p.ParentPackageID, UserId = p.UserID, PackageName = p.PackageName, PlanId = p.PlanID })
                    .ToList(),
                Items = items.Select(i =>
                {
                    var type = i.ItemTypeID is int id ? types.GetValueOrDefault(id) : null;
                    return new BackupItem
                    {
                        ItemId = i.ItemID, PackageId = i.PackageID, ServiceId = i.ServiceID, ItemName = i.ItemName, CreatedDate = i.CreatedDate,
                        ItemTypeId = i.ItemTypeID, TypeName = type?.TypeName, TypeDisplayName = type?.DisplayName,
                        GroupName = type?.GroupID is int g ? groups.GetValueOrDefault(g) : null,
                        Properties = i.ServiceItemProperties.ToDictionary(p => p.PropertyName, p => p.PropertyValue),
                    };
                }).ToList(),
            };
        }

        /// <summary>The files of the space's home folder under files/{space}/; none where the space has no OS service or home.</summary>
        private int AddSpaceFiles(ZipArchive archive, int packageId, string? skipPath)
        {
            if (ServiceProxyFactoryHasOs(packageId) == false)
                return 0;
            var count = 0;
            var folders = new Queue<string>([""]);
            try
            {
                while (folders.Count > 0)
                {
                    var folder = folders.Dequeue();
                    foreach (var file in _files.GetFiles(packageId, folder, true))
                    {
                        var path = Combine(folder, file.Name);
                        if (file.IsDirectory)
                        {
                            folders.Enqueue(path);
                            archive.CreateEntry($"{FilesFolder}{packageId}/{path.Replace('\\', '/')}/");
                            continue;
                        }
                        if (skipPath != null && string.Equals(path, skipPath, StringComparison.OrdinalIgnoreCase))
                            continue;
                        using var entry = archive.CreateEntry($"{FilesFolder}{packageId}/{path.Replace('\\', '/')}").Open();
                        var data = _files.GetFileBinaryContent(packageId, path) ?? [];
                        entry.Write(data, 0, data.Length);
                        count++;
                    }
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException or UnauthorizedAccessException or IOException or global::System.Net.Http.HttpRequestException)
            {
                _tasks.WriteError(ex, $"The files of space {packageId} could not be read: {ex.Message}");
            }
            return count;
        }

        private bool ServiceProxyFactoryHasOs(int packageId) =>
            Servers.ServiceProxyFactory.GetPackageServiceId(_db, packageId, OperatingSystems.OperatingSystemController.OsGroup) != 0;

        #endregion

        #region Restore

        /// <summary>Reads the archive and brings back the records and files of the scope that it holds; 0 or the failure's code.</summary>
        internal int RunRestore(int userId, int packageId, int serviceId, int serverId, int storePackageId, string? storePackageBackupPath, string? storeServerBackupPath)
        {
            byte[] content;
            if (storePackageId > 0)
            {
                content = _files.GetFileBinaryContent(storePackageId, storePackageBackupPath!) ?? [];
            }
            else
            {
                if (!File.Exists(storeServerBackupPath))
                {
                    _tasks.WriteError(new FileNotFoundException(storeServerBackupPath), $"The backup {storeServerBackupPath} is not found.");
                    return ErrorBackupNotFound;
                }
                content = File.ReadAllBytes(storeServerBackupPath!);
            }

            BackupSet? set;
            Dictionary<string, byte[]> files;
            try
            {
                using var archive = new ZipArchive(new MemoryStream(content), ZipArchiveMode.Read);
                var manifest = archive.GetEntry(ManifestName);
                if (manifest == null)
                    return Invalid("it holds no " + ManifestName);
                using (var stream = manifest.Open())
                    set = JsonSerializer.Deserialize<BackupSet>(stream, Json);
                files = archive.Entries.Where(e => e.FullName.StartsWith(FilesFolder, StringComparison.Ordinal))
                    .ToDictionary(e => e.FullName, e =>
                    {
                        using var stream = e.Open();
                        using var copy = new MemoryStream();
                        stream.CopyTo(copy);
                        return copy.ToArray();
                    });
            }
            catch (Exception ex) when (ex is InvalidDataException or JsonException)
            {
                return Invalid(ex.Message);
            }
            if (set == null)
                return Invalid("its manifest is empty");

            // The scope asked for, or the archive's own when the call names none (a server's restore page).
            var packages = PackageScope(userId, packageId)?.ToHashSet();
            var services = serverId > 0 ? _db.Services.Where(s => s.ServerID == serverId).Select(s => s.ServiceID).ToHashSet() : null;
            bool InScope(BackupItem item) =>
                (packages == null || (item.PackageId is int p && packages.Contains(p)))
                && (serviceId <= 0 || item.ServiceId == serviceId)
                && (services == null || (item.ServiceId is int s && services.Contains(s)));

            var existingPackages = _db.Packages.Select(p => p.PackageID).ToHashSet();
            int added = 0, updated = 0, skipped = 0;
            foreach (var item in set.Items.Where(InScope))
            {
                if (item.PackageId is not int itemPackage || !existingPackages.Contains(itemPackage))
                {
                    skipped++;
                    _tasks.Write($"{item.ItemName}: its space {item.PackageId} is gone, not restored.");
                    continue;
                }
                var typeId = ItemType(item);
                var row = _db.ServiceItems.Include(i => i.ServiceItemProperties)
                    .FirstOrDefault(i => i.PackageID == itemPackage && i.ItemTypeID == typeId && i.ItemName == item.ItemName);
                if (row == null)
                {
                    row = new ServiceItemsEntity
                    {
                        PackageID = itemPackage, ItemTypeID = typeId, ItemName = item.ItemName, CreatedDate = item.CreatedDate ?? DateTime.UtcNow,
                        ServiceID = ItemService(item, itemPackage),
                    };
                    _db.ServiceItems.Add(row);
                    added++;
                }
                else
                {
                    updated++;
                }
                foreach (var (name, value) in item.Properties ?? [])
                {
                    var property = row.ServiceItemProperties.FirstOrDefault(p => p.PropertyName == name);
                    if (property == null)
                        row.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { PropertyName = name, PropertyValue = value, Item = row });
                    else
                        property.PropertyValue = value;
                }
            }
            _db.SaveChanges();
            _tasks.Write($"Restored {added} new and {updated} kept item(s); {skipped} skipped.");

            var restoredFiles = 0;
            foreach (var space in set.Packages.Where(p => existingPackages.Contains(p.PackageId) && (packages == null || packages.Contains(p.PackageId))))
                restoredFiles += RestoreSpaceFiles(space.PackageId, files);
            if (restoredFiles > 0)
                _tasks.Write($"Restored {restoredFiles} file(s).");
            return 0;
        }

        private int RestoreSpaceFiles(int packageId, Dictionary<string, byte[]> files)
        {
            var prefix = $"{FilesFolder}{packageId}/";
            var count = 0;
            foreach (var (name, data) in files.Where(f => f.Key.StartsWith(prefix, StringComparison.Ordinal)).OrderBy(f => f.Key, StringComparer.Ordinal))
            {
                var path = name[prefix.Length..].TrimEnd('/').Replace('/', '\\');
                if (path.Length == 0)
                    continue;
                try
                {
                    if (name.EndsWith('/'))
                    {
                        _files.CreateFolder(packageId, path); // answers "exists" for a folder that is there
                        continue;
                    }
                    var result = _files.UpdateFileBinaryContent(packageId, path, data);
                    if (result < 0)
                        _tasks.WriteError(new InvalidOperationException(BusinessErrorCodes.Localize(result)), $"{path} of space {packageId}: {BusinessErrorCodes.Localize(result)}");
                    else
                        count++;
                }
                catch (Exception ex) when (ex is InvalidOperationException or UnauthorizedAccessException or IOException or global::System.Net.Http.HttpRequestException)
                {
                    _tasks.WriteError(ex, $"The files of space {packageId} could not be written: {ex.Message}");
                    break;
                }
            }
            return count;
        }

        /// <summary>The item's type in this database, by its class name; the archive's type is added where this one lacks it.</summary>
        private int? ItemType(BackupItem item)
        {
            if (string.IsNullOrEmpty(item.TypeName))
                return item.ItemTypeId;
            var id = _db.ServiceItemTypes.Where(t => t.TypeName == item.TypeName).Select(t => (int?)t.ItemTypeID).FirstOrDefault();
            if (id != null)
                return id;
            var type = new ServiceItemTypesEntity
            {
                GroupID = _db.ResourceGroups.Where(g => g.GroupName == item.GroupName).Select(g => (int?)g.GroupID).FirstOrDefault(),
                DisplayName = item.TypeDisplayName, TypeName = item.TypeName, TypeOrder = 1, Backupable = true,
            };
            _db.ServiceItemTypes.Add(type);
            _db.SaveChanges();
            return type.ItemTypeID;
        }

        /// <summary>The item's service when it still exists, else the space's service of the item's group.</summary>
        private int? ItemService(BackupItem item, int packageId)
        {
            if (item.ServiceId is int id && _db.Services.Any(s => s.ServiceID == id))
                return id;
            if (string.IsNullOrEmpty(item.GroupName))
                return null;
            var serviceId = Servers.ServiceProxyFactory.GetPackageServiceId(_db, packageId, item.GroupName);
            return serviceId == 0 ? null : serviceId;
        }

        private int Invalid(string reason)
        {
            _tasks.WriteError(new InvalidDataException(reason), $"The file is not a backup of this server: {reason}.");
            return ErrorBackupInvalid;
        }

        #endregion

        #region Scope

        /// <summary>
        /// 0 when the caller may work on the scope: a user or a space that it reaches; a service or a server, and the
        /// whole server (nothing named, a restore only), for an administrator.
        /// </summary>
        private int CheckScope(int userId, int packageId, int serviceId, int serverId, bool allowAll = false)
        {
            if (!_security.IsAuthenticated)
                return PackageController.ErrorAccessDenied;
            if (packageId > 0)
            {
                var owner = Scheduling.Scheduler.OwnerOf(_db, packageId);
                if (owner == null)
                    return PackageController.ErrorPackageNotFound;
                return _security.CanAccessUser(_db, owner.Value) ? 0 : PackageController.ErrorAccessDenied;
            }
            if (userId > 0)
            {
                if (!_db.Users.Any(u => u.UserID == userId))
                    return PackageController.ErrorUserNotFound;
                return _security.CanAccessUser(_db, userId) ? 0 : PackageController.ErrorAccessDenied;
            }
            if (serviceId > 0 || serverId > 0 || allowAll)
                return _security.IsAdministrator ? 0 : PackageController.ErrorAccessDenied;
            return ErrorNoScope;
        }

        /// <summary>The spaces of the scope: the space and its nested ones, or every space of the user's tree; null for a service or server.</summary>
        private List<int>? PackageScope(int userId, int packageId)
        {
            if (packageId > 0)
                return PackageController.NestedPackageIds(_db, packageId);
            if (userId > 0)
            {
                var users = Log.AuditLogController.UserTree(_db, userId);
                return _db.Packages.Where(p => users.Contains(p.UserID)).Select(p => p.PackageID).ToList();
            }
            return null;
        }

        private IQueryable<ServiceItemsEntity> ItemsQuery(int userId, int packageId, int serviceId, int serverId)
        {
            var query = _db.ServiceItems.AsQueryable();
            var packages = PackageScope(userId, packageId);
            if (packages != null)
                query = query.Where(i => i.PackageID != null && packages.Contains(i.PackageID.Value));
            if (serviceId > 0)
                query = query.Where(i => i.ServiceID == serviceId);
            if (serverId > 0)
            {
                var services = _db.Services.Where(s => s.ServerID == serverId).Select(s => s.ServiceID).ToList();
                query = query.Where(i => i.ServiceID != null && services.Contains(i.ServiceID.Value));
            }
            return query;
        }

        #endregion

        #region Helpers

        /// <summary>The archive's file name: the one given (a name, no folders) with .zip, or one after the scope and the date.</summary>
        private static string ArchiveName(string? name, int userId, int packageId, int serviceId, int serverId)
        {
            name = Path.GetFileName((name ?? string.Empty).Trim().Replace('/', '\\').Split('\\').Last());
            foreach (var c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            if (string.IsNullOrEmpty(name))
            {
                var scope = packageId > 0 ? $"Space_{packageId}" : userId > 0 ? $"User_{userId}" : serviceId > 0 ? $"Service_{serviceId}" : $"Server_{serverId}";
                name = $"Backup_{scope}_{DateTime.Now:yyyyMMddHHmmss}";
            }
            return Path.HasExtension(name) ? name : name + ".zip";
        }

        private static string Normalize(string? folder) =>
            string.Join('\\', (folder ?? string.Empty).Replace('/', '\\').Split('\\', StringSplitOptions.RemoveEmptyEntries));

        private static string Combine(string? folder, string name)
        {
            var normalized = Normalize(folder);
            return normalized.Length == 0 ? name : normalized + "\\" + name;
        }

        private static void TryDelete(string folder)
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
                // A temporary folder that is still held is left to the system's cleanup.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        #endregion

        #region Archive model

        internal sealed class BackupSet
        {
            public DateTime Created { get; set; }
            public int UserId { get; set; }
            public int PackageId { get; set; }
            public int ServiceId { get; set; }
            public int ServerId { get; set; }
            public List<BackupPackage> Packages { get; set; } = [];
            public List<BackupItem> Items { get; set; } = [];
        }

        internal sealed class BackupPackage
        {
            public int PackageId { get; set; }
            public int? ParentPackageId { get; set; }
            public int UserId { get; set; }
            public string? PackageName { get; set; }
            public int? PlanId { get; set; }
        }

        internal sealed class BackupItem
        {
            public int ItemId { get; set; }
            public int? PackageId { get; set; }
            public int? ServiceId { get; set; }
            public int? ItemTypeId { get; set; }
            public string? TypeName { get; set; }
            public string? TypeDisplayName { get; set; }
            public string? GroupName { get; set; }
            public string? ItemName { get; set; }
            public DateTime? CreatedDate { get; set; }
            public Dictionary<string, string> Properties { get; set; } = [];
        }

        #endregion
    }
}
