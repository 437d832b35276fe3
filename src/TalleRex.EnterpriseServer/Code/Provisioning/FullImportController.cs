using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Code.Provisioning;

/// <summary>
/// The space's Import resources tool: the objects that a provider of the space's services holds and that no space
/// records yet are read through Core.Server and taken in as the space's service items. An administrator's tool; the
/// item kinds are those whose provider can list what it holds (sites, DNS zones, mail domains, FTP accounts,
/// databases and their users, ODBC data sources).
/// </summary>
public class FullImportController : IFullImportController
{
    public const int ErrorNothingToImport = -3510;

    /// <summary>The listing of each importable provider class, by the class's name, through the proxy of the space's service.</summary>
    private static readonly Dictionary<string, Func<EnterpriseServerContext, int, IEnumerable<string>>> Listings = new(StringComparer.Ordinal)
    {
        ["WebSite"] = (db, serviceId) => ServiceProxyFactory.GetServiceProxy<WebServerProxy>(db, serviceId).GetSites() ?? [],
        ["DnsZone"] = (db, serviceId) => ServiceProxyFactory.GetServiceProxy<DNSServerProxy>(db, serviceId).GetZones() ?? [],
        ["MailDomain"] = (db, serviceId) => ServiceProxyFactory.GetServiceProxy<MailServerProxy>(db, serviceId).GetDomains() ?? [],
        ["FtpAccount"] = (db, serviceId) => (ServiceProxyFactory.GetServiceProxy<FTPServerProxy>(db, serviceId).GetAccounts() ?? []).Select(a => a.Name),
        ["SqlDatabase"] = (db, serviceId) => ServiceProxyFactory.GetServiceProxy<DatabaseServerProxy>(db, serviceId).GetDatabases() ?? [],
        ["SqlUser"] = (db, serviceId) => ServiceProxyFactory.GetServiceProxy<DatabaseServerProxy>(db, serviceId).GetUsers() ?? [],
        ["SystemDSN"] = (db, serviceId) => ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(db, serviceId).GetDSNNames() ?? [],
    };

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;
    private readonly IServiceScopeFactory _scopes;

    public FullImportController(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, IServiceScopeFactory scopes)
    {
        _db = db;
        _security = security;
        _tasks = tasks;
        _scopes = scopes;
    }

    /// <summary>The importable item kinds of the groups that the space has a service of.</summary>
    public List<ServiceProviderItemType> GetImportableItemTypes(int packageId)
    {
        Demand(packageId);
        var groups = SpaceGroups(packageId);
        var groupIds = groups.Keys.ToList();
        return _db.ServiceItemTypes.AsNoTracking()
            .Where(t => t.Importable && t.GroupID != null && groupIds.Contains(t.GroupID.Value))
            .OrderBy(t => t.GroupID).ThenBy(t => t.TypeOrder).ToList()
            .Where(t => Listings.ContainsKey(ClassName(t.TypeName)))
            .Select(t => new ServiceProviderItemType { ItemTypeId = t.ItemTypeID, GroupId = t.GroupID!.Value, DisplayName = t.DisplayName ?? ClassName(t.TypeName), TypeName = t.TypeName ?? string.Empty })
            .ToList();
    }

    /// <summary>
    /// What the space's service of the kind's group holds and no space records yet; a negative id asks for the host
    /// headers of the space's sites ("site|site|service|host"), which are domains and come with the domains service.
    /// </summary>
    public List<string> GetImportableItems(int packageId, int itemTypeId)
    {
        Demand(packageId);
        if (itemTypeId < 0)
            return HostHeaders(packageId);

        var type = _db.ServiceItemTypes.AsNoTracking().FirstOrDefault(t => t.ItemTypeID == itemTypeId);
        if (type == null || !type.Importable || !Listings.TryGetValue(ClassName(type.TypeName), out var list))
            return [];
        var serviceId = ServiceOf(packageId, type);
        if (serviceId == 0)
            return [];

        var known = _db.ServiceItems.AsNoTracking().Where(i => i.ItemTypeID == itemTypeId && i.ServiceID == serviceId)
            .Select(i => i.ItemName).ToList().ToHashSet(StringComparer.OrdinalIgnoreCase);
        return list(_db, serviceId).Where(n => !string.IsNullOrWhiteSpace(n) && !known.Contains(n))
            .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
    }

    /// <summary>Takes in the "{type}|{name}" items that the tool's tree gives; 0, or a negative code before any work.</summary>
    public int ImportItems(bool async, string taskId, int packageId, string[] items)
    {
        var check = Check(packageId);
        if (check < 0)
            return check;
        var wanted = Parse(items);
        if (wanted.Count == 0)
            return ErrorNothingToImport;

        if (!async)
        {
            using (_tasks.StartTask("IMPORT", "IMPORT", packageId.ToString(CultureInfo.InvariantCulture)))
                Import(packageId, wanted);
            return 0;
        }
        BackgroundController.Start(_scopes, _security, "IMPORT", "IMPORT", packageId.ToString(CultureInfo.InvariantCulture), services =>
            services.GetRequiredService<FullImportController>().Import(packageId, wanted));
        return 0;
    }

