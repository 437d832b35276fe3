using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.StatisticsServers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.Statistics;
using TalleRex.Providers.Base.Web;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;
using Web = TalleRex.EnterpriseServer.Code.WebServers.WebServerController;

namespace TalleRex.EnterpriseServer.Code.StatisticsServers;

/// <summary>
/// A space's statistics sites on the provider of its Statistics service (Matomo, SmarterStats) through Core.Server:
/// one per web site of the space, named after it, kept as the space's item with the id the provider gave and the
/// site's users (their passwords only on the provider, and in the item for the portal's sign-in link).
/// </summary>
public class StatisticsServerController : IStatisticsServerController
{
    public const int ErrorNoStatisticsService = -700;
    public const int ErrorSiteExists = -701;
    public const int ErrorNoWebSite = -702;

    private const string Group = ResourceGroups.Statistics;
    private const string SiteIdProperty = "SiteId";
    private const string UsersProperty = "Users";
    private const string TaskSource = "STATS_SITE";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IPackageController _packages;
    private readonly ITaskManager _tasks;

    public StatisticsServerController(EnterpriseServerContext db, SecurityContext security, IPackageController packages, ITaskManager tasks)
    {
        _db = db;
        _security = security;
        _packages = packages;
        _tasks = tasks;
    }

    private int TypeId => SpaceItems.TypeId(_db, typeof(StatsSite), Group);

    private StatisticsServerProxy Proxy(ServiceItemsEntity item) =>
        ServiceProxyFactory.GetServiceProxy<StatisticsServerProxy>(_db, item.ServiceID ?? 0);

    /// <summary>The users kept as "name:password" lines (passwords as given, for the sign-in link).</summary>
    private static StatsUser[] ReadUsers(Dictionary<string, string> props, string siteId) =>
        (props.GetValueOrDefault(UsersProperty) ?? "").Split('\n', StringSplitOptions.RemoveEmptyEntries)
            .Select(l => l.Split(':', 2))
            .Select(p => new StatsUser { SiteId = siteId, Username = p[0], Password = p.Length > 1 ? p[1] : "" }).ToArray();

    private static string WriteUsers(IEnumerable<StatsUser> users) =>
        string.Join("\n", users.Where(u => !string.IsNullOrEmpty(u.Username)).Select(u => u.Username.Replace(":", "").Replace("\n", "") + ":" + (u.Password ?? "").Replace("\n", "")));

    private StatsSite FromRecord(ServiceItemsEntity item)
    {
        var props = SpaceItems.Properties(_db, item.ItemID);
        var siteId = props.GetValueOrDefault(SiteIdProperty) ?? "";
        return new StatsSite
        {
            Id = item.ItemID,
            TypeId = item.ItemTypeID ?? 0,
            PackageId = item.PackageID ?? 0,
            ServiceId = item.ServiceID ?? 0,
            Name = item.ItemName!,
            GroupName = Group,
            CreatedDate = item.CreatedDate ?? default,
            SiteId = siteId,
            Users = ReadUsers(props, siteId),
            Properties = props.Where(p => p.Key != UsersProperty).ToDictionary(p => p.Key, p => p.Value),
        };
    }

    public DataSet GetRawStatisticsSitesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        TypeId.ToString(CultureInfo.InvariantCulture);
        return _packages.GetRawPackageItemsPaged(packageId, Group, $"{typeof(StatsSite).FullName}, {typeof(StatsSite).Assembly.GetName().Name}", 0, false,
            filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public List<StatsSite> GetStatisticsSites(int packageId, bool recursive) =>
        Web.PackageItems(_db, _security, packageId, recursive, TypeId).Select(FromRecord).ToList();

    /// <summary>The statistics servers that the service's provider knows (administrators only).</summary>
    public StatsServer[] GetServers(int serviceId)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may list a service's statistics servers.");
        return ServiceProxyFactory.GetServiceProxy<StatisticsServerProxy>(_db, serviceId).GetServers() ?? [];
    }

    /// <summary>The site as the provider holds it (its reports' link, its status), with the record's ids and users.</summary>
    public StatsSite GetSite(int itemId)
    {
        if (Web.CheckItem(_db, _security, itemId, TypeId, false, out _) == Web.ErrorItemNotFound)
            return null!;
        var item = Web.DemandItem(_db, _security, itemId, TypeId);
        var record = FromRecord(item);
        var site = string.IsNullOrEmpty(record.SiteId) ? null : Proxy(item).GetSite(record.SiteId);
        if (site == null)
            return record;
        (site.Id, site.TypeId, site.PackageId, site.ServiceId, site.Name, site.GroupName, site.CreatedDate, site.SiteId) =
            (record.Id, record.TypeId, record.PackageId, record.ServiceId, record.Name, Group, record.CreatedDate, record.SiteId);
        site.Users = record.Users;
        foreach (var (key, value) in record.Properties)
            site.Properties.TryAdd(key, value);
        return site;
    }

