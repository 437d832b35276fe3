using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.FTP;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;
using Web = TalleRex.EnterpriseServer.Code.WebServers.WebServerController;

namespace TalleRex.EnterpriseServer.Code.FtpServers;

/// <summary>
/// A space's FTP accounts on the provider of its FTP service through Core.Server: each a service item of the space
/// (counted against "FTP.Accounts"), named as on the server (names are the server's, so unique across spaces), its
/// folder held within the space's folder. The password lives on the provider only.
/// </summary>
public class FtpServerController : IFtpServerController
{
    public const int ErrorNoFtpService = -800;
    public const int ErrorAccountExists = -801;
    public const int ErrorNameInvalid = -802;
    public const int ErrorFolderInvalid = -803;
    public const int ErrorPasswordEmpty = -804;

    private const string Group = ResourceGroups.Ftp;
    private const string TaskSource = "FTP_ACCOUNT";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IPackageController _packages;
    private readonly ITaskManager _tasks;

    public FtpServerController(EnterpriseServerContext db, SecurityContext security, IPackageController packages, ITaskManager tasks)
    {
        _db = db;
        _security = security;
        _packages = packages;
        _tasks = tasks;
    }

    private int TypeId => SpaceItems.TypeId(_db, typeof(FtpAccount), Group);

    private FTPServerProxy Proxy(int serviceId) => ServiceProxyFactory.GetServiceProxy<FTPServerProxy>(_db, serviceId);

    private static bool ReadBool(Dictionary<string, string> props, string name) =>
        bool.TryParse(props.GetValueOrDefault(name), out var value) && value;

    private FtpAccount FromRecord(ServiceItemsEntity item)
    {
        var props = SpaceItems.Properties(_db, item.ItemID);
        return new FtpAccount
        {
            Id = item.ItemID,
            TypeId = item.ItemTypeID ?? 0,
            PackageId = item.PackageID ?? 0,
            ServiceId = item.ServiceID ?? 0,
            Name = item.ItemName!,
            GroupName = Group,
            CreatedDate = item.CreatedDate ?? default,
            Folder = props.GetValueOrDefault(nameof(FtpAccount.Folder))!,
            CanRead = ReadBool(props, nameof(FtpAccount.CanRead)),
            CanWrite = ReadBool(props, nameof(FtpAccount.CanWrite)),
            Enabled = !props.ContainsKey(nameof(FtpAccount.Enabled)) || ReadBool(props, nameof(FtpAccount.Enabled)),
            Properties = props,
        };
    }

    private static Dictionary<string, string?> Properties(FtpAccount account) => new()
    {
        [nameof(FtpAccount.Folder)] = account.Folder,
        [nameof(FtpAccount.CanRead)] = account.CanRead.ToString(),
        [nameof(FtpAccount.CanWrite)] = account.CanWrite.ToString(),
        [nameof(FtpAccount.Enabled)] = account.Enabled.ToString(),
    };

    private static bool ValidName(string? name) =>
        !string.IsNullOrWhiteSpace(name) && name.Length <= 64 && name.All(c => char.IsLetterOrDigit(c) || c is '-' or '_' or '.' or '@');

