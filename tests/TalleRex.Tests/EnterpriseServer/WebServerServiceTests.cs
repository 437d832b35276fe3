using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WebServers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's web sites through the portal's web pages, the Enterprise Server and Core.Server on loopback, to a web
/// server provider that keeps its sites in memory: two sites made and counted against the space's quota, a third
/// refused; a virtual directory and a host name pointer; another customer refused.
/// </summary>
public class WebServerServiceTests : IAsyncLifetime
{
    private const string Password = "web-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", _url, "--Security:Password=" + Password]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync() => await _core.DisposeAsync();

    /// <summary>Customers alpha (whose space has this Core.Server's Web service, 2 sites allowed, and domain alpha.test) and bravo.</summary>
    private (int Alpha, int Bravo, int Space, int Domain) Seed(EsDatabase db)
    {
        MemoryWebServer.Sites.Clear();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var quota = context.Quotas.Single(q => q.QuotaName == "Web.Sites");
        var server = new ServersEntity { ServerName = "web01", ServerUrl = _url, Password = Password };
        var provider = new ProvidersEntity { GroupID = quota.GroupID, ProviderName = "IIS", DisplayName = "IIS", ProviderType = typeof(MemoryWebServer).AssemblyQualifiedName };
        context.AddRange(alpha, bravo, server, provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Web" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "UsersHome", PropertyValue = @"C:\HostingSpaces" });
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = quota.GroupID });
        context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 2 });
        var domain = new DomainsEntity { PackageID = space.PackageID, DomainName = "alpha.test", RegistrarName = "" };
        context.Domains.Add(domain);
        context.SaveChanges();
        return (alpha.UserID, bravo.UserID, space.PackageID, domain.DomainID);
    }

    private static (ProxyProvider Proxies, WebsiteController Page) Portal(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new WebsiteController(proxies, new AuthorizedUserProvider(accessor, proxies), null!, null!, null!, null!));
    }

    [Fact]
    public async Task Two_sites_are_made_on_the_provider_and_counted_and_a_third_is_refused_by_the_quota()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, domain) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page) = Portal(scope, alpha, "alpha");

        await page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "" });
        await page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "www" });

        Assert.Equal(new[] { "alpha.test", "www.alpha.test" }, MemoryWebServer.Sites.Keys.Order());
        Assert.Equal(@"C:\HostingSpaces\alpha\www.alpha.test\wwwroot", MemoryWebServer.Sites["www.alpha.test"].ContentPath);
        Assert.Equal(new[] { "alpha.test", "www.alpha.test" }, (await page.GetWebsites(space, false)).Select(s => s.Name));
        Assert.Equal(2, (await proxies.Packages.GetPackageQuotaAsync(space, "Web.Sites")).QuotaUsedValue);
        var refused = await Assert.ThrowsAnyAsync<Exception>(() => page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "shop" }));
        Assert.Contains("-302", refused.ToString());
        Assert.Equal(2, MemoryWebServer.Sites.Count);
    }

    [Fact]
    public async Task A_site_gets_a_virtual_directory_in_the_space_and_a_pointer_bound_on_the_provider()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, domain) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page) = Portal(scope, alpha, "alpha");
        await page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "" });
        var site = (await page.GetWebsites(space, false)).Single();

        await page.AddVirtualDirectory(new WebVirtualDirectoryAddSettingsUi { WebsiteId = site.Id, VirtualDirectoryName = "blog", Path = @"\blog" });
        await page.AddWebsitePointer(new WebsitePointerAddSettingsUi { WebsiteId = site.Id, DomainId = domain, HostName = "shop" });

        var vdir = Assert.Single(await page.GetVirtualDirectories(site.Id));
        Assert.Equal(("blog", @"C:\HostingSpaces\alpha\blog"), (vdir.Name, MemoryWebServer.Sites["alpha.test"].VirtualDirectories[0].ContentPath));
        Assert.Equal(new[] { "alpha.test", "shop.alpha.test" }, MemoryWebServer.Sites["alpha.test"].Bindings.Order());
        Assert.Equal(new[] { "alpha.test", "shop.alpha.test" }, (await proxies.WebServers.GetWebSitePointersAsync(site.Id)).Select(d => d.DomainName));
        // A folder out of the space is refused.
        Assert.Equal(-604, await proxies.WebServers.AddVirtualDirectoryAsync(site.Id, "etc", @"\..\bravo", ""));
    }

    [Fact]
    public async Task Another_customer_may_neither_read_nor_change_the_site()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, space, domain) = Seed(db);
        int siteId;
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var (_, page) = Portal(scope, alpha, "alpha");
            await page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "" });
            siteId = (await page.GetWebsites(space, false)).Single().Id;
        }
        using (var scope = db.Scope(bravo, UserRole.User))
        {
            var (proxies, page) = Portal(scope, bravo, "bravo");
            await Assert.ThrowsAnyAsync<Exception>(() => page.GetWebsite(siteId));
            Assert.Equal(-55, await proxies.WebServers.DeleteWebSiteAsync(siteId));
            Assert.False((await proxies.WebServers.AddWebSiteAsync(new WebSiteAddSettings { PackageId = space, DomainId = domain, HostName = "x" })).IsSuccess);
        }
        Assert.Single(MemoryWebServer.Sites);
    }
}

