using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Cryptography;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Code.OperatingSystems
{
    /// <summary>
    /// A server's operating system (sessions, processes, services, event logs, reboot) for the administrator, and a
    /// space's ODBC data sources. The work runs on the provider of the OS service (of the server, or the space's)
    /// through Core.Server; the Enterprise Server keeps each DSN as a service item of the space, its settings as the
    /// item's properties (passwords encrypted), counted against the space's "OS.ODBC" quota. Changes run as tasks, so
    /// that the audit log shows them; a refused change answers a negative code, a failed provider call throws.
    /// </summary>
    public class OperatingSystemController : IOperatingSystemController
    {
        internal const string OsGroup = "OS";
        internal const string OdbcQuota = "OS.ODBC";

        public const int ErrorAccessDenied = PackageController.ErrorAccessDenied;
        public const int ErrorPackageNotFound = PackageController.ErrorPackageNotFound;
        public const int ErrorQuotaExceeded = PackageController.ErrorQuotaExceeded;
        public const int ErrorItemNotFound = PackageController.ErrorItemNotFound;
        public const int ErrorPackageNotActive = -3100;
        public const int ErrorNoOsService = -3101;
        public const int ErrorNameEmpty = -3102;
        public const int ErrorItemExists = -3103;

        private const string DsnTask = "ODBC_DSN";
        private const string ServerTask = "SERVER";

        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;
        private readonly IPackageController _packages;
        private readonly ITaskManager _tasks;
        private readonly ICryptoController _crypto;

        public OperatingSystemController(EnterpriseServerContext db, SecurityContext security, IPackageController packages,
            ITaskManager tasks, ICryptoController crypto)
        {
            _db = db;
            _security = security;
            _packages = packages;
            _tasks = tasks;
            _crypto = crypto;
        }

        #region Shared with the files service

        /// <summary>
        /// 0 when the caller reaches the space's owner, else a negative code; a change (write) is also refused on a
        /// suspended or cancelled space, except to an administrator.
        /// </summary>
        internal static int CheckPackage(EnterpriseServerContext db, SecurityContext security, int packageId, bool write)
        {
            var package = db.Packages.Where(p => p.PackageID == packageId).Select(p => new { p.UserID, p.StatusID }).FirstOrDefault();
            if (package == null)
                return ErrorPackageNotFound;
            if (!security.CanAccessUser(db, package.UserID))
                return ErrorAccessDenied;
            if (write && !security.IsAdministrator
                && package.StatusID is (int)PackageStatus.Suspended or (int)PackageStatus.Cancelled)
                return ErrorPackageNotActive;
            return 0;
        }

        /// <summary>Throws where <see cref="CheckPackage"/> refuses a read.</summary>
        internal static void DemandPackage(EnterpriseServerContext db, SecurityContext security, int packageId)
        {
            var result = CheckPackage(db, security, packageId, false);
            if (result == ErrorAccessDenied)
                throw new UnauthorizedAccessException($"The signed-in user may not access space {packageId}.");
            if (result < 0)
                throw new InvalidOperationException($"Space {packageId} is not found.");
        }

        /// <summary>
        /// The ServiceItemTypes row of the provider item class, matched by its type name; added (in the OS group) where
        /// a new database holds none yet, so that the space's items of it can be kept and counted.
        /// </summary>
        internal static int ItemTypeId(EnterpriseServerContext db, Type type) => SpaceItems.TypeId(db, type, OsGroup);

        /// <summary>The service's settings as its provider gets them (the provider's defaults under the service's own).</summary>
        internal static Dictionary<string, string> ServiceSettings(EnterpriseServerContext db, int serviceId) =>
            ServiceProxyFactory.GetProviderSettings(db, serviceId)
                .Select(s => s.Split('=', 2))
                .GroupBy(p => p[0], StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.Last().Length > 1 ? g.Last()[1] : "", StringComparer.OrdinalIgnoreCase);

        /// <summary>Runs a change as a task of the audit log; a failure is written to the task and thrown on.</summary>
        internal static T InTask<T>(ITaskManager tasks, string source, string taskName, string itemName, Func<T> work)
        {
            using (tasks.StartTask(source, taskName, itemName))
            {
                try
                {
                    return work();
                }
                catch (Exception ex)
                {
                    tasks.WriteError(ex, ex.Message);
                    throw;
                }
            }
        }

        #endregion

        #region ODBC data sources

        private static bool IsSecret(string name) => name.Contains("Password", StringComparison.OrdinalIgnoreCase);

        private int DsnTypeId => ItemTypeId(_db, typeof(SystemDSN));

        private OperatingSystemProxy PackageOs(int packageId, out int serviceId)
        {
            serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, OsGroup);
            return serviceId == 0 ? null! : ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, serviceId);
        }

        /// <summary>The DSN of the item, its secrets left out unless <paramref name="withSecrets"/>.</summary>
        private SystemDSN ToDsn(ServiceItemsEntity item, bool withSecrets)
        {
            var dsn = new SystemDSN
            {
                Id = item.ItemID,
                TypeId = item.ItemTypeID ?? 0,
                PackageId = item.PackageID ?? 0,
                ServiceId = item.ServiceID ?? 0,
                Name = item.ItemName!,
                GroupName = OsGroup,
                CreatedDate = item.CreatedDate ?? default,
            };
            foreach (var property in _db.ServiceItemProperties.Where(p => p.ItemID == item.ItemID).ToList())
                dsn.Properties[property.PropertyName] = !IsSecret(property.PropertyName) ? property.PropertyValue
                    : withSecrets ? CryptoUtils.DecryptForAgent(property.PropertyValue) : "";
            return dsn;
        }

        private void SaveProperties(int itemId, Dictionary<string, string> properties)
        {
            _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == itemId));
            foreach (var (name, value) in properties ?? new())
                _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity
                {
                    ItemID = itemId,
                    PropertyName = name,
                    PropertyValue = IsSecret(name) ? CryptoUtils.Encrypt(value ?? "", _crypto) : value ?? "",
                });
        }

        private ServiceItemsEntity? FindDsn(int itemId)
        {
            var typeId = DsnTypeId;
            return _db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId && i.ItemTypeID == typeId);
        }

        /// <summary>Table 0 the number of the space's DSNs (and its nested spaces'), table 1 the page.</summary>
        public DataSet GetRawOdbcSourcesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) =>
            _packages.GetRawPackageItemsPaged(packageId, null!, nameof(SystemDSN), 0, true, filterColumn, filterValue, sortColumn, startRow, maximumRows);

        public string[] GetInstalledOdbcDrivers(int packageId)
        {
            DemandPackage(_db, _security, packageId);
            var os = PackageOs(packageId, out var serviceId);
            return serviceId == 0 ? [] : os.GetInstalledOdbcDrivers() ?? [];
        }

        public List<SystemDSN> GetOdbcSources(int packageId, bool recursive)
        {
            DemandPackage(_db, _security, packageId);
            var typeId = DsnTypeId;
            var ids = _packages.GetRawPackageItemsByType(packageId, nameof(SystemDSN), recursive).Tables[0].Rows.Cast<DataRow>()
                .Select(r => Convert.ToInt32(r["ItemID"], CultureInfo.InvariantCulture)).ToList();
            return _db.ServiceItems.Where(i => ids.Contains(i.ItemID) && i.ItemTypeID == typeId).OrderBy(i => i.ItemName).ToList()
                .Select(i => ToDsn(i, false)).ToList();
        }

        public SystemDSN GetOdbcSource(int itemId)
        {
            var item = FindDsn(itemId);
            if (item == null)
                return null!;
            DemandPackage(_db, _security, item.PackageID ?? 0);
            return ToDsn(item, false);
        }

        /// <summary>
        /// Creates the DSN on the space's OS service and keeps it as the space's item; DSN names are the server's, so
        /// a name that the service holds already is refused.
        /// </summary>
        public int AddOdbcSource(SystemDSN item)
        {
            if (item == null || string.IsNullOrWhiteSpace(item.Name))
                return ErrorNameEmpty;
            var check = CheckPackage(_db, _security, item.PackageId, true);
            if (check < 0)
                return check;

            var typeId = DsnTypeId;
            var quota = _packages.GetPackageQuota(item.PackageId, OdbcQuota);
            if (quota != null && quota.QuotaAllocatedValue != -1)
            {
                var spaces = Packages.PackageController.NestedPackageIds(_db, item.PackageId);
                var used = _db.ServiceItems.Count(i => i.PackageID != null && spaces.Contains(i.PackageID.Value) && i.ItemTypeID == typeId);
                if (used >= quota.QuotaAllocatedValue)
                    return ErrorQuotaExceeded;
            }

            var os = PackageOs(item.PackageId, out var serviceId);
            if (serviceId == 0)
                return ErrorNoOsService;
            var name = item.Name.Trim();
            if (_db.ServiceItems.Any(i => i.ServiceID == serviceId && i.ItemTypeID == typeId && i.ItemName == name))
                return ErrorItemExists;

            return InTask(_tasks, DsnTask, "ADD", name, () =>
            {
                item.Name = name;
                item.ServiceId = serviceId;
                os.CreateDSN(item);
                var entity = new ServiceItemsEntity
                {
                    PackageID = item.PackageId,
                    ItemTypeID = typeId,
                    ServiceID = serviceId,
                    ItemName = name,
                    CreatedDate = DateTime.UtcNow,
                };
                _db.ServiceItems.Add(entity);
                _db.SaveChanges();
                SaveProperties(entity.ItemID, item.Properties);
                _db.SaveChanges();
                return entity.ItemID;
            });
        }

        /// <summary>Changes the DSN's settings (not its name); a secret left empty keeps the one stored.</summary>
        public int UpdateOdbcSource(SystemDSN item)
        {
            var entity = item == null ? null : FindDsn(item.Id);
            if (entity == null)
                return ErrorItemNotFound;
            var check = CheckPackage(_db, _security, entity.PackageID ?? 0, true);
            if (check < 0)
                return check;

            var stored = ToDsn(entity, true);
            var properties = new Dictionary<string, string>(item!.Properties ?? new());
            foreach (var (name, value) in stored.Properties.Where(p => IsSecret(p.Key)))
                if (!properties.TryGetValue(name, out var given) || string.IsNullOrEmpty(given))
                    properties[name] = value;

            return InTask(_tasks, DsnTask, "UPDATE", entity.ItemName!, () =>
            {
                item.Name = entity.ItemName!;
                item.PackageId = entity.PackageID ?? 0;
                item.ServiceId = entity.ServiceID ?? 0;
                item.Properties = properties;
                ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, item.ServiceId).UpdateDSN(item);
                SaveProperties(entity.ItemID, properties);
                _db.SaveChanges();
                return 0;
            });
        }

        public int DeleteOdbcSource(int itemId)
        {
            var entity = FindDsn(itemId);
            if (entity == null)
                return ErrorItemNotFound;
            var check = CheckPackage(_db, _security, entity.PackageID ?? 0, true);
            if (check < 0)
                return check;

            return InTask(_tasks, DsnTask, "DELETE", entity.ItemName!, () =>
            {
                ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, entity.ServiceID ?? 0).DeleteDSN(entity.ItemName!);
                _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == itemId));
                _db.ServiceItems.Remove(entity);
                _db.SaveChanges();
                return 0;
            });
        }

        #endregion

        #region The server's operating system

        /// <summary>Whether the file server's FSRM is installed where the OS service runs (its settings page asks).</summary>
        public bool CheckFileServicesInstallation(int serviceId)
        {
            DemandAdministrator();
            return ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, serviceId).CheckFileServicesInstallation();
        }

        private void DemandAdministrator()
        {
            if (!_security.IsAdministrator)
                throw new UnauthorizedAccessException("Only an administrator works on a server's operating system.");
        }

        /// <summary>
        /// The server's OS: through its OS service's provider where it has one, else the server with no provider
        /// named (Core.Server then answers that none is configured).
        /// </summary>
        internal OperatingSystemProxy ServerOs(int serverId)
        {
            DemandAdministrator();
            var serviceId = (from s in _db.Services
                             join p in _db.Providers on s.ProviderID equals p.ProviderID
                             join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                             where s.ServerID == serverId && g.GroupName == OsGroup
                             orderby s.ServiceID
                             select s.ServiceID).FirstOrDefault();
            return serviceId > 0
                ? ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, serviceId)
                : ServiceProxyFactory.GetServerProxy<OperatingSystemProxy>(_db, serverId);
        }

        private string ServerName(int serverId) =>
            _db.Servers.Where(s => s.ServerID == serverId).Select(s => s.ServerName).FirstOrDefault() ?? serverId.ToString(CultureInfo.InvariantCulture);

        /// <summary>A change to the server, as a task named after it; an administrator's alone.</summary>
        private int ServerChange(int serverId, string taskName, Action<OperatingSystemProxy> work)
        {
            if (!_security.IsAdministrator)
                return ErrorAccessDenied;
            if (!_db.Servers.Any(s => s.ServerID == serverId))
                return PackageController.ErrorServiceNotFound;
            return InTask(_tasks, ServerTask, taskName, ServerName(serverId), () =>
            {
                work(ServerOs(serverId));
                return 0;
            });
        }

        public int RebootSystem(int serverId) => ServerChange(serverId, "REBOOT", os => os.RebootSystem());

        public TerminalSession[] GetTerminalServicesSessions(int serverId) => ServerOs(serverId).GetTerminalServicesSessions() ?? [];

        public int CloseTerminalServicesSession(int serverId, int sessionId) =>
            ServerChange(serverId, "RESET_TERMINAL_SESSION", os => os.CloseTerminalServicesSession(sessionId));

        public SystemProcess[] GetSystemProcesses(int serverId) => ServerOs(serverId).GetSystemProcesses() ?? [];

        public int TerminateSystemProcess(int serverId, int pid) =>
            ServerChange(serverId, "TERMINATE_SYSTEM_PROCESS", os => os.TerminateSystemProcess(pid));

        public SystemService[] GetSystemServices(int serverId) => ServerOs(serverId).GetSystemServices() ?? [];

        public int ChangeSystemServiceStatus(int serverId, string id, SystemServiceStatus status) =>
            ServerChange(serverId, "CHANGE_WINDOWS_SERVICE_STATUS", os => os.ChangeSystemServiceStatus(id, status));

        public string[] GetLogNames(int serverId) => ServerOs(serverId).GetLogNames() ?? [];

        public SystemLogEntry[] GetLogEntries(int serverId, string logName) => ServerOs(serverId).GetLogEntries(logName) ?? [];

        public SystemLogEntriesPaged GetLogEntriesPaged(int serverId, string logName, int startRow, int maximumRows) =>
            ServerOs(serverId).GetLogEntriesPaged(logName, startRow, maximumRows);

        public SystemLogEntriesPaged GetLogEntriesPagedExt(int serverId, string logName, SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows) =>
            ServerOs(serverId).GetLogEntriesPagedExt(logName, entryType, filterColumn, filterValue, startRow, maximumRows);

        public int ClearLog(int serverId, string logName) => ServerChange(serverId, "CLEAR_EVENT_LOG", os => os.ClearLog(logName));

        #endregion
    }
}
