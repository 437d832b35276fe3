using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.DatabaseServers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Files;
using TalleRex.EnterpriseServer.Code.MailServers;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.Database;

namespace TalleRex.EnterpriseServer.Code.DatabaseServers;

/// <summary>
/// The databases and database logins of a space, kept by the provider of the space's service of the group that
/// the page names (MySQL, MsSqlServer...). Each is a service item of the space; the group's "Databases" and
/// "Users" quotas count those on the group's services. A login's password is kept encrypted with its item, so that
/// the database browser can log it on and an update may keep it.
/// </summary>
public class DatabaseServerController : IDatabaseServerController
{
    public const int ErrorAccessDenied = PackageController.ErrorAccessDenied;
    public const int ErrorQuotaExceeded = PackageController.ErrorQuotaExceeded;
    public const int ErrorItemNotFound = PackageController.ErrorItemNotFound;
    public const int ErrorServiceNotFound = PackageController.ErrorServiceNotFound;
    public const int ErrorResourceUnavailable = -1500;
    public const int ErrorItemExists = -1501;
    public const int ErrorInvalidName = -1502;
    public const int ErrorPasswordEmpty = -1503;

    private const string TaskSource = "SQL";
    private const string PasswordProperty = "Password";
    private const string HostsProperty = "Hosts";
    private const string StateProperty = "SuspendedState";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IPackageController _packages;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly IFilesController _files;

    public DatabaseServerController(EnterpriseServerContext db, SecurityContext security, IPackageController packages,
        IUserController users, ITaskManager tasks, IFilesController files)
    {
        _files = files;
        _db = db;
        _security = security;
        _packages = packages;
        _users = users;
        _tasks = tasks;
    }

    #region Policies and service settings

    public UserSettings GetMsSqlPolicy(int userId) => _users.GetUserSettings(userId, UserSettings.MSSQL_POLICY);

    public UserSettings GetMySqlPolicy(int userId) => _users.GetUserSettings(userId, UserSettings.MYSQL_POLICY);

    /// <summary>MySQL on Linux has no policy of its own: the MySQL policy applies.</summary>
    public UserSettings GetMySqlLinuxPolicy(int userId) => _users.GetUserSettings(userId, UserSettings.MYSQL_POLICY);