/// <summary>A web server provider that keeps its sites, bindings and virtual directories in memory; other calls are recorded.</summary>
public class MemoryWebServer : RecordingProvider, IGenericWebServer
{
    public sealed class Site
    {
        public string ContentPath = "";
        public List<string> Bindings = new();
        public List<WebVirtualDirectory> VirtualDirectories = new();
    }

    public static readonly ConcurrentDictionary<string, Site> Sites = new();

    public string CreateSite(WebSite site)
    {
        Sites[site.Name] = new Site { ContentPath = site.ContentPath, Bindings = { site.Name } };
        return site.Name;
    }
    public WebSite GetSite(string siteId) => Sites.TryGetValue(siteId, out var s) ? new WebSite { Name = siteId, SiteId = siteId, ContentPath = s.ContentPath } : null!;
    public bool SiteExists(string siteId) => Sites.ContainsKey(siteId);
    public void DeleteSite(string siteId, bool inStorage) => Sites.TryRemove(siteId, out _);
    public void UpdateSiteBindings(string siteId, ServerBinding[] bindings, bool emptyBindingsAllowed) => Sites[siteId].Bindings = bindings.Select(b => b.Host).ToList();
    public WebVirtualDirectory[] GetVirtualDirectories(string siteId) => Sites[siteId].VirtualDirectories.ToArray();
    public bool VirtualDirectoryExists(string siteId, string directory) => Sites[siteId].VirtualDirectories.Any(v => v.Name == directory);
    public void CreateVirtualDirectory(string siteId, WebVirtualDirectory directory) => Sites[siteId].VirtualDirectories.Add(directory);
    public bool IsUnixHost() => Answer<bool>(nameof(IsUnixHost));
    public bool IsWindowsHost() => Answer<bool>(nameof(IsWindowsHost));
    public Platforms HostPlatform() => Answer<Platforms>(nameof(HostPlatform));
    public HttpServers HostServer() => Answer<HttpServers>(nameof(HostServer));
    public Version HostVersion() => Answer<Version>(nameof(HostVersion));
    public void GrantWebDeployPublishingAccess(string siteId, string accountName, string accountPassword) => Record(nameof(GrantWebDeployPublishingAccess), siteId, accountName, accountPassword);
    public void RevokeWebDeployPublishingAccess(string siteId, string accountName) => Record(nameof(RevokeWebDeployPublishingAccess), siteId, accountName);
    public ResultObject InstallWordpress(WebSite site, WordpressInstallSettings settings) => Answer<ResultObject>(nameof(InstallWordpress), site, settings);
    public PhpVersion[] GetAllPhpVersionsOnServer() => Answer<PhpVersion[]>(nameof(GetAllPhpVersionsOnServer));
    public PhpVersion[] GetPhpExe(WebSite site) => Answer<PhpVersion[]>(nameof(GetPhpExe), site);
    public string[] GetWordpressInstallFolders(WebSite site) => Answer<string[]>(nameof(GetWordpressInstallFolders), site);
    public void SetActivePhpHandler(WebSite site, string phpPath) => Record(nameof(SetActivePhpHandler), site, phpPath);
    public WordpressInfo GetWordpressInfo(WebSite site, string phpExePath) => Answer<WordpressInfo>(nameof(GetWordpressInfo), site, phpExePath);
    public WordpressUpdatePluginResult[] UpdateWordpressPlugin(WebSite site, string phpExePath, string pluginName) => Answer<WordpressUpdatePluginResult[]>(nameof(UpdateWordpressPlugin), site, phpExePath, pluginName);
    public void ChangeSiteState(string siteId, ServerState state) => Record(nameof(ChangeSiteState), siteId, state);
    public string GetAppPoolUsername() => Answer<string>(nameof(GetAppPoolUsername));
    public ServerState GetSiteState(string siteId) => Answer<ServerState>(nameof(GetSiteState), siteId);
    public string GetSiteId(string siteName) => Answer<string>(nameof(GetSiteId), siteName);
    public string[] GetSitesAccounts(string[] siteIds) => Answer<string[]>(nameof(GetSitesAccounts), siteIds);
    public string[] GetSites() => Answer<string[]>(nameof(GetSites));
    public ServerBinding[] GetSiteBindings(string siteId) => Answer<ServerBinding[]>(nameof(GetSiteBindings), siteId);
    public string CloneSite(WebSite site) => Answer<string>(nameof(CloneSite), site);
    public void CreateSiteDirectories(WebSite site) => Record(nameof(CreateSiteDirectories), site);
    public void CopySiteDirectory(string source, string dest) => Record(nameof(CopySiteDirectory), source, dest);
    public void UpdateSite(WebSite site) => Record(nameof(UpdateSite), site);
    public void UpdateHostsEntry(WebSite site, ServerBinding[] bindings) => Record(nameof(UpdateHostsEntry), site, bindings);
    public void UpdateSiteHeaders(WebSite site) => Record(nameof(UpdateSiteHeaders), site);
    public void SetCommonUrlRewriteRules(WebVirtualDirectory virtualDir) => Record(nameof(SetCommonUrlRewriteRules), virtualDir);
    public void ChangeAppPoolState(string siteId, AppPoolState state) => Record(nameof(ChangeAppPoolState), siteId, state);
    public AppPoolState GetAppPoolState(string siteId) => Answer<AppPoolState>(nameof(GetAppPoolState), siteId);
    public void SetAppPoolCpuLimit(WebSite site) => Record(nameof(SetAppPoolCpuLimit), site);
    public WebVirtualDirectory GetVirtualDirectory(string siteId, string directory) => Answer<WebVirtualDirectory>(nameof(GetVirtualDirectory), siteId, directory);
    public void CreateEnterpriseStorageVirtualDirectory(string siteId, WebVirtualDirectory directory) => Record(nameof(CreateEnterpriseStorageVirtualDirectory), siteId, directory);
    public void UpdateVirtualDirectory(string siteId, WebVirtualDirectory directory) => Record(nameof(UpdateVirtualDirectory), siteId, directory);
    public void UpdateEnterpriseStorageVirtualDirectory(string siteId, WebVirtualDirectory directory) => Record(nameof(UpdateEnterpriseStorageVirtualDirectory), siteId, directory);
    public void DeleteVirtualDirectory(string siteId, string directory) => Record(nameof(DeleteVirtualDirectory), siteId, directory);
    public Task AddIpSecurityToLocation(string websiteName, string location, WebIpSecurityAddress ipSecurityAddress) { Record(nameof(AddIpSecurityToLocation), websiteName, location, ipSecurityAddress); return Task.CompletedTask; }
    public Task AddIpSecurityRangeToLocation(string websiteName, string location, WebIpSecurityAddress[] ipSecurityAddresses) { Record(nameof(AddIpSecurityRangeToLocation), websiteName, location, ipSecurityAddresses); return Task.CompletedTask; }
    public Task RemoveIpSecurityFromLocation(string websiteName, string location, WebIpSecurityAddress ipSecurityAddress) { Record(nameof(RemoveIpSecurityFromLocation), websiteName, location, ipSecurityAddress); return Task.CompletedTask; }
    public Task RemoveAllIpSecurityFromLocation(string websiteName, string location) { Record(nameof(RemoveAllIpSecurityFromLocation), websiteName, location); return Task.CompletedTask; }
    public Task<WebIpSecurityAddress[]> GetIpSecurityFromLocation(string websiteName, string location) => Task.FromResult(Answer<WebIpSecurityAddress[]>(nameof(GetIpSecurityFromLocation), websiteName, location));
    public Task<IpSecureFolder[]> GetIpSecureFolders(string websiteName) => Task.FromResult(Answer<IpSecureFolder[]>(nameof(GetIpSecureFolders), websiteName));
    public void GrantWebSiteAccessNTFS(string path, string siteId, NTFSPermission permission) => Record(nameof(GrantWebSiteAccessNTFS), path, siteId, permission);
    public void GrantWebSiteAccessUnix(string path, string siteId, UnixPermission permission) => Record(nameof(GrantWebSiteAccessUnix), path, siteId, permission);
    public void InstallSecuredFolders(string siteId) => Record(nameof(InstallSecuredFolders), siteId);
    public void UninstallSecuredFolders(string siteId) => Record(nameof(UninstallSecuredFolders), siteId);
    public WebFolder[] GetFolders(string siteId) => Answer<WebFolder[]>(nameof(GetFolders), siteId);
    public WebFolder GetFolder(string siteId, string folderPath) => Answer<WebFolder>(nameof(GetFolder), siteId, folderPath);
    public void UpdateFolder(string siteId, WebFolder folder) => Record(nameof(UpdateFolder), siteId, folder);
    public void DeleteFolder(string siteId, string folderPath) => Record(nameof(DeleteFolder), siteId, folderPath);
    public string RestoreSiteContentFolder(string siteId) => Answer<string>(nameof(RestoreSiteContentFolder), siteId);
    public WebUser[] GetUsers(string siteId) => Answer<WebUser[]>(nameof(GetUsers), siteId);
    public WebUser GetUser(string siteId, string userName) => Answer<WebUser>(nameof(GetUser), siteId, userName);
    public void UpdateUser(string siteId, WebUser user) => Record(nameof(UpdateUser), siteId, user);
    public void DeleteUser(string siteId, string userName) => Record(nameof(DeleteUser), siteId, userName);
    public WebGroup[] GetGroups(string siteId) => Answer<WebGroup[]>(nameof(GetGroups), siteId);
    public WebGroup GetGroup(string siteId, string groupName) => Answer<WebGroup>(nameof(GetGroup), siteId, groupName);
    public void UpdateGroup(string siteId, WebGroup group) => Record(nameof(UpdateGroup), siteId, group);
    public void DeleteGroup(string siteId, string groupName) => Record(nameof(DeleteGroup), siteId, groupName);
    public bool CheckLoadUserProfile() => Answer<bool>(nameof(CheckLoadUserProfile));
    public void EnableLoadUserProfile() => Record(nameof(EnableLoadUserProfile));
    public bool IsMsDeployInstalled() => Answer<bool>(nameof(IsMsDeployInstalled));
    public bool CheckWebManagementAccountExists(string accountName) => Answer<bool>(nameof(CheckWebManagementAccountExists), accountName);
    public ResultObject CheckWebManagementPasswordComplexity(string accountPassword) => Answer<ResultObject>(nameof(CheckWebManagementPasswordComplexity), accountPassword);
    public void GrantWebManagementAccess(string siteId, string accountName, string accountPassword) => Record(nameof(GrantWebManagementAccess), siteId, accountName, accountPassword);
    public void RevokeWebManagementAccess(string siteId, string accountName) => Record(nameof(RevokeWebManagementAccess), siteId, accountName);
    public void ChangeWebManagementAccessPassword(string accountName, string accountPassword) => Record(nameof(ChangeWebManagementAccessPassword), accountName, accountPassword);
    public SSLCertificate GenerateCSR(SSLCertificate certificate) => Answer<SSLCertificate>(nameof(GenerateCSR), certificate);
    public SSLCertificate GenerateRenewalCSR(SSLCertificate certificate) => Answer<SSLCertificate>(nameof(GenerateRenewalCSR), certificate);
    public SSLCertificate GetCertificate(WebSite site) => Answer<SSLCertificate>(nameof(GetCertificate), site);
    public SSLCertificate InstallCertificate(SSLCertificate certificate, WebSite website) => Answer<SSLCertificate>(nameof(InstallCertificate), certificate, website);
    public SSLCertificate InstallPFX(byte[] certificate, string password, WebSite website) => Answer<SSLCertificate>(nameof(InstallPFX), certificate, password, website);
    public byte[] ExportCertificate(string serialNumber, string password) => Answer<byte[]>(nameof(ExportCertificate), serialNumber, password);
    public SSLCertificate[] GetServerCertificates() => Answer<SSLCertificate[]>(nameof(GetServerCertificates));
    public ResultObject DeleteCertificate(SSLCertificate certificate, WebSite website) => Answer<ResultObject>(nameof(DeleteCertificate), certificate, website);
    public SSLCertificate ImportCertificate(WebSite website) => Answer<SSLCertificate>(nameof(ImportCertificate), website);
    public bool CheckCertificate(WebSite webSite) => Answer<bool>(nameof(CheckCertificate), webSite);
    public LetsEncryptResult InstallLetsEncryptCertificate(WebSite webSite, string hostName, string[] SANs, string vaultProfile, string email) => Answer<LetsEncryptResult>(nameof(InstallLetsEncryptCertificate), webSite, hostName, SANs, vaultProfile, email);
    public LetsEncryptResult InstallLetsEncryptCertificateForNamedSite(string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort) => Answer<LetsEncryptResult>(nameof(InstallLetsEncryptCertificateForNamedSite), iisSiteName, primaryHost, sans, email, httpsPort);
    public void StartInstallLetsEncryptForNamedSite(string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort) => Record(nameof(StartInstallLetsEncryptForNamedSite), iisSiteName, primaryHost, sans, email, httpsPort);
    public PortalLetsEncryptInstallStatus GetInstallLetsEncryptStatus(string iisSiteName) => Answer<PortalLetsEncryptInstallStatus>(nameof(GetInstallLetsEncryptStatus), iisSiteName);
    public WebSiteHSTSSetting GetHSTSSettings(string siteId) => Answer<WebSiteHSTSSetting>(nameof(GetHSTSSettings), siteId);
    public void SetHSTSSettings(string siteId, WebSiteHSTSSetting settings) => Record(nameof(SetHSTSSettings), siteId, settings);
    public bool GetDirectoryBrowseEnabled(string siteId) => Answer<bool>(nameof(GetDirectoryBrowseEnabled), siteId);
    public void SetDirectoryBrowseEnabled(string siteId, bool enabled) => Record(nameof(SetDirectoryBrowseEnabled), siteId, enabled);
    public int GetInstalledIisVersion() => Answer<int>(nameof(GetInstalledIisVersion));}
