using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;

namespace TalleRex.EnterpriseServer.Code.WebServers;

/// <summary>
/// A space's web sites on the provider of its Web service, through Core.Server. Each site is a service item of the
/// space (counted against "Web.Sites"), its IIS site id, content path, pool and IP kept as the item's properties;
/// its host names are the domains (and pointers) whose WebSiteID is the item. The provider holds everything else
/// (virtual directories, secured folders, certificates), so those calls pass through after the access check.
/// Changes answer 0 or a negative code; reads of what the caller may not reach throw.
/// </summary>
public partial class WebServerController : IWebServerController
{
    public const int ErrorAccessDenied = PackageController.ErrorAccessDenied;
    public const int ErrorPackageNotFound = PackageController.ErrorPackageNotFound;
    public const int ErrorQuotaExceeded = PackageController.ErrorQuotaExceeded;
    public const int ErrorItemNotFound = PackageController.ErrorItemNotFound;
    public const int ErrorPackageNotActive = Os.ErrorPackageNotActive;
    public const int ErrorNoWebService = -600;
    public const int ErrorSiteExists = -601;
    public const int ErrorDomainNotFound = -602;
    public const int ErrorVirtualDirectoryExists = -603;
    public const int ErrorNameInvalid = -604;
    public const int ErrorPointerExists = -605;
    public const int ErrorIpAddressNotFound = -606;
    public const int ErrorSharedSslNotFound = -607;

    internal const string WebGroup = ResourceGroups.Web;
    private const string TaskSource = "WEB_SITE";
    private const string SiteIdProperty = "SiteId";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IPackageController _packages;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly IServerController _servers;
    private readonly System.ISystemController _system;

    public WebServerController(EnterpriseServerContext db, SecurityContext security, IPackageController packages,
        IUserController users, ITaskManager tasks, IServerController servers, System.ISystemController system)
    {
        _servers = servers;
        _system = system;
        _db = db;
        _security = security;
        _packages = packages;
        _users = users;
        _tasks = tasks;
    }

    #region Records

    /// <summary>The items of the type in the space (recursive: and its nested spaces), for a caller that reaches it.</summary>
    internal static List<ServiceItemsEntity> PackageItems(EnterpriseServerContext db, SecurityContext security, int packageId, bool recursive, int typeId)
    {
        Os.DemandPackage(db, security, packageId);
        var ids = recursive ? PackageController.NestedPackageIds(db, packageId) : new List<int> { packageId };
        return db.ServiceItems.Where(i => i.PackageID != null && ids.Contains(i.PackageID.Value) && i.ItemTypeID == typeId)
            .OrderBy(i => i.ItemName).ToList();
    }