    /// <summary>Adds each item that the provider still holds and no space records, on the space's service of its group.</summary>
    internal void Import(int packageId, List<(int TypeId, string Name)> wanted)
    {
        foreach (var byType in wanted.GroupBy(w => w.TypeId))
        {
            var type = _db.ServiceItemTypes.AsNoTracking().FirstOrDefault(t => t.ItemTypeID == byType.Key);
            if (type == null || !type.Importable)
            {
                _tasks.WriteError(new InvalidOperationException($"Item type {byType.Key}"), $"Item type {byType.Key} is not importable; {byType.Count()} item(s) skipped.");
                continue;
            }
            var serviceId = ServiceOf(packageId, type);
            if (serviceId == 0)
            {
                _tasks.WriteError(new InvalidOperationException(type.DisplayName), $"Space {packageId} has no service for {type.DisplayName}; {byType.Count()} item(s) skipped.");
                continue;
            }
            var importable = GetImportableItems(packageId, byType.Key).ToHashSet(StringComparer.OrdinalIgnoreCase);
            foreach (var (_, name) in byType)
            {
                if (!importable.Contains(name))
                {
                    _tasks.Write($"{name}: not held by the provider, or recorded already; skipped.");
                    continue;
                }
                _db.ServiceItems.Add(new ServiceItemsEntity
                {
                    PackageID = packageId, ItemTypeID = type.ItemTypeID, ServiceID = serviceId, ItemName = name, CreatedDate = DateTime.UtcNow,
                });
                _db.SaveChanges();
                importable.Remove(name);
                _tasks.Write($"{type.DisplayName} {name} imported.");
            }
        }
    }

    #region Helpers

    /// <summary>"{type}|{name}" pairs; host headers ("+...") are domains, which the domains service takes in, and are left out.</summary>
    private static List<(int TypeId, string Name)> Parse(string[]? items) =>
        (items ?? []).Where(i => !string.IsNullOrEmpty(i) && !i.StartsWith('+'))
            .Select(i => i.Split('|', 2))
            .Where(p => p.Length == 2 && p[1].Length > 0 && int.TryParse(p[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
            .Select(p => (int.Parse(p[0], CultureInfo.InvariantCulture), p[1]))
            .Distinct().ToList();

    private List<string> HostHeaders(int packageId)
    {
        var type = _db.ServiceItemTypes.AsNoTracking().AsEnumerable().FirstOrDefault(t => ClassName(t.TypeName) == "WebSite");
        if (type == null)
            return [];
        var result = new List<string>();
        var sites = _db.ServiceItems.AsNoTracking().Where(i => i.PackageID == packageId && i.ItemTypeID == type.ItemTypeID && i.ServiceID != null).ToList();
        var domains = _db.Domains.AsNoTracking().Where(d => d.PackageID == packageId).Select(d => d.DomainName).ToList().ToHashSet(StringComparer.OrdinalIgnoreCase);
        foreach (var site in sites)
        {
            var bindings = ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, site.ServiceID!.Value).GetSiteBindings(site.ItemName) ?? [];
            foreach (var binding in bindings.Where(b => !string.IsNullOrEmpty(b.Host) && !domains.Contains(b.Host)))
                result.Add($"{site.ItemName}|{site.ItemName}|{site.ServiceID}|{binding.Host}");
        }
        return result;
    }

    /// <summary>The space's service of the item kind's group, 0 where it has none.</summary>
    private int ServiceOf(int packageId, ServiceItemTypesEntity type)
    {
        var group = _db.ResourceGroups.AsNoTracking().Where(g => g.GroupID == type.GroupID).Select(g => g.GroupName).FirstOrDefault();
        return group == null ? 0 : ServiceProxyFactory.GetPackageServiceId(_db, packageId, group);
    }

    /// <summary>The groups of the services allocated to the space.</summary>
    private Dictionary<int, string> SpaceGroups(int packageId) =>
        (from ps in _db.PackageServices
         join s in _db.Services on ps.ServiceID equals s.ServiceID
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where ps.PackageID == packageId
         select new { g.GroupID, g.GroupName }).Distinct().ToList()
        .ToDictionary(g => g.GroupID, g => g.GroupName);

    private static string ClassName(string? typeName)
    {
        var name = (typeName ?? string.Empty).Split(',')[0].Trim();
        return name.Contains('.') ? name[(name.LastIndexOf('.') + 1)..] : name;
    }

    /// <summary>Importing takes in what a server holds, whoever's it is: an administrator's work on a space that exists.</summary>
    private int Check(int packageId)
    {
        if (!_security.IsAdministrator)
            return PackageController.ErrorAccessDenied;
        return _db.Packages.Any(p => p.PackageID == packageId) ? 0 : PackageController.ErrorPackageNotFound;
    }

    private void Demand(int packageId)
    {
        var check = Check(packageId);
        if (check == PackageController.ErrorAccessDenied)
            throw new UnauthorizedAccessException("Importing resources is an administrator's tool.");
        if (check < 0)
            throw new InvalidOperationException($"Space {packageId} is not found.");
    }

    #endregion
}