    /// <summary>
    /// The reports' sign-in: with a kept user, a form post of its name and password to the reports' address
    /// (Matomo's login form fields); without one, a plain redirect to the reports.
    /// </summary>
    public StatsSiteLogin GetSiteLogin(int itemId)
    {
        var site = GetSite(itemId);
        if (site == null || string.IsNullOrEmpty(site.StatisticsUrl))
            return null!;
        var user = site.Users?.FirstOrDefault(u => !string.IsNullOrEmpty(u.Username) && !string.IsNullOrEmpty(u.Password));
        if (user == null)
            return new StatsSiteLogin { Url = site.StatisticsUrl, Fields = new(), Post = false };
        return new StatsSiteLogin
        {
            Url = site.StatisticsUrl,
            Fields = new Dictionary<string, string> { ["form_login"] = user.Username },
            PasswordField = "form_password",
            Password = user.Password,
            Post = true,
        };
    }

    /// <summary>Makes the site for a web site of the space, on the space's Statistics service; one per name.</summary>
    public int AddSite(StatsSite item)
    {
        if (item == null)
            return Web.ErrorNameInvalid;
        var check = Os.CheckPackage(_db, _security, item.PackageId, true);
        if (check < 0)
            return check;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, item.PackageId, Group);
        if (serviceId == 0)
            return ErrorNoStatisticsService;
        var name = (item.Name ?? "").Trim().ToLowerInvariant();
        var siteType = SpaceItems.TypeId(_db, typeof(WebSite), ResourceGroups.Web);
        var nested = PackageController.NestedPackageIds(_db, item.PackageId);
        if (!_db.ServiceItems.Any(i => i.ItemTypeID == siteType && i.ItemName == name && i.PackageID != null && nested.Contains(i.PackageID.Value))
            && !_db.Domains.Any(d => d.DomainName == name && nested.Contains(d.PackageID)))
            return ErrorNoWebSite;
        var typeId = TypeId;
        if (_db.ServiceItems.Any(i => i.ItemTypeID == typeId && i.ItemName == name))
            return ErrorSiteExists;
        var proxy = ServiceProxyFactory.GetServiceProxy<StatisticsServerProxy>(_db, serviceId);
        item.Name = name;
        item.ServiceId = serviceId;
        var users = (item.Users ?? []).Where(u => !string.IsNullOrWhiteSpace(u.Username)).ToArray();
        return Os.InTask(_tasks, TaskSource, "ADD", name, () =>
        {
            var siteId = proxy.AddSite(item);
            return SpaceItems.Add(_db, item.PackageId, serviceId, typeId, name, new Dictionary<string, string?>
            {
                [SiteIdProperty] = siteId,
                [UsersProperty] = WriteUsers(users),
            });
        });
    }

    /// <summary>Writes the users (a kept password where one is marked to stay) and settings to the provider.</summary>
    public int UpdateSite(StatsSite item)
    {
        if (item == null)
            return Web.ErrorItemNotFound;
        var check = Web.CheckItem(_db, _security, item.Id, TypeId, true, out var entity);
        if (check < 0)
            return check;
        var record = FromRecord(entity);
        var kept = record.Users.ToDictionary(u => u.Username, u => u.Password, StringComparer.OrdinalIgnoreCase);
        foreach (var user in item.Users ?? [])
            if (user.UseExistingPassword && kept.TryGetValue(user.Username ?? "", out var password))
                user.Password = password;
        (item.Name, item.SiteId, item.PackageId, item.ServiceId) = (record.Name, record.SiteId, record.PackageId, record.ServiceId);
        return Os.InTask(_tasks, TaskSource, "UPDATE", record.Name, () =>
        {
            Proxy(entity).UpdateSite(item);
            SpaceItems.SetProperties(_db, entity.ItemID, new Dictionary<string, string?> { [UsersProperty] = WriteUsers(item.Users ?? []) });
            return 0;
        });
    }

    public int DeleteSite(int itemId)
    {
        var check = Web.CheckItem(_db, _security, itemId, TypeId, true, out var entity);
        if (check < 0)
            return check;
        var record = FromRecord(entity);
        return Os.InTask(_tasks, TaskSource, "DELETE", record.Name, () =>
        {
            if (!string.IsNullOrEmpty(record.SiteId))
                Proxy(entity).DeleteSite(record.SiteId);
            SpaceItems.Remove(_db, itemId);
            return 0;
        });
    }
}
