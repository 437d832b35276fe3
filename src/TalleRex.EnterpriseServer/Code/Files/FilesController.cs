using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.OS;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;

namespace TalleRex.EnterpriseServer.Code.Files;

/// <summary>
/// A space's files, in its home folder on the provider of the space's OS service, through Core.Server. The home
/// folder is the space's HomeFolder item; where the space has none yet it is made on first use under the service's
/// UsersHome setting, in a folder named after the space's owner. Paths come and go relative to it ("\" the home
/// folder itself); a path that leaves it ("..", a drive) is refused. Changes run as tasks of the audit log; zipping,
/// unzipping and counting the disk space run in the background as tasks that the task pages list.
/// </summary>
public class FilesController : IFilesController
{
    public const int ErrorInvalidPath = -3110;
    public const int ErrorFileExists = -3111;
    public const int ErrorNoHomeFolder = -3112;

    private const string Source = "FILES";
    private const string UsersHomeSetting = "UsersHome";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IPackageController _packages;
    private readonly ITaskManager _tasks;
    private readonly IServiceScopeFactory _scopes;

    public FilesController(EnterpriseServerContext db, SecurityContext security, IPackageController packages, ITaskManager tasks,
        IServiceScopeFactory scopes)
    {
        _db = db;
        _security = security;
        _packages = packages;
        _tasks = tasks;
        _scopes = scopes;
    }

    #region The space's home folder and paths

    /// <summary>The space's home folder on its OS service; paths given relative to it map to the host's.</summary>
    private sealed record Space(int PackageId, int ServiceId, string Home, OperatingSystemProxy Os)
    {
        /// <summary>The host's separator: a Unix home folder has no backslash.</summary>
        private char Sep => Home.Contains('\\') || !Home.Contains('/') ? '\\' : '/';

        public string Full(string relative) =>
            relative.Length == 0 ? Home : Home.TrimEnd(Sep) + Sep + relative.Replace('\\', Sep);

        /// <summary>"\"-separated and rooted at "\" as the file manager addresses it; outside the home folder just its name.</summary>
        public string Relative(string? full)
        {
            full ??= "";
            var root = Home.TrimEnd(Sep);
            var rest = full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                ? full[root.Length..]
                : full.Split(Sep).LastOrDefault() ?? "";
            return "\\" + rest.Trim(Sep).Replace(Sep, '\\');
        }
    }

    /// <summary>The path's folders and name joined by "\" ("" the home folder); null where it would leave the home folder.</summary>
    private static string? Normalize(string? path)
    {
        var parts = (path ?? "").Replace('/', '\\').Split('\\', StringSplitOptions.RemoveEmptyEntries).Where(p => p != ".").ToList();
        if (parts.Any(p => p == ".." || p.IndexOfAny([':', '*', '?', '"', '<', '>', '|']) >= 0))
            return null;
        return string.Join('\\', parts);
    }

    private static string Parent(string relative) =>
        relative.Contains('\\') ? relative[..relative.LastIndexOf('\\')] : "";

    private static string NameOf(string relative) =>
        relative.Contains('\\') ? relative[(relative.LastIndexOf('\\') + 1)..] : relative;