    private static MySqlServiceHostConfig HostConfig(Dictionary<string, string> settings) => new()
    {
        Restricted = bool.TryParse(settings.GetValueOrDefault("ChkAccessSpecifiedHosts"), out var restricted) && restricted,
        AllowedHosts = (settings.GetValueOrDefault("AllowedHosts") ?? "")
            .Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries),
    };

    /// <summary>The hosts that the space's service of the group lets its logins connect from (its settings page's).</summary>
    public MySqlServiceHostConfig GetMySqlServiceHostConfig(int packageId, string groupName)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, groupName);
        return serviceId == 0 ? new MySqlServiceHostConfig { AllowedHosts = [] }
            : HostConfig(OperatingSystemController.ServiceSettings(_db, serviceId));
    }

    /// <summary>
    /// Gives every login of the service the hosts that its settings allow now: the allowed hosts when access is
    /// restricted, any host ("%") when not. An administrator's job, after the settings page changed them.
    /// </summary>
    public void SyncServiceUserHosts(int serviceId)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may change the hosts of a service's logins.");
        var config = HostConfig(OperatingSystemController.ServiceSettings(_db, serviceId));
        var hosts = config.Restricted ? config.AllowedHosts ?? [] : ["%"];
        var typeId = UserTypeId;
        var logins = _db.ServiceItems.Where(i => i.ServiceID == serviceId && i.ItemTypeID == typeId).ToList();
        if (logins.Count == 0)
            return;
        OperatingSystemController.InTask(_tasks, TaskSource, "SYNC_USER_HOSTS", serviceId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), () =>
        {
            var sql = Proxy(serviceId);
            foreach (var login in logins)
            {
                sql.UpdateUserHosts(new SqlUser { Name = login.ItemName!, Hosts = hosts });
                SpaceItems.SetProperties(_db, login.ItemID, new Dictionary<string, string?> { [HostsProperty] = string.Join(",", hosts) });
            }
            return 0;
        });
    }

    /// <summary>
    /// How the page opens the service's database browser: its URL, with the browse parameters as the query (GET) or
    /// the form (POST). The logon script fills the parameters' #USER# and #PASSWORD# with a login of the space.
    /// </summary>
    public DatabaseBrowserConfiguration GetDatabaseBrowserConfiguration(int packageId, string groupName) =>
        BrowserConfiguration(packageId, groupName, null, null);

    public DatabaseBrowserConfiguration GetDatabaseBrowserLogonScript(int packageId, string groupName, string username)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        var typeId = UserTypeId;
        var login = SpaceItems.InSpace(_db, packageId, typeId, true).FirstOrDefault(i => i.ItemName == username && InGroup(i, groupName));
        if (login == null)
            return new DatabaseBrowserConfiguration { Enabled = false };
        return BrowserConfiguration(packageId, groupName, username, StoredPassword(login) ?? "");
    }

    private DatabaseBrowserConfiguration BrowserConfiguration(int packageId, string groupName, string? user, string? password)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, groupName);
        if (serviceId == 0)
            return new DatabaseBrowserConfiguration { Enabled = false };
        var settings = OperatingSystemController.ServiceSettings(_db, serviceId);
        var url = settings.GetValueOrDefault("BrowseUrl") ?? "";
        var method = string.IsNullOrEmpty(settings.GetValueOrDefault("BrowseMethod")) ? "POST" : settings["BrowseMethod"].ToUpperInvariant();
        var parameters = settings.GetValueOrDefault("BrowseParameters") ?? "";
        if (user != null)
            parameters = parameters.Replace("#USER#", Uri.EscapeDataString(user), StringComparison.OrdinalIgnoreCase)
                .Replace("#PASSWORD#", Uri.EscapeDataString(password ?? ""), StringComparison.OrdinalIgnoreCase);
        var get = method == "GET" && parameters.Length > 0 ? url + (url.Contains('?') ? "&" : "?") + parameters : url;
        return new DatabaseBrowserConfiguration
        {
            Enabled = url.Length > 0,
            Method = method,
            GetData = get,
            PostData = method == "POST" ? parameters : "",
            NewWindow = true,
        };
    }

    #endregion

    #region Items

    private int DatabaseTypeId => SpaceItems.TypeId(_db, typeof(SqlDatabase), Base.Servers.ResourceGroups.MySQL);

    private int UserTypeId => SpaceItems.TypeId(_db, typeof(SqlUser), Base.Servers.ResourceGroups.MySQL);

    private DatabaseServerProxy Proxy(int serviceId) => ServiceProxyFactory.GetServiceProxy<DatabaseServerProxy>(_db, serviceId);

    /// <summary>The resource group of the service, which the item's quotas and pages go by.</summary>
    private string GroupOfService(int? serviceId) =>
        (from s in _db.Services
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where s.ServiceID == serviceId
         select g.GroupName).FirstOrDefault() ?? "";

    private bool InGroup(ServiceItemsEntity item, string? groupName) =>
        string.IsNullOrEmpty(groupName) || string.Equals(GroupOfService(item.ServiceID), groupName, StringComparison.OrdinalIgnoreCase);

    private List<ServiceItemsEntity> ItemsOf(int packageId, int typeId, string? groupName, bool recursive)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return SpaceItems.InSpace(_db, packageId, typeId, recursive).Where(i => InGroup(i, groupName)).ToList();
    }

    private ServiceItemsEntity? ReadItem(int itemId, int typeId)
    {
        var item = SpaceItems.Find(_db, itemId, typeId);
        if (item != null)
            OperatingSystemController.DemandPackage(_db, _security, item.PackageID ?? 0);
        return item?.ServiceID == null ? null : item;
    }

    private int ItemForChange(int itemId, int typeId, out ServiceItemsEntity item)
    {
        item = SpaceItems.Find(_db, itemId, typeId)!;
        if (item == null || item.ServiceID == null)
            return ErrorItemNotFound;
        return OperatingSystemController.CheckPackage(_db, _security, item.PackageID ?? 0, true);
    }

    /// <summary>0 when the space may hold one more item of the type in the group under "group.Databases"/"group.Users".</summary>
    private int CheckQuota(int packageId, string groupName, string quotaSuffix, int typeId)
    {
        var quota = _packages.GetPackageQuota(packageId, groupName + "." + quotaSuffix);
        if (quota == null || quota.QuotaAllocatedValue == -1)
            return 0;
        var used = SpaceItems.InSpace(_db, packageId, typeId, true).Count(i => InGroup(i, groupName));
        return used >= quota.QuotaAllocatedValue ? ErrorQuotaExceeded : 0;
    }

    /// <summary>Database and login names are the server's: letters, digits and the underscore, as the engines all take them.</summary>
    private static bool ValidName(string? name) =>
        !string.IsNullOrWhiteSpace(name) && name.Length <= 64 && name.All(c => char.IsAsciiLetterOrDigit(c) || c == '_' || c == '-');

    private string? StoredPassword(ServiceItemsEntity item) =>
        SpaceItems.Properties(_db, item.ItemID).TryGetValue(PasswordProperty, out var value) && value.Length > 0
            ? CryptoUtils.DecryptForAgent(value) : null;

    /// <summary>The names of the space's items of the type on the same service, as the provider knows them.</summary>
    private string[] NamesOnService(int packageId, int serviceId, int typeId) =>
        _db.ServiceItems.Where(i => i.PackageID == packageId && i.ServiceID == serviceId && i.ItemTypeID == typeId)
            .Select(i => i.ItemName!).ToArray();

    /// <summary>Table 0 the count, table 1 the page of the space's items of the type on its service of the group.</summary>
    private DataSet RawPaged(int packageId, string groupName, string typeName, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, groupName);
        return _packages.GetRawPackageItemsPagedFiltered(packageId, null!, typeName, 0, serviceId == 0 ? int.MaxValue : serviceId, true,
            filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    #endregion

    #region Databases

    private SqlDatabase ToDatabase(ServiceItemsEntity item)
    {
        var database = SpaceItems.Fill(new SqlDatabase(), item, GroupOfService(item.ServiceID));
        var settings = OperatingSystemController.ServiceSettings(_db, item.ServiceID!.Value);
        database.InternalServerName = settings.GetValueOrDefault("InternalAddress")!;
        database.ExternalServerName = settings.GetValueOrDefault("ExternalAddress")!;
        database.UserId = _db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).FirstOrDefault();
        return database;
    }

    public DataSet GetRawSqlDatabasesPaged(int packageId, string groupName, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) =>
        RawPaged(packageId, groupName, nameof(SqlDatabase), filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public List<SqlDatabase> GetSqlDatabases(int packageId, string groupName, bool recursive) =>
        ItemsOf(packageId, DatabaseTypeId, groupName, recursive).Select(ToDatabase).ToList();

    public int GetSqlDatabasesCount(int packageId)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return SpaceItems.Count(_db, packageId, DatabaseTypeId);
    }

    public List<SqlDatabase> GetSqlDatabasesByServiceId(int packageId, int serviceId, string groupName, bool recursive) =>
        ItemsOf(packageId, DatabaseTypeId, groupName, recursive).Where(i => i.ServiceID == serviceId).Select(ToDatabase).ToList();

    /// <summary>The database as the provider reports it (its users and sizes), under the item's ids.</summary>
    public SqlDatabase GetSqlDatabase(int itemId)
    {
        var item = ReadItem(itemId, DatabaseTypeId);
        if (item == null)
            return null!;
        var database = ToDatabase(item);
        var live = Proxy(item.ServiceID!.Value).GetDatabase(item.ItemName!);
        if (live != null)
        {
            database.Users = live.Users;
            database.DataName = live.DataName;
            database.DataSize = live.DataSize;
            database.LogName = live.LogName;
            database.LogSize = live.LogSize;
            database.ApplicationPoolUsers = live.ApplicationPoolUsers;
        }
        return database;
    }

    public int AddSqlDatabase(int packageId, SqlDatabase item, string groupName)
    {
        if (item == null || !ValidName(item.Name?.Trim()))
            return ErrorInvalidName;
        var name = item.Name!.Trim();
        var check = OperatingSystemController.CheckPackage(_db, _security, packageId, true);
        if (check < 0)
            return check;
        var typeId = DatabaseTypeId;
        check = CheckQuota(packageId, groupName, "Databases", typeId);
        if (check < 0)
            return check;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, groupName);
        if (serviceId == 0)
            return ErrorServiceNotFound;
        if (_db.ServiceItems.Any(i => i.ServiceID == serviceId && i.ItemTypeID == typeId && i.ItemName == name))
            return ErrorItemExists;

        return OperatingSystemController.InTask(_tasks, TaskSource, "ADD", name, () =>
        {
            var sql = Proxy(serviceId);
            if (sql.DatabaseExists(name))
                return ErrorResourceUnavailable;
            item.Name = name;
            item.PackageId = packageId;
            item.ServiceId = serviceId;
            item.GroupName = groupName;
            item.Users ??= [];
            sql.CreateDatabase(item);
            return SpaceItems.Add(_db, packageId, serviceId, typeId, name);
        });
    }

    /// <summary>Gives the database the users that the page chose (of the space's logins on the same service).</summary>
    public int UpdateSqlDatabase(int itemId, SqlDatabase item)
    {
        var check = ItemForChange(itemId, DatabaseTypeId, out var entity);
        if (check < 0)
            return check;
        if (item == null)
            return ErrorItemNotFound;
        var logins = NamesOnService(entity.PackageID ?? 0, entity.ServiceID!.Value, UserTypeId);
        return OperatingSystemController.InTask(_tasks, TaskSource, "UPDATE", entity.ItemName!, () =>
        {
            SpaceItems.Fill(item, entity, GroupOfService(entity.ServiceID));
            item.Users = (item.Users ?? []).Where(u => logins.Contains(u, StringComparer.OrdinalIgnoreCase)).ToArray();
            Proxy(entity.ServiceID!.Value).UpdateDatabase(item);
            return 0;
        });
    }

    public int DeleteSqlDatabase(int itemId)
    {
        var check = ItemForChange(itemId, DatabaseTypeId, out var entity);
        if (check < 0)
            return check;
        return OperatingSystemController.InTask(_tasks, TaskSource, "DELETE", entity.ItemName!, () =>
        {
            var sql = Proxy(entity.ServiceID!.Value);
            if (sql.DatabaseExists(entity.ItemName!))
                sql.DeleteDatabase(entity.ItemName!);
            SpaceItems.Remove(_db, itemId);
            return 0;
        });
    }

    /// <summary>
    /// Backs the database up on its server; to download, the path of the backup file there, which the page then
    /// downloads by chunks; else the backup is copied into <paramref name="folderName"/> of the space's files and the
    /// path of the copy is given.
    /// </summary>
    public string BackupSqlDatabase(int itemId, string backupName, bool zipBackup, bool download, string folderName, bool isBacpac)
    {
        var check = ItemForChange(itemId, DatabaseTypeId, out var entity);
        if (check < 0)
            throw new UnauthorizedAccessException($"Database {itemId} may not be backed up ({check}).");
        var name = string.IsNullOrWhiteSpace(backupName) ? entity.ItemName + (isBacpac ? ".bacpac" : ".bak") : backupName.Trim();
        return OperatingSystemController.InTask(_tasks, TaskSource, "BACKUP", entity.ItemName!, () =>
        {
            var source = Proxy(entity.ServiceID!.Value).BackupDatabase(entity.ItemName!, name, zipBackup, isBacpac);
            return download || string.IsNullOrEmpty(source) ? source : CopyToSpaceFolder(entity, source, folderName ?? "");
        });
    }

    private const int ChunkSize = 1 << 20;

    private string CopyToSpaceFolder(ServiceItemsEntity item, string source, string folderName)
    {
        var packageId = item.PackageID ?? 0;
        var folder = folderName.TrimEnd('\\', '/');
        var target = folder + "\\" + global::System.IO.Path.GetFileName(source.Replace('\\', '/'));
        if (folder.Length > 0)
            _files.CreateFolder(packageId, folder);
        _files.DeleteFiles(packageId, [target]);
        CheckWritten(_files.CreateFile(packageId, target), target);
        for (var offset = 0; ; offset += ChunkSize)
        {
            var chunk = GetSqlBackupBinaryChunk(item.ItemID, source, offset, ChunkSize);
            if (chunk == null || chunk.Length == 0)
                break;
            CheckWritten(_files.AppendFileBinaryChunk(packageId, target, chunk), target);
            if (chunk.Length < ChunkSize)
                break;
        }
        return target;
    }

    private static void CheckWritten(int result, string path)
    {
        if (result < 0)
            throw new InvalidOperationException($"{path} could not be written: {BusinessErrorCodes.Localize(result)}");
    }

    public byte[] GetSqlBackupBinaryChunk(int itemId, string path, int offset, int length)
    {
        var item = ReadItem(itemId, DatabaseTypeId) ?? throw new InvalidOperationException($"Database {itemId} is not found.");
        return Proxy(item.ServiceID!.Value).GetTempFileBinaryChunk(path, offset, length);
    }

    public string AppendSqlBackupBinaryChunk(int itemId, string fileName, string path, byte[] chunk)
    {
        var check = ItemForChange(itemId, DatabaseTypeId, out var entity);
        if (check < 0)
            throw new UnauthorizedAccessException($"Database {itemId} may not be restored ({check}).");
        return Proxy(entity.ServiceID!.Value).AppendTempFileBinaryChunk(fileName, path, chunk);
    }

    /// <summary>Restores from the files uploaded to the database server; files of the space's folder are not reachable from it.</summary>
    public int RestoreSqlDatabase(int itemId, string[] uploadedFiles, string[] packageFiles)
    {
        var check = ItemForChange(itemId, DatabaseTypeId, out var entity);
        if (check < 0)
            return check;
        var files = (uploadedFiles ?? []).Concat(packageFiles ?? []).Where(f => !string.IsNullOrWhiteSpace(f)).ToArray();
        if (files.Length == 0)
            return ErrorInvalidName;
        return OperatingSystemController.InTask(_tasks, TaskSource, "RESTORE", entity.ItemName!, () =>
        {
            Proxy(entity.ServiceID!.Value).RestoreDatabase(entity.ItemName!, files);
            return 0;
        });
    }

    public int TruncateSqlDatabase(int itemId)
    {
        var check = ItemForChange(itemId, DatabaseTypeId, out var entity);
        if (check < 0)
            return check;
        return OperatingSystemController.InTask(_tasks, TaskSource, "TRUNCATE", entity.ItemName!, () =>
        {
            Proxy(entity.ServiceID!.Value).TruncateDatabase(entity.ItemName!);
            return 0;
        });
    }

    /// <summary>Takes the database off line; what the provider needs to bring it back is kept with the item.</summary>
    public int SuspendDatabase(int itemId)
    {
        var check = ItemForChange(itemId, DatabaseTypeId, out var entity);
        if (check < 0)
            return check;
        return OperatingSystemController.InTask(_tasks, TaskSource, "SUSPEND", entity.ItemName!, () =>
        {
            var state = Proxy(entity.ServiceID!.Value).SuspendDatabase(entity.ItemName!);
            SpaceItems.SetProperties(_db, itemId, new Dictionary<string, string?> { [StateProperty] = state ?? "" });
            return 0;
        });
    }

    public int ResumeDatabase(int itemId)
    {
        var check = ItemForChange(itemId, DatabaseTypeId, out var entity);
        if (check < 0)
            return check;
        return OperatingSystemController.InTask(_tasks, TaskSource, "RESUME", entity.ItemName!, () =>
        {
            var state = SpaceItems.Properties(_db, itemId).GetValueOrDefault(StateProperty);
            Proxy(entity.ServiceID!.Value).ResumeDatabase(entity.ItemName!, state!);
            SpaceItems.SetProperties(_db, itemId, new Dictionary<string, string?> { [StateProperty] = null });
            return 0;
        });
    }

    public DatabaseState GetDatabaseState(int itemId)
    {
        var item = ReadItem(itemId, DatabaseTypeId);
        return item == null ? DatabaseState.Unknown : Proxy(item.ServiceID!.Value).GetDatabaseState(item.ItemName!);
    }

    /// <summary>The states of the given databases of the space, one call per service; ids not of the space are left out.</summary>
    public Dictionary<int, DatabaseState> GetDatabaseStates(int packageId, string groupName, int[] itemIds)
    {
        var wanted = (itemIds ?? []).ToHashSet();
        var items = ItemsOf(packageId, DatabaseTypeId, groupName, true).Where(i => wanted.Contains(i.ItemID)).ToList();
        var result = new Dictionary<int, DatabaseState>();
        foreach (var byService in items.GroupBy(i => i.ServiceID!.Value))
        {
            var states = Proxy(byService.Key).GetDatabaseStates(byService.Select(i => i.ItemName!).ToArray()) ?? [];
            foreach (var item in byService)
                result[item.ItemID] = states.FirstOrDefault(s => string.Equals(s.DatabaseName, item.ItemName, StringComparison.OrdinalIgnoreCase))?.State
                    ?? DatabaseState.Unknown;
        }
        return result;
    }

    #endregion

    #region Users

    private SqlUser ToUser(ServiceItemsEntity item)
    {
        var user = SpaceItems.Fill(new SqlUser { UseExistingPassword = true }, item, GroupOfService(item.ServiceID));
        var hosts = SpaceItems.Properties(_db, item.ItemID).GetValueOrDefault(HostsProperty);
        user.Hosts = string.IsNullOrEmpty(hosts) ? [] : hosts.Split(',');
        user.UserId = _db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).FirstOrDefault();
        return user;
    }

    public DataSet GetRawSqlUsersPaged(int packageId, string groupName, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) =>
        RawPaged(packageId, groupName, nameof(SqlUser), filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public List<SqlUser> GetSqlUsers(int packageId, string groupName, bool recursive) =>
        ItemsOf(packageId, UserTypeId, groupName, recursive).Select(ToUser).ToList();

    public int GetSqlUsersCountByPackageId(int packageId)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return SpaceItems.Count(_db, packageId, UserTypeId);
    }

    /// <summary>The login with the space's databases that it is a user of, as the provider reports them; no password.</summary>
    public SqlUser GetSqlUser(int itemId)
    {
        var item = ReadItem(itemId, UserTypeId);
        if (item == null)
            return null!;
        var user = ToUser(item);
        var databases = NamesOnService(item.PackageID ?? 0, item.ServiceID!.Value, DatabaseTypeId);
        var live = Proxy(item.ServiceID!.Value).GetUser(item.ItemName!, databases);
        if (live != null)
        {
            user.Databases = live.Databases;
            user.DefaultDatabase = live.DefaultDatabase;
            if (live.Hosts?.Length > 0)
                user.Hosts = live.Hosts;
        }
        user.Password = null!;
        return user;
    }

    public int AddSqlUser(int packageId, SqlUser item, string groupName)
    {
        if (item == null || !ValidName(item.Name?.Trim()))
            return ErrorInvalidName;
        if (string.IsNullOrEmpty(item.Password))
            return ErrorPasswordEmpty;
        var name = item.Name!.Trim();
        var check = OperatingSystemController.CheckPackage(_db, _security, packageId, true);
        if (check < 0)
            return check;
        var typeId = UserTypeId;
        check = CheckQuota(packageId, groupName, "Users", typeId);
        if (check < 0)
            return check;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, groupName);
        if (serviceId == 0)
            return ErrorServiceNotFound;
        if (_db.ServiceItems.Any(i => i.ServiceID == serviceId && i.ItemTypeID == typeId && i.ItemName == name))
            return ErrorItemExists;
        var databases = NamesOnService(packageId, serviceId, DatabaseTypeId);
        var config = HostConfig(OperatingSystemController.ServiceSettings(_db, serviceId));

        return OperatingSystemController.InTask(_tasks, TaskSource, "ADD_USER", name, () =>
        {
            var sql = Proxy(serviceId);
            if (sql.UserExists(name))
                return ErrorResourceUnavailable;
            item.Name = name;
            item.PackageId = packageId;
            item.ServiceId = serviceId;
            item.GroupName = groupName;
            item.Databases = (item.Databases ?? []).Where(d => databases.Contains(d, StringComparer.OrdinalIgnoreCase)).ToArray();
            item.Hosts = AllowedHosts(item.Hosts, config);
            sql.CreateUser(item, item.Password);
            return SpaceItems.Add(_db, packageId, serviceId, typeId, name, new Dictionary<string, string?>
            {
                [PasswordProperty] = CryptoUtils.EncryptForAgent(item.Password),
                [HostsProperty] = string.Join(",", item.Hosts),
            });
        });
    }

    /// <summary>The hosts asked for, kept to those that the service allows when it restricts them; any host when none is asked.</summary>
    private static string[] AllowedHosts(string[]? asked, MySqlServiceHostConfig config)
    {
        var hosts = (asked ?? []).Select(h => h.Trim()).Where(h => h.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        if (config.Restricted)
        {
            var allowed = config.AllowedHosts ?? [];
            hosts = hosts.Length == 0 ? allowed : hosts.Where(h => allowed.Contains(h, StringComparer.OrdinalIgnoreCase)).ToArray();
        }
        return hosts.Length == 0 ? ["%"] : hosts;
    }

    /// <summary>Gives the login the databases chosen (of the space's on its service) and, unless kept, a new password.</summary>
    public int UpdateSqlUser(int itemId, SqlUser item)
    {
        var check = ItemForChange(itemId, UserTypeId, out var entity);
        if (check < 0)
            return check;
        if (item == null)
            return ErrorItemNotFound;
        var databases = NamesOnService(entity.PackageID ?? 0, entity.ServiceID!.Value, DatabaseTypeId);
        return OperatingSystemController.InTask(_tasks, TaskSource, "UPDATE_USER", entity.ItemName!, () =>
        {
            var sql = Proxy(entity.ServiceID!.Value);
            SpaceItems.Fill(item, entity, GroupOfService(entity.ServiceID));
            item.Databases = (item.Databases ?? []).Where(d => databases.Contains(d, StringComparer.OrdinalIgnoreCase)).ToArray();
            sql.UpdateUser(item, databases);
            if (!item.UseExistingPassword && !string.IsNullOrEmpty(item.Password))
            {
                sql.ChangeUserPassword(entity.ItemName!, item.Password);
                SpaceItems.SetProperties(_db, itemId, new Dictionary<string, string?> { [PasswordProperty] = CryptoUtils.EncryptForAgent(item.Password) });
            }
            return 0;
        });
    }

    public int DeleteSqlUser(int itemId)
    {
        var check = ItemForChange(itemId, UserTypeId, out var entity);
        if (check < 0)
            return check;
        var databases = NamesOnService(entity.PackageID ?? 0, entity.ServiceID!.Value, DatabaseTypeId);
        return OperatingSystemController.InTask(_tasks, TaskSource, "DELETE_USER", entity.ItemName!, () =>
        {
            var sql = Proxy(entity.ServiceID!.Value);
            if (sql.UserExists(entity.ItemName!))
                sql.DeleteUser(entity.ItemName!, databases);
            SpaceItems.Remove(_db, itemId);
            return 0;
        });
    }

    public int UpdateSqlUserHosts(int itemId, List<string> hostNames)
    {
        var check = ItemForChange(itemId, UserTypeId, out var entity);
        if (check < 0)
            return check;
        var hosts = AllowedHosts(hostNames?.ToArray(), HostConfig(OperatingSystemController.ServiceSettings(_db, entity.ServiceID!.Value)));
        return SetHosts(entity, hosts);
    }

    public int DeleteSqlUserHost(int itemId, string hostName)
    {
        var check = ItemForChange(itemId, UserTypeId, out var entity);
        if (check < 0)
            return check;
        var hosts = ToUser(entity).Hosts.Where(h => !string.Equals(h, hostName?.Trim(), StringComparison.OrdinalIgnoreCase)).ToArray();
        return SetHosts(entity, hosts.Length == 0 ? ["%"] : hosts);
    }

    private int SetHosts(ServiceItemsEntity entity, string[] hosts) =>
        OperatingSystemController.InTask(_tasks, TaskSource, "UPDATE_USER_HOSTS", entity.ItemName!, () =>
        {
            Proxy(entity.ServiceID!.Value).UpdateUserHosts(new SqlUser { Name = entity.ItemName!, Hosts = hosts });
            SpaceItems.SetProperties(_db, entity.ItemID, new Dictionary<string, string?> { [HostsProperty] = string.Join(",", hosts) });
            return 0;
        });

    public string[] GetSqlUserHosts(int itemId)
    {
        var item = ReadItem(itemId, UserTypeId);
        return item == null ? [] : Proxy(item.ServiceID!.Value).GetUserHosts(item.ItemName!) ?? [];
    }

    /// <summary>
    /// The identities of the space's IIS application pools, which may be given database access; the web service
    /// keeps the pools, so the space's web site items name them (their "ApplicationPool" and "AppPoolIdentity").
    /// </summary>
    public List<Base.ApplicationPool.ApplicationPoolUserInfo> GetApplicationPoolUsers(int packageId, string groupName)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        var spaces = PackageController.NestedPackageIds(_db, packageId);
        var siteIds = (from i in _db.ServiceItems
                       join t in _db.ServiceItemTypes on i.ItemTypeID equals t.ItemTypeID
                       where i.PackageID != null && spaces.Contains(i.PackageID.Value) && t.TypeName!.StartsWith("TalleRex.Providers.Base.Web.WebSite")
                       select i.ItemID).ToList();
        return _db.ServiceItemProperties.Where(p => siteIds.Contains(p.ItemID) && (p.PropertyName == "ApplicationPool" || p.PropertyName == "AppPoolIdentity"))
            .ToList().GroupBy(p => p.ItemID)
            .Select(g => new Base.ApplicationPool.ApplicationPoolUserInfo
            {
                Name = g.FirstOrDefault(p => p.PropertyName == "ApplicationPool")?.PropertyValue ?? "",
                UserName = g.FirstOrDefault(p => p.PropertyName == "AppPoolIdentity")?.PropertyValue
                    ?? g.FirstOrDefault(p => p.PropertyName == "ApplicationPool")?.PropertyValue ?? "",
                IdentityType = "ApplicationPoolIdentity",
            })
            .Where(u => u.Name.Length > 0).DistinctBy(u => u.Name).OrderBy(u => u.Name).ToList();
    }

    #endregion
}
