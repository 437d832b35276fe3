/*
 * Exposes web server management over HTTP by passing each request's arguments to a provider and
 * returning its answer unchanged. Each action except Echo and the two application pool actions
 * forwards its arguments to an IGenericWebServer and does no checking or translation of its own.
 * That provider is resolved through the Provider property on first use and kept in _provider, so
 * all actions handled by one controller instance share it. The application pool actions each
 * resolve an IIsApplicationPoolProvider instead, and GetAllApplicationPools copies its results
 * into ApplicationPoolInfo objects. Where a result is turned into an array with ?.ToArray(), a
 * null result is passed on as null.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Core.Server.Controllers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// [Authorize] on the class applies to every action, so each endpoint here needs an
    /// authenticated caller. The route template makes each URL the controller name without its
    /// Controller suffix followed by the method name, for example WebServer/GetSiteState, and
    /// [HttpPost] on each action means they all answer POST.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class WebServerController : ApiControllerBase
    {

        /// <summary>
        /// Holds the resolved provider. It stays null until Provider is first read, and because
        /// ASP.NET Core creates a controller per request by default, the cached value lasts only as
        /// long as this instance.
        /// </summary>
        IGenericWebServer _provider = null;

        public WebServerController(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            
        }

        IGenericWebServer Provider
        {
            get
            {
                // Resolving here rather than in the constructor means actions that never read
                // Provider do no resolution at all: Echo and the two application pool actions. If
                // GetProvider yields null, the null check runs again on the next read.
                if (_provider == null)
                    _provider = this.GetProvider<IGenericWebServer>();

                return _provider;
            }
        }

        /// <summary>
        /// The five host queries below take no input and pass the provider's values straight back
        /// to the caller.
        /// </summary>
        [HttpPost]
        public bool IsUnixHost()
        {
            return Provider.IsUnixHost();
        }


        [HttpPost]
        public bool IsWindowsHost()
        {
            return Provider.IsWindowsHost();
        }


        [HttpPost]
        public Platforms HostPlatform()
        {
            return Provider.HostPlatform();
        }


        [HttpPost]
        public HttpServers HostServer()
        {
            return Provider.HostServer();
        }


        [HttpPost]
        public Version HostVersion()
        {
            return Provider.HostVersion();
        }


        /// <summary>
        /// The account name and password arrive as plain action parameters and are passed on
        /// unchanged. Revoking needs only the site id and the account name.
        /// </summary>
        [HttpPost]
        public void GrantWebDeployPublishingAccess(string siteId, string accountName, string accountPassword)
        {
            Provider.GrantWebDeployPublishingAccess(siteId, accountName, accountPassword);
        }

        [HttpPost]
        public void RevokeWebDeployPublishingAccess(string siteId, string accountName)
        {
            Provider.RevokeWebDeployPublishingAccess(siteId, accountName);
        }

        /// <summary>
        /// The provider's ResultObject is returned as is, so it alone reports success or failure.
        /// This action adds no error handling, so any exception from the provider propagates into
        /// the ASP.NET Core pipeline.
        /// </summary>
        [HttpPost]
        public ResultObject InstallWordpress(WebSite site, WordpressInstallSettings settings)
        {
            return Provider.InstallWordpress(site, settings);
        }

        [HttpPost]
        public PhpVersion[] GetAllPhpVersionsOnServer()
        {
            return Provider.GetAllPhpVersionsOnServer();
        }


        /// <summary>
        /// Returns the PhpVersion array for the given site exactly as the provider produces it.
        /// </summary>
        [HttpPost]
        public PhpVersion[] GetPhpExe(WebSite site)
        {
            return Provider.GetPhpExe(site);
        }


        [HttpPost]
        public string[] GetWordpressInstallFolders(WebSite site)
        {
            return Provider.GetWordpressInstallFolders(site);
        }

        /// <summary>
        /// phpPath is forwarded without any check here, so any validation of the path has to happen
        /// in the provider.
        /// </summary>
        [HttpPost]
        public void SetActivePhpHandler(WebSite site, string phpPath)
        {
            Provider.SetActivePhpHandler(site, phpPath);
        }

        /// <summary>
        /// Both WordPress actions take the PHP executable path from the caller rather than looking
        /// it up themselves.
        /// </summary>
        [HttpPost]
        public WordpressInfo GetWordpressInfo(WebSite site, string phpExePath)
        {
            return Provider.GetWordpressInfo(site, phpExePath);
        }

        [HttpPost]
        public WordpressUpdatePluginResult[] UpdateWordpressPlugin(WebSite site, string phpExePath, string pluginName)
        {
            return Provider.UpdateWordpressPlugin(site, phpExePath, pluginName);
        }

        /// <summary>
        /// The body is empty and nothing is returned, and the provider is never resolved. A
        /// successful response only confirms that the request was routed and passed authorization.
        /// </summary>
        [HttpPost]
        public void Echo()
        {

        }

        /// <summary>
        /// Web Sites
        /// </summary>
        [HttpPost]
        public void ChangeSiteState(string siteId, ServerState state)
        {
            Provider.ChangeSiteState(siteId, state);
        }


        [HttpPost]
        public string GetAppPoolUsername()
        {
            return Provider.GetAppPoolUsername();
        }


        [HttpPost]
        public ServerState GetSiteState(string siteId)
        {
            return Provider.GetSiteState(siteId);
        }


        [HttpPost]
        public string GetSiteId(string siteName)
        {
            return Provider.GetSiteId(siteName);
        }


        /// <summary>
        /// Takes many site ids in one request and returns the provider's string array. How the
        /// returned entries line up with the input ids is decided by the provider.
        /// </summary>
        [HttpPost]
        public string[] GetSitesAccounts(string[] siteIds)
        {
            return Provider.GetSitesAccounts(siteIds);
        }

        [HttpPost]
        public bool SiteExists(string siteId)
        {
            return Provider.SiteExists(siteId);
        }


        [HttpPost]
        public string[] GetSites()
        {
            return Provider.GetSites();
        }


        [HttpPost]
        public WebSite GetSite(string siteId)
        {
            return Provider.GetSite(siteId);
        }


        [HttpPost]
        public ServerBinding[] GetSiteBindings(string siteId)
        {
            return Provider.GetSiteBindings(siteId);
        }


        #region Create/Update Sites

        /// <summary>
        /// The site-creation actions return the provider's string unchanged. Directory creation and
        /// copying are separate actions that the caller invokes as needed.
        /// </summary>
        [HttpPost]
        public string CreateSite(WebSite site)
        {
            return Provider.CreateSite(site);
        }

        [HttpPost]
        public string CloneSite(WebSite site)
        {
            return Provider.CloneSite(site);
        }

        [HttpPost]
        public void CreateSiteDirectories(WebSite site)
        {
            Provider.CreateSiteDirectories(site);
        }

        [HttpPost]
        public void CopySiteDirectory(string source, string dest)
        {
            Provider.CopySiteDirectory(source, dest);
        }


        [HttpPost]
        public void UpdateSite(WebSite site)
        {
            Provider.UpdateSite(site);
        }


        /// <summary>
        /// emptyBindingsAllowed is passed through unchanged. This controller never inspects the
        /// bindings, so an empty or null array reaches the provider exactly as it was sent.
        /// </summary>
        [HttpPost]
        public void UpdateSiteBindings(string siteId, ServerBinding[] bindings, bool emptyBindingsAllowed)
        {
            Provider.UpdateSiteBindings(siteId, bindings, emptyBindingsAllowed);
        }


        [HttpPost]
        public void UpdateHostsEntry(WebSite site, ServerBinding[] bindings)
        {
            Provider.UpdateHostsEntry(site, bindings);
        }


        [HttpPost]
        public void UpdateSiteHeaders(WebSite site)
        {
            Provider.UpdateSiteHeaders(site);
        }

        [HttpPost]
        public void SetCommonUrlRewriteRules(WebVirtualDirectory virtualDir)
        {
            Provider.SetCommonUrlRewriteRules(virtualDir);
        }

        #endregion

        /// <summary>
        /// inStorage is passed as a named argument, so it binds to the parameter of that name
        /// regardless of where that parameter sits in the provider method's list.
        /// </summary>
        [HttpPost]
        public void DeleteSite(string siteId, bool inStorage)
        {
            Provider.DeleteSite(siteId, inStorage: inStorage);
        }

        #region AppPool

        /// <summary>
        /// The app pool state actions identify the pool by site id. SetAppPoolCpuLimit takes the
        /// whole WebSite instead.
        /// </summary>
        [HttpPost]
        public void ChangeAppPoolState(string siteId, AppPoolState state)
        {
            Provider.ChangeAppPoolState(siteId, state);
        }

        [HttpPost]
        public AppPoolState GetAppPoolState(string siteId)
        {
            return Provider.GetAppPoolState(siteId);
        }

        [HttpPost]
        public void SetAppPoolCpuLimit(WebSite site)
        {
            Provider.SetAppPoolCpuLimit(site);
        }

        #endregion

        #region Virtual Directories

        [HttpPost]
        public bool VirtualDirectoryExists(string siteId, string directory)
        {
            return Provider.VirtualDirectoryExists(siteId, directory);
        }


        [HttpPost]
        public WebVirtualDirectory[] GetVirtualDirectories(string siteId)
        {
            return Provider.GetVirtualDirectories(siteId);
        }


        [HttpPost]
        public WebVirtualDirectory GetVirtualDirectory(string siteId, string directory)
        {
            return Provider.GetVirtualDirectory(siteId, directory);
        }


        /// <summary>
        /// The plain and enterprise storage variants take the same arguments but call different
        /// provider methods, so the caller picks the kind of directory by choosing the action.
        /// </summary>
        [HttpPost]
        public void CreateVirtualDirectory(string siteId, WebVirtualDirectory directory)
        {
            Provider.CreateVirtualDirectory(siteId, directory);
        }
        [HttpPost]
        public void CreateEnterpriseStorageVirtualDirectory(string siteId, WebVirtualDirectory directory)
        {
            Provider.CreateEnterpriseStorageVirtualDirectory(siteId, directory);
        }

        [HttpPost]
        public void UpdateVirtualDirectory(string siteId, WebVirtualDirectory directory)
        {
            Provider.UpdateVirtualDirectory(siteId, directory);
        }
        [HttpPost]
        public void UpdateEnterpriseStorageVirtualDirectory(string siteId, WebVirtualDirectory directory)
        {
            Provider.UpdateEnterpriseStorageVirtualDirectory(siteId, directory);
        }

        [HttpPost]
        public void DeleteVirtualDirectory(string siteId, string directory)
        {
            Provider.DeleteVirtualDirectory(siteId, directory);
        }

        #endregion

        #region IPSecurity

        /// <summary>
        /// The IP security actions are asynchronous. Each awaits the provider's Task, so the
        /// response is sent only after the provider's work finishes, and a faulted task surfaces as
        /// an exception from the action.
        /// </summary>
        [HttpPost]
        public async Task AddIpSecurityToLocation(string websiteName, string location, WebIpSecurityAddress ipSecurityAddress)
        {
            await Provider.AddIpSecurityToLocation(websiteName, location, ipSecurityAddress);
        }

        [HttpPost]
        public async Task AddIpSecurityRangeToLocation(string websiteName, string location, WebIpSecurityAddress[] ipSecurityAddresses)
        {
            await Provider.AddIpSecurityRangeToLocation(websiteName, location, ipSecurityAddresses);
        }

        [HttpPost]
        public async Task RemoveIpSecurityFromLocation(string websiteName, string location, WebIpSecurityAddress ipSecurityAddress)
        {
            await Provider.RemoveIpSecurityFromLocation(websiteName, location, ipSecurityAddress);
        }

        [HttpPost]
        public async Task RemoveAllIpSecurityFromLocation(string websiteName, string location)
        {
            await Provider.RemoveAllIpSecurityFromLocation(websiteName, location);
        }

        /// <summary>
        /// The awaited array is returned unchanged. ASP.NET Core unwraps the Task&lt;T&gt; and
        /// serializes the result.
        /// </summary>
        [HttpPost]
        public async Task<WebIpSecurityAddress[]> GetIpSecurityFromLocation(string websiteName, string location)
        {
            var returnObject = await Provider.GetIpSecurityFromLocation(websiteName, location);
            return returnObject;
        }

        [HttpPost]
        public async Task<IpSecureFolder[]> GetIpSecureFolders(string websiteName)
        {
            var returnObject = await Provider.GetIpSecureFolders(websiteName);
            return returnObject;
        }

        #endregion IPSecurity

        #region FolderProtection

        /// <summary>
        /// The permission type depends on the platform: NTFSPermission here and UnixPermission in
        /// GrantWebSiteAccessUnix. This controller does not choose between them; the caller chooses
        /// by calling one action or the other.
        /// </summary>
        [HttpPost]
        public void GrantWebSiteAccessNTFS(string path, string siteId, NTFSPermission permission)
        {
            Provider.GrantWebSiteAccessNTFS(path, siteId, permission);
        }


        [HttpPost]
        public void GrantWebSiteAccessUnix(string path, string siteId, UnixPermission permission)
        {
            Provider.GrantWebSiteAccessUnix(path, siteId, permission);
        }


        /// <summary>
        /// Installing and uninstalling secured folders take only a site id. The folder, user and
        /// group actions below work on that same site id.
        /// </summary>
        [HttpPost]
        public void InstallSecuredFolders(string siteId)
        {
            Provider.InstallSecuredFolders(siteId);
        }


        [HttpPost]
        public void UninstallSecuredFolders(string siteId)
        {
            Provider.UninstallSecuredFolders(siteId);
        }


        /// <summary>
        /// ?.ToArray() turns the provider's sequence into an array for the response and returns
        /// null instead of throwing when the provider yields null. GetUsers, GetGroups and
        /// GetServerCertificates follow the same pattern.
        /// </summary>
        [HttpPost]
        public WebFolder[] GetFolders(string siteId)
        {
            return Provider.GetFolders(siteId)?.ToArray();
        }


        [HttpPost]
        public WebFolder GetFolder(string siteId, string folderPath)
        {
            return Provider.GetFolder(siteId, folderPath);
        }


        [HttpPost]
        public void UpdateFolder(string siteId, WebFolder folder)
        {
            Provider.UpdateFolder(siteId, folder);
        }


        [HttpPost]
        public void DeleteFolder(string siteId, string folderPath)
        {
            Provider.DeleteFolder(siteId, folderPath);
        }

        /// <summary>
        /// Returns the provider's string for the site unchanged.
        /// </summary>
        [HttpPost]
        public string RestoreSiteContentFolder(string siteId)
        {
            return Provider.RestoreSiteContentFolder(siteId);

        }
        #endregion

        #region Users

        [HttpPost]
        public WebUser[] GetUsers(string siteId)
        {
            var returnObject = Provider.GetUsers(siteId)?.ToArray();
            return returnObject;
        }


        /// <summary>
        /// Single users and groups are looked up by name within a site, and the provider's object
        /// is returned unchanged.
        /// </summary>
        [HttpPost]
        public WebUser GetUser(string siteId, string userName)
        {
            var returnObject = Provider.GetUser(siteId, userName);
            return returnObject;
        }

        [HttpPost]
        public void UpdateUser(string siteId, WebUser user)
        {
            Provider.UpdateUser(siteId, user);
        }

        [HttpPost]
        public void DeleteUser(string siteId, string userName)
        {
            Provider.DeleteUser(siteId, userName);
        }

        #endregion

        #region Groups 

        [HttpPost]
        public WebGroup[] GetGroups(string siteId)
        {
            var returnObject = Provider.GetGroups(siteId)?.ToArray();
            return returnObject;
        }


        [HttpPost]
        public WebGroup GetGroup(string siteId, string groupName)
        {
            var returnObject = Provider.GetGroup(siteId, groupName);
            return returnObject;
        }

        [HttpPost]
        public void UpdateGroup(string siteId, WebGroup group)
        {
            Provider.UpdateGroup(siteId, group);
        }


        [HttpPost]
        public void DeleteGroup(string siteId, string groupName)
        {
            Provider.DeleteGroup(siteId, groupName);
        }

        #endregion

        #region UserProfile

        /// <summary>
        /// CheckLoadUserProfile and EnableLoadUserProfile take no site id, so they act on the
        /// server as a whole rather than on any one site.
        /// </summary>
        [HttpPost]
        public bool CheckLoadUserProfile()
        {
            return Provider.CheckLoadUserProfile();
        }

        [HttpPost]
        public void EnableLoadUserProfile()
        {
            Provider.EnableLoadUserProfile();
        }

        #endregion

        #region Delegated Web Management

        [HttpPost]
        public bool IsMsDeployInstalled()
        {
            return Provider.IsMsDeployInstalled();
        }


        [HttpPost]
        public bool CheckWebManagementAccountExists(string accountName)
        {
            return Provider.CheckWebManagementAccountExists(accountName);
        }


        /// <summary>
        /// Only the password is sent, so the check cannot use an account name from this request.
        /// The provider's ResultObject carries the outcome back to the caller.
        /// </summary>
        [HttpPost]
        public ResultObject CheckWebManagementPasswordComplexity(string accountPassword)
        {
            return Provider.CheckWebManagementPasswordComplexity(accountPassword);
        }


        [HttpPost]
        public void GrantWebManagementAccess(string siteId, string accountName, string accountPassword)
        {
            Provider.GrantWebManagementAccess(siteId, accountName, accountPassword);
        }


        [HttpPost]
        public void RevokeWebManagementAccess(string siteId, string accountName)
        {
            Provider.RevokeWebManagementAccess(siteId, accountName);
        }

        /// <summary>
        /// Unlike granting and revoking, changing the password takes no site id and works on the
        /// account name alone.
        /// </summary>
        [HttpPost]
        public void ChangeWebManagementAccessPassword(string accountName, string accountPassword)
        {
            Provider.ChangeWebManagementAccessPassword(accountName, accountPassword);
        }

        #endregion

        #region SSL

        /// <summary>
        /// Both CSR actions take an SSLCertificate and return the SSLCertificate that the provider
        /// produces.
        /// </summary>
        [HttpPost]
        public SSLCertificate GenerateCSR(SSLCertificate certificate)
        {
            return Provider.GenerateCSR(certificate);
        }


        [HttpPost]
        public SSLCertificate GenerateRenewalCSR(SSLCertificate certificate)
        {
            return Provider.GenerateRenewalCSR(certificate);
        }


        [HttpPost]
        public SSLCertificate GetCertificate(WebSite site)
        {
            return Provider.GetCertificate(site);
        }


        [HttpPost]
        public SSLCertificate InstallCertificate(SSLCertificate certificate, WebSite website)
        {
            return Provider.InstallCertificate(certificate, website);
        }

        /// <summary>
        /// The PFX arrives as a byte array together with its password. ExportCertificate works the
        /// other way round: it takes a serial number and a password and returns bytes.
        /// </summary>
        [HttpPost]
        public SSLCertificate InstallPFX(byte[] certificate, string password, WebSite website)
        {
            return Provider.InstallPFX(certificate, password, website);
        }

        [HttpPost]
        public byte[] ExportCertificate(string serialNumber, string password)
        {
            return Provider.ExportCertificate(serialNumber, password);
        }

        [HttpPost]
        public SSLCertificate[] GetServerCertificates()
        {
            return Provider.GetServerCertificates()?.ToArray();
        }


        /// <summary>
        /// Deletion needs both the certificate and the website, and the provider's ResultObject is
        /// the only report of whether it worked.
        /// </summary>
        [HttpPost]
        public ResultObject DeleteCertificate(SSLCertificate certificate, WebSite website)
        {
            return Provider.DeleteCertificate(certificate, website);
        }


        [HttpPost]
        public SSLCertificate ImportCertificate(WebSite website)
        {
            return Provider.ImportCertificate(website);
        }

        [HttpPost]
        public bool CheckCertificate(WebSite webSite)
        {
            return Provider.CheckCertificate(webSite);
        }

        #endregion

        #region Lets Encrypt

        /// <summary>
        /// hostName and the SANs array are passed as separate arguments. vaultProfile and email go
        /// to the provider unchanged, and the returned LetsEncryptResult is the only report of the
        /// outcome.
        /// </summary>
        [HttpPost]
        public LetsEncryptResult InstallLetsEncryptCertificate(WebSite webSite, string hostName, string[] SANs, string vaultProfile, string email)
        {
            return Provider.InstallLetsEncryptCertificate(webSite, hostName, SANs, vaultProfile, email);
        }
        
        #endregion

        #region Portal Lets Encrypt

        /// <summary>
        /// The action name differs from the provider method it calls,
        /// InstallLetsEncryptCertificateForNamedSite. The route follows the action name, so clients
        /// post to WebServer/InstallLetsEncryptForNamedSite. The site is chosen by IIS site name
        /// and HTTPS port rather than by a WebSite object.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.ResultObjects.LetsEncryptResult InstallLetsEncryptForNamedSite(string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort)
        {
            return Provider.InstallLetsEncryptCertificateForNamedSite(iisSiteName, primaryHost, sans, email, httpsPort);
        }

        /// <summary>
        /// Returns nothing to the caller. GetInstallLetsEncryptStatus takes the same iisSiteName
        /// and returns a PortalLetsEncryptInstallStatus, and it is the only action here that
        /// reports on an install started this way.
        /// </summary>
        [HttpPost]
        public void StartInstallLetsEncryptForNamedSite(string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort)
        {
            Provider.StartInstallLetsEncryptForNamedSite(iisSiteName, primaryHost, sans, email, httpsPort);
        }

        [HttpPost]
        public TalleRex.Providers.Base.ResultObjects.PortalLetsEncryptInstallStatus GetInstallLetsEncryptStatus(string iisSiteName)
        {
            return Provider.GetInstallLetsEncryptStatus(iisSiteName);
        }

        #endregion

        #region HSTS

        [HttpPost]
        public TalleRex.Providers.Base.Web.WebSiteHSTSSetting GetHSTSSettings(string siteId)
        {
            return Provider.GetHSTSSettings(siteId);
        }

        /// <summary>
        /// The settings object is passed on as received. GetHSTSSettings with the same siteId reads
        /// the settings back.
        /// </summary>
        [HttpPost]
        public void SetHSTSSettings(string siteId, TalleRex.Providers.Base.Web.WebSiteHSTSSetting settings)
        {
            Provider.SetHSTSSettings(siteId, settings);
        }

        #endregion

        #region DirectoryBrowse

        [HttpPost]
        public bool GetDirectoryBrowseEnabled(string siteId)
        {
            return Provider.GetDirectoryBrowseEnabled(siteId);
        }

        /// <summary>
        /// The flag is forwarded unchanged, and GetDirectoryBrowseEnabled reads the current value
        /// for the same siteId.
        /// </summary>
        [HttpPost]
        public void SetDirectoryBrowseEnabled(string siteId, bool enabled)
        {
            Provider.SetDirectoryBrowseEnabled(siteId, enabled);
        }

        #endregion

        #region Application Pools

        /// <summary>
        /// Unlike the rest of the controller, this action resolves IIsApplicationPoolProvider on
        /// every call rather than using the cached IGenericWebServer.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.Web.ApplicationPoolInfo[] GetAllApplicationPools()
        {
            var provider = this.GetProvider<TalleRex.Core.Providers.Web.IIs.IIsApplicationPoolProvider>();
            var pools = provider.GetAllApplicationPools();
            // Copies seven properties one to one. Any property added to ApplicationPoolInfo keeps
            // its default value here unless it is also assigned in this initializer.
            return pools.Select(pool => new TalleRex.Providers.Base.Web.ApplicationPoolInfo
            {
                Name = pool.Name,
                IdentityType = pool.IdentityType,
                UserName = pool.UserName,
                ManagedRuntimeVersion = pool.ManagedRuntimeVersion,
                ManagedPipelineMode = pool.ManagedPipelineMode,
                AutoStart = pool.AutoStart,
                State = pool.State
            }).ToArray();
        }

        [HttpPost]
        public string[] GetApplicationPoolNames()
        {
            // Resolves the same pool provider again and turns the names it returns into an array
            // for the response.
            var provider = this.GetProvider<TalleRex.Core.Providers.Web.IIs.IIsApplicationPoolProvider>();
            return provider.GetApplicationPoolNames().ToArray();
        }

        #endregion

        #region IIS Version

        /// <summary>
        /// The version comes back from the provider as an int, unlike HostVersion, which returns a
        /// Version.
        /// </summary>
        [HttpPost]
        public int GetInstalledIisVersion()
        {
            return Provider.GetInstalledIisVersion();
        }

        #endregion
    }
}