    /// <summary>The FTP sites of the service's server (administrators only).</summary>
    public FtpSite[] GetFtpSites(int serviceId)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may list a service's FTP sites.");
        return Proxy(serviceId).GetSites() ?? [];
    }

    public DataSet GetRawFtpAccountsPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        TypeId.ToString(CultureInfo.InvariantCulture);
        return _packages.GetRawPackageItemsPaged(packageId, Group, $"{typeof(FtpAccount).FullName}, {typeof(FtpAccount).Assembly.GetName().Name}", 0, false,
            filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public List<FtpAccount> GetFtpAccounts(int packageId, bool recursive) =>
        Web.PackageItems(_db, _security, packageId, recursive, TypeId).Select(FromRecord).ToList();

    /// <summary>The accounts of the space and of its nested spaces, as its quota counts them.</summary>
    public int GetFtpAccountsCount(int packageId) => Web.PackageItems(_db, _security, packageId, true, TypeId).Count;

    /// <summary>The account as the provider holds it (enabled, locked), with the record's ids; no password.</summary>
    public FtpAccount GetFtpAccount(int itemId)
    {
        if (Web.CheckItem(_db, _security, itemId, TypeId, false, out _) == Web.ErrorItemNotFound)
            return null!;
        var item = Web.DemandItem(_db, _security, itemId, TypeId);
        var record = FromRecord(item);
        var account = Proxy(record.ServiceId).GetAccount(record.Name);
        if (account == null)
            return record;
        (account.Id, account.TypeId, account.PackageId, account.ServiceId, account.Name, account.GroupName, account.CreatedDate) =
            (record.Id, record.TypeId, record.PackageId, record.ServiceId, record.Name, Group, record.CreatedDate);
        account.Folder = record.Folder ?? account.Folder;
        account.Password = null!;
        foreach (var (key, value) in record.Properties)
            account.Properties.TryAdd(key, value);
        return account;
    }

    /// <summary>
    /// Whether each named account is enabled on the server of the space's FTP service. The portal's list passes
    /// the service's id here, so an id that is no space of the caller's is read as the FTP service's id.
    /// </summary>
    public Task<bool[]> GetFtpAccountsIsEnabledList(string[] accountNames, int packageId)
    {
        var names = accountNames ?? [];
        int serviceId;
        if (Os.CheckPackage(_db, _security, packageId, false) == 0)
            serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, Group);
        else
        {
            // Only the caller's accounts on that service are asked about.
            var typeId = TypeId;
            var own = _db.ServiceItems.Where(i => i.ServiceID == packageId && i.ItemTypeID == typeId && names.Contains(i.ItemName)).ToList()
                .Where(i => i.PackageID != null && Os.CheckPackage(_db, _security, i.PackageID.Value, false) == 0).Select(i => i.ItemName).ToHashSet();
            if (names.Any(n => !own.Contains(n)))
                throw new UnauthorizedAccessException("The signed-in user may not read those FTP accounts.");
            serviceId = packageId;
        }
        if (serviceId == 0 || names.Length == 0)
            return Task.FromResult(names.Select(_ => false).ToArray());
        return Task.FromResult(Proxy(serviceId).GetAccountsIsEnabledList(names) ?? names.Select(_ => false).ToArray());
    }

    /// <summary>
    /// Makes the account on the space's FTP service: refused over "FTP.Accounts", for a name taken on the server,
    /// without a password, or with a folder outside the space's folder (the space's folder when none is given).
    /// </summary>
    public int AddFtpAccount(FtpAccount item)
    {
        if (item == null)
            return ErrorNameInvalid;
        var check = Os.CheckPackage(_db, _security, item.PackageId, true);
        if (check < 0)
            return check;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, item.PackageId, Group);
        if (serviceId == 0)
            return ErrorNoFtpService;
        var name = (item.Name ?? "").Trim();
        if (!ValidName(name))
            return ErrorNameInvalid;
        if (string.IsNullOrEmpty(item.Password))
            return ErrorPasswordEmpty;
        var quota = _packages.GetPackageQuota(item.PackageId, Quotas.FTP_ACCOUNTS);
        if (quota != null && quota.QuotaExhausted)
            return Web.ErrorQuotaExceeded;
        var typeId = TypeId;
        var proxy = Proxy(serviceId);
        if (_db.ServiceItems.Any(i => i.ItemTypeID == typeId && i.ItemName == name && i.ServiceID == serviceId) || proxy.AccountExists(name))
            return ErrorAccountExists;
        var folder = Web.SpacePath(Web.SpaceFolder(_db, item.PackageId, serviceId), item.Folder);
        if (folder == null)
            return ErrorFolderInvalid;
        item.Name = name;
        item.Folder = folder;
        item.ServiceId = serviceId;
        item.Enabled = true;
        return Os.InTask(_tasks, TaskSource, "ADD", name, () =>
        {
            proxy.CreateAccount(item);
            return SpaceItems.Add(_db, item.PackageId, serviceId, typeId, name, Properties(item));
        });
    }

    /// <summary>Writes the folder, rights, state and (unless kept) password; the name stays.</summary>
    public int UpdateFtpAccount(FtpAccount item)
    {
        if (item == null)
            return Web.ErrorItemNotFound;
        var check = Web.CheckItem(_db, _security, item.Id, TypeId, true, out var entity);
        if (check < 0)
            return check;
        var record = FromRecord(entity);
        var folder = string.IsNullOrEmpty(item.Folder) ? record.Folder : Web.SpacePath(Web.SpaceFolder(_db, record.PackageId, record.ServiceId), item.Folder);
        if (folder == null)
            return ErrorFolderInvalid;
        if (!item.UseExistingPassword && string.IsNullOrEmpty(item.Password))
            item.UseExistingPassword = true;
        (item.Name, item.PackageId, item.ServiceId, item.Folder) = (record.Name, record.PackageId, record.ServiceId, folder);
        return Os.InTask(_tasks, TaskSource, "UPDATE", record.Name, () =>
        {
            var proxy = Proxy(record.ServiceId);
            proxy.UpdateAccount(item);
            if (!item.Enabled)
                proxy.DisableAccount(item);
            SpaceItems.SetProperties(_db, entity.ItemID, Properties(item));
            return 0;
        });
    }

    public int DeleteFtpAccount(int itemId)
    {
        var check = Web.CheckItem(_db, _security, itemId, TypeId, true, out var entity);
        if (check < 0)
            return check;
        return Os.InTask(_tasks, TaskSource, "DELETE", entity.ItemName!, () =>
        {
            Proxy(entity.ServiceID ?? 0).DeleteAccount(entity.ItemName!);
            SpaceItems.Remove(_db, itemId);
            return 0;
        });
    }
}
