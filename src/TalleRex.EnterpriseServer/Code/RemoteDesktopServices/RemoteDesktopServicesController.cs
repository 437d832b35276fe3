using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;
using SystemSettingsService = TalleRex.EnterpriseServer.Code.System.ISystemController;

namespace TalleRex.EnterpriseServer.Code.RemoteDesktopServices;

/// <summary>
/// Remote Desktop Services of organizations. The panel keeps the records (RDSCollections, RDSServers, the collections'
/// users, local administrators, profile disks and messages, RDS certificates, Chocolatey sources); the host work goes
/// to the RDS provider of the organization's space on its Core.Server. A session host is free (no organization),
/// given to an organization, then put in one of its collections. Organizations are reached through
/// <see cref="IOrganizationController"/>: a caller sees what it may see of the organization, changes need the space.
/// </summary>
public partial class RemoteDesktopServicesController : IRemoteDesktopServicesController
{
    public const string ErrorCollectionNotFound = "REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_NOT_FOUND";
    public const string ErrorCollectionNameMissing = "REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_NAME_MISSING";
    public const string ErrorCollectionExists = "REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_EXISTS";
    public const string ErrorCollectionServersMissing = "RDS_CREATE_COLLECTION_RDSSERVER_REQUIRED";
    public const string ErrorCollectionsQuota = "RDS_COLLECTIONS_QUOTA_HAS_BEEN_REACHED";
    public const string ErrorCollectionNotRemoved = "REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_NOT_REMOVED";
    public const string ErrorCollectionRecordNotDeleted = "REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_RECORD_NOT_DELETED";
    public const string ErrorServerNotFound = "REMOTE_DESKTOP_SERVICES_SERVER_NOT_FOUND";
    public const string ErrorServerExists = "REMOTE_DESKTOP_SERVICES_SERVER_EXISTS";
    public const string ErrorServerUnavailable = "REMOTE_DESKTOP_SERVICES_SERVER_UNAVAILABLE";
    public const string ErrorServerNotFree = "REMOTE_DESKTOP_SERVICES_SERVER_IS_IN_USE";
    public const string ErrorServersQuota = "RDS_SERVERS_QUOTA_HAS_BEEN_REACHED";
    public const string ErrorUsersQuota = "RDS_USERS_QUOTA_HAS_BEEN_REACHED";
    public const string ErrorAccessDenied = "REMOTE_DESKTOP_SERVICES_ACCESS_DENIED";
    public const string ErrorNoService = "REMOTE_DESKTOP_SERVICES_NO_SERVICE";
    public const string ErrorProvider = "REMOTE_DESKTOP_SERVICES_PROVIDER_ERROR";

    /// <summary>The negative codes of the members that answer an int.</summary>
    public const int CodeAccessDenied = PackageController.ErrorAccessDenied;
    public const int CodeCollectionNotFound = -2901;
    public const int CodeInvalidData = -2902;
    public const int CodeProvider = -2903;

    internal const string QuotaUsers = "RDS.Users";
    internal const string QuotaServers = "RDS.Servers";
    internal const string QuotaCollections = "RDS.Collections";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IOrganizationController _orgs;
    private readonly IPackageController _packages;
    private readonly IServerController _servers;
    private readonly SystemSettingsService _system;

