using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.SharePointOnline;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.EnterpriseServer.Code.SharePointOnline;

/// <summary>
/// SharePoint Online work on an organization's Microsoft 365 tenant. The tenant holds the sites, lists and permissions;
/// the panel keeps the site collections that it made as service items of the organization's space (so the space's pages
/// and statistics count them), the organization's storage limit as properties of its item, and the OneDrive shortcuts
/// of its libraries. Cloud work goes to the Microsoft Online provider of the space's "SharepointOnline" service (else its
/// Microsoft Online one) on its Core.Server, with the tenant of the organization's Microsoft 365 settings. Organizations
/// and their access rules are the organizations service's: a read the caller may not make throws, a change answers a
/// negative code where the member returns one.
/// </summary>
public partial class SharePointOnlineController : ISharePointOnlineController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IOrganizationController _orgs;
    private readonly Tasks.ITaskManager _taskManager;

    public const int ErrorAccessDenied = -55;
    public const int ErrorOrgNotFound = -2702;
    public const int ErrorSiteNotFound = -2708;
    public const int ErrorSiteExists = -1202;
    public const int ErrorNoService = -1;
    public const int ErrorProvider = -1107;

    private const string TaskSource = "SHAREPOINT_ONLINE";
    private const string MaxStorageProperty = "SharePointOnlineMaxStorage";
    private const string WarningStorageProperty = "SharePointOnlineWarningStorage";

    public SharePointOnlineController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _orgs = orgs;
        _taskManager = taskManager;
    }

    #region Organization, tenant and provider

    private Organization DemandOrg(int itemId) =>
        _orgs.GetOrganization(itemId) ?? throw new InvalidOperationException($"Organization {itemId} is not found.");

    /// <summary>0 and the organization when the caller may change it; else the error code.</summary>
    private int OrgForChange(int itemId, out Organization org)
    {
        try
        {
            org = _orgs.GetOrganization(itemId);
        }
        catch (UnauthorizedAccessException)
        {
            org = null!;
            return ErrorAccessDenied;
        }
        return org == null ? ErrorOrgNotFound : 0;
    }

    private Organization DemandOrgForChange(int itemId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check == ErrorAccessDenied)
            throw new UnauthorizedAccessException($"Organization {itemId} can't be changed.");
        if (check < 0)
            throw new InvalidOperationException($"Organization {itemId} is not found.");
        return org;
    }

    /// <summary>The space's service that runs SharePoint Online work (the Microsoft Online provider serves it); 0 when none.</summary>
    private int ServiceId(int packageId)
    {
        var id = ServiceProxyFactory.GetPackageServiceId(_db, packageId, ResourceGroups.SharepointOnline);
        return id != 0 ? id : ServiceProxyFactory.GetPackageServiceId(_db, packageId, ResourceGroups.MicrosoftOnlineServices);
    }

    private MicrosoftOnlineServicesProxy Proxy(Organization org)
    {
        var serviceId = ServiceId(org.PackageId);
        if (serviceId == 0)
            throw new InvalidOperationException($"Space {org.PackageId} has no SharePoint Online service.");
        return ServiceProxyFactory.GetServiceProxy<MicrosoftOnlineServicesProxy>(_db, serviceId);
    }

    private OrganizationO365Settings Tenant(Organization org) => _orgs.GetOrganizationO365Settings(org.Id) ?? new OrganizationO365Settings();

    /// <summary>A read of the organization's tenant.</summary>
    private T Read<T>(int itemId, Func<MicrosoftOnlineServicesProxy, OrganizationO365Settings, T> read)
    {
        var org = DemandOrg(itemId);
        return read(Proxy(org), Tenant(org));
    }

    /// <summary>Runs a change on the organization's tenant as a task of the audit log; a failure is written and thrown on.</summary>
    private T Change<T>(Organization org, string taskName, string itemName, Func<MicrosoftOnlineServicesProxy, OrganizationO365Settings, T> work)
    {
        using (_taskManager.StartTask(TaskSource, taskName, itemName))
        {
            try
            {
                return work(Proxy(org), Tenant(org));
            }
            catch (Exception ex)
            {
                _taskManager.WriteError(ex, ex.Message);
                throw;
            }
        }
    }

    private void Change(Organization org, string taskName, string itemName, Action<MicrosoftOnlineServicesProxy, OrganizationO365Settings> work) =>
        Change(org, taskName, itemName, (p, s) => { work(p, s); return 0; });

    #endregion

    #region Site collections kept as service items

    private int SiteTypeId() => SpaceItems.TypeId(_db, typeof(SharePointOnlineSiteCollection), ResourceGroups.SharepointOnline);

    private static string Key(string? url) => (url ?? "").Trim().TrimEnd('/');

    private static long? ReadLong(Dictionary<string, string> props, string name) =>
        props.TryGetValue(name, out var v) && long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : null;

    private static string Text(long? value) => value?.ToString(CultureInfo.InvariantCulture)!;

    private SharePointOnlineSiteCollection ToSite(ServiceItemsEntity item)
    {
        var props = SpaceItems.Properties(_db, item.ItemID);
        var site = SpaceItems.Fill(new SharePointOnlineSiteCollection(), item, ResourceGroups.SharepointOnline);
        site.Url = item.ItemName!;
        site.OrganizationId = (int)(ReadLong(props, nameof(SharePointOnlineSiteCollection.OrganizationId)) ?? 0);
        site.Title = props.GetValueOrDefault(nameof(SharePointOnlineSiteCollection.Title))!;
        site.OwnerLogin = props.GetValueOrDefault(nameof(SharePointOnlineSiteCollection.OwnerLogin))!;
        site.OwnerName = props.GetValueOrDefault(nameof(SharePointOnlineSiteCollection.OwnerName))!;
        site.OwnerEmail = props.GetValueOrDefault(nameof(SharePointOnlineSiteCollection.OwnerEmail))!;
        site.LocaleId = (int?)ReadLong(props, nameof(SharePointOnlineSiteCollection.LocaleId));
        site.MaxSiteStorage = ReadLong(props, nameof(SharePointOnlineSiteCollection.MaxSiteStorage));
        site.WarningStorage = ReadLong(props, nameof(SharePointOnlineSiteCollection.WarningStorage)) ?? 0;
        return site;
    }

    private static Dictionary<string, string?> SiteProperties(SharePointOnlineSiteCollection site, int orgItemId) => new()
    {
        [nameof(SharePointOnlineSiteCollection.OrganizationId)] = orgItemId.ToString(CultureInfo.InvariantCulture),
        [nameof(SharePointOnlineSiteCollection.Title)] = site.Title,
        [nameof(SharePointOnlineSiteCollection.OwnerLogin)] = site.OwnerLogin,
        [nameof(SharePointOnlineSiteCollection.OwnerName)] = site.OwnerName,
        [nameof(SharePointOnlineSiteCollection.OwnerEmail)] = site.OwnerEmail,
        [nameof(SharePointOnlineSiteCollection.LocaleId)] = site.LocaleId?.ToString(CultureInfo.InvariantCulture),
        [nameof(SharePointOnlineSiteCollection.MaxSiteStorage)] = Text(site.MaxSiteStorage),
        [nameof(SharePointOnlineSiteCollection.WarningStorage)] = Text(site.WarningStorage),
    };

    /// <summary>The organization's site collections that its space keeps.</summary>
    private List<SharePointOnlineSiteCollection> OrgSites(Organization org) =>
        SpaceItems.InSpace(_db, org.PackageId, SiteTypeId(), false).Select(ToSite).Where(s => s.OrganizationId == org.Id).ToList();

    /// <summary>A site of the organization by the id a listing gave: its service item's, else the id of its URL.</summary>
    private SharePointOnlineSiteCollection? FindSite(Organization org, int siteId, string? url = null)
    {
        var sites = OrgSites(org);
        return sites.FirstOrDefault(s => s.Id == siteId && siteId != 0)
               ?? sites.FirstOrDefault(s => siteId != 0 && SharePointOnlineSiteCollection.GetId(s.Url) == siteId)
               ?? (url == null ? null : sites.FirstOrDefault(s => string.Equals(Key(s.Url), Key(url), StringComparison.OrdinalIgnoreCase)));
    }

    #endregion

    public bool CheckAccessToDefaultSite(int itemId)
    {
        var org = DemandOrg(itemId);
        try
        {
            return Proxy(org).VerifySharePointOnlineSiteAvailability(Tenant(org));
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return false;
        }
    }

    /// <summary>
    /// The space's site collections (of one organization when <paramref name="organizationId"/> is set), filtered by URL
    /// or title with SQL-like '%' wildcards and paged when a page size is given.
    /// </summary>
    public SharePointOnlineSiteCollectionListPaged GetSharePointOnlineSiteCollectionsPaged(int packageId, int organizationId, DataQueryOptions dataQueryOptions)
    {
        var package = _db.Packages.FirstOrDefault(p => p.PackageID == packageId);
        if (package == null)
            return new SharePointOnlineSiteCollectionListPaged { SiteCollections = [] };
        _security.CheckUserAccess(_db, package.UserID);
        IEnumerable<SharePointOnlineSiteCollection> sites = SpaceItems.InSpace(_db, packageId, SiteTypeId(), false).Select(ToSite);
        if (organizationId > 0)
            sites = sites.Where(s => s.OrganizationId == organizationId);
        var options = dataQueryOptions ?? new DataQueryOptions();
        if (!string.IsNullOrEmpty(options.FilterValue))
        {
            var pattern = options.FilterValue.Trim('%');
            Func<SharePointOnlineSiteCollection, string?> column = (options.FilterColumn ?? "") switch
            {
                "Title" => s => s.Title,
                "OwnerLogin" or "OwnerName" => s => s.OwnerLogin,
                _ => s => s.Url,
            };
            sites = sites.Where(s => (column(s) ?? "").Contains(pattern, StringComparison.OrdinalIgnoreCase));
        }
        var ordered = sites.OrderBy(s => s.Url, StringComparer.OrdinalIgnoreCase).AsEnumerable();
        if (options.PageSize > 0)
            ordered = ordered.Skip(Math.Max(0, options.PageIndex) * options.PageSize).Take(options.PageSize);
        return new SharePointOnlineSiteCollectionListPaged { SiteCollections = ordered.ToArray() };
    }

    /// <summary>The site as the panel keeps it, with the tenant's figures when it answers; a site the panel doesn't keep comes from the tenant.</summary>
    public SharePointOnlineSiteCollection GetSharePointOnlineSiteCollection(int itemId, int siteId)
    {
        var org = DemandOrg(itemId);
        var kept = FindSite(org, siteId);
        SharePointOnlineSiteCollection? live;
        try
        {
            live = Proxy(org).GetSiteCollection(kept != null ? SharePointOnlineSiteCollection.GetId(kept.Url) : siteId, Tenant(org));
        }
        catch (Exception) when (kept != null)
        {
            live = null;
        }
        if (kept == null)
        {
            if (live != null)
                live.OrganizationId = itemId;
            return live!;
        }
        if (live != null)
        {
            kept.Diskspace = live.Diskspace;
            kept.Title = string.IsNullOrEmpty(live.Title) ? kept.Title : live.Title;
            kept.OwnerName = string.IsNullOrEmpty(live.OwnerName) ? kept.OwnerName : live.OwnerName;
            kept.MaxSiteStorage = live.MaxSiteStorage ?? kept.MaxSiteStorage;
            kept.WarningStorage = live.WarningStorage != 0 ? live.WarningStorage : kept.WarningStorage;
        }
        return kept;
    }

    public string GetSiteOwnerTitle(int itemId, Uri siteUrl) => Read(itemId, (p, s) => p.GetSiteOwnerTitle(siteUrl, s));

    /// <summary>
    /// Creates the site in the tenant and keeps it as a service item of the organization's space. A URL the space keeps
    /// already is refused, and so is a storage limit beyond what the organization's SharePoint storage has left (its
    /// limit less what its other sites reserve).
    /// </summary>
    public int AddSharePointOnlineSiteCollection(int itemId, SharePointOnlineSiteCollection siteProps)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        if (siteProps == null || string.IsNullOrWhiteSpace(siteProps.Url))
            return ErrorSiteNotFound;
        var serviceId = ServiceId(org.PackageId);
        if (serviceId == 0)
            return ErrorNoService;
        var typeId = SiteTypeId();
        var url = Key(siteProps.Url);
        if (SpaceItems.InSpace(_db, org.PackageId, typeId, false).Any(i => string.Equals(Key(i.ItemName), url, StringComparison.OrdinalIgnoreCase)))
            return ErrorSiteExists;
        var limit = StorageLimit(org.Id);
        if (limit > 0)
        {
            var reserved = OrgSites(org).Sum(s => s.MaxSiteStorage ?? 0);
            if ((siteProps.MaxSiteStorage ?? 0) <= 0 || reserved + siteProps.MaxSiteStorage > limit)
                return PackageController.ErrorQuotaExceeded;
        }
        siteProps.Url = url;
        siteProps.OrganizationId = itemId;
        try
        {
            Change(org, "ADD_SITE_COLLECTION", url, (p, s) => p.CreateSharePointOnlineSiteCollection(siteProps, s));
        }
        catch (Exception)
        {
            return ErrorProvider;
        }
        return SpaceItems.Add(_db, org.PackageId, serviceId, typeId, url, SiteProperties(siteProps, itemId));
    }

    /// <summary>Deletes the site from the tenant and drops the panel's item of it.</summary>
    public int RemoveSharePointOnlineSiteCollection(int itemId, SharePointOnlineSiteCollection siteProps)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var site = siteProps == null ? null : FindSite(org, siteProps.Id, siteProps.Url);
        var url = site?.Url ?? siteProps?.Url;
        if (string.IsNullOrWhiteSpace(url))
            return ErrorSiteNotFound;
        try
        {
            Change(org, "DELETE_SITE_COLLECTION", url, (p, s) => p.DeleteSharePointOnlineSiteCollection(site ?? siteProps!, s));
        }
        catch (Exception)
        {
            return ErrorProvider;
        }
        if (site != null)
            SpaceItems.Remove(_db, site.Id);
        return 0;
    }

    public SpoUser[] GetCompanyAdministrators(int itemId) => Read(itemId, (p, s) => p.GetCompanyAdministrators(s)) ?? [];

    public int[] GetSharePointOnlineSupportedLanguages(int itemId) => Read(itemId, (p, s) => p.GetSharePointOnlineSupportedLanguages(s)) ?? [];

    /// <summary>The tenant's sites, each with the id that finds it again (its item's when the panel keeps it).</summary>
    public SharePointOnlineSiteCollection[] GetAllSharePointOnlineSiteCollections(int itemId, bool withDetails)
    {
        var org = DemandOrg(itemId);
        var sites = Proxy(org).GetAllSharePointOnlineSiteCollections(Tenant(org), withDetails) ?? [];
        var kept = OrgSites(org).ToDictionary(s => Key(s.Url), StringComparer.OrdinalIgnoreCase);
        foreach (var site in sites)
        {
            site.OrganizationId = itemId;
            site.Id = kept.TryGetValue(Key(site.Url), out var item) ? item.Id : site.Id != 0 ? site.Id : SharePointOnlineSiteCollection.GetId(site.Url);
        }
        return sites;
    }

    #region Storage

    private long StorageLimit(int orgItemId) => ReadLong(SpaceItems.Properties(_db, orgItemId), MaxStorageProperty) ?? -1;

    /// <summary>
    /// The organization's SharePoint storage limit and warning level (MB, -1 none), kept on its item; applied to its
    /// site collections in the tenant when asked.
    /// </summary>
    public int SetSharePpointOnlineStorageSettings(int itemId, int maxStorage, int warningStorage, bool applyToSiteCollections)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        SpaceItems.SetProperties(_db, itemId, new Dictionary<string, string?>
        {
            [MaxStorageProperty] = maxStorage.ToString(CultureInfo.InvariantCulture),
            [WarningStorageProperty] = warningStorage.ToString(CultureInfo.InvariantCulture),
        });
        if (!applyToSiteCollections)
            return 0;
        try
        {
            foreach (var site in OrgSites(org))
                SetSiteQuotas(org, site, maxStorage, warningStorage);
        }
        catch (Exception)
        {
            return ErrorProvider;
        }
        return 0;
    }

    private void SetSiteQuotas(Organization org, SharePointOnlineSiteCollection site, long maxStorage, long warningStorage)
    {
        site.MaxSiteStorage = maxStorage;
        site.WarningStorage = warningStorage;
        Change(org, "UPDATE_SITE_QUOTAS", site.Url, (p, s) => p.UpdateSharePointOnlineStorageQuotas(site, s));
        if (_db.ServiceItems.Any(i => i.ItemID == site.Id && i.ItemName == site.Url))
            SpaceItems.SetProperties(_db, site.Id, new Dictionary<string, string?>
            {
                [nameof(SharePointOnlineSiteCollection.MaxSiteStorage)] = Text(maxStorage),
                [nameof(SharePointOnlineSiteCollection.WarningStorage)] = Text(warningStorage),
            });
    }

    /// <summary>The tenant's disk use per site; a failure comes back as an unsuccessful result with its code.</summary>
    public SharePointOnlineSiteDiskSpacesResultObject GetSharePointOnlineSitesDiskSpace(int itemId)
    {
        var org = DemandOrg(itemId);
        var result = new SharePointOnlineSiteDiskSpacesResultObject();
        try
        {
            result.Value = Proxy(org).GetSharePointOnlineSitesDiskSpaces(Tenant(org)) ?? [];
            result.IsSuccess = true;
        }
        catch (Exception ex)
        {
            result.Value = [];
            result.IsSuccess = false;
            result.ErrorCodes.Add(ErrorProvider.ToString(CultureInfo.InvariantCulture));
            result.AdditionalInfo = ex.Message;
        }
        return result;
    }

    public void UpdateQuotas(int itemId, int siteCollectionId, int maxStorage, int warningStorage)
    {
        var org = DemandOrgForChange(itemId);
        var site = FindSite(org, siteCollectionId) ?? Proxy(org).GetSiteCollection(siteCollectionId, Tenant(org))
            ?? throw new InvalidOperationException($"Site collection {siteCollectionId} is not found.");
        SetSiteQuotas(org, site, maxStorage, warningStorage);
    }

    /// <summary>The organization's SharePoint storage limit in MB, -1 when it has none (the new-site page subtracts what the sites use).</summary>
    public double GetAvailableUsage(int itemId)
    {
        DemandOrg(itemId);
        return StorageLimit(itemId);
    }

    public double GetTenantStorageQuota(int itemId) => Read(itemId, (p, s) => p.GetTenantStorageQuota(s));

    #endregion

    public int GetSharePointOneDriveRetentionDays(int itemId) => Read(itemId, (p, s) => p.GetSharePointOneDriveRetentionDays(s));

    public void SetSharePointOneDriveRetentionDays(int itemId, int retentionDays)
    {
        if (retentionDays < 0)
            throw new ArgumentOutOfRangeException(nameof(retentionDays));
        var org = DemandOrgForChange(itemId);
        Change(org, "SET_ONEDRIVE_RETENTION", org.Name, (p, s) => p.SetSharePointOneDriveRetentionDays(s, retentionDays));
    }
}
