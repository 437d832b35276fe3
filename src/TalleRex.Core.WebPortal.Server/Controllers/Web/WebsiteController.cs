using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Database;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.WebPortal.Server.Controllers.Web;

[Route("api/Web/[controller]/[action]")]
[ApiController]
public class WebsiteController : ControllerBaseExt, IWebsiteController
{
    private readonly UserSettingsService _userSettingsService;


    private readonly PackageContextService _packageContextService;
    private readonly IPackageQuotasController _packageQuotasController;

    private readonly IWebPoliciesController _webPoliciesController;

    public WebsiteController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService, PackageContextService packageContextService, IPackageQuotasController packageQuotasController, IWebPoliciesController webPoliciesController)
        : base(proxies, authorizedUser)
    {
        _userSettingsService = userSettingsService;
        _packageContextService = packageContextService;
        _packageQuotasController = packageQuotasController;
        _webPoliciesController = webPoliciesController;
    }

    #region WebSite

    /// <summary>
    /// Get website
    /// </summary>
    /// <param name="siteId"></param>
    /// <returns>Return a website</returns>
    [HttpPost]
    public async Task<WebsiteUi?> GetWebsite(int siteId)
    {
        var website = await Proxies.WebServers.GetWebSiteAsync(siteId);
        return website is null ? null : WebMapper.ToWebsiteUi(website);
    }

    /// <summary>
    /// Get websites
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="recursive"></param>
    /// <returns>Return a websites list</returns>
    [HttpPost]
    public async Task<WebsiteUi[]> GetWebsites(int packageId, bool recursive)
    {
        var websites = await Proxies.WebServers.GetWebSitesAsync(packageId, recursive);
        return websites.ToArray(WebMapper.ToWebsiteUi);
    }

    /// <summary>
    /// Get a paginated list of websites for a package
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="filter"></param>
    /// <param name="recursive"></param>
    /// <returns>Return paginated website list</returns>
    [HttpPost]
    public async Task<TablePagedDataUi<WebsiteUi>> GetWebsitesPagedList(int packageId, TableSearchPagedFilter filter, bool recursive)
    {
        // The item type string must match the assembly-qualified name of the backend WebSite type,
        // or no rows come back.
        var dataPaged = await Proxies.Packages.FetchRawItemsPagedAsync(packageId, filter, recursive, nameof(ResourceGroups.Web), "TalleRex.Providers.Base.Web.WebSite, TalleRex.Providers.Base");

        // Data[0] is the data set whose second table holds the website rows (see
        // MapWebSitesFromDataSet).
        var websites = MapWebSitesFromDataSet(dataPaged.Data[0]);

        var items = new TablePagedDataUi<WebsiteUi>
        {
            Data = websites,
            Total = dataPaged.Total
        };

        return items;
    }

    /// <summary>
    /// Add a website
    /// </summary>
    /// <param name="settingsUi">website data including phpversion and whether wordpress installation is needed</param>
    /// <returns></returns>
    [HttpPost]
    public async Task AddWebsite(WebsiteAddSettingsUi settingsUi)
    {
        // The WordPress database preparation only runs when a WordPress install is requested and
        // its settings are present. Otherwise the settings go to the mapper as they are.
        if (settingsUi != null && settingsUi.InstallWordpress && settingsUi.WordpressSettings != null)
        {
            if (!settingsUi.WordpressSettings.InstallMySqlUser)
            {
                // The password is cleared when no new MySQL user is created, so an existing user's
                // password is not sent.
                settingsUi.WordpressSettings.MySqlPassword = null;
            }
            // A new database goes on the package's service for the chosen MySQL group;
            // MySqlResourceGroup must be set in this case. An existing database keeps the service
            // that already hosts it.
            if (settingsUi.WordpressSettings.InstallMySqlDatabase)
            {
                //Get the user mysql host group
                var serviceGroup = settingsUi.WordpressSettings.MySqlResourceGroup!.ToStringValue();
                settingsUi.WordpressSettings.MySqlHostServiceId = await Proxies.Packages.GetPackageServiceIdAsync(settingsUi.PackageId, serviceGroup);
            }
            else
            {
                //Get the sql server where user's database is.
                settingsUi.WordpressSettings.MySqlHostServiceId = await Proxies.Packages.GetPackageItemServiceIdAsync(settingsUi.WordpressSettings.MySqlDatabaseId);
            }
        }


        var webSiteAddSettings = WebMapper.ToWebSiteAddSettings(settingsUi);


        var result = await Proxies.WebServers.AddWebSiteAsync(webSiteAddSettings);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Get Ssl Certificate for a website
    /// </summary>
    /// <param name="siteId">website id</param>
    /// <returns>Ssl certificate</returns>
    [HttpPost]
    public async Task<SslCertificateUi?> GetSslCertificate(int siteId)
    {
        var certificates = await Proxies.WebServers.GetCertificatesForSiteAsync(siteId);
        // Only the first certificate returned for the site is shown. Null or empty results give
        // null.
        if (certificates is null || certificates.Length <= 0)
        {
            return null;
        }
        var cert = certificates[0];
        return new SslCertificateUi()
        {
            Id = cert.id,
            Installed = cert.Installed,
            SiteId = cert.SiteID,
            ValidFrom = cert.ValidFrom,
            ExpiryDate = cert.ExpiryDate,
            Country = cert.Country,
            State = cert.State,
            City = cert.City,
            Organization = cert.Organisation,
            OrganizationUnit = cert.OrganisationUnit
        };
    }

    /// <summary>
    /// Get the app pool status of a website
    /// </summary>
    /// <param name="siteId"></param>
    /// <returns>Return the app pool status of a website</returns>
    [HttpPost]
    public async Task<AppPoolStatusUi> GetAppPoolStatus(int siteId)
    {
        var state = (AppPoolStatusUi)await Proxies.WebServers.GetAppPoolStateAsync(siteId);
        return state;
    }

    /// <summary>
    /// Get the website status
    /// </summary>
    /// <param name="siteId"></param>
    /// <returns>website status</returns>
    [HttpPost]
    public async Task<WebsiteStatus> GetWebsiteStatus(int siteId)
    {
        var state = (WebsiteStatus)await Proxies.WebServers.GetSiteStateAsync(siteId);
        return state;
    }

    /// <summary>
    /// Get default hostname from settings
    /// </summary>
    /// <param name="userId">userId</param>
    /// <returns>Return the default hostname from settings</returns>
    [HttpPost]
    public async Task<string?> GetHostNameFromSettings(int userId)
    {
        var settings = await _webPoliciesController.GetWebPolicySettings(userId);

        return settings.Defaults.DefaultHostname;
    }

    /// <summary>
    /// Get default include zone template value from settings
    /// </summary>
    /// <param name="userId">userId</param>
    /// <returns>Return the default include zone template value from settings</returns>
    [HttpPost]
    public async Task<bool> GetIncludeZoneTemplateDefaulValueFromSettings(int userId)
    {
        var settings = await _webPoliciesController.GetWebPolicySettings(userId);

        return settings.GeneralSettings.IncludeZoneTemplateByDefault;
    }

    /// <summary>
    /// Get default IsAppPoolAvailable from settings
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="packageId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<bool> IsAppPoolAvailable(int userId, int packageId)
    {
        var settings = await _webPoliciesController.GetWebPolicySettings(userId);

        // When a dedicated pool is enabled in policy, the pool is always available, and the
        // package pool settings are not read.
        if (settings.GeneralSettings.DedicatedApplicationPoolEnabled)
        {
            return true;
        }

        var appPool = settings.Extensions.AspVersion;

        var webAppPoolSettings = await Proxies.WebServers.GetWebAppPoolSettingsAsync(packageId);

        switch (appPool)
        {
            case "NMC":
                // The AspVersion codes map to app pool setting keys: "NMC" is no managed code,
                // "2"/"4" are classic 2.0/4.0, and "2I"/"4I" are integrated 2.0/4.0. First throws
                // when the key is missing, and bool.Parse throws on any value other than "true" or
                // "false" (case-insensitive).
                return bool.Parse(webAppPoolSettings.First(s => string.Equals(s.Key, "InstallAspNoManagedCodePool", StringComparison.OrdinalIgnoreCase)).Value);
            case "2":
                return bool.Parse(webAppPoolSettings.First(s => string.Equals(s.Key, "InstallClassicAspNet20Pool", StringComparison.OrdinalIgnoreCase)).Value);
            case "2I":
                return bool.Parse(webAppPoolSettings.First(s => string.Equals(s.Key, "InstallIntegratedAspNet20Pool", StringComparison.OrdinalIgnoreCase)).Value);
            case "4":
                return bool.Parse(webAppPoolSettings.First(s => string.Equals(s.Key, "InstallClassicAspNet40Pool", StringComparison.OrdinalIgnoreCase)).Value);
            case "4I":
                return bool.Parse(webAppPoolSettings.First(s => string.Equals(s.Key, "InstallIntegratedAspNet40Pool", StringComparison.OrdinalIgnoreCase)).Value);
            // An unknown or empty AspVersion code means no pool is available.
            default:
                return false;
        }
    }

    /// <summary>
    /// Get is site is infected
    /// </summary>
    /// <param name="siteId"></param>
    /// <returns>Return whether a site is infected</returns>
    [HttpPost]
    public Task<bool> IsSiteInfected(int siteId)
    {
        return Proxies.WebServers.IsSiteInfectedAsync(siteId);
    }


    /// <summary>
    /// Detach a website
    /// </summary>
    /// <param name="itemId">item id</param>
    /// <returns></returns>
    [HttpPost]
    public async Task DetachPackageItem(int itemId)
    {
        var result = await Proxies.Packages.DetachPackageItemAsync(itemId);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Change website status
    /// </summary>
    /// <param name="siteId">site id</param>
    /// <param name="status">status</param>
    /// <returns></returns>
    [HttpPost]
    public async Task ChangeWebsiteStatus(int siteId, WebsiteStatus status)
    {
        var result = await Proxies.WebServers.ChangeSiteStateAsync(siteId, (TalleRex.Providers.Base.Common.ServerState)status);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Change app pool status
    /// </summary>
    /// <param name="siteId"></param>
    /// <param name="status"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task ChangeAppPoolStatus(int siteId, AppPoolStatusUi status)
    {
        var result = await Proxies.WebServers.ChangeAppPoolStateAsync(siteId, (TalleRex.Providers.Base.Common.AppPoolState)status);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }


    /// <summary>
    /// Get website php versions
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="websiteId"></param>
    /// <returns>Return list of php versions</returns>
    [HttpPost]
    public async Task<PhpVersionUi[]> GetWebsitePhpVersions(int packageId, int websiteId)
    {
        // websiteId 0 means a site not yet created, so the package's web service is used.
        // Otherwise the service hosting the existing site item is used.
        var serviceId = websiteId == 0
            ? await Proxies.Packages.GetPackageServiceIdAsync(packageId, ResourceGroupsUi.Web.ToStringValue())
            : await Proxies.Packages.GetPackageItemServiceIdAsync(websiteId);

        //Get php exe versions
        var phpExeVersions = (await Proxies.WebServers.GetAllPhpExeAsync(serviceId)).ToList();

        //Get current website php versions
        var phpWebsitVersions = websiteId > 0
               ? (await Proxies.WebServers.GetPhpExeAsync(websiteId)).ToList()
               : new List<PhpVersion>();

        //Get all php versions
        var phpVersions = phpExeVersions.Concat(phpWebsitVersions).GroupBy(p => new
        {
            p.HandlerName,
            p.Version,
            p.ExecutionPath
        }).Select(g => g.First()).ToList();

        //Remove php 4 versions if package doesn't have the php 4 quota.
        var hasPhp4PackageQuota = await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebPhp4Version);
        if (!hasPhp4PackageQuota)
        {
            // Filtering looks only at the first character of Version. For example, "8.2" is
            // dropped when the PHP 8 quota is missing. Versions whose major number starts with
            // another digit are never filtered.
            phpVersions.RemoveAll(i => i.Version.StartsWith('4'));
        }

        //Remove php 5 versions if package doesn't have the php 5 quota.
        var hasPhp5PackageQuota = await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebPhp5Version);
        if (!hasPhp5PackageQuota)
        {
            phpVersions.RemoveAll(i => i.Version.StartsWith('5'));
        }

        //Remove php 7 versions if package doesn't have the php 7 quota.
        var hasPhp7PackageQuota = await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebPhp7Version);
        if (!hasPhp7PackageQuota)
        {
            phpVersions.RemoveAll(i => i.Version.StartsWith('7'));
        }

        //Remove php 8 versions if package doesn't have the php 8 quota.
        var hasPhp8PackageQuota = await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebPhp8Version);
        if (!hasPhp8PackageQuota)
        {
            phpVersions.RemoveAll(i => i.Version.StartsWith('8'));
        }

        return phpVersions.ToArray(WebMapper.ToPhpVersionUi);
    }

    /// <summary>
    /// Get Default Php Version
    /// </summary>
    /// <param name="packageId">package id</param>
    /// <returns>Return Php Version</returns>
    [HttpPost]
    public async Task<PhpVersionUi> GetDefaultPhpVersion(int packageId)
    {
        //Get the web host group
        var serviceId = await Proxies.Packages.GetPackageServiceIdAsync(packageId, nameof(ResourceGroups.Web));

        //Get php exe versions
        var phpExeVersions = await Proxies.WebServers.GetAllPhpExeAsync(serviceId);

        // With no PHP executables on the service, null is passed to the mapper.
        return WebMapper.ToPhpVersionUi(phpExeVersions.FirstOrDefault());
    }

    /// <summary>
    /// Get Wordpress MySql Servers
    /// </summary>
    /// <param name="packageId">package id</param>
    /// <returns>Return Wordpress MySql Servers</returns>
    [HttpPost]
    public async Task<WordPressMySqlServer[]> GetWordPressMySqlServers(int packageId)
    {
        var mySQLServers = new List<WordPressMySqlServer>();
        //Get Package
        var packageContext = await _packageContextService.GetCachedPackageContext(packageId);

        foreach (var group in packageContext.Groups)
        {
            // The group match is a case-insensitive prefix on "mysql", so every MySQL version
            // group is included.
            if (!group.Key.ToLower().StartsWith("mysql"))
            {
                continue;
            }

            var serviceIds = await Proxies.Packages.GetPackageServiceIdsAsync(packageId, group.Key);

            foreach (var serviceId in serviceIds)
            {
                // Every database of every service in each MySQL group becomes one entry, paired
                // with the service that hosts it.
                var sqlDatabases = await Proxies.DatabaseServers.GetSqlDatabasesByServiceIdAsync(packageId, serviceId, group.Key, true);
                foreach (var sqlDatabase in sqlDatabases)
                {
                    mySQLServers.Add(new WordPressMySqlServer
                    {
                        ServiceId = serviceId,
                        DatabaseId = sqlDatabase.Id,
                        DatabaseName = sqlDatabase.Name,
                        ResourceGroup = WebMapper.ToResourceGroupsUi(group.Key).GetValueOrDefault()
                    });
                }
            }
        }

        return mySQLServers.ToArray();
    }

    /// <summary>
    /// Get Wordpress MySql Users
    /// </summary>
    /// <param name="databaseId">database id</param>
    /// <returns>Return Wordpress MySql Users</returns>
    [HttpPost]
    public async Task<WordPressMySqlUser[]> GetWordPressMySqlUsers(int databaseId)
    {
        var mySQLUsers = new List<WordPressMySqlUser>();

        //Get Database
        var database = await Proxies.DatabaseServers.GetSqlDatabaseAsync(databaseId);
        // A missing database or a null user list gives an empty array rather than an error.
        if (database == null)
        {
            return mySQLUsers.ToArray();
        }

        //Get the database users
        var users = await Proxies.DatabaseServers.GetSqlUsersAsync(database.PackageId, database.GroupName, false);
        if (users == null)
        {
            return mySQLUsers.ToArray();
        }

        //Get the database user of the database
        foreach (var userName in database.Users)
        {
            // Database user names are matched exactly against the group's users. Names with no
            // matching user are skipped.
            var user = users.FirstOrDefault(x => x.Name == userName);
            if (user == null)
            {
                continue;
            }

            mySQLUsers.Add(new WordPressMySqlUser
            {
                UserId = user.Id,
                UserName = user.Name
            });
        }

        return mySQLUsers.ToArray();
    }

    /// <summary>
    /// Get MySql Users
    /// </summary>
    /// <param name="packageId">package id</param>
    /// <param name="group">resource group</param>
    /// <returns>Return MySql Users</returns>
    public async Task<WordPressMySqlUser[]> GetMySqlUsers(int packageId, ResourceGroupsUi group)
    {
        var mySqlUsers = new List<WordPressMySqlUser>();

        var groupName = group.ToStringValue();
        //Get mysql users
        var databaseServerUsers = await Proxies.DatabaseServers.GetSqlUsersAsync(packageId, groupName, false);
        // A null user list from the backend gives an empty array.
        if (databaseServerUsers == null)
        {
            return mySqlUsers.ToArray();
        }
        mySqlUsers.AddRange(databaseServerUsers.Select(sqlUserEntity => new WordPressMySqlUser
        {
            UserId = sqlUserEntity.Id,
            UserName = sqlUserEntity.Name
        }));
        return mySqlUsers.ToArray();
    }

    /// <summary>
    /// Restore Site Content Folder
    /// </summary>
    /// <param name="websiteId">websiteId</param>
    /// <returns>Return content directory a site</returns>
    [HttpGet]
    public async Task<string?> RestoreSiteContentFolder(int websiteId)
    {
        var result = await Proxies.WebServers.RestoreSiteContentFolderAsync(websiteId);
        return result;
    }

    /// <summary>
    /// Get Ip Addresses
    /// </summary>
    /// <param name="ipAddressPool"></param>
    /// <param name="packageId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<IPAddressInfoUi[]> GetIpAddresses(IPAddressPoolUi ipAddressPool, int packageId)
    {
        var package = await _packageContextService.GetCachedPackageContext(packageId);
        var ipAddressesEntity = await Proxies.Servers.GetIPAddressesAsync(ipAddressPool, package.Package.ServerId);
        return ipAddressesEntity.ToArray(WebMapper.ToIPAddressInfoUi);
    }

    /// <summary>
    /// Switch Website To Dedicated Ip
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="packageAddressId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task SwitchWebsiteToDedicatedIp(int websiteId, int packageAddressId)
    {
        var result = await Proxies.WebServers.SwitchWebSiteToDedicatedIPAsync(websiteId, packageAddressId);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Switch Website To Shared Ip
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task SwitchWebsiteToSharedIp(int websiteId)
    {
        var result = await Proxies.WebServers.SwitchWebSiteToSharedIPAsync(websiteId);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Is Dedicated Pool Enabled From User Settings
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<bool> IsDedicatedPoolEnabledFromUserSettings(int userId)
    {
        var settings = await _webPoliciesController.GetWebPolicySettings(userId);

        return settings.GeneralSettings.DedicatedApplicationPoolEnabled;
    }

    /// <summary>
    /// Update Website
    /// </summary>
    /// <param name="websiteUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task UpdateWebsite(WebsiteUi websiteUi)
    {
        // This is a read-modify-write: only the fields assigned below are taken from the request,
        // and every other property keeps the value currently on the server.
        var website = await Proxies.WebServers.GetWebSiteAsync(websiteUi.Id);

        website.ContentPath = websiteUi.ContentPath;
        website.EnableWritePermissions = websiteUi.EnableWritePermissions;
        website.EnableDirectoryBrowsing = websiteUi.EnableDirectoryBrowsing;
        website.EnableParentPaths = websiteUi.EnableParentPaths;
        website.ScriptErrorSentToBrowser = websiteUi.SendErrorsToBrowser;
        website.DedicatedApplicationPool = websiteUi.DedicatedApplicationPool;
        website.EnableAnonymousAccess = websiteUi.EnableAnonymousAccess;
        website.EnableWindowsAuthentication = websiteUi.EnableWindowsAuthentication;
        website.EnableBasicAuthentication = websiteUi.EnableBasicAuthentication;
        website.EnableDynamicCompression = websiteUi.EnableDynamicCompression;
        website.EnableStaticCompression = websiteUi.EnableStaticCompression;
        website.DefaultDocs = websiteUi.DefaultDocs;

        website.HttpRedirectEnabled = websiteUi.HttpRedirectEnabled;
        website.HttpRedirect = websiteUi.HttpRedirect;
        website.RedirectExactUrl = websiteUi.RedirectExactUrl;
        website.RedirectDirectoryBelow = websiteUi.RedirectDirectoryBelow;
        website.RedirectPermanent = websiteUi.RedirectPermanent;

        website.AspInstalled = websiteUi.AspInstalled;
        website.AspNetInstalled = websiteUi.AspNetInstalled;
        website.PhpInstalled = websiteUi.PhpInstalled;
        website.PerlInstalled = websiteUi.PerlInstalled;
        website.PythonInstalled = websiteUi.PythonInstalled;
        website.CgiBinInstalled = websiteUi.CgiBinInstalled;
        website.Enable32BitAppOnWin64 = websiteUi.Enable32BitAppOnWin64;

        website.ErrorMode = (TalleRex.Providers.Base.Web.HttpErrorsMode)websiteUi.ErrorMode;
        // These collections replace the server's lists as a whole rather than being merged.
        website.HttpErrors = websiteUi.HttpErrors.ToArray(WebMapper.ToHttpError);
        website.HttpHeaders = websiteUi.HttpHeaders.ToArray(x => WebMapper.ToHttpHeader(x));
        website.CommonHeaders = WebMapper.ToCommonHeaders(websiteUi.CommonHeaders);

        website.UrlRewriteRules = websiteUi.UrlRewriteRules.ToArray(WebMapper.ToUrlRewriteRule);
        website.MimeMaps = websiteUi.MimeMaps.ToArray(WebMapper.ToMimeMap);

        var result = await Proxies.WebServers.UpdateWebSiteAsync(website);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Delete Website
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task DeleteWebsite(int websiteId)
    {
        var result = await Proxies.WebServers.DeleteWebSiteAsync(websiteId);
        if (ApiExceptionHelper.IsError(result))
        {
            // -606 is passed to the exception helper together with the result.
            throw ApiExceptionHelper.CreateApiException(result, -606);
        }
    }

    /// <summary>
    /// Get Website Pointer Rows
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebsitePointerRow[]?> GetWebsitePointerRows(int websiteId)
    {
        var websiteValue = await Proxies.WebServers.GetWebSitePointersAsync(websiteId);

        // A null pointer list gives an empty array. In that case the site and its certificates are
        // not fetched.
        if (websiteValue is null)
        {
            return Array.Empty<WebsitePointerRow>();
        }

        var website = await Proxies.WebServers.GetWebSiteAsync(websiteId);
        var siteCertificates = await Proxies.WebServers.GetCertificatesForSiteAsync(websiteId);

        // The first installed certificate is attached to every row. When none is installed, it is
        // null, and every IsSslInstalled is false.
        var certificate = siteCertificates.FirstOrDefault(cert => cert.Installed);


        var websitePointers = new List<WebsitePointerRow>();
        // The site's own name becomes an extra row, marked as instant alias, only when no pointer
        // already has that domain name. This keeps the site's own name from appearing twice.
        if (websiteValue.All(o => o.DomainName != website.Name))
        {
            websitePointers.Add(new WebsitePointerRow()
            {
                WebsiteDomain = website.Name,
                SslCertificate = WebMapper.ToSslCertificateUi(certificate),
                IsSslInstalled = certificate?.Hostname == website.Name || (certificate?.SAN?.Split(',').Contains(website.Name)) == true,
                IsInstantAlias = true
            });
        }

        websitePointers.AddRange(websiteValue.Select(pointer => new WebsitePointerRow()
        {
            DomainId = pointer.DomainId,
            WebsiteDomain = pointer.DomainName,
            SslCertificate = WebMapper.ToSslCertificateUi(certificate),
            IsSslInstalled = certificate?.Hostname == pointer.DomainName || (certificate?.SAN?.Split(',').Contains(pointer.DomainName)) == true,
            IsInstantAlias = pointer.IsInstantAlias
        }));

        return websitePointers.ToArray();
    }

    /// <summary>
    /// Delete Website Pointer
    /// </summary>
    /// <param name="domainId"></param>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task DeleteWebsitePointer(int domainId, int websiteId)
    {
        // The backend call takes the website ID first and the domain ID second, the reverse of
        // this method's parameter order.
        var result = await Proxies.WebServers.DeleteWebSitePointerAsync(websiteId, domainId);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }


    /// <summary>
    /// Request Renew LetsEncrypt Certificate
    /// </summary>
    /// <param name="sslCertificateUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task RenewLetsEncryptCertificate(SslCertificateUi sslCertificateUi)
    {
        var certificate = WebMapper.ToSSLCertificate(sslCertificateUi);

        var result = await Proxies.WebServers.RenewLetsEncryptCertificateAsync(certificate);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Add Website Pointer
    /// </summary>
    /// <param name="settingsUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task AddWebsitePointer(WebsitePointerAddSettingsUi settingsUi)
    {
        var result = await Proxies.WebServers.AddWebSitePointerAsync(settingsUi.WebsiteId, settingsUi.HostName, settingsUi.DomainId);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Get Certificates For WebSite
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<SslCertificateUi[]> GetCertificatesForSite(int websiteId)
    {
        var certificates = await Proxies.WebServers.GetCertificatesForSiteAsync(websiteId);
        return certificates.ToArray(WebMapper.ToSslCertificateUi);
    }

    /// <summary>
    /// Get Virtual Directory
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="virDirectoryName"></param>
    /// <returns></returns>
    public async Task<WebVirtualDirectoryUi?> GetVirtualDirectory(int websiteId, string virDirectoryName)
    {
        var vdir = await Proxies.WebServers.GetVirtualDirectoryAsync(websiteId, virDirectoryName);
        return vdir is null ? null : WebMapper.ToWebVirtualDirectoryUi(vdir);
    }

    /// <summary>
    /// Get Virtual Directories
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebVirtualDirectoryUi[]> GetVirtualDirectories(int websiteId)
    {
        var vDirs = await Proxies.WebServers.GetVirtualDirectoriesAsync(websiteId);
        return vDirs.ToArray(WebMapper.ToWebVirtualDirectoryUi);
    }

    /// <summary>
    /// Add Virtual Directory
    /// </summary>
    /// <param name="vdir"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task AddVirtualDirectory(WebVirtualDirectoryAddSettingsUi vdir)
    {
        var result = await Proxies.WebServers.AddVirtualDirectoryAsync(vdir.WebsiteId, vdir.VirtualDirectoryName, vdir.Path, vdir.AspNetVersion);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Update Virtual Directory
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="virDirectory"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task UpdateVirtualDirectory(int websiteId, WebVirtualDirectoryUi virDirectory)
    {
        var vDir = WebMapper.ToWebVirtualDirectory(virDirectory);
        vDir.UseExistingAnonymousUserPassword = virDirectory.UseExistingAnonymousUserPassword;

        // When the existing anonymous user password is kept, the password is cleared so nothing
        // new is sent for it.
        if (vDir.UseExistingAnonymousUserPassword)
        {
            vDir.AnonymousUserPassword = null;
        }

        var result = await Proxies.WebServers.UpdateVirtualDirectoryAsync(websiteId, vDir);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Delete Virtual Directory
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="virDirectoryName"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task DeleteVirtualDirectory(int websiteId, string virDirectoryName)
    {
        var result = await Proxies.WebServers.DeleteVirtualDirectoryAsync(websiteId, virDirectoryName);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Install Secured Folders
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task InstallSecuredFolders(int websiteId)
    {
        var result = await Proxies.WebServers.InstallSecuredFoldersAsync(websiteId);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Uninstall Secured Folders
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task UninstallSecuredFolders(int websiteId)
    {
        var result = await Proxies.WebServers.UninstallSecuredFoldersAsync(websiteId);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Get Secured User
    /// </summary>
    /// <param name="siteItemId"></param>
    /// <param name="userName"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebUserUi> GetSecuredUser(int siteItemId, string userName)
    {
        var user = await Proxies.WebServers.GetSecuredUserAsync(siteItemId, userName);
        var userUi = WebMapper.ToWebUserUi(user);
        // The UI flag shows whether a password is already stored, so the client can offer to keep
        // it. A null user is treated as having nothing stored.
        userUi.UseExistingPassword = StoredSecret.IsStored(user?.Password, user?.UseExistingPassword ?? false);

        return userUi;
    }

    /// <summary>
    /// Get Secured Users
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebUserUi[]> GetSecuredUsers(int websiteId)
    {
        var userEntityValues = await Proxies.WebServers.GetSecuredUsersAsync(websiteId);
        var result = userEntityValues.ToArray(WebMapper.ToWebUserUi);

        for (var i = 0; i < result.Length; i++)
        {
            // This relies on ToArray keeping the source order and length, so index i in result
            // matches index i in userEntityValues.
            result[i].UseExistingPassword = StoredSecret.IsStored(userEntityValues[i].Password, userEntityValues[i].UseExistingPassword);
        }

        return result;
    }

    /// <summary>
    /// Update Secured User
    /// </summary>
    /// <param name="siteItemId"></param>
    /// <param name="user"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<int> UpdateSecuredUser(int siteItemId, WebUserUi user)
    {
        var webUser = WebMapper.ToWebUser(user);
        // The backend always receives false here. Keeping the stored password is expressed through
        // the value KeepOrReplace returns.
        webUser.UseExistingPassword = false;
        // The stored password is only kept when the client asks for it and the user has a
        // non-empty name. Otherwise the submitted password is used.
        webUser.Password = StoredSecret.KeepOrReplace(user.UseExistingPassword && !string.IsNullOrEmpty(user.Name), user.Password);

        var result = await Proxies.WebServers.UpdateSecuredUserAsync(siteItemId, webUser);
        return result;
    }

    /// <summary>
    /// Delete Secured User
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="userName"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task DeleteSecuredUser(int websiteId, string userName)
    {
        var result = await Proxies.WebServers.DeleteSecuredUserAsync(websiteId, userName);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Get Secured Folder
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="folderPath"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebFolderUi> GetSecuredFolder(int websiteId, string folderPath)
    {
        var webFolder = await Proxies.WebServers.GetSecuredFolderAsync(websiteId, folderPath);
        return WebMapper.ToWebFolderUi(webFolder);
    }

    /// <summary>
    /// Get Secured Folders
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebFolderUi[]> GetSecuredFolders(int websiteId)
    {
        var foldersValue = await Proxies.WebServers.GetSecuredFoldersAsync(websiteId);
        return foldersValue.ToArray(WebMapper.ToWebFolderUi);
    }

    /// <summary>
    /// Update Secured Folder
    /// </summary>
    /// <param name="siteItemId"></param>
    /// <param name="folder"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<int> UpdateSecuredFolder(int siteItemId, WebFolderUi folder)
    {
        var webFolder = WebMapper.ToWebFolder(folder);

        var result = await Proxies.WebServers.UpdateSecuredFolderAsync(siteItemId, webFolder);
        return result;
    }

    /// <summary>
    /// Delete Secured Folder
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="folderName"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task DeleteSecuredFolder(int websiteId, string folderName)
    {
        var result = await Proxies.WebServers.DeleteSecuredFolderAsync(websiteId, folderName);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Get Secured Group
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="groupName"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebGroupUi> GetSecuredGroup(int websiteId, string groupName)
    {
        var group = await Proxies.WebServers.GetSecuredGroupAsync(websiteId, groupName);
        return WebMapper.ToWebGroupUi(group);
    }

    /// <summary>
    /// Get Secured Groups
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebGroupUi[]> GetSecuredGroups(int websiteId)
    {
        var securedGroups = await Proxies.WebServers.GetSecuredGroupsAsync(websiteId);
        return securedGroups.ToArray(WebMapper.ToWebGroupUi);
    }

    /// <summary>
    /// Update Secured Group
    /// </summary>
    /// <param name="siteItemId"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<int> UpdateSecuredGroup(int siteItemId, WebGroupUi group)
    {
        var webGroup = WebMapper.ToWebGroup(group);

        var result = await Proxies.WebServers.UpdateSecuredGroupAsync(siteItemId, webGroup);
        return result;
    }

    /// <summary>
    /// Delete Secured Group
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="groupName"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task DeleteSecuredGroup(int websiteId, string groupName)
    {
        var result = await Proxies.WebServers.DeleteSecuredGroupAsync(websiteId, groupName);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Get AspNet List
    /// </summary>
    /// <param name="webSiteId"></param>
    /// <param name="packageId"></param>
    /// <param name="isIIS"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<List<KeyValuePair<string, string>>> GetAspNetList(int? webSiteId, int packageId, bool isIIS)
    {
        // A null, zero or negative webSiteId falls back to the package-level pool settings,
        // because null > 0 is false.
        var webAppPoolSettings = webSiteId > 0
            ? await Proxies.WebServers.GetWebAppPoolSettingsBySiteAsync(webSiteId!.Value)
            : await Proxies.WebServers.GetWebAppPoolSettingsAsync(packageId);

        var webSettings = webAppPoolSettings.ToStringDictionary();

        var aspNetList = new List<KeyValuePair<string, string>>();

        // All three quota lookups run even if no pool qualifies, since each is awaited
        // unconditionally.
        var aspNet20Enabled = await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebAspNet20);
        var aspNet40Enabled = await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebAspNet40);
        var aspNoManagedCodeEnabled = await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebAspNoManagedCodeEnabled);

        // A missing Install flag is treated as false. A pool is offered only when it is installed,
        // has a non-empty display name, and the package has the matching quota. The list order is
        // NMC, 2, 4, 2I, 4I.
        if ((bool.Parse(webSettings["InstallAspNoManagedCodePool"] ?? "false") && !string.IsNullOrEmpty(webSettings["AspNoManagedCodePoolDisplayName"])) && aspNoManagedCodeEnabled)
        {
            aspNetList.Add(new KeyValuePair<string, string>("NMC", webSettings["AspNoManagedCodePoolDisplayName"]));
        }

        if ((bool.Parse(webSettings["InstallClassicAspNet20Pool"] ?? "false") && !string.IsNullOrEmpty(webSettings["ClassicAspNet20PoolDisplayName"])) && aspNet20Enabled)
        {
            aspNetList.Add(new KeyValuePair<string, string>("2", webSettings["ClassicAspNet20PoolDisplayName"]));
        }

        if ((bool.Parse(webSettings["InstallClassicAspNet40Pool"] ?? "false") && !string.IsNullOrEmpty(webSettings["ClassicAspNet40PoolDisplayName"])) && aspNet40Enabled)
        {
            aspNetList.Add(new KeyValuePair<string, string>("4", webSettings["ClassicAspNet40PoolDisplayName"]));
        }

        // Integrated pools are only listed when isIIS is true.
        if ((bool.Parse(webSettings["InstallIntegratedAspNet20Pool"] ?? "false") && !string.IsNullOrEmpty(webSettings["IntegratedAspNet20PoolDisplayName"])) && aspNet20Enabled && isIIS)
        {
            aspNetList.Add(new KeyValuePair<string, string>("2I", webSettings["IntegratedAspNet20PoolDisplayName"]));
        }

        if ((bool.Parse(webSettings["InstallIntegratedAspNet40Pool"] ?? "false") && !string.IsNullOrEmpty(webSettings["IntegratedAspNet40PoolDisplayName"])) && aspNet40Enabled && isIIS)
        {
            aspNetList.Add(new KeyValuePair<string, string>("4I", webSettings["IntegratedAspNet40PoolDisplayName"]));
        }

        return aspNetList;
    }

    /// <summary>
    /// Get Web Deploy Publishing Profile
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<byte[]> GetWebDeployPublishingProfile(int websiteId)
    {
        // On success the profile bytes are returned. Any failure is raised as an API exception
        // instead.
        var result = await Proxies.WebServers.GetWebDeployPublishingProfileAsync(websiteId);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
        return result.Value;
    }

    /// <summary>
    /// Save Web Deploy Publishing Profile
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="ids"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task SaveWebDeployPublishingProfile(int websiteId, int[] ids)
    {
        var result = await Proxies.WebServers.SaveWebDeployPublishingProfileAsync(websiteId, ids);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Grant Web Deploy Publishing Access
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="accountName"></param>
    /// <param name="accountPassword"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task GrantWebDeployPublishingAccess(int websiteId, string accountName, string accountPassword)
    {
        var result = await Proxies.WebServers.GrantWebDeployPublishingAccessAsync(websiteId, accountName, accountPassword);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Change Web Deploy Publishing Password
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="accountPassword"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task ChangeWebDeployPublishingPassword(int websiteId, string accountPassword)
    {
        var result = await Proxies.WebServers.ChangeWebDeployPublishingPasswordAsync(websiteId, accountPassword);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Revoke Web Deploy Publishing Access
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task RevokeWebDeployPublishingAccess(int websiteId)
    {
        await Proxies.WebServers.RevokeWebDeployPublishingAccessAsync(websiteId);
    }

    /// <summary>
    /// Grant Web Management Access
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="accountName"></param>
    /// <param name="accountPassword"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task GrantWebManagementAccess(int websiteId, string accountName, string accountPassword)
    {
        var result = await Proxies.WebServers.GrantWebManagementAccessAsync(websiteId, accountName, accountPassword);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Change Web Management Access Password
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="accountPassword"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task ChangeWebManagementAccessPassword(int websiteId, string accountPassword)
    {
        var result = await Proxies.WebServers.ChangeWebManagementAccessPasswordAsync(websiteId, accountPassword);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Revoke Web Management Access
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task RevokeWebManagementAccess(int websiteId)
    {
        await Proxies.WebServers.RevokeWebManagementAccessAsync(websiteId);
    }

    /// <summary>
    /// Certificate Request
    /// </summary>
    /// <param name="certificateUi"></param>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<SslCertificateUi> CertificateRequest(SslCertificateUi certificateUi, int websiteId)
    {
        var certificate = WebMapper.ToSSLCertificate(certificateUi);

        var newCertificate = await Proxies.WebServers.CertificateRequestAsync(certificate, websiteId);

        return WebMapper.ToSslCertificateUi(newCertificate);
    }

    /// <summary>
    /// Delete Certificate Request
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="requestId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task DeleteCertificateRequest(int websiteId, int requestId)
    {
        var result = await Proxies.WebServers.DeleteCertificateRequestAsync(websiteId, requestId);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Get Ssl Certificate By Id
    /// </summary>
    /// <param name="certificateId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<SslCertificateUi> GetSslCertificateById(int certificateId)
    {
        var sslCertificateEntity = await Proxies.WebServers.GetSSLCertificateByIDAsync(certificateId);
        return WebMapper.ToSslCertificateUi(sslCertificateEntity);
    }

    /// <summary>
    /// Install Certificate
    /// </summary>
    /// <param name="sslCertificateUi"></param>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task InstallCertificate(SslCertificateUi sslCertificateUi, int websiteId)
    {
        var certificate = WebMapper.ToSSLCertificate(sslCertificateUi);

        var result = await Proxies.WebServers.InstallCertificateAsync(certificate, websiteId);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Export Certificate
    /// </summary>
    /// <param name="exportSettings"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<byte[]> ExportCertificate(SslCertificateExportSettings exportSettings)
    {
        var certificate = await Proxies.WebServers.ExportCertificateAsync(exportSettings.WebsiteId, exportSettings.CertSerialNumber, exportSettings.CertPassword);

        return certificate;
    }

    /// <summary>
    /// Delete Certificate
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="sslCertificateUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task DeleteCertificate(int websiteId, SslCertificateUi sslCertificateUi)
    {
        var certificate = WebMapper.ToSSLCertificate(sslCertificateUi);

        var result = await Proxies.WebServers.DeleteCertificateAsync(websiteId, certificate);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Install Pfx
    /// </summary>
    /// <param name="certificate"></param>
    /// <param name="websiteId"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task InstallPfx(byte[] certificate, int websiteId, string password)
    {
        var result = await Proxies.WebServers.InstallPfxAsync(certificate, websiteId, password);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Check Certificate
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<bool> CheckCertificate(int websiteId)
    {
        var result = await Proxies.WebServers.CheckCertificateAsync(websiteId);
        // Failure is reported as false rather than raised as an exception.
        return result.IsSuccess;
    }

    /// <summary>
    /// Import Certificate
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task ImportCertificate(int websiteId)
    {
        var result = await Proxies.WebServers.ImportCertificateAsync(websiteId);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Install LetsEncryptCertificate
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="hostName"></param>
    /// <param name="sans"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task InstallLetsEncryptCertificate(int websiteId, string hostName, string[] sans)
    {
        var result = await Proxies.WebServers.InstallLetsEncryptCertificateAsync(websiteId, hostName, sans);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

        //If one or more hostnames (such as the optional SANs) could not be validated they will be left out of the certificate and reported as an error in the result
        if (result.Value != null && result.Value.Any())
        {
            throw new ArgumentException($"Some hostnames did not validate and was not included in the certificate. They are: {string.Join(", ", result.Value)}");
        }
    }


    /// <summary>
    /// Get HSTS settings
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebsiteHstsSettingUi?> GetHstsSettings(int websiteId)
    {
        var webSiteHSTSSetting = await Proxies.WebServers.GetHSTSSettingsAsync(websiteId);

        return WebMapper.ToWebsiteHstsSettingUi(webSiteHSTSSetting);
    }

    /// <summary>
    /// Initialize HSTS setting of a website
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task SetDefaultHstsSettingsIfNeeded(int websiteId)
    {
        // A null setting asks the backend to apply its defaults. Per the method's name, this
        // happens only when the site needs them.
        await Proxies.WebServers.SetHSTSSettingsAsync(websiteId, null);
    }

    /// <summary>
    /// Set HSTS settings of a website
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="hstsSettingsUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task SetHstsSettings(int websiteId, WebsiteHstsSettingUi hstsSettingsUi)
    {
        var webSiteHstsSettings = WebMapper.ToWebSiteHSTSSetting(hstsSettingsUi);

        await Proxies.WebServers.SetHSTSSettingsAsync(websiteId, webSiteHstsSettings);
    }

    /// <summary>
    /// Get content of the infected file
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<string> GetInfectedFileContent(int packageId, string path)
    {
        // The file is read and decoded as UTF-8. Bytes that are not valid UTF-8 become replacement
        // characters.
        var result = await Proxies.Files.GetFileBinaryContentUsingEncodingAsync(packageId, path, System.Text.Encoding.UTF8.WebName);
        return System.Text.Encoding.UTF8.GetString(result);
    }

    /// <summary>
    /// Update infected file
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="path"></param>
    /// <param name="content"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task UpdateInfectedFile(int packageId, string path, string content)
    {
        // Content is written back as UTF-8 with the UTF-8 encoding name, matching how
        // GetInfectedFileContent reads it.
        var result = await Proxies.Files.UpdateFileBinaryContentUsingEncodingAsync(packageId, path, System.Text.Encoding.UTF8.GetBytes(content), System.Text.Encoding.UTF8.WebName);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Get available Wordpress install folders
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<string[]> GetWordpressInstallFolders(int websiteId)
    {
        var result = await Proxies.WebServers.GetWordpressInstallFoldersAsync(websiteId);
        return result;
    }


    /// <summary>
    /// Get information about active Wordpress installation
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WordpressInfoUi> GetWordpressInfo(int websiteId)
    {
        var result = await Proxies.WebServers.GetWordpressInfoAsync(websiteId);
        return WebMapper.ToWordpressInfoUi(result);
    }


    /// <summary>
    /// Update specified Wordpress plugin
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="pluginName"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task UpdateWordpressPlugin(int websiteId, string pluginName)
    {
        await Proxies.WebServers.UpdateWordpressPluginAsync(websiteId, pluginName);
    }

    /// <summary>
    /// Install WordPress
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="wordPressSettings"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task InstallWordPress(int websiteId, WordpressInstallSettingsUi wordPressSettings)
    {
        // Same preparation as AddWebsite: the password is cleared unless a user is created, and
        // the host service depends on whether the database is new or existing.
        if (!wordPressSettings.InstallMySqlUser)
        {
            wordPressSettings.MySqlPassword = null;
        }

        if (wordPressSettings.InstallMySqlDatabase)
        {
            //Get the user mysql host group
            var serviceGroup = wordPressSettings.MySqlResourceGroup!.ToStringValue();
            wordPressSettings.MySqlHostServiceId = await Proxies.Packages.GetPackageServiceIdAsync(wordPressSettings.PackageId, serviceGroup);

        }
        else
        {
            //Get the sql server where user's database is.
            wordPressSettings.MySqlHostServiceId = await Proxies.Packages.GetPackageItemServiceIdAsync(wordPressSettings.MySqlDatabaseId);
        }


        //Set PHP version
        await Proxies.WebServers.SetActivePhpHandlerAsync(websiteId, wordPressSettings.PhpExePath);

        //Install WordPress
        var settings = WebMapper.ToWordpressInstallSettings(wordPressSettings);
        await Proxies.WebServers.InstallWordpressAsync(websiteId, settings);
    }

    /// <summary>
    /// Website Exist
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="websiteName"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<bool> WebsiteExist(int packageId, string websiteName)
    {
        var result = await Proxies.WebServers.WebsiteExistsAsync(packageId, websiteName);
        return result;
    }

    /// <summary>
    /// Get RootFolderName From Settings
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<string> GetRootFolderName(int userId)
    {
        var settings = await _webPoliciesController.GetWebPolicySettings(userId);
        return settings.WebSiteFolders.RootFolder;
    }

    /// <summary>
    /// Get Ip Security For WordPress
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebIpSecurityAddressUi[]> GetIpSecurityForWordPress(int websiteId)
    {
        var result = await Proxies.WebServers.GetIpSecurityForWordPressAsync(websiteId);
        return result.ToArray(WebMapper.ToWebIpSecurityAddressUi);
    }

    /// <summary>
    /// Add Ip Security For WordPress
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="ipSecurityAddressUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task AddIpSecurityForWordPress(int websiteId, WebIpSecurityAddressUi ipSecurityAddressUi)
    {
        var ipSecurityAddress = WebMapper.ToWebIpSecurityAddress(ipSecurityAddressUi);

        await Proxies.WebServers.AddIpSecurityForWordPressAsync(websiteId, ipSecurityAddress);
    }


    /// <summary>
    /// Remove Ip Security For WordPress
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="ipSecurityAddressUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task RemoveIpSecurityForWordPress(int websiteId, WebIpSecurityAddressUi ipSecurityAddressUi)
    {
        var ipSecurityAddress = WebMapper.ToWebIpSecurityAddress(ipSecurityAddressUi);

        await Proxies.WebServers.RemoveIpSecurityForWordPressAsync(websiteId, ipSecurityAddress);
    }


    /// <summary>
    /// Get All Ip Secure Folders
    /// </summary>
    /// <param name="websiteId"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<IpSecureFolderUi[]> GetAllIpSecureFolders(int websiteId)
    {
        var result = await Proxies.WebServers.GetAllIpSecureFoldersAsync(websiteId);
        return result.ToArray(WebMapper.ToIpSecureFolderUi);
    }

    /// <summary>
    /// Get Ip Security For Location
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="location"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<WebIpSecurityAddressUi[]> GetIpSecurityForLocation(int websiteId, string location)
    {
        var result = await Proxies.WebServers.GetIpSecurityForLocationAsync(websiteId, location);
        return result.ToArray(WebMapper.ToWebIpSecurityAddressUi);
    }


    /// <summary>
    /// Add Ip Security For Location
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="location"></param>
    /// <param name="ipSecurityAddressUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task AddIpSecurityForLocation(int websiteId, string location, WebIpSecurityAddressUi ipSecurityAddressUi)
    {
        var ipSecurityAddress = WebMapper.ToWebIpSecurityAddress(ipSecurityAddressUi);
        await Proxies.WebServers.AddIpSecurityForLocationAsync(websiteId, location, ipSecurityAddress);
    }

    /// <summary>
    /// Add Ip Security Range For Location
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="location"></param>
    /// <param name="ipSecurityAddressesUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task AddIpSecurityRangeForLocation(int websiteId, string location, WebIpSecurityAddressUi[] ipSecurityAddressesUi)
    {
        // Each address is mapped on its own, and the whole range is then sent in one call.
        var ipSecurityAddressEntities = ipSecurityAddressesUi.ToArray(WebMapper.ToWebIpSecurityAddress);
        await Proxies.WebServers.AddIpSecurityRangeForLocationAsync(websiteId, location, ipSecurityAddressEntities);
    }


    /// <summary>
    /// Remove Ip Security For Location
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="location"></param>
    /// <param name="ipSecurityAddressUi"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task RemoveIpSecurityForLocation(int websiteId, string location, WebIpSecurityAddressUi ipSecurityAddressUi)
    {
        var ipSecurityAddress = WebMapper.ToWebIpSecurityAddress(ipSecurityAddressUi);

        await Proxies.WebServers.RemoveIpSecurityForLocationAsync(websiteId, location, ipSecurityAddress);
    }

    /// <summary>
    /// Remove All Ip Security For Location
    /// </summary>
    /// <param name="websiteId"></param>
    /// <param name="location"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task RemoveAllIpSecurityForLocation(int websiteId, string location)
    {
        await Proxies.WebServers.RemoveAllIpSecurityFromLocationAsync(websiteId, location);
    }

    /// <summary>
    /// Map WebSites From DataSet
    /// </summary>
    /// <param name="dataSet"></param>
    /// <returns></returns>
    private static WebsiteUi[] MapWebSitesFromDataSet(DataSet dataSet)
    {
        // Only the second table of the data set is read; its rows are the websites of the current
        // page, and the total comes separately from the paged result.
        var tbl = dataSet.Tables[1];

        var websites = new WebsiteUi[tbl.Rows.Count];

        // Columns are looked up once by name, so the per-row reads do no name lookups. Renaming a
        // column in the backend query breaks this mapping.
        var colId = tbl.Columns["ItemID"];
        var colName = tbl.Columns["ItemName"];
        var colPackageId = tbl.Columns["PackageID"];
        var colPackageName = tbl.Columns["PackageName"];
        var colUserId = tbl.Columns["UserID"];
        var colUsername = tbl.Columns["Username"];
        var colServerId = tbl.Columns["ServerID"];
        var colServerName = tbl.Columns["ServerName"];

        for (var i = 0; i < tbl.Rows.Count; i++)
        {
            var row = tbl.Rows[i];
            var website = new WebsiteUi
            {
                Id = row.Field<int>(colId),
                HostName = row.Field<string>(colName),
                PackageId = row.Field<int>(colPackageId),
                PackageName = row.Field<string>(colPackageName),
                UserId = row.Field<int>(colUserId),
                UserName = row.Field<string>(colUsername),
                ServerId = row.Field<int>(colServerId),
                ServerName = row.Field<string>(colServerName),
            };
            websites[i] = website;
        }

        return websites;
    }
    #endregion
}