    /// <summary>0 and the item of the type when the caller may read it (or, for <paramref name="write"/>, change it); else a negative code.</summary>
    internal static int CheckItem(EnterpriseServerContext db, SecurityContext security, int itemId, int typeId, bool write, out ServiceItemsEntity item)
    {
        item = db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId && i.ItemTypeID == typeId)!;
        if (item?.PackageID == null)
            return ErrorItemNotFound;
        return Os.CheckPackage(db, security, item.PackageID.Value, write);
    }

    /// <summary>The item, or a throw where <see cref="CheckItem"/> refuses the read.</summary>
    internal static ServiceItemsEntity DemandItem(EnterpriseServerContext db, SecurityContext security, int itemId, int typeId, bool write = false)
    {
        var result = CheckItem(db, security, itemId, typeId, write, out var item);
        return result switch
        {
            0 => item,
            ErrorAccessDenied => throw new UnauthorizedAccessException($"The signed-in user may not access item {itemId}."),
            ErrorPackageNotActive => throw new InvalidOperationException($"The space of item {itemId} is suspended or cancelled."),
            _ => throw new InvalidOperationException($"Item {itemId} is not found."),
        };
    }

    /// <summary>The space's home folder (its HomeFolder item, made by the files service), or null when it has none yet.</summary>
    internal static string? HomeFolder(EnterpriseServerContext db, int packageId)
    {
        var type = typeof(TalleRex.Providers.Base.OS.HomeFolder).FullName;
        var typeIds = db.ServiceItemTypes.Where(t => t.TypeName != null && (t.TypeName == type || t.TypeName.StartsWith(type + ","))).Select(t => t.ItemTypeID).ToList();
        return db.ServiceItems.Where(i => i.PackageID == packageId && i.ItemTypeID != null && typeIds.Contains(i.ItemTypeID.Value))
            .OrderBy(i => i.ItemID).Select(i => i.ItemName).FirstOrDefault();
    }

    /// <summary>Where the space's content goes: its home folder, else the Web service's UsersHome and the owner's name.</summary>
    internal static string SpaceFolder(EnterpriseServerContext db, int packageId, int serviceId)
    {
        var home = HomeFolder(db, packageId);
        if (!string.IsNullOrEmpty(home))
            return home.TrimEnd('\\', '/');
        var usersHome = Os.ServiceSettings(db, serviceId).GetValueOrDefault("UsersHome");
        if (string.IsNullOrWhiteSpace(usersHome))
            usersHome = @"C:\HostingSpaces";
        var owner = (from p in db.Packages join u in db.Users on p.UserID equals u.UserID where p.PackageID == packageId select u.Username)
            .FirstOrDefault() ?? packageId.ToString(CultureInfo.InvariantCulture);
        return usersHome.TrimEnd('\\', '/') + Sep(usersHome) + owner;
    }

    /// <summary>The host's separator in the folder: a Unix folder has no backslash.</summary>
    internal static char Sep(string folder) => folder.Contains('\\') || !folder.Contains('/') ? '\\' : '/';

    /// <summary>A path of the space: rooted paths stay, relative ones are taken below the space's folder; ".." is refused.</summary>
    internal static string? SpacePath(string spaceFolder, string? path)
    {
        path = (path ?? "").Trim().Replace('/', '\\');
        if (path.Split('\\').Any(p => p == ".."))
            return null;
        if (path.Length > 1 && (path[1] == ':' || path.StartsWith(@"\\", StringComparison.Ordinal)))
            return path.StartsWith(spaceFolder, StringComparison.OrdinalIgnoreCase) ? path : null;
        return path.Trim('\\').Length == 0 ? spaceFolder : spaceFolder + Sep(spaceFolder) + path.Trim('\\').Replace('\\', Sep(spaceFolder));
    }

    private int SiteTypeId => SpaceItems.TypeId(_db, typeof(WebSite), WebGroup);

    private int SslFolderTypeId => SpaceItems.TypeId(_db, typeof(SharedSSLFolder), WebGroup);

    private WebServerProxy Proxy(ServiceItemsEntity item) =>
        ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, item.ServiceID ?? 0);

    private ServiceItemsEntity DemandSite(int siteItemId, bool write = false) => DemandItem(_db, _security, siteItemId, SiteTypeId, write);

    private int CheckSite(int siteItemId, out ServiceItemsEntity item) => CheckItem(_db, _security, siteItemId, SiteTypeId, true, out item);

    /// <summary>The IIS site's id that the record keeps (the site's name where it keeps none).</summary>
    private string SiteId(ServiceItemsEntity item) =>
        SpaceItems.Properties(_db, item.ItemID).GetValueOrDefault(SiteIdProperty) is { Length: > 0 } id ? id : item.ItemName!;

    private static bool ReadBool(Dictionary<string, string> props, string name) =>
        bool.TryParse(props.GetValueOrDefault(name), out var value) && value;

    /// <summary>The site as its record holds it (no provider call).</summary>
    private WebSite SiteFromRecord(ServiceItemsEntity item)
    {
        var props = SpaceItems.Properties(_db, item.ItemID);
        var owner = _db.Packages.Where(p => p.PackageID == item.PackageID)
            .Join(_db.Users, p => p.UserID, u => u.UserID, (p, u) => new { u.UserID, u.Username }).FirstOrDefault();
        return new WebSite
        {
            Id = item.ItemID,
            TypeId = item.ItemTypeID ?? 0,
            PackageId = item.PackageID ?? 0,
            ServiceId = item.ServiceID ?? 0,
            Name = item.ItemName!,
            GroupName = WebGroup,
            CreatedDate = item.CreatedDate ?? default,
            SiteId = props.GetValueOrDefault(SiteIdProperty) is { Length: > 0 } id ? id : item.ItemName!,
            ContentPath = props.GetValueOrDefault(nameof(WebSite.ContentPath))!,
            ApplicationPool = props.GetValueOrDefault(nameof(WebSite.ApplicationPool))!,
            SiteIPAddress = props.GetValueOrDefault(nameof(WebSite.SiteIPAddress))!,
            IsDedicatedIP = ReadBool(props, nameof(WebSite.IsDedicatedIP)),
            SecuredFoldersInstalled = ReadBool(props, nameof(WebSite.SecuredFoldersInstalled)),
            WebDeployPublishingAccount = props.GetValueOrDefault(nameof(WebSite.WebDeployPublishingAccount))!,
            WebDeploySitePublishingEnabled = ReadBool(props, nameof(WebSite.WebDeploySitePublishingEnabled)),
            WmSvcAccountName = props.GetValueOrDefault(nameof(WebSite.WmSvcAccountName))!,
            UserId = owner?.UserID ?? 0,
            UserName = owner?.Username!,
            Properties = props,
        };
    }

    /// <summary>The site as the provider holds it, with the record's ids over it; the record alone where the provider has none.</summary>
    private WebSite SiteWithProvider(ServiceItemsEntity item, WebServerProxy proxy)
    {
        var record = SiteFromRecord(item);
        var site = proxy.GetSite(record.SiteId);
        if (site == null)
            return record;
        site.Id = record.Id;
        site.TypeId = record.TypeId;
        site.PackageId = record.PackageId;
        site.ServiceId = record.ServiceId;
        site.Name = record.Name;
        site.GroupName = WebGroup;
        site.CreatedDate = record.CreatedDate;
        site.SiteId = record.SiteId;
        site.UserId = record.UserId;
        site.UserName = record.UserName;
        site.IsDedicatedIP = record.IsDedicatedIP;
        site.SiteIPAddress ??= record.SiteIPAddress;
        site.ContentPath ??= record.ContentPath;
        site.ApplicationPool ??= record.ApplicationPool;
        site.SecuredFoldersInstalled |= record.SecuredFoldersInstalled;
        site.WebDeployPublishingAccount ??= record.WebDeployPublishingAccount;
        site.WmSvcAccountName ??= record.WmSvcAccountName;
        foreach (var (key, value) in record.Properties)
            site.Properties.TryAdd(key, value);
        return site;
    }

    private T InTask<T>(string taskName, string itemName, Func<T> work) => Os.InTask(_tasks, TaskSource, taskName, itemName, work);

    /// <summary>The host names the site answers to: its own name and the domains pointed at it.</summary>
    private string[] HostNames(ServiceItemsEntity item) =>
        new[] { item.ItemName! }.Concat(_db.Domains.Where(d => d.WebSiteID == item.ItemID).Select(d => d.DomainName).ToList())
            .Where(n => !string.IsNullOrEmpty(n)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

    private void UpdateBindings(ServiceItemsEntity item, WebServerProxy proxy) =>
        proxy.UpdateSiteBindings(SiteId(item), HostNames(item).Select(h => new ServerBinding { Host = h }).ToArray(), false);

    #endregion

    #region Policies

    public UserSettings GetWebPolicy(int userId) => _users.GetUserSettings(userId, UserSettings.WEB_POLICY);

    public UserSettings GetFtpPolicy(int userId) => _users.GetUserSettings(userId, UserSettings.FTP_POLICY);

    #endregion

    #region Web sites

    public DataSet GetRawWebSitesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        SiteTypeId.ToString(CultureInfo.InvariantCulture);
        return _packages.GetRawPackageItemsPaged(packageId, WebGroup, $"{typeof(WebSite).FullName}, {typeof(WebSite).Assembly.GetName().Name}", 0, false,
            filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public List<WebSite> GetWebSites(int packageId, bool recursive) =>
        PackageItems(_db, _security, packageId, recursive, SiteTypeId).Select(SiteFromRecord).ToList();

    /// <summary>The sites of the space and of its nested spaces, as its quota counts them.</summary>
    public int GetWebSitesCount(int packageId) => PackageItems(_db, _security, packageId, true, SiteTypeId).Count;

    public WebSite GetWebSite(int siteItemId)
    {
        if (CheckItem(_db, _security, siteItemId, SiteTypeId, false, out var item) == ErrorItemNotFound)
            return null!;
        DemandSite(siteItemId);
        return SiteWithProvider(item, Proxy(item));
    }

    public bool WebsiteExists(int packageId, string websiteName)
    {
        Os.DemandPackage(_db, _security, packageId);
        var typeId = SiteTypeId;
        var name = (websiteName ?? "").Trim();
        return _db.ServiceItems.Any(i => i.ItemTypeID == typeId && i.ItemName == name);
    }

    /// <summary>
    /// Makes the site on the space's Web service for the domain (host name first where given): refused over the
    /// space's "Web.Sites" quota, where the name is taken, or where the domain is not the space's (or a parent space's
    /// that allows hosting). The domain then points at the site; SSL and WordPress follow when asked for.
    /// </summary>
    public ResultObject AddWebSite(WebSiteAddSettings settings)
    {
        var result = new ResultObject { IsSuccess = true };
        var code = AddSite(settings, out var itemId);
        if (code < 0)
        {
            // The portal shows a result's errors as they are: the code's message, not its number.
            result.AddError(BusinessErrorCodes.Localize(code));
            return result;
        }
        result.AdditionalInfo = itemId.ToString(CultureInfo.InvariantCulture);
        if (settings.InstallWordpress && settings.WordpressSettings != null)
            InstallWordpress(itemId, settings.WordpressSettings);
        if (settings.EnableSslOnSiteCreation && settings.LetsEncryptTermsAgreed)
        {
            var ssl = InstallLetsEncryptCertificate(itemId, _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).First()!, []);
            result.InfoMessages.AddRange(ssl.ErrorCodes);
        }
        return result;
    }

    /// <summary>
    /// The same job as <see cref="AddWebSite"/>, its failure written to the task rather than answered; its outcome is
    /// mailed to the space owner's owner (AddSiteSuccessAdminLetter, AddSiteFailAdminLetter).
    /// </summary>
    public void AddWebSiteBackground(WebSiteAddSettings settings)
    {
        var result = AddWebSite(settings);
        if (!result.IsSuccess)
            _tasks.WriteWarning(TaskSource, "ADD", settings?.HostName ?? "", string.Join(", ", result.ErrorCodes), "");
        var site = int.TryParse(result.AdditionalInfo, out var itemId) ? _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault() : null;
        var name = site ?? (settings?.HostName ?? "") + "." + _db.Domains.Where(d => d.DomainID == (settings == null ? 0 : settings.DomainId)).Select(d => d.DomainName).FirstOrDefault();
        SiteLetter(settings?.PackageId ?? 0, true, result.IsSuccess ? "AddSiteSuccessAdminLetter" : "AddSiteFailAdminLetter",
            result.IsSuccess ? $"Web site {name} created" : $"Web site {name} was not created", name.Trim('.'), string.Join(", ", result.ErrorCodes));
    }

    /// <summary>
    /// The letter of a web site's job from the mail template of the name that the space owner's owners set ([SiteName],
    /// [Username], [Errors]), to the space's owner, or with <paramref name="toAdmin"/> to the account that owns it; no
    /// address, no letter.
    /// </summary>
    private void SiteLetter(int packageId, bool toAdmin, string template, string subject, string siteName, string errors)
    {
        var ownerId = Scheduling.Scheduler.OwnerOf(_db, packageId) ?? 0;
        var owner = _db.Users.Where(u => u.UserID == ownerId).Select(u => new { u.Username, u.Email, u.OwnerID }).FirstOrDefault();
        var to = toAdmin ? _db.Users.Where(u => u.UserID == owner!.OwnerID).Select(u => u.Email).FirstOrDefault() : owner?.Email;
        if (owner == null || string.IsNullOrWhiteSpace(to))
            return;
        var values = new Dictionary<string, string?>
        {
            ["SiteName"] = global::System.Net.WebUtility.HtmlEncode(siteName), ["Username"] = global::System.Net.WebUtility.HtmlEncode(owner.Username),
            ["Errors"] = global::System.Net.WebUtility.HtmlEncode(errors),
        };
        MailTemplateLetters.Send(_db, _system, ownerId, template, to, values, subject,
            $"{subject} (space of {owner.Username})." + (string.IsNullOrEmpty(errors) ? "" : $"\r\n{errors}"), false);
    }

    private int AddSite(WebSiteAddSettings settings, out int itemId)
    {
        itemId = 0;
        if (settings == null)
            return ErrorNameInvalid;
        var check = Os.CheckPackage(_db, _security, settings.PackageId, true);
        if (check < 0)
            return check;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, settings.PackageId, WebGroup);
        if (serviceId == 0)
            return ErrorNoWebService;
        var domain = _db.Domains.FirstOrDefault(d => d.DomainID == settings.DomainId);
        if (domain == null)
            return ErrorDomainNotFound;
        var parents = SpaceAndParents(settings.PackageId);
        if (domain.PackageID != settings.PackageId && !(domain.HostingAllowed && parents.Contains(domain.PackageID)))
            return ErrorDomainNotFound;
        var host = (settings.HostName ?? "").Trim().Trim('.');
        if (host.Any(c => !(char.IsLetterOrDigit(c) || c is '-' or '.' or '_')))
            return ErrorNameInvalid;
        var name = (host.Length > 0 ? host + "." + domain.DomainName : domain.DomainName).ToLowerInvariant();
        var typeId = SiteTypeId;
        if (_db.ServiceItems.Any(i => i.ItemTypeID == typeId && i.ItemName == name)
            || (host.Length == 0 && domain.WebSiteID != null)
            || _db.Domains.Any(d => d.DomainName == name && d.WebSiteID != null))
            return ErrorSiteExists;
        var quota = _packages.GetPackageQuota(settings.PackageId, Quotas.WEB_SITES);
        if (quota != null && quota.QuotaExhausted)
            return ErrorQuotaExceeded;

        string? ip = null;
        int? addressId = null;
        if (settings.PackageAddressId > 0)
        {
            var address = PackageAddress(settings.PackageId, settings.PackageAddressId);
            if (address == null)
                return ErrorIpAddressNotFound;
            (addressId, ip) = (address.Value.AddressId, address.Value.Ip);
        }
        var spaceFolder = SpaceFolder(_db, settings.PackageId, serviceId);
        var folder = spaceFolder + Sep(spaceFolder) + name;
        var policy = GetWebPolicy(_db.Packages.Where(p => p.PackageID == settings.PackageId).Select(p => p.UserID).First());
        var site = new WebSite
        {
            Name = name,
            PackageId = settings.PackageId,
            ServiceId = serviceId,
            GroupName = WebGroup,
            ContentPath = folder + Sep(spaceFolder) + "wwwroot",
            ApplicationPool = name,
            SiteIPAddress = ip!,
            IsDedicatedIP = ip != null,
            DefaultDocs = policy?["DefaultDocs"]!,
            EnableAnonymousAccess = true,
            EnableDynamicCompression = true,
            EnableStaticCompression = true,
        };
        var proxy = ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serviceId);
        var newId = InTask("ADD", name, () =>
        {
            var siteId = proxy.CreateSite(site);
            var id = SpaceItems.Add(_db, settings.PackageId, serviceId, typeId, name, new Dictionary<string, string?>
            {
                [SiteIdProperty] = string.IsNullOrEmpty(siteId) ? name : siteId,
                [nameof(WebSite.ContentPath)] = site.ContentPath,
                [nameof(WebSite.ApplicationPool)] = site.ApplicationPool,
                [nameof(WebSite.SiteIPAddress)] = ip,
                ["IPAddressID"] = addressId?.ToString(CultureInfo.InvariantCulture),
                [nameof(WebSite.IsDedicatedIP)] = (ip != null).ToString(),
                ["DomainID"] = domain.DomainID.ToString(CultureInfo.InvariantCulture),
            });
            if (host.Length == 0)
                domain.WebSiteID = id;
            else
                _db.Domains.Add(new DomainsEntity { PackageID = settings.PackageId, DomainName = name, WebSiteID = id, IsDomainPointer = true, RegistrarName = domain.RegistrarName ?? "", CreationDate = DateTime.UtcNow });
            if (addressId != null)
                foreach (var a in _db.PackageIPAddresses.Where(a => a.PackageAddressID == settings.PackageAddressId))
                    a.ItemID = id;
            _db.SaveChanges();
            return id;
        });
        itemId = newId;
        return 0;
    }

    private List<int> SpaceAndParents(int packageId)
    {
        var result = new List<int>();
        for (int? id = packageId; id != null && result.Count < 64 && !result.Contains(id.Value);)
        {
            result.Add(id.Value);
            var current = id.Value;
            id = _db.Packages.Where(p => p.PackageID == current).Select(p => p.ParentPackageID).FirstOrDefault();
        }
        return result;
    }

    /// <summary>The space's allocated address (its PackageIPAddresses row) and its external IP.</summary>
    private (int AddressId, string Ip)? PackageAddress(int packageId, int packageAddressId)
    {
        var row = (from pa in _db.PackageIPAddresses
                   join a in _db.IPAddresses on pa.AddressID equals a.AddressID
                   where pa.PackageAddressID == packageAddressId && pa.PackageID == packageId
                   select new { a.AddressID, a.ExternalIP }).FirstOrDefault();
        return row == null ? null : (row.AddressID, row.ExternalIP);
    }

    /// <summary>Writes the site's settings to the provider; the record keeps its pool and content path.</summary>
    public int UpdateWebSite(WebSite site)
    {
        if (site == null)
            return ErrorItemNotFound;
        var check = CheckSite(site.Id, out var item);
        if (check < 0)
            return check;
        var record = SiteFromRecord(item);
        site.Name = record.Name;
        site.SiteId = record.SiteId;
        site.PackageId = record.PackageId;
        site.ServiceId = record.ServiceId;
        site.IsDedicatedIP = record.IsDedicatedIP;
        site.SiteIPAddress = record.SiteIPAddress;
        return InTask("UPDATE", item.ItemName!, () =>
        {
            Proxy(item).UpdateSite(site);
            SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?>
            {
                [nameof(WebSite.ApplicationPool)] = site.ApplicationPool ?? record.ApplicationPool,
                [nameof(WebSite.ContentPath)] = site.ContentPath ?? record.ContentPath,
            });
            return 0;
        });
    }

    /// <summary>Deletes the site on the provider and its record; its domains stay, unpointed, its pointer rows go.</summary>
    public int DeleteWebSite(int siteItemId)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        return InTask("DELETE", item.ItemName!, () =>
        {
            Proxy(item).DeleteSite(SiteId(item), false);
            foreach (var domain in _db.Domains.Where(d => d.WebSiteID == siteItemId).ToList())
            {
                if (domain.IsDomainPointer)
                    _db.Domains.Remove(domain);
                else
                    domain.WebSiteID = null;
            }
            foreach (var address in _db.PackageIPAddresses.Where(a => a.ItemID == siteItemId))
                address.ItemID = null;
            _db.SaveChanges();
            SpaceItems.Remove(_db, siteItemId);
            return 0;
        });
    }

    /// <summary>Makes the site again on the provider from its record, where it was lost there.</summary>
    public int RepairWebSite(int siteItemId)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        var proxy = Proxy(item);
        return InTask("REPAIR", item.ItemName!, () =>
        {
            var site = SiteFromRecord(item);
            if (!proxy.SiteExists(site.SiteId))
            {
                var siteId = proxy.CreateSite(site);
                SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?> { [SiteIdProperty] = string.IsNullOrEmpty(siteId) ? site.Name : siteId });
            }
            UpdateBindings(item, proxy);
            return 0;
        });
    }

    public string RestoreSiteContentFolder(int siteItemId)
    {
        var item = DemandSite(siteItemId, true);
        return Proxy(item).RestoreSiteContentFolder(SiteId(item));
    }

    public int SwitchWebSiteToDedicatedIP(int siteItemId, int ipAddressId)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        var address = PackageAddress(item.PackageID!.Value, ipAddressId);
        if (address == null || _db.PackageIPAddresses.Any(a => a.PackageAddressID == ipAddressId && a.ItemID != null && a.ItemID != siteItemId))
            return ErrorIpAddressNotFound;
        return SwitchIp(item, address.Value.Ip, address.Value.AddressId, ipAddressId);
    }

    public int SwitchWebSiteToSharedIP(int siteItemId)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        return SwitchIp(item, null, null, null);
    }

    private int SwitchIp(ServiceItemsEntity item, string? ip, int? addressId, int? packageAddressId)
    {
        var proxy = Proxy(item);
        return InTask("SWITCH_IP", item.ItemName!, () =>
        {
            var site = SiteWithProvider(item, proxy);
            site.SiteIPAddress = ip!;
            site.IsDedicatedIP = ip != null;
            proxy.UpdateSite(site);
            foreach (var a in _db.PackageIPAddresses.Where(a => a.ItemID == item.ItemID || a.PackageAddressID == packageAddressId))
                a.ItemID = a.PackageAddressID == packageAddressId ? item.ItemID : null;
            _db.SaveChanges();
            SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?>
            {
                [nameof(WebSite.SiteIPAddress)] = ip,
                ["IPAddressID"] = addressId?.ToString(CultureInfo.InvariantCulture),
                [nameof(WebSite.IsDedicatedIP)] = (ip != null).ToString(),
            });
            return 0;
        });
    }

    /// <summary>The site's name as the public reaches it: the first domain pointed at it, else its own name.</summary>
    public string GetPublicHostname(int siteId)
    {
        var item = DemandSite(siteId);
        return _db.Domains.Where(d => d.WebSiteID == siteId && !d.IsDomainPointer).Select(d => d.DomainName).FirstOrDefault() ?? item.ItemName!;
    }

    public ServerState GetSiteState(int siteItemId)
    {
        var item = DemandSite(siteItemId);
        return Proxy(item).GetSiteState(SiteId(item));
    }

    public int ChangeSiteState(int siteItemId, ServerState state)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        return InTask("CHANGE_STATE", item.ItemName!, () =>
        {
            Proxy(item).ChangeSiteState(SiteId(item), state);
            return 0;
        });
    }

    public AppPoolState GetAppPoolState(int siteItemId)
    {
        var item = DemandSite(siteItemId);
        return Proxy(item).GetAppPoolState(SiteId(item));
    }

    public int ChangeAppPoolState(int siteItemId, AppPoolState state)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        return InTask("CHANGE_POOL_STATE", item.ItemName!, () =>
        {
            Proxy(item).ChangeAppPoolState(SiteId(item), state);
            return 0;
        });
    }

    /// <summary>Sets every site's pool CPU limit again on its provider (administrators only).</summary>
    public void ResetAppPoolCpuLimits()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may reset the pools' CPU limits.");
        var typeId = SiteTypeId;
        foreach (var item in _db.ServiceItems.Where(i => i.ItemTypeID == typeId).ToList())
            Proxy(item).SetAppPoolCpuLimit(SiteFromRecord(item));
    }

    /// <summary>The pool settings of the space's Web service (which pools it installs, their names), passwords left out.</summary>
    public KeyValue[] GetWebAppPoolSettings(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, WebGroup);
        return serviceId == 0 ? [] : PoolSettings(serviceId);
    }

    public KeyValue[] GetWebAppPoolSettingsBySite(int siteItemId) => PoolSettings(DemandSite(siteItemId).ServiceID ?? 0);

    private KeyValue[] PoolSettings(int serviceId) =>
        Os.ServiceSettings(_db, serviceId)
            .Where(s => !s.Key.Contains("password", StringComparison.OrdinalIgnoreCase))
            .OrderBy(s => s.Key, StringComparer.OrdinalIgnoreCase)
            .Select(s => new KeyValue { Key = s.Key, Value = s.Value }).ToArray();

    /// <summary>
    /// Whether the antivirus scan found infected files on the site: the infected-file records of its last scan (of any
    /// scan where none is recorded).
    /// </summary>
    public bool IsSiteInfected(int siteId)
    {
        DemandSite(siteId);
        var lastScan = _db.AntivirusScanHistory.Where(s => s.SiteID == siteId).OrderByDescending(s => s.StartTime).ThenByDescending(s => s.ID).Select(s => (int?)s.ID).FirstOrDefault();
        return _db.AntivirusInfectedHistory.Any(h => h.SiteID == siteId && (lastScan == null || h.ScanID == lastScan));
    }

    #endregion

    #region Pointers

    public List<DomainInfo> GetWebSitePointers(int siteItemId)
    {
        DemandSite(siteItemId);
        var ids = _db.Domains.Where(d => d.WebSiteID == siteItemId).Select(d => d.DomainID).ToList();
        return ids.Select(_servers.GetDomain).Where(d => d != null).OrderBy(d => d.DomainName).ToList();
    }

    /// <summary>
    /// Points the domain (with the host name first, as a pointer row of its own) at the site and binds the name on the
    /// provider.
    /// </summary>
    public int AddWebSitePointer(int siteItemId, string hostName, int domainId)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        var domain = _db.Domains.FirstOrDefault(d => d.DomainID == domainId);
        if (domain == null || !SpaceAndParents(item.PackageID!.Value).Contains(domain.PackageID)
            || (domain.PackageID != item.PackageID && !domain.HostingAllowed))
            return ErrorDomainNotFound;
        var host = (hostName ?? "").Trim().Trim('.');
        if (host.Any(c => !(char.IsLetterOrDigit(c) || c is '-' or '.' or '_' or '*')))
            return ErrorNameInvalid;
        var name = (host.Length > 0 ? host + "." + domain.DomainName : domain.DomainName).ToLowerInvariant();
        if (_db.Domains.Any(d => d.DomainName == name && d.WebSiteID != null) || string.Equals(name, item.ItemName, StringComparison.OrdinalIgnoreCase))
            return ErrorPointerExists;
        var proxy = Proxy(item);
        return InTask("ADD_POINTER", item.ItemName!, () =>
        {
            if (host.Length == 0)
                domain.WebSiteID = siteItemId;
            else
                _db.Domains.Add(new DomainsEntity { PackageID = item.PackageID!.Value, DomainName = name, WebSiteID = siteItemId, IsDomainPointer = true, RegistrarName = domain.RegistrarName ?? "", CreationDate = DateTime.UtcNow });
            _db.SaveChanges();
            UpdateBindings(item, proxy);
            return 0;
        });
    }

    public int DeleteWebSitePointer(int siteItemId, int domainId)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        var domain = _db.Domains.FirstOrDefault(d => d.DomainID == domainId && d.WebSiteID == siteItemId);
        if (domain == null)
            return ErrorDomainNotFound;
        var proxy = Proxy(item);
        return InTask("DELETE_POINTER", item.ItemName!, () =>
        {
            if (domain.IsDomainPointer)
                _db.Domains.Remove(domain);
            else
                domain.WebSiteID = null;
            _db.SaveChanges();
            UpdateBindings(item, proxy);
            return 0;
        });
    }

    #endregion

    #region Virtual directories

    private static bool ValidDirectoryName(string? name) =>
        !string.IsNullOrWhiteSpace(name) && name.Trim('/').Length > 0
        && name.Trim('/').Split('/').All(p => p.Length > 0 && p != ".." && p.All(c => char.IsLetterOrDigit(c) || c is '-' or '_' or '.'));

    public List<WebVirtualDirectory> GetVirtualDirectories(int siteItemId)
    {
        var item = DemandSite(siteItemId);
        return (Proxy(item).GetVirtualDirectories(SiteId(item)) ?? []).Select(v => OfSite(v, item)).ToList();
    }

    public WebVirtualDirectory GetVirtualDirectory(int siteItemId, string vdirName)
    {
        var item = DemandSite(siteItemId);
        var vdir = Proxy(item).GetVirtualDirectory(SiteId(item), (vdirName ?? "").Trim('/'));
        return vdir == null ? null! : OfSite(vdir, item);
    }

    private static WebVirtualDirectory OfSite(WebVirtualDirectory vdir, ServiceItemsEntity item)
    {
        vdir.ParentSiteName = item.ItemName!;
        vdir.PackageId = item.PackageID ?? 0;
        vdir.ServiceId = item.ServiceID ?? 0;
        // The portal's editors read the common headers as a model; a provider that keeps none gives them unset.
        vdir.CommonHeaders ??= new CommonHeaders();
        return vdir;
    }

    /// <summary>Adds the directory under the site, its content a folder of the space (the site's folder where none is given).</summary>
    public int AddVirtualDirectory(int siteItemId, string vdirName, string vdirPath, string aspNetVersion)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        if (!ValidDirectoryName(vdirName))
            return ErrorNameInvalid;
        var name = vdirName.Trim('/');
        var proxy = Proxy(item);
        var siteId = SiteId(item);
        if (proxy.VirtualDirectoryExists(siteId, name))
            return ErrorVirtualDirectoryExists;
        var spaceFolder = SpaceFolder(_db, item.PackageID!.Value, item.ServiceID ?? 0);
        var path = string.IsNullOrWhiteSpace(vdirPath)
            ? (SiteFromRecord(item).ContentPath ?? spaceFolder + Sep(spaceFolder) + item.ItemName) + Sep(spaceFolder) + name.Replace('/', Sep(spaceFolder))
            : SpacePath(spaceFolder, vdirPath);
        if (path == null)
            return ErrorNameInvalid;
        return InTask("ADD_VDIR", item.ItemName + "/" + name, () =>
        {
            proxy.CreateVirtualDirectory(siteId, new WebVirtualDirectory
            {
                Name = name,
                ParentSiteName = item.ItemName!,
                ContentPath = path,
                AspNetInstalled = aspNetVersion,
                EnableAnonymousAccess = true,
                DefaultDocs = GetWebPolicy(_db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).First())?["DefaultDocs"]!,
            });
            return 0;
        });
    }

    public int UpdateVirtualDirectory(int siteItemId, WebVirtualDirectory vdir)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        if (vdir == null || !ValidDirectoryName(vdir.Name))
            return ErrorNameInvalid;
        if (!string.IsNullOrEmpty(vdir.ContentPath)
            && SpacePath(SpaceFolder(_db, item.PackageID!.Value, item.ServiceID ?? 0), vdir.ContentPath) is not { } path)
            return ErrorNameInvalid;
        vdir.ParentSiteName = item.ItemName!;
        return InTask("UPDATE_VDIR", item.ItemName + "/" + vdir.Name, () =>
        {
            Proxy(item).UpdateVirtualDirectory(SiteId(item), vdir);
            return 0;
        });
    }

    public int DeleteVirtualDirectory(int siteItemId, string vdirName)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        if (!ValidDirectoryName(vdirName))
            return ErrorNameInvalid;
        return InTask("DELETE_VDIR", item.ItemName + "/" + vdirName, () =>
        {
            Proxy(item).DeleteVirtualDirectory(SiteId(item), vdirName.Trim('/'));
            return 0;
        });
    }

    #endregion

    #region Shared SSL

    /// <summary>The shared SSL sites that the space's Web service offers (its "SharedSslSites" setting, separated by ';' or ',').</summary>
    public List<string> GetSharedSSLDomains(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, WebGroup);
        return serviceId == 0 ? new() : SharedSslSites(serviceId);
    }

    private List<string> SharedSslSites(int serviceId) =>
        (Os.ServiceSettings(_db, serviceId).GetValueOrDefault("SharedSslSites") ?? "")
            .Split([';', ',', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

    public DataSet GetRawSSLFoldersPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        SslFolderTypeId.ToString(CultureInfo.InvariantCulture);
        return _packages.GetRawPackageItemsPaged(packageId, WebGroup, $"{typeof(SharedSSLFolder).FullName}, {typeof(SharedSSLFolder).Assembly.GetName().Name}", 0, false,
            filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    private SharedSSLFolder FolderFromRecord(ServiceItemsEntity item)
    {
        var props = SpaceItems.Properties(_db, item.ItemID);
        return new SharedSSLFolder
        {
            Id = item.ItemID,
            TypeId = item.ItemTypeID ?? 0,
            PackageId = item.PackageID ?? 0,
            ServiceId = item.ServiceID ?? 0,
            Name = item.ItemName!,
            GroupName = WebGroup,
            CreatedDate = item.CreatedDate ?? default,
            ParentSiteName = props.GetValueOrDefault(nameof(SharedSSLFolder.ParentSiteName))!,
            ContentPath = props.GetValueOrDefault(nameof(SharedSSLFolder.ContentPath))!,
            Properties = props,
        };
    }

    /// <summary>The record's directory name below its shared SSL site (the item's name is "site/dir").</summary>
    private static string FolderName(SharedSSLFolder folder) =>
        folder.Name.Contains('/') ? folder.Name[(folder.Name.IndexOf('/') + 1)..] : folder.Name;

    public List<SharedSSLFolder> GetSharedSSLFolders(int packageId, bool recursive) =>
        PackageItems(_db, _security, packageId, recursive, SslFolderTypeId).Select(FolderFromRecord).ToList();

    public SharedSSLFolder GetSharedSSLFolder(int itemId)
    {
        if (CheckItem(_db, _security, itemId, SslFolderTypeId, false, out var item) == ErrorItemNotFound)
            return null!;
        item = DemandItem(_db, _security, itemId, SslFolderTypeId);
        var record = FolderFromRecord(item);
        var vdir = Proxy(item).GetVirtualDirectory(record.ParentSiteName, FolderName(record));
        if (vdir == null)
            return record;
        var folder = new SharedSSLFolder();
        foreach (var prop in typeof(WebVirtualDirectory).GetProperties().Where(p => p.CanWrite))
            prop.SetValue(folder, prop.GetValue(vdir));
        (folder.Id, folder.TypeId, folder.PackageId, folder.ServiceId, folder.Name, folder.GroupName, folder.ParentSiteName, folder.CreatedDate, folder.Properties) =
            (record.Id, record.TypeId, record.PackageId, record.ServiceId, record.Name, WebGroup, record.ParentSiteName, record.CreatedDate, record.Properties);
        return folder;
    }

    /// <summary>
    /// Publishes a folder of the space's site under one of the service's shared SSL sites, as a virtual directory of
    /// it named after the site (or <paramref name="vdirName"/>), kept as the space's item "sslsite/dir".
    /// </summary>
    public int AddSharedSSLFolder(int packageId, string sslDomain, int siteId, string vdirName, string vdirPath)
    {
        var check = Os.CheckPackage(_db, _security, packageId, true);
        if (check < 0)
            return check;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, WebGroup);
        if (serviceId == 0)
            return ErrorNoWebService;
        var sslSite = SharedSslSites(serviceId).FirstOrDefault(s => string.Equals(s, (sslDomain ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        if (sslSite == null)
            return ErrorSharedSslNotFound;
        var site = siteId > 0 ? _db.ServiceItems.FirstOrDefault(i => i.ItemID == siteId && i.PackageID == packageId && i.ItemTypeID == SiteTypeId) : null;
        if (siteId > 0 && site == null)
            return ErrorItemNotFound;
        var name = string.IsNullOrWhiteSpace(vdirName) ? site?.ItemName : vdirName.Trim('/');
        if (!ValidDirectoryName(name))
            return ErrorNameInvalid;
        var spaceFolder = SpaceFolder(_db, packageId, serviceId);
        var path = string.IsNullOrWhiteSpace(vdirPath) && site != null ? SiteFromRecord(site).ContentPath : SpacePath(spaceFolder, vdirPath);
        if (path == null)
            return ErrorNameInvalid;
        var itemName = sslSite + "/" + name;
        var typeId = SslFolderTypeId;
        if (_db.ServiceItems.Any(i => i.ItemTypeID == typeId && i.ItemName == itemName))
            return ErrorVirtualDirectoryExists;
        var proxy = ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serviceId);
        return InTask("ADD_SSL_FOLDER", itemName, () =>
        {
            proxy.CreateVirtualDirectory(sslSite, new WebVirtualDirectory { Name = name!, ParentSiteName = sslSite, ContentPath = path, EnableAnonymousAccess = true });
            return SpaceItems.Add(_db, packageId, serviceId, typeId, itemName, new Dictionary<string, string?>
            {
                [nameof(SharedSSLFolder.ParentSiteName)] = sslSite,
                [nameof(SharedSSLFolder.ContentPath)] = path,
            });
        });
    }

    public int UpdateSharedSSLFolder(SharedSSLFolder vdir)
    {
        if (vdir == null)
            return ErrorItemNotFound;
        var check = CheckItem(_db, _security, vdir.Id, SslFolderTypeId, true, out var item);
        if (check < 0)
            return check;
        var record = FolderFromRecord(item);
        if (!string.IsNullOrEmpty(vdir.ContentPath)
            && SpacePath(SpaceFolder(_db, item.PackageID!.Value, item.ServiceID ?? 0), vdir.ContentPath) is null)
            return ErrorNameInvalid;
        vdir.Name = FolderName(record);
        vdir.ParentSiteName = record.ParentSiteName;
        return InTask("UPDATE_SSL_FOLDER", item.ItemName!, () =>
        {
            Proxy(item).UpdateVirtualDirectory(record.ParentSiteName, vdir);
            SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?> { [nameof(SharedSSLFolder.ContentPath)] = vdir.ContentPath ?? record.ContentPath });
            return 0;
        });
    }

    public int DeleteSharedSSLFolder(int itemId)
    {
        var check = CheckItem(_db, _security, itemId, SslFolderTypeId, true, out var item);
        if (check < 0)
            return check;
        var record = FolderFromRecord(item);
        return InTask("DELETE_SSL_FOLDER", item.ItemName!, () =>
        {
            Proxy(item).DeleteVirtualDirectory(record.ParentSiteName, FolderName(record));
            SpaceItems.Remove(_db, itemId);
            return 0;
        });
    }

    #endregion
}