    public RemoteDesktopServicesController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        IPackageController packages, IServerController servers, SystemSettingsService system)
    {
        _db = db;
        _security = security;
        _orgs = orgs;
        _packages = packages;
        _servers = servers;
        _system = system;
    }

    #region Shared

    /// <summary>An organization that the caller reaches (its service item and directory id); throws otherwise.</summary>
    private (ServiceItemsEntity Item, string OrgId) Org(int itemId)
    {
        var org = _orgs.GetOrganization(itemId) ?? throw new InvalidOperationException($"Organization {itemId} is not found.");
        var item = _db.ServiceItems.First(i => i.ItemID == itemId);
        return (item, org.OrganizationId ?? _db.ExchangeOrganizations.Where(o => o.ItemID == itemId).Select(o => o.OrganizationID).FirstOrDefault() ?? "");
    }

    /// <summary>Null when the caller may change the organization (its space is reachable and active), else the error.</summary>
    private string? CheckOrgWrite(int itemId, out ServiceItemsEntity item, out string orgId)
    {
        item = null!;
        orgId = "";
        try
        {
            (item, orgId) = Org(itemId);
        }
        catch (UnauthorizedAccessException)
        {
            return ErrorAccessDenied;
        }
        catch (InvalidOperationException)
        {
            return ErrorCollectionNotFound;
        }
        return item.PackageID is int p && Os.CheckPackage(_db, _security, p, true) == 0 ? null : ErrorAccessDenied;
    }

    private void DemandAdmin()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator manages the RDS servers.");
    }

    private static T Fail<T>(string code, Exception? ex = null) where T : ResultObject, new()
    {
        var result = new T();
        result.AddError(code, ex);
        return result;
    }

    private static ResultObject Ok() => new() { IsSuccess = true };

    /// <summary>Runs host work and records; a failure comes back as the provider error with its message.</summary>
    private static ResultObject Try(Action work)
    {
        try
        {
            work();
            return Ok();
        }
        catch (UnauthorizedAccessException)
        {
            throw;
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
    }

    /// <summary>The space's RDS service, 0 when its plan gives none.</summary>
    private int SpaceServiceId(int? packageId) =>
        packageId is int p ? ServiceProxyFactory.GetPackageServiceId(_db, p, ResourceGroups.RDS) : 0;

    /// <summary>The first service of the RDS group: the deployment that free session hosts belong to.</summary>
    private int DefaultServiceId() =>
        (from s in _db.Services
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where g.GroupName == ResourceGroups.RDS
         orderby s.ServiceID
         select s.ServiceID).FirstOrDefault();

    /// <summary>
    /// The RDS service that a call goes to: the Azure service named, else the organization's space's, else the RDS
    /// service of the host's virtual server (its record's ServerId), else the deployment's.
    /// </summary>
    private int ServiceFor(int? itemId, int? azureServiceId, int? serverId = null)
    {
        if (azureServiceId is > 0)
            return azureServiceId.Value;
        var id = itemId is > 0 ? SpaceServiceId(_db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault()) : 0;
        if (id == 0 && serverId is > 0)
            id = (from v in _db.VirtualServices
                  join s in _db.Services on v.ServiceID equals s.ServiceID
                  join p in _db.Providers on s.ProviderID equals p.ProviderID
                  join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                  where v.ServerID == serverId && g.GroupName == ResourceGroups.RDS
                  orderby s.ServiceID
                  select s.ServiceID).FirstOrDefault();
        return id != 0 ? id : DefaultServiceId();
    }

    private RemoteDesktopServicesProxy Proxy(int serviceId) =>
        serviceId == 0
            ? throw new InvalidOperationException("No RDS service is given to the space.")
            : ServiceProxyFactory.GetServiceProxy<RemoteDesktopServicesProxy>(_db, serviceId);

    private RemoteDesktopServicesProxy OrgProxy(int itemId) => Proxy(ServiceFor(itemId, null));

    private OrganizationO365Settings O365(int itemId) => _orgs.GetOrganizationO365Settings(itemId) ?? new OrganizationO365Settings();

    private IQueryable<RDSServersEntity> Servers => _db.RDSServers.AsQueryable();

    private RdsServer ToServer(RDSServersEntity s, Dictionary<int, string?>? itemNames = null) => new()
    {
        Id = s.ID,
        Name = s.Name,
        FqdName = s.FqdName,
        Description = s.Description,
        ItemId = s.ItemID,
        ItemName = s.ItemID is int i ? (itemNames != null ? itemNames.GetValueOrDefault(i) : _db.ServiceItems.Where(x => x.ItemID == i).Select(x => x.ItemName).FirstOrDefault()) ?? "" : "",
        RdsCollectionId = s.RdsCollectionID,
        ConnectionEnabled = s.ConnectionEnabled ?? true,
        ServerId = s.ServerId,
        AzureServiceId = s.AzureServiceId,
    };

    private RdsCollection ToCollection(RDSCollectionsEntity c) => new()
    {
        Id = c.ID,
        ItemId = c.ItemID,
        Name = c.Name,
        DisplayName = string.IsNullOrEmpty(c.DisplayName) ? c.Name : c.DisplayName,
        Description = c.Description,
        Status = ((RdsCollectionStatus)c.CollectionStatus).ToString(),
        CollectionStatus = (RdsCollectionStatus)c.CollectionStatus,
        Servers = _db.RDSServers.Where(s => s.RdsCollectionID == c.ID).OrderBy(s => s.FqdName).ToList().Select(s => ToServer(s)).ToList(),
    };

    /// <summary>The collection for a read by a caller who reaches its organization; null when there is none.</summary>
    private RDSCollectionsEntity? FindCollection(int collectionId)
    {
        var row = _db.RDSCollections.FirstOrDefault(c => c.ID == collectionId);
        if (row != null)
            Org(row.ItemID);
        return row;
    }

    private RDSCollectionsEntity DemandCollection(int collectionId) =>
        FindCollection(collectionId) ?? throw new InvalidOperationException($"RDS collection {collectionId} is not found.");

    /// <summary>The collection for a change: null and the row when the caller may change its organization.</summary>
    private string? CheckCollectionWrite(int collectionId, out RDSCollectionsEntity row, out string orgId)
    {
        row = _db.RDSCollections.FirstOrDefault(c => c.ID == collectionId)!;
        orgId = "";
        if (row == null)
            return ErrorCollectionNotFound;
        return CheckOrgWrite(row.ItemID, out _, out orgId);
    }

    /// <summary>The collections of all organizations of the space.</summary>
    private IQueryable<RDSCollectionsEntity> SpaceCollections(int packageId) =>
        from c in _db.RDSCollections
        join i in _db.ServiceItems on c.ItemID equals i.ItemID
        where i.PackageID == packageId
        select c;

    private bool QuotaAllows(int packageId, string quotaName, int used, int adding)
    {
        var quota = _packages.GetPackageQuota(packageId, quotaName);
        return quota == null || quota.QuotaAllocatedValue == -1 || used + adding <= quota.QuotaAllocatedValue;
    }

    /// <summary>Filters, sorts and pages rows the way the RDS tables ask: "%" and "*" are wildcards, "Col DESC" sorts down.</summary>
    private static (int Count, T[] Page) Paged<T>(IEnumerable<T> rows, string filterColumn, string filterValue, string sortColumn,
        int startRow, int maximumRows, Func<T, string, string?> column, string defaultColumn)
    {
        var value = (filterValue ?? "").Replace("%", "").Replace("*", "");
        var filterBy = string.IsNullOrEmpty(filterColumn) ? defaultColumn : filterColumn;
        if (value.Length > 0)
            rows = rows.Where(r => (column(r, filterBy) ?? "").Contains(value, StringComparison.OrdinalIgnoreCase));
        var sortBy = (sortColumn ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? defaultColumn;
        var descending = sortColumn?.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) == true;
        var list = (descending
            ? rows.OrderByDescending(r => column(r, sortBy) ?? "", StringComparer.OrdinalIgnoreCase)
            : rows.OrderBy(r => column(r, sortBy) ?? "", StringComparer.OrdinalIgnoreCase)).ToList();
        return (list.Count, list.Skip(Math.Max(0, startRow)).Take(maximumRows <= 0 ? int.MaxValue : maximumRows).ToArray());
    }

    private static string? ServerColumn(RdsServer s, string column) => column switch
    {
        nameof(RdsServer.Name) => s.Name,
        nameof(RdsServer.Description) => s.Description,
        nameof(RdsServer.ItemName) => s.ItemName,
        _ => s.FqdName,
    };

    private RdsServersPaged ServersPage(IQueryable<RDSServersEntity> query, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var rows = query.ToList();
        var itemIds = rows.Where(r => r.ItemID != null).Select(r => r.ItemID!.Value).Distinct().ToList();
        var names = _db.ServiceItems.Where(i => itemIds.Contains(i.ItemID)).ToDictionary(i => i.ItemID, i => i.ItemName);
        var (count, page) = Paged(rows.Select(r => ToServer(r, names)), filterColumn, filterValue, sortColumn, startRow, maximumRows, ServerColumn, nameof(RdsServer.FqdName));
        return new RdsServersPaged { RecordsCount = count, Servers = page };
    }

    #endregion

    #region Collections

    public RdsCollection GetRdsCollection(int collectionId)
    {
        var row = FindCollection(collectionId);
        return row == null ? null! : ToCollection(row);
    }

    public List<RdsCollection> GetOrganizationRdsCollections(int itemId)
    {
        Org(itemId);
        return _db.RDSCollections.Where(c => c.ItemID == itemId).OrderBy(c => c.Name).ToList().Select(ToCollection).ToList();
    }

    public RdsCollectionPaged GetRdsCollectionsPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var (count, page) = Paged(GetOrganizationRdsCollections(itemId), filterColumn, filterValue, sortColumn, startRow, maximumRows,
            (c, column) => column switch
            {
                nameof(RdsCollection.DisplayName) => c.DisplayName,
                nameof(RdsCollection.Description) => c.Description,
                _ => c.Name,
            }, nameof(RdsCollection.Name));
        return new RdsCollectionPaged { RecordsCount = count, Collections = page };
    }

    public int GetOrganizationRdsCollectionsCount(int itemId)
    {
        Org(itemId);
        return _db.RDSCollections.Count(c => c.ItemID == itemId);
    }

    /// <summary>Creates the collection on the host and records it; gives its id, or a negative code.</summary>
    public int AddRdsCollection(int itemId, RdsCollection collection)
    {
        var result = CreateCollection(itemId, collection, false);
        return result.IsSuccess ? int.Parse(result.AdditionalInfo, CultureInfo.InvariantCulture) : ToCode(result);
    }

    /// <summary>
    /// The collection is recorded first as pending (so the pages show it while the host works), then created on the
    /// host; a host failure removes the record. Gives its id, or a negative code.
    /// </summary>
    public int SetCreateRdsCollectionTask(int itemId, RdsCollection collection)
    {
        var result = CreateCollection(itemId, collection, true);
        return result.IsSuccess ? int.Parse(result.AdditionalInfo, CultureInfo.InvariantCulture) : ToCode(result);
    }

    private static int ToCode(ResultObject result)
    {
        var code = result.ErrorCodes.FirstOrDefault() ?? "";
        return code.StartsWith(ErrorAccessDenied, StringComparison.Ordinal) ? CodeAccessDenied
            : code.StartsWith(ErrorProvider, StringComparison.Ordinal) ? CodeProvider
            : code.StartsWith(ErrorCollectionNotFound, StringComparison.Ordinal) ? CodeCollectionNotFound
            : CodeInvalidData;
    }

    /// <summary>
    /// Checks the name (unique in the organization), the servers (the organization's, in no collection) and the
    /// plan's RDS.Collections quota, has the host make the collection and records it with its servers.
    /// </summary>
    private ResultObject CreateCollection(int itemId, RdsCollection collection, bool pending)
    {
        var denied = CheckOrgWrite(itemId, out var item, out var orgId);
        if (denied != null)
            return Fail<ResultObject>(denied);
        var name = (collection?.Name ?? "").Trim();
        if (name.Length == 0)
            return Fail<ResultObject>(ErrorCollectionNameMissing);
        if (_db.RDSCollections.Any(c => c.ItemID == itemId && c.Name == name))
            return Fail<ResultObject>(ErrorCollectionExists);
        var serverIds = (collection!.Servers ?? []).Select(s => s.Id).ToList();
        var servers = _db.RDSServers.Where(s => serverIds.Contains(s.ID) && s.ItemID == itemId && s.RdsCollectionID == null).ToList();
        if (servers.Count == 0 || servers.Count != serverIds.Distinct().Count())
            return Fail<ResultObject>(ErrorCollectionServersMissing);
        if (!QuotaAllows(item.PackageID ?? 0, QuotaCollections, SpaceCollections(item.PackageID ?? 0).Count(), 1))
            return Fail<ResultObject>(ErrorCollectionsQuota);

        var row = new RDSCollectionsEntity
        {
            ItemID = itemId,
            Name = name,
            DisplayName = string.IsNullOrWhiteSpace(collection.DisplayName) ? name : collection.DisplayName.Trim(),
            Description = collection.Description ?? "",
            Alias = name,
            CollectionStatus = (int)RdsCollectionStatus.PendingCollectionCreation,
        };
        _db.RDSCollections.Add(row);
        if (pending)
            _db.SaveChanges();
        collection.Name = name;
        collection.ItemId = itemId;
        collection.Servers = servers.Select(s => ToServer(s)).ToList();
        try
        {
            var created = OrgProxy(itemId).CreateCollection(orgId, collection, O365(itemId));
            row.Alias = string.IsNullOrEmpty(created?.Result) ? name : created.Result;
        }
        catch (Exception ex)
        {
            if (pending)
            {
                _db.RDSCollections.Remove(row);
                _db.SaveChanges();
            }
            else
            {
                _db.Entry(row).State = EntityState.Detached;
            }
            return Fail<ResultObject>(ErrorProvider, ex);
        }
        row.CollectionStatus = (int)RdsCollectionStatus.Active;
        _db.SaveChanges();
        servers.ForEach(s => s.RdsCollectionID = row.ID);
        _db.SaveChanges();
        return new ResultObject { IsSuccess = true, AdditionalInfo = row.ID.ToString(CultureInfo.InvariantCulture) };
    }

    /// <summary>Keeps the names and gives the collection the servers listed: new ones join on the host, missing ones leave.</summary>
    public ResultObject EditRdsCollection(int itemId, RdsCollection collection)
    {
        var denied = CheckCollectionWrite(collection?.Id ?? 0, out var row, out var orgId);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        var wanted = (collection!.Servers ?? []).Select(s => s.Id).ToHashSet();
        if (wanted.Count == 0)
            return Fail<ResultObject>(ErrorCollectionServersMissing);
        var current = _db.RDSServers.Where(s => s.RdsCollectionID == row.ID).ToList();
        var adding = _db.RDSServers.Where(s => wanted.Contains(s.ID) && s.RdsCollectionID == null && s.ItemID == itemId).ToList();
        if (adding.Count + current.Count(s => wanted.Contains(s.ID)) != wanted.Count)
            return Fail<ResultObject>(ErrorServerNotFree);
        var proxy = OrgProxy(itemId);
        var o365 = O365(itemId);
        var result = Try(() =>
        {
            foreach (var s in adding)
            {
                proxy.AddSessionHostServerToCollection(orgId, row.Name, ToServer(s), o365);
                s.RdsCollectionID = row.ID;
                _db.SaveChanges();
            }
            foreach (var s in current.Where(s => !wanted.Contains(s.ID)))
            {
                proxy.RemoveSessionHostServerFromCollection(orgId, row.Name, ToServer(s), o365);
                s.RdsCollectionID = null;
                _db.SaveChanges();
            }
        });
        if (!string.IsNullOrWhiteSpace(collection.DisplayName))
            row.DisplayName = collection.DisplayName.Trim();
        if (collection.Description != null)
            row.Description = collection.Description;
        _db.SaveChanges();
        return result;
    }

    /// <summary>Sends the collection's session settings to the host; the collection then counts as having its settings.</summary>
    public ResultObject EditRdsCollectionSettings(int itemId, RdsCollection collection)
    {
        var denied = CheckCollectionWrite(collection?.Id ?? 0, out var row, out var orgId);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        collection!.Name = row.Name;
        var result = Try(() => OrgProxy(itemId).EditRdsCollectionSettings(orgId, collection, O365(itemId)));
        if (result.IsSuccess && !_db.RDSCollectionSettings.Any(s => s.RDSCollectionId == row.ID))
        {
            _db.RDSCollectionSettings.Add(new RDSCollectionSettingsEntity { RDSCollectionId = row.ID });
            _db.SaveChanges();
        }
        return result;
    }

    /// <summary>
    /// The settings record of the collection, where its settings were sent; the record keeps no values (its table has
    /// none), so the page shows its defaults over it.
    /// </summary>
    public RdsCollectionSettings GetRdsCollectionSettings(int collectionId)
    {
        var row = DemandCollection(collectionId);
        var settings = _db.RDSCollectionSettings.FirstOrDefault(s => s.RDSCollectionId == row.ID);
        return settings == null ? null! : new RdsCollectionSettings { Id = settings.ID, RdsCollectionId = row.ID };
    }

    /// <summary>Removes the collection on the host, then its records; its servers go back to the organization.</summary>
    public ResultObject RemoveRdsCollection(int itemId, RdsCollection collection)
    {
        var denied = CheckCollectionWrite(collection?.Id ?? 0, out var row, out var orgId);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        var servers = _db.RDSServers.Where(s => s.RdsCollectionID == row.ID).ToList().Select(s => ToServer(s)).ToList();
        try
        {
            if (!OrgProxy(itemId).RemoveCollection(orgId, row.Name, servers, O365(itemId)))
                return Fail<ResultObject>(ErrorCollectionNotRemoved);
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorCollectionNotRemoved, ex);
        }
        try
        {
            DeleteCollectionRecords(row);
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorCollectionRecordNotDeleted, ex);
        }
        return Ok();
    }

    /// <summary>Forgets the collection (its records) without asking the host, for a collection the host no longer has.</summary>
    public ResultObject DetachRdsCollection(int rdsCollectionId)
    {
        DemandAdmin();
        var row = _db.RDSCollections.FirstOrDefault(c => c.ID == rdsCollectionId);
        if (row == null)
            return Fail<ResultObject>(ErrorCollectionNotFound);
        DeleteCollectionRecords(row);
        return Ok();
    }

    private void DeleteCollectionRecords(RDSCollectionsEntity row)
    {
        foreach (var s in _db.RDSServers.Where(s => s.RdsCollectionID == row.ID))
            s.RdsCollectionID = null;
        _db.RDSCollectionUsers.RemoveRange(_db.RDSCollectionUsers.Where(u => u.RdsCollectionID == row.ID));
        _db.RDSCollectionCustomSettings.RemoveRange(_db.RDSCollectionCustomSettings.Where(u => u.RdsCollectionID == row.ID));
        _db.RDSCollectionProfileDisks.RemoveRange(_db.RDSCollectionProfileDisks.Where(u => u.RdsCollectionID == row.ID));
        _db.RDSCollectionSettings.RemoveRange(_db.RDSCollectionSettings.Where(u => u.RDSCollectionId == row.ID));
        _db.RDSMessages.RemoveRange(_db.RDSMessages.Where(u => u.RdsCollectionID == row.ID));
        _db.UserRoleRdsCollections.RemoveRange(_db.UserRoleRdsCollections.Where(u => u.RdsCollectionId == row.ID));
        _db.RDSCollections.Remove(row);
        _db.SaveChanges();
    }

    #endregion

    #region Session hosts

    public RdsServersPaged GetRdsServersPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        DemandAdmin();
        return ServersPage(Servers, filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    /// <summary>The session hosts given to no organization, for a caller who may give one to the space's organizations.</summary>
    public RdsServersPaged GetFreeRdsServersPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        Os.DemandPackage(_db, _security, packageId);
        return ServersPage(Servers.Where(s => s.ItemID == null), filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public RdsServersPaged GetOrganizationRdsServersPaged(int itemId, int? collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        Org(itemId);
        var query = Servers.Where(s => s.ItemID == itemId);
        if (collectionId is int c)
            query = query.Where(s => s.RdsCollectionID == c);
        return ServersPage(query, filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public RdsServersPaged GetOrganizationFreeRdsServersPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        Org(itemId);
        return ServersPage(Servers.Where(s => s.ItemID == itemId && s.RdsCollectionID == null), filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public RdsServer GetRdsServer(int rdsSeverId)
    {
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == rdsSeverId);
        if (row == null)
            return null!;
        if (row.ItemID is int itemId)
            Org(itemId);
        else
            DemandAdmin();
        return ToServer(row);
    }

    public List<RdsServer> GetCollectionRdsServers(int collectionId)
    {
        var row = DemandCollection(collectionId);
        return _db.RDSServers.Where(s => s.RdsCollectionID == row.ID).OrderBy(s => s.FqdName).ToList().Select(s => ToServer(s)).ToList();
    }

    public List<RdsServer> GetOrganizationRdsServers(int itemId)
    {
        Org(itemId);
        return _db.RDSServers.Where(s => s.ItemID == itemId).OrderBy(s => s.FqdName).ToList().Select(s => ToServer(s)).ToList();
    }

    public int GetOrganizationRdsServersCount(int itemId)
    {
        Org(itemId);
        return _db.RDSServers.Count(s => s.ItemID == itemId);
    }

    public ResultObject SetRDServerNewConnectionAllowed(int itemId, bool newConnectionAllowed, int rdsSeverId)
    {
        var denied = CheckOrgWrite(itemId, out _, out _);
        if (denied != null)
            return Fail<ResultObject>(denied);
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == rdsSeverId && s.ItemID == itemId);
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        var result = Try(() => Proxy(ServiceFor(itemId, row.AzureServiceId)).SetRdServerNewConnectionAllowed(newConnectionAllowed, ToServer(row)));
        if (result.IsSuccess)
        {
            row.ConnectionEnabled = newConnectionAllowed;
            _db.SaveChanges();
        }
        return result;
    }

    /// <summary>
    /// Records a session host of the deployment (free, or given at once to the organization): the host must answer
    /// and carry the session host role (the provider adds it where missing); its NetBIOS name is read from it.
    /// </summary>
    public ResultObject AddRdsServer(RdsServer rdsServer, int? itemId)
    {
        DemandAdmin();
        var fqdn = (rdsServer?.FqdName ?? "").Trim().ToLowerInvariant();
        if (fqdn.Length == 0)
            return Fail<ResultObject>(ErrorServerNotFound);
        if (_db.RDSServers.Any(s => s.FqdName == fqdn))
            return Fail<ResultObject>(ErrorServerExists);
        // The add page names the organization (its item name) instead of giving its id.
        if (itemId == null && !string.IsNullOrEmpty(rdsServer!.ItemName))
            itemId = _db.ServiceItems.Where(i => i.ItemName == rdsServer.ItemName && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID))
                .Select(i => (int?)i.ItemID).FirstOrDefault();
        string orgId = "";
        if (itemId is int org)
            (_, orgId) = Org(org);
        var proxy = Proxy(ServiceFor(itemId, rdsServer!.AzureServiceId));
        var row = new RDSServersEntity
        {
            FqdName = fqdn,
            Name = fqdn.Split('.')[0],
            NetBiosName = fqdn.Split('.')[0].ToUpperInvariant(),
            Description = rdsServer.Description ?? "",
            ItemID = itemId,
            ConnectionEnabled = true,
            ServerId = rdsServer.ServerId,
            AzureServiceId = rdsServer.AzureServiceId is > 0 ? rdsServer.AzureServiceId : null,
        };
        try
        {
            if (!proxy.CheckServerAvailability(fqdn))
                return Fail<ResultObject>(ErrorServerUnavailable);
            if (!proxy.CheckSessionHostFeatureInstallation(fqdn))
                proxy.AddSessionHostFeatureToServer(fqdn);
            // The host joins the deployment as a session host, which a collection takes and RemoveRdsServer takes it out of
            // (mended: it was recorded without joining, so a collection on the broker refused it).
            proxy.AddRdsServersToDeployment([ToServer(row)]);
            var netBios = proxy.GetServerNetBiosName(fqdn);
            if (!string.IsNullOrEmpty(netBios))
                row.NetBiosName = netBios;
            if (itemId is int o)
                proxy.MoveRdsServerToTenantOu(ToServer(row), orgId, O365(o));
            else
                proxy.MoveSessionHostToRdsOu(ToServer(row), new OrganizationO365Settings());
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
        _db.RDSServers.Add(row);
        _db.SaveChanges();
        return new ResultObject { IsSuccess = true, AdditionalInfo = row.ID.ToString(CultureInfo.InvariantCulture) };
    }

    public ResultObject UpdateRdsServer(RdsServer rdsServer)
    {
        DemandAdmin();
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == (rdsServer == null ? 0 : rdsServer.Id));
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        row.Description = rdsServer!.Description ?? "";
        row.ServerId = rdsServer.ServerId;
        row.AzureServiceId = rdsServer.AzureServiceId is > 0 ? rdsServer.AzureServiceId : null;
        _db.SaveChanges();
        return Ok();
    }

    /// <summary>Gives a free session host to the organization, within the plan's RDS.Servers quota.</summary>
    public ResultObject AddRdsServerToOrganization(int itemId, int serverId)
    {
        var denied = CheckOrgWrite(itemId, out var item, out var orgId);
        if (denied != null)
            return Fail<ResultObject>(denied);
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == serverId);
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        if (row.ItemID != null)
            return Fail<ResultObject>(ErrorServerNotFree);
        var spaceItems = _db.ServiceItems.Where(i => i.PackageID == item.PackageID).Select(i => (int?)i.ItemID);
        if (!QuotaAllows(item.PackageID ?? 0, QuotaServers, _db.RDSServers.Count(s => spaceItems.Contains(s.ItemID)), 1))
            return Fail<ResultObject>(ErrorServersQuota);
        var result = Try(() => Proxy(ServiceFor(itemId, row.AzureServiceId)).MoveRdsServerToTenantOu(ToServer(row), orgId, O365(itemId)));
        if (result.IsSuccess)
        {
            row.ItemID = itemId;
            _db.SaveChanges();
        }
        return result;
    }

    public ResultObject AddRdsServerToCollection(int itemId, RdsServer rdsServer, RdsCollection rdsCollection)
    {
        var denied = CheckCollectionWrite(rdsCollection?.Id ?? 0, out var collection, out var orgId);
        if (denied != null || collection.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == (rdsServer == null ? 0 : rdsServer.Id) && s.ItemID == itemId);
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        if (row.RdsCollectionID != null)
            return Fail<ResultObject>(ErrorServerNotFree);
        var result = Try(() => Proxy(ServiceFor(itemId, row.AzureServiceId)).AddSessionHostServerToCollection(orgId, collection.Name, ToServer(row), O365(itemId)));
        if (result.IsSuccess)
        {
            row.RdsCollectionID = collection.ID;
            _db.SaveChanges();
        }
        return result;
    }

    public ResultObject RemoveRdsServerFromCollection(int itemId, RdsServer rdsServer, RdsCollection rdsCollection)
    {
        var denied = CheckCollectionWrite(rdsCollection?.Id ?? 0, out var collection, out var orgId);
        if (denied != null || collection.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == (rdsServer == null ? 0 : rdsServer.Id) && s.RdsCollectionID == collection.ID);
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        var result = Try(() => Proxy(ServiceFor(itemId, row.AzureServiceId)).RemoveSessionHostServerFromCollection(orgId, collection.Name, ToServer(row), O365(itemId)));
        if (result.IsSuccess)
        {
            row.RdsCollectionID = null;
            _db.SaveChanges();
        }
        return result;
    }

    /// <summary>Takes a session host (in no collection) back from the organization; it becomes free.</summary>
    public ResultObject RemoveRdsServerFromOrganization(int itemId, int rdsServerId)
    {
        var denied = CheckOrgWrite(itemId, out _, out var orgId);
        if (denied != null)
            return Fail<ResultObject>(denied);
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == rdsServerId && s.ItemID == itemId);
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        if (row.RdsCollectionID != null)
            return Fail<ResultObject>(ErrorServerNotFree);
        var result = Try(() => Proxy(ServiceFor(itemId, row.AzureServiceId)).RemoveRdsServerFromTenantOu(ToServer(row), orgId, O365(itemId)));
        if (result.IsSuccess)
        {
            row.ItemID = null;
            _db.SaveChanges();
        }
        return result;
    }

    /// <summary>Removes a free session host from the deployment on the host, then its record.</summary>
    public ResultObject RemoveRdsServer(int rdsServerId)
    {
        DemandAdmin();
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == rdsServerId);
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        if (row.ItemID != null || row.RdsCollectionID != null)
            return Fail<ResultObject>(ErrorServerNotFree);
        try
        {
            if (!Proxy(ServiceFor(null, row.AzureServiceId)).RemoveRdServer(ToServer(row)))
                return Fail<ResultObject>(ErrorProvider);
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
        _db.RDSServerApplications.RemoveRange(_db.RDSServerApplications.Where(a => a.ServerID == row.ID));
        _db.RDSServers.Remove(row);
        _db.SaveChanges();
        return Ok();
    }

    /// <summary>Forgets a session host (its record and installed packages) without asking the host.</summary>
    public ResultObject DetachRdsServer(int rdsServerId)
    {
        DemandAdmin();
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == rdsServerId);
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        _db.RDSServerApplications.RemoveRange(_db.RDSServerApplications.Where(a => a.ServerID == row.ID));
        _db.RDSServers.Remove(row);
        _db.SaveChanges();
        return Ok();
    }

    /// <summary>The caller reaches the host: through the organization named or holding it, else as an administrator.</summary>
    private void DemandServerAccess(int? itemId, string fqdnName)
    {
        if (itemId is > 0)
        {
            Org(itemId.Value);
            return;
        }
        var owner = _db.RDSServers.Where(s => s.FqdName == fqdnName).Select(s => s.ItemID).FirstOrDefault();
        if (owner is int org)
            Org(org);
        else
            DemandAdmin();
    }

    public RdsServerInfo GetRdsServerInfo(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
    {
        DemandServerAccess(itemId, fqdnName);
        return Proxy(ServiceFor(itemId, azureServiceId, serverId)).GetRdsServerInfo(fqdnName);
    }

    /// <summary>The host's state; a host that cannot be asked reads as offline with the reason.</summary>
    public RdsServerStatusInfo GetRdsServerStatus(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
    {
        DemandServerAccess(itemId, fqdnName);
        try
        {
            return Proxy(ServiceFor(itemId, azureServiceId, serverId)).GetRdsServerStatus(fqdnName)
                ?? new RdsServerStatusInfo { Status = "Unknown" };
        }
        catch (Exception ex)
        {
            return new RdsServerStatusInfo { Status = "Offline", FailureReason = ex.Message };
        }
    }

    public ResultObject ShutDownRdsServer(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
    {
        DemandServerAccess(itemId, fqdnName);
        return Try(() => Proxy(ServiceFor(itemId, azureServiceId, serverId)).ShutDownRdsServer(fqdnName));
    }

    public ResultObject RestartRdsServer(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
    {
        DemandServerAccess(itemId, fqdnName);
        return Try(() => Proxy(ServiceFor(itemId, azureServiceId, serverId)).RestartRdsServer(fqdnName));
    }

    public List<string> GetRdsCollectionSessionHosts(int collectionId)
    {
        var row = DemandCollection(collectionId);
        return (OrgProxy(row.ItemID).GetRdsCollectionSessionHosts(row.Name) ?? []).ToList();
    }

    #endregion

    #region Services

    public int GetRemoteDesktopServiceId(int itemId)
    {
        var (item, _) = Org(itemId);
        return SpaceServiceId(item.PackageID);
    }

    /// <summary>RDS services whose provider is Azure's (the Azure Virtual Desktop ones).</summary>
    private List<ServiceInfo> AzureServices() =>
        (_servers.GetServicesByGroupName(ResourceGroups.RDS) ?? [])
            .Where(s => (s.ProviderName ?? "").Contains("Azure", StringComparison.OrdinalIgnoreCase)
                || (s.DisplayName ?? "").Contains("Azure", StringComparison.OrdinalIgnoreCase)).ToList();

    public List<ServiceInfo> GetAzureServices()
    {
        DemandAdmin();
        return AzureServices();
    }

    /// <summary>The Azure services that hold the organization's session hosts.</summary>
    public List<ServiceInfo> GetAzureServicesByItemId(int itemId)
    {
        Org(itemId);
        var ids = _db.RDSServers.Where(s => s.ItemID == itemId && s.AzureServiceId != null).Select(s => s.AzureServiceId!.Value).Distinct().ToList();
        return ids.Select(id => _servers.GetServiceInfo(id)).Where(s => s != null).ToList();
    }

    /// <summary>The organizations (reached by the caller) that have session hosts on an Azure service, by item id.</summary>
    public Dictionary<int, string> GetAzureConnectedOrganizationsForDropdown()
    {
        var itemIds = _db.RDSServers.Where(s => s.AzureServiceId != null && s.ItemID != null).Select(s => s.ItemID!.Value).Distinct().ToList();
        var result = new Dictionary<int, string>();
        foreach (var id in itemIds)
        {
            try
            {
                var org = _orgs.GetOrganization(id);
                if (org != null)
                    result[id] = org.Name ?? org.OrganizationId;
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
        return result;
    }

    /// <summary>The organizations (reached by the caller) that have at least one collection.</summary>
    public List<ExchangeOrganizationExt> GetExchangeOrganizationsWithRdsCollection()
    {
        var itemIds = _db.RDSCollections.Select(c => c.ItemID).Distinct().ToList();
        var orgs = (from o in _db.ExchangeOrganizations
                    join i in _db.ServiceItems on o.ItemID equals i.ItemID
                    where itemIds.Contains(o.ItemID)
                    select new { o.ItemID, i.PackageID, i.ItemName, o.OrganizationID }).ToList();
        return orgs.Where(o => o.PackageID is int p && Os.CheckPackage(_db, _security, p, false) == 0)
            .OrderBy(o => o.ItemName)
            .Select(o => new ExchangeOrganizationExt { ItemId = o.ItemID, OrganizationName = o.ItemName ?? o.OrganizationID })
            .ToList();
    }

    #endregion
}