    /// <summary>
    /// The space for the call, or a negative code: the caller must reach the space (for a change, an active one), the
    /// space must have an OS service, and a home folder (made now where <paramref name="create"/>).
    /// </summary>
    private int Open(int packageId, bool write, bool create, out Space space)
    {
        space = null!;
        var check = Os.CheckPackage(_db, _security, packageId, write);
        if (check < 0)
            return check;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, Os.OsGroup);
        if (serviceId == 0)
            return Os.ErrorNoOsService;
        var os = ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, serviceId);
        var home = HomeFolder(packageId, serviceId, os, create);
        if (string.IsNullOrEmpty(home))
            return ErrorNoHomeFolder;
        space = new Space(packageId, serviceId, home, os);
        return 0;
    }

    /// <summary><see cref="Open"/> for the calls that answer data: a refusal throws.</summary>
    private Space Read(int packageId, bool write = false)
    {
        var result = Open(packageId, write, true, out var space);
        return result switch
        {
            0 => space,
            Os.ErrorAccessDenied => throw new UnauthorizedAccessException($"The signed-in user may not access space {packageId}."),
            PackageController.ErrorPackageNotFound => throw new InvalidOperationException($"Space {packageId} is not found."),
            Os.ErrorPackageNotActive => throw new InvalidOperationException($"Space {packageId} is suspended or cancelled."),
            Os.ErrorNoOsService => throw new InvalidOperationException($"Space {packageId} has no operating system (OS) service."),
            _ => throw new InvalidOperationException($"The OS service of space {packageId} names no {UsersHomeSetting} folder for the spaces' home folders."),
        };
    }

    private static string NormalizeOrThrow(string? path) =>
        Normalize(path) ?? throw new ArgumentException($"The path {path} leaves the space's home folder.", nameof(path));

    private string? HomeFolder(int packageId, int serviceId, OperatingSystemProxy os, bool create)
    {
        var typeId = Os.ItemTypeId(_db, typeof(HomeFolder));
        var home = _db.ServiceItems.Where(i => i.PackageID == packageId && i.ItemTypeID == typeId)
            .OrderBy(i => i.ItemID).Select(i => i.ItemName).FirstOrDefault();
        if (!string.IsNullOrEmpty(home) || !create)
            return home;

        var usersHome = Os.ServiceSettings(_db, serviceId).GetValueOrDefault(UsersHomeSetting);
        if (string.IsNullOrWhiteSpace(usersHome))
            return null;
        var owner = (from p in _db.Packages join u in _db.Users on p.UserID equals u.UserID where p.PackageID == packageId select u.Username)
            .FirstOrDefault() ?? packageId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        var sep = usersHome.Contains('\\') || !usersHome.Contains('/') ? '\\' : '/';
        home = os.CreatePackageFolder(usersHome.TrimEnd(sep) + sep + owner);
        if (string.IsNullOrEmpty(home))
            return null;
        _db.ServiceItems.Add(new ServiceItemsEntity
        {
            PackageID = packageId,
            ItemTypeID = typeId,
            ServiceID = serviceId,
            ItemName = home,
            CreatedDate = DateTime.UtcNow,
        });
        _db.SaveChanges();
        return home;
    }

    private SystemFile ToRelative(Space space, SystemFile file)
    {
        file.FullName = space.Relative(file.FullName ?? file.Name);
        file.PackageId = space.PackageId;
        return file;
    }

    /// <summary>A change in the space: checked, then run as a task of the audit log named after the path.</summary>
    private int Change(int packageId, string taskName, string path, Func<Space, int> work)
    {
        var result = Open(packageId, true, true, out var space);
        if (result < 0)
            return result;
        return Os.InTask(_tasks, Source, taskName, path ?? "", () => work(space));
    }

    #endregion

    #region Listing and reading

    public List<SystemFile> GetFiles(int packageId, string path, bool includeFiles)
    {
        var space = Read(packageId);
        var files = space.Os.GetFiles(space.Full(NormalizeOrThrow(path))) ?? [];
        return files.Where(f => includeFiles || f.IsDirectory).Select(f => ToRelative(space, f)).ToList();
    }

    public List<SystemFile> GetFilesPaged(int packageId, string path, int startRow, int maximumRows)
    {
        var space = Read(packageId);
        return (space.Os.GetFilesPaged(space.Full(NormalizeOrThrow(path)), startRow, maximumRows) ?? [])
            .Select(f => ToRelative(space, f)).ToList();
    }

    public int GetFilesPagedCount(int packageId, string path)
    {
        var result = Open(packageId, false, true, out var space);
        if (result < 0)
            return result;
        var relative = Normalize(path);
        return relative == null ? ErrorInvalidPath : space.Os.GetFilesPagedCount(space.Full(relative));
    }

    /// <summary>The files in the space's home folder and below; 0 where the space has no OS service or home folder yet.</summary>
    public int GetFilesCountRecursive(int packageId)
    {
        var result = Open(packageId, false, false, out var space);
        if (result is Os.ErrorNoOsService or ErrorNoHomeFolder)
            return 0;
        if (result < 0)
            return result;
        return (space.Os.GetFilesRecursive(space.Home, space.Home) ?? []).Count(f => !f.IsDirectory);
    }

    /// <summary>The files with their content, each under its path in the space ("/"-separated, as an archive names it).</summary>
    public List<SystemFileData> GetFilesByPaths(int packageId, string[] paths)
    {
        var space = Read(packageId);
        var full = (paths ?? []).Select(p => space.Full(NormalizeOrThrow(p))).ToArray();
        return (space.Os.GetFilesByPaths(full) ?? []).Select(f => new SystemFileData
        {
            Path = space.Relative(f.Path).TrimStart('\\').Replace('\\', '/'),
            Data = f.Data,
        }).ToList();
    }

    public byte[] GetFileBinaryContent(int packageId, string path)
    {
        var space = Read(packageId);
        return space.Os.GetFileBinaryContent(space.Full(NormalizeOrThrow(path)));
    }

    public byte[] GetFileBinaryContentUsingEncoding(int packageId, string path, string encoding)
    {
        var space = Read(packageId);
        return space.Os.GetFileBinaryContentUsingEncoding(space.Full(NormalizeOrThrow(path)), encoding);
    }

    public byte[] GetFileBinaryChunk(int packageId, string path, int offset, int length)
    {
        var space = Read(packageId);
        return space.Os.GetFileBinaryChunk(space.Full(NormalizeOrThrow(path)), offset, length);
    }

    #endregion

    #region Changes

    /// <summary>A new file or folder: the name must be free (neither a file nor a folder holds it).</summary>
    private int CreateNew(int packageId, string taskName, string path, Action<OperatingSystemProxy, string> create) =>
        Normalize(path) is not { Length: > 0 } relative ? ErrorInvalidPath : Change(packageId, taskName, path, space =>
        {
            var full = space.Full(relative);
            if (space.Os.FileExists(full) || space.Os.DirectoryExists(full))
                return ErrorFileExists;
            create(space.Os, full);
            return 0;
        });

    public int CreateFile(int packageId, string path) => CreateNew(packageId, "CREATE_FILE", path, (os, full) => os.CreateFile(full));

    public int CreateFolder(int packageId, string path) => CreateNew(packageId, "CREATE_FOLDER", path, (os, full) => os.CreateDirectory(full));

    public int CreateAccessDatabase(int packageId, string databasePath) =>
        CreateNew(packageId, "CREATE_ACCESS_DATABASE", databasePath, (os, full) => os.CreateAccessDatabase(full));

    public int UpdateFileBinaryContent(int packageId, string path, byte[] content) =>
        Normalize(path) is not { Length: > 0 } relative ? ErrorInvalidPath : Change(packageId, "UPDATE_BINARY_CONTENT", path, space =>
        {
            space.Os.UpdateFileBinaryContent(space.Full(relative), content ?? []);
            return 0;
        });

    public int UpdateFileBinaryContentUsingEncoding(int packageId, string path, byte[] content, string encoding) =>
        Normalize(path) is not { Length: > 0 } relative ? ErrorInvalidPath : Change(packageId, "UPDATE_BINARY_CONTENT", path, space =>
        {
            space.Os.UpdateFileBinaryContentUsingEncoding(space.Full(relative), content ?? [], encoding);
            return 0;
        });

    /// <summary>One chunk of an upload: no task of its own, the upload being many of them.</summary>
    public int AppendFileBinaryChunk(int packageId, string path, byte[] chunk)
    {
        var relative = Normalize(path);
        if (relative is not { Length: > 0 })
            return ErrorInvalidPath;
        var result = Open(packageId, true, true, out var space);
        if (result < 0)
            return result;
        space.Os.AppendFileBinaryContent(space.Full(relative), chunk ?? []);
        return 0;
    }

    /// <summary>The paths, each inside the home folder and none the home folder itself; null where one is not.</summary>
    private static List<string>? NormalizeAll(string[] files)
    {
        var result = (files ?? []).Select(Normalize).ToList();
        return result.Count == 0 || result.Any(r => r is not { Length: > 0 }) ? null : result!;
    }

    public int DeleteFiles(int packageId, string[] files) =>
        NormalizeAll(files) is not { } relative ? ErrorInvalidPath : Change(packageId, "DELETE_FILES", string.Join(", ", relative), space =>
        {
            space.Os.DeleteFiles(relative.Select(space.Full).ToArray());
            return 0;
        });

    public int RenameFile(int packageId, string oldPath, string newPath)
    {
        if (Normalize(oldPath) is not { Length: > 0 } from || Normalize(newPath) is not { Length: > 0 } to)
            return ErrorInvalidPath;
        return Change(packageId, "RENAME_FILE", from, space =>
        {
            var target = space.Full(to);
            if (space.Os.FileExists(target) || space.Os.DirectoryExists(target))
                return ErrorFileExists;
            space.Os.MoveFile(space.Full(from), target);
            return 0;
        });
    }

    /// <summary>Each file to the folder under its name; a folder may not go into itself.</summary>
    private int Transfer(int packageId, string taskName, string[] files, string destFolder, Action<OperatingSystemProxy, string, string> transfer)
    {
        var destination = Normalize(destFolder);
        if (NormalizeAll(files) is not { } relative || destination == null
            || relative.Any(f => destination.Equals(f, StringComparison.OrdinalIgnoreCase) || destination.StartsWith(f + "\\", StringComparison.OrdinalIgnoreCase)))
            return ErrorInvalidPath;
        return Change(packageId, taskName, "\\" + destination, space =>
        {
            foreach (var file in relative)
                transfer(space.Os, space.Full(file), space.Full(destination.Length == 0 ? NameOf(file) : destination + "\\" + NameOf(file)));
            return 0;
        });
    }

    public int MoveFiles(int packageId, string[] files, string destFolder) =>
        Transfer(packageId, "MOVE_FILES", files, destFolder, (os, from, to) => os.MoveFile(from, to));

    public int CopyFiles(int packageId, string[] files, string destFolder) =>
        Transfer(packageId, "COPY_FILES", files, destFolder, (os, from, to) => os.CopyFile(from, to));

    /// <summary>Empties the folder: its files, and with <paramref name="recursive"/> its folders too; the folder stays.</summary>
    public int CleanDirectory(int packageId, string path, bool recursive) =>
        Normalize(path) is not { } relative ? ErrorInvalidPath : Change(packageId, "CLEAN_DIRECTORY", path, space =>
        {
            var full = space.Full(relative);
            var targets = (space.Os.GetFiles(full) ?? []).Where(f => recursive || !f.IsDirectory)
                .Select(f => space.Full(relative.Length == 0 ? f.Name : relative + "\\" + f.Name)).ToArray();
            if (targets.Length > 0)
                space.Os.DeleteFiles(targets);
            return 0;
        });

    #endregion

    #region Background jobs

    /// <summary>Checks that the caller reaches the space now; the job itself reports in its task.</summary>
    private void StartJob(int packageId, string taskName, string itemName, Action<FilesController> work)
    {
        if (Os.CheckPackage(_db, _security, packageId, true) == Os.ErrorAccessDenied)
            throw new UnauthorizedAccessException($"The signed-in user may not access space {packageId}.");
        BackgroundController.Start(_scopes, _security, Source, taskName, itemName,
            services => work(ActivatorUtilities.CreateInstance<FilesController>(services)));
    }

    /// <summary>
    /// Zips the files into the archive, in the background; files of one folder go into the archive under their
    /// names, files of several folders under their paths in the space.
    /// </summary>
    public void ZipFilesTask(int packageId, string[] files, string archivePath) =>
        StartJob(packageId, "ZIP_FILES", archivePath ?? "", job => job.Zip(packageId, files, archivePath));

    internal void Zip(int packageId, string[] files, string archivePath)
    {
        var space = Read(packageId, true);
        var archive = NormalizeOrThrow(archivePath);
        var relative = NormalizeAll(files) ?? throw new ArgumentException("The files to zip are missing or leave the space's home folder.", nameof(files));
        var folders = relative.Select(Parent).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        var root = folders.Count == 1 ? folders[0] : "";
        var names = relative.Select(f => root.Length == 0 ? f : f[(root.Length + 1)..]).ToArray();
        space.Os.ZipFiles(space.Full(archive), space.Full(root), names);
        _tasks.Write($"{names.Length} file(s) zipped into \\{archive}.");
    }

    /// <summary>Unzips each archive into its own folder, in the background.</summary>
    public void UnzipFilesTask(int packageId, string[] files) =>
        StartJob(packageId, "UNZIP_FILES", string.Join(", ", files ?? []), job => job.Unzip(packageId, files));

    /// <summary>Unzips each archive into the folder given, else into its own folder.</summary>
    internal void Unzip(int packageId, string[] files, string? folder = null)
    {
        var space = Read(packageId, true);
        var relative = NormalizeAll(files) ?? throw new ArgumentException("The archives are missing or leave the space's home folder.", nameof(files));
        var destination = folder == null ? null : NormalizeOrThrow(folder);
        foreach (var archive in relative)
        {
            var written = space.Os.UnzipFiles(space.Full(archive), space.Full(destination ?? Parent(archive))) ?? [];
            _tasks.Write($"\\{archive}: {written.Length} file(s) unzipped.");
        }
    }

    /// <summary>
    /// Counts, in the background, the bytes in the space's home folder into its OS disk space (what the
    /// "OS.Diskspace" quota reads); refused at once where the space has no OS service.
    /// </summary>
    public int CalculatePackageDiskspace(int packageId)
    {
        var check = Os.CheckPackage(_db, _security, packageId, false);
        if (check < 0)
            return check;
        if (ServiceProxyFactory.GetPackageServiceId(_db, packageId, Os.OsGroup) == 0)
            return Os.ErrorNoOsService;
        var name = _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.PackageName).FirstOrDefault() ?? "";
        BackgroundController.Start(_scopes, _security, Source, "CALCULATE_DISKSPACE", name,
            services => ActivatorUtilities.CreateInstance<FilesController>(services).CountDiskspace(packageId));
        return 0;
    }

    private void CountDiskspace(int packageId)
    {
        var space = Read(packageId);
        var bytes = (space.Os.GetFilesRecursive(space.Home, space.Home) ?? []).Where(f => !f.IsDirectory)
            .Sum(f => f.SizeInBytes > 0 ? f.SizeInBytes : f.Size);
        var groupId = _db.ResourceGroups.Where(g => g.GroupName == Os.OsGroup).Select(g => (int?)g.GroupID).FirstOrDefault()
            ?? throw new InvalidOperationException("The resource group OS is not found.");
        var row = _db.PackagesDiskspace.FirstOrDefault(d => d.PackageID == packageId && d.GroupID == groupId);
        if (row == null)
            _db.PackagesDiskspace.Add(new PackagesDiskspaceEntity { PackageID = packageId, GroupID = groupId, DiskSpace = bytes });
        else
            row.DiskSpace = bytes;
        _db.SaveChanges();
        _tasks.Write($"{bytes / (1024 * 1024)} MB in {space.Home}.");
    }

    #endregion

    #region Permissions and quotas

    /// <summary>The space's system users and groups, whose access to a folder the permissions page shows and sets.</summary>
    private UserPermission[] SpaceAccounts(int packageId)
    {
        var prefixes = new[] { typeof(SystemUser).FullName!, typeof(SystemGroup).FullName! };
        var typeIds = _db.ServiceItemTypes.Where(t => t.TypeName != null).ToList()
            .Where(t => prefixes.Any(p => t.TypeName == p || t.TypeName!.StartsWith(p + ","))).Select(t => t.ItemTypeID).ToList();
        return _db.ServiceItems.Where(i => i.PackageID == packageId && i.ItemTypeID != null && typeIds.Contains(i.ItemTypeID.Value))
            .OrderBy(i => i.ItemName).Select(i => i.ItemName).ToList()
            .Select(n => new UserPermission { AccountName = n, DisplayName = n }).ToArray();
    }

    private string? UsersOu(int serviceId) => Os.ServiceSettings(_db, serviceId).GetValueOrDefault("ADUsersOU");

    public UserPermission[] GetFilePermissions(int packageId, string path)
    {
        var space = Read(packageId);
        return space.Os.GetGroupPermissions(space.Full(NormalizeOrThrow(path)), SpaceAccounts(packageId), UsersOu(space.ServiceId)!) ?? [];
    }

    public int SetFilePermissions(int packageId, string path, UserPermission[] users, bool resetChildPermissions) =>
        Normalize(path) is not { } relative ? ErrorInvalidPath : Change(packageId, "SET_PERMISSIONS", path, space =>
        {
            space.Os.GrantGroupPermissions(space.Full(relative), users ?? [], UsersOu(space.ServiceId)!, resetChildPermissions);
            return 0;
        });

    /// <summary>
    /// Sets the FSRM hard quota of the home folder of the space and of each space below it to its "OS.Diskspace"
    /// quota (no quota where that is unlimited), on each OS service that doesn't turn EnableHardQuota off; an
    /// administrator's job.
    /// </summary>
    public int ApplyEnableHardQuotaFeature(int packageId)
    {
        if (!_security.IsAdministrator)
            return Os.ErrorAccessDenied;
        var check = Os.CheckPackage(_db, _security, packageId, false);
        if (check < 0)
            return check;
        return Os.InTask(_tasks, Source, "APPLY_ENABLEHARDQUOTAFEATURE", packageId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), () =>
        {
            foreach (var id in Packages.PackageController.NestedPackageIds(_db, packageId))
            {
                if (Open(id, false, true, out var space) < 0)
                    continue;
                var settings = Os.ServiceSettings(_db, space.ServiceId);
                if (bool.TryParse(settings.GetValueOrDefault("EnableHardQuota"), out var enabled) && !enabled)
                    continue;
                var quota = _packages.GetPackageQuota(id, "OS.Diskspace");
                if (quota == null)
                    continue;
                var unlimited = quota.QuotaAllocatedValue == -1;
                space.Os.SetQuotaLimitOnFolder(space.Home, unlimited ? QuotaType.NoQuota : QuotaType.Hard,
                    unlimited ? "0" : quota.QuotaAllocatedValue + "MB", 0,
                    settings.GetValueOrDefault("WmiUserName")!, settings.GetValueOrDefault("WmiPassword")!);
                _tasks.Write($"{space.Home}: {(unlimited ? "no quota" : quota.QuotaAllocatedValue + " MB")}.");
            }
            return 0;
        });
    }

    #endregion
}
