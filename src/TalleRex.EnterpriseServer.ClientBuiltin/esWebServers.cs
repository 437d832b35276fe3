/*
 * Exposes the web-server, certificate, secured-folder and publishing operations of an
 * esWebServersController as Task-returning methods, with one wrapper per controller call. Each
 * wrapper forwards its arguments unchanged and in the same order. Most wrappers run the
 * synchronous controller call on a thread-pool thread through Task.Run and await its result. The
 * IP-security and secure-folder wrappers instead await the controller's own awaitable directly.
 * Every wrapper of one instance shares the single controller built in the constructor, and the
 * code imposes no order of calls and validates no argument.
 */
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.WebServers;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using System.Data;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Has no logic of its own: results, nulls and failures all come from the controller. An
    /// exception thrown inside a Task.Run delegate is stored in the task and rethrown to the caller
    /// at its await, so callers see the controller's exceptions as they are.
    /// </summary>
    public class esWebServers
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so every call through one instance
        /// reaches the same controller and the same security context.
        /// </summary>
        private readonly esWebServersController _base;

        /// <summary>
        /// The three dependencies go straight into a new controller and are not kept in fields
        /// here, so two wrappers built from the same arguments still own two separate controllers.
        /// </summary>
        public esWebServers(IWebServerController webServerController, SecurityContext securityContext, ISystemController systemController)
        {
            _base = new esWebServersController(webServerController, securityContext, systemController);
        }

        /// <summary>
        /// Task.Run moves the blocking controller call off the calling thread. The awaiting caller
        /// resumes with whatever settings object the controller returned, passed back as is.
        /// </summary>
        public async Task<UserSettings> GetWebPolicyAsync(int userId)
        {
            return await Task.Run(() => _base.GetWebPolicy(userId));
        }

        public async Task<UserSettings> GetFtpPolicyAsync(int userId)
        {
            return await Task.Run(() => _base.GetFtpPolicy(userId));
        }

        /// <summary>
        /// The filter, sort and paging values reach the controller untouched. For example, startRow
        /// 20 and maximumRows 10 arrive as exactly those numbers, so any bounds checking or
        /// defaulting happens in the controller. The DataSet is returned as the controller built
        /// it.
        /// </summary>
        public async Task<DataSet> GetRawWebSitesPagedAsync(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetRawWebSitesPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }

        /// <summary>
        /// The awaited controller result goes through ToArray to produce the array type this method
        /// declares. A result holding three sites becomes a three-element array in the same order.
        /// The recursive flag is only forwarded.
        /// </summary>
        public async Task<WebSite[]> GetWebSitesAsync(int packageId, bool recursive) 
        {
            return (await Task.Run(() => _base.GetWebSites(packageId, recursive))).ToArray();
        }

        /// <summary>
        /// No caching is done here, so every call reaches the controller again for a fresh count.
        /// </summary>
        public async Task<int> GetWebSitesCountAsync(int packageId)
        {
            return await Task.Run(() => _base.GetWebSitesCount(packageId));
        }

        public async Task<WebSite> GetWebSiteAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetWebSite(siteItemId));
        }

        /// <summary>
        /// The controller result is returned directly as the declared array type, so unlike the
        /// site list there is no ToArray step.
        /// </summary>
        public async Task<KeyValue[]> GetWebAppPoolSettingsAsync(int packageId)
        {
            return await Task.Run(() => _base.GetWebAppPoolSettings(packageId));
        }

        /// <summary>
        /// Same lookup shape as the package-level call above, but keyed by a site item id instead
        /// of a package id.
        /// </summary>
        public async Task<KeyValue[]> GetWebAppPoolSettingsBySiteAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetWebAppPoolSettingsBySite(siteItemId));
        }

        /// <summary>
        /// The string comes back from the controller unchanged, with no trimming or formatting
        /// applied here.
        /// </summary>
        public async Task<string> GetPublicHostnameAsync(int siteId)
        {
            return await Task.Run(() => _base.GetPublicHostname(siteId));
        }

        public async Task<ServerState> GetSiteStateAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetSiteState(siteItemId));
        }

        /// <summary>
        /// As with the site list, ToArray turns the controller's collection into the array this
        /// method declares, keeping its order.
        /// </summary>
        public async Task<WebVirtualDirectory[]> GetVirtualDirectoriesAsync(int siteItemId)
        {
            return (await Task.Run(() => _base.GetVirtualDirectories(siteItemId))).ToArray();
        }

        /// <summary>
        /// The directory name is forwarded exactly as given, so any case or path matching is
        /// decided by the controller.
        /// </summary>
        public async Task<WebVirtualDirectory> GetVirtualDirectoryAsync(int siteItemId, string vdirName)
        {
            return await Task.Run(() => _base.GetVirtualDirectory(siteItemId, vdirName));
        }

        /// <summary>
        /// Converted with ToArray before returning, like the other list-returning wrappers.
        /// </summary>
        public async Task<DomainInfo[]> GetWebSitePointersAsync(int siteItemId)
        {
            return (await Task.Run(() => _base.GetWebSitePointers(siteItemId))).ToArray();
        }

        /// <summary>
        /// The int result is returned without interpretation, so its meaning is set by the
        /// controller.
        /// </summary>
        public async Task<int> AddWebSitePointerAsync(int siteItemId, string hostName, int domainId)
        {
            return await Task.Run(() => _base.AddWebSitePointer(siteItemId, hostName, domainId));
        }

        public async Task<int> DeleteWebSitePointerAsync(int siteItemId, int domainId)
        {
            return await Task.Run(() => _base.DeleteWebSitePointer(siteItemId, domainId));
        }

        /// <summary>
        /// The settings object is handed over by reference and is not copied here. The ResultObject
        /// reaches the caller as the controller produced it.
        /// </summary>
        public async Task<ResultObject> AddWebSiteAsync(WebSiteAddSettings settings)
        {
            return await Task.Run(() => _base.AddWebSite(settings));
        }

        /// <summary>
        /// The returned task completes when the controller call returns. Any work that call leaves
        /// running afterwards is not tracked by this task.
        /// </summary>
        public async Task AddWebSiteBackgroundAsync(WebSiteAddSettings settings)
        {
            await Task.Run(() => _base.AddWebSiteBackground(settings));
        }

        /// <summary>
        /// The version is passed as a plain string, with no parsing or checking in this wrapper.
        /// </summary>
        public async Task<int> AddVirtualDirectoryAsync(int siteItemId, string vdirName, string vdirPath, string aspNetVersion) 
        {
            return await Task.Run(() => _base.AddVirtualDirectory(siteItemId, vdirName, vdirPath, aspNetVersion));
        }

        /// <summary>
        /// The caller's site object is passed by reference, so the controller works on that same
        /// instance.
        /// </summary>
        public async Task<int> UpdateWebSiteAsync(WebSite site)
        {
            return await Task.Run(() => _base.UpdateWebSite(site));
        }

        public async Task<string> RestoreSiteContentFolderAsync(int siteItemId)
        {
           return await Task.Run(() => _base.RestoreSiteContentFolder(siteItemId));
        }

        public async Task<int> RepairWebSiteAsync(int siteItemId)
        {
           return await Task.Run(() => _base.RepairWebSite(siteItemId));
        }

        /// <summary>
        /// The site item id and the directory object go to the controller in the same order they
        /// arrive here.
        /// </summary>
        public async Task<int> UpdateVirtualDirectoryAsync(int siteItemId, WebVirtualDirectory vdir)
        {
            return await Task.Run(() => _base.UpdateVirtualDirectory(siteItemId, vdir));
        }

        public async Task<int> DeleteWebSiteAsync(int siteItemId)
        {
            return await Task.Run(() => _base.DeleteWebSite(siteItemId));
        }

        /// <summary>
        /// Both ids are forwarded, and the int result is returned uninterpreted.
        /// </summary>
        public async Task<int> SwitchWebSiteToDedicatedIPAsync(int siteItemId, int ipAddressId)
        {
            return await Task.Run(() => _base.SwitchWebSiteToDedicatedIP(siteItemId, ipAddressId));
        }

        /// <summary>
        /// Needs only the site item id, since no address id is passed.
        /// </summary>
        public async Task<int> SwitchWebSiteToSharedIPAsync(int siteItemId)
        {
            return await Task.Run(() => _base.SwitchWebSiteToSharedIP(siteItemId));
        }

        public async Task<int> DeleteVirtualDirectoryAsync(int siteItemId, string vdirName)
        {
            return await Task.Run(() => _base.DeleteVirtualDirectory(siteItemId, vdirName));
        }

        /// <summary>
        /// The requested state value is passed through without checking here that it is a valid
        /// transition.
        /// </summary>
        public async Task<int> ChangeSiteStateAsync(int siteItemId, ServerState state)
        {
            return await Task.Run(() => _base.ChangeSiteState(siteItemId, state));
        }

        public async Task<int> ChangeAppPoolStateAsync(int siteItemId, AppPoolState state)
        {
            return await Task.Run(() => _base.ChangeAppPoolState(siteItemId, state));
        }

        public async Task<AppPoolState> GetAppPoolStateAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetAppPoolState(siteItemId));
        }

        /// <summary>
        /// Takes no arguments and returns no value, so task completion only signals that the
        /// controller call has returned.
        /// </summary>
        public async Task ResetAppPoolCpuLimitsAsync()
        {
            await Task.Run(() => _base.ResetAppPoolCpuLimits());
        }

        public async Task<bool> IsSiteInfectedAsync(int siteId)
        {
            return await Task.Run(() => _base.IsSiteInfected(siteId));
        }

        /// <summary>
        /// Yields no result, so a failure reaches the caller only as an exception at the await.
        /// </summary>
        public async Task InstallWordpressAsync(int siteId, WordpressInstallSettings settings)
        {
            await Task.Run(() => _base.InstallWordpress(siteId, settings));
        }

        public async Task<PhpVersion[]> GetAllPhpVersionsAsync()
        {
             return await Task.Run(() => _base.GetAllPhpVersions());
        }

        /// <summary>
        /// Keyed by site id, whereas the call below is keyed by server id. Both return the
        /// controller's array directly.
        /// </summary>
        public async Task<PhpVersion[]> GetPhpExeAsync(int siteId)
        {
            return await Task.Run(() => _base.GetPhpExe(siteId));
        }

        public async Task<PhpVersion[]> GetAllPhpExeAsync(int serverId)
        {
            return await Task.Run(() => _base.GetAllPhpExe(serverId));
        }

        public async Task<string[]> GetWordpressInstallFoldersAsync(int siteId)
        {
            return await Task.Run(() => _base.GetWordpressInstallFolders(siteId));
        }

        /// <summary>
        /// The path string is forwarded verbatim.
        /// </summary>
        public async Task SetActivePhpHandlerAsync(int siteItemId, string phpPath)
        {
            await Task.Run(() => _base.SetActivePhpHandler(siteItemId, phpPath));
        }

        public async Task<WordpressInfo> GetWordpressInfoAsync(int siteId)
        {
            return await Task.Run(() => _base.GetWordpressInfo(siteId));
        }

        /// <summary>
        /// The plugin name is forwarded as given, and the controller's array of per-plugin results
        /// is returned unchanged.
        /// </summary>
        public async Task<WordpressUpdatePluginResult[]> UpdateWordpressPluginAsync(int siteId, string pluginName)
        {
            return await Task.Run(() => _base.UpdateWordpressPlugin(siteId, pluginName));
        }

        /// <summary>
        /// There is no Task.Run here because the controller method already returns an awaitable.
        /// The code before that method's first await runs on the caller's thread.
        /// </summary>
        public async Task<WebIpSecurityAddress[]> GetIpSecurityForWordPressAsync(int websiteId)
        {
            return await _base.GetIpSecurityForWordPress(websiteId);
        }

        /// <summary>
        /// Awaited directly like the read above, and the address object is passed by reference.
        /// </summary>
        public async Task AddIpSecurityForWordPressAsync(int websiteId, WebIpSecurityAddress ipSecurityAddress)
        {
            await _base.AddIpSecurityForWordPress(websiteId, ipSecurityAddress);
        }

        public async Task RemoveIpSecurityForWordPressAsync(int websiteId, WebIpSecurityAddress ipSecurityAddress)
        {
            await _base.RemoveIpSecurityForWordPress(websiteId, ipSecurityAddress);
        }
        
        /// <summary>
        /// Returns the controller's answer unchanged, and no name normalisation is done here.
        /// </summary>
        public async Task<bool> WebsiteExistsAsync(int packageId, string websiteName)
        {
            return await Task.Run(() => _base.WebsiteExists(packageId, websiteName));
        }

        /// <summary>
        /// ToArray turns the controller's sequence of domain strings into an array.
        /// </summary>
        public async Task<string[]> GetSharedSSLDomainsAsync(int packageId)
        {
            return (await Task.Run(() => _base.GetSharedSSLDomains(packageId))).ToArray();
        }

        /// <summary>
        /// Paging values are forwarded unchanged, in the same way as the website paging call above.
        /// </summary>
        public async Task<DataSet> GetRawSSLFoldersPagedAsync(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetRawSSLFoldersPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }

        /// <summary>
        /// The recursive flag is forwarded, and the result is converted with ToArray.
        /// </summary>
        public async Task<SharedSSLFolder[]> GetSharedSSLFoldersAsync(int packageId, bool recursive)
        {
            return (await Task.Run(() => _base.GetSharedSSLFolders(packageId, recursive))).ToArray();
        }

        public async Task<SharedSSLFolder> GetSharedSSLFolderAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSharedSSLFolder(itemId));
        }

        /// <summary>
        /// All five arguments go to the controller in the order they arrive here.
        /// </summary>
        public async Task<int> AddSharedSSLFolderAsync(int packageId, string sslDomain, int siteId, string vdirName, string vdirPath)
        {
            return await Task.Run(() => _base.AddSharedSSLFolder(packageId, sslDomain, siteId, vdirName, vdirPath));
        }

        public async Task<int> UpdateSharedSSLFolderAsync(SharedSSLFolder vdir)
        {
            return await Task.Run(() => _base.UpdateSharedSSLFolder(vdir));
        }

        public async Task<int> DeleteSharedSSLFolderAsync(int itemId)
        {
            return await Task.Run(() => _base.DeleteSharedSSLFolder(itemId));
        }

        /// <summary>
        /// The install and uninstall calls are separate wrappers, and nothing here tracks whether
        /// secured folders are currently installed.
        /// </summary>
        public async Task<int> InstallSecuredFoldersAsync(int siteItemId)
        {
            return await Task.Run(() => _base.InstallSecuredFolders(siteItemId));
        }

        public async Task<int> UninstallSecuredFoldersAsync(int siteItemId)
        {
            return await Task.Run(() => _base.UninstallSecuredFolders(siteItemId));
        }

        /// <summary>
        /// The array comes back directly without ToArray, because the controller call already
        /// yields the declared type.
        /// </summary>
        public async Task<WebFolder[]> GetSecuredFoldersAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetSecuredFolders(siteItemId));
        }

        public async Task<WebFolder> GetSecuredFolderAsync(int siteItemId, string folderPath)
        {
            return await Task.Run(() => _base.GetSecuredFolder(siteItemId, folderPath));
        }

        /// <summary>
        /// The folder object is handed over by reference together with the site item id.
        /// </summary>
        public async Task<int> UpdateSecuredFolderAsync(int siteItemId, WebFolder folder)
        {
            return await Task.Run(() => _base.UpdateSecuredFolder(siteItemId, folder));
        }

        public async Task<int> DeleteSecuredFolderAsync(int siteItemId, string folderPath)
        {
            return await Task.Run(() => _base.DeleteSecuredFolder(siteItemId, folderPath));
        }

        /// <summary>
        /// The user and group wrappers that follow all use the same forward-and-await pattern,
        /// keyed by a site item id.
        /// </summary>
        public async Task<WebUser[]> GetSecuredUsersAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetSecuredUsers(siteItemId));
        }

        public async Task<WebUser> GetSecuredUserAsync(int siteItemId, string userName)
        {
            return await Task.Run(() => _base.GetSecuredUser(siteItemId, userName));
        }

        /// <summary>
        /// The user object is passed by reference, and the int result is returned unchanged.
        /// </summary>
        public async Task<int> UpdateSecuredUserAsync(int siteItemId, WebUser user)
        {
            return await Task.Run(() => _base.UpdateSecuredUser(siteItemId, user));
        }

        public async Task<int> DeleteSecuredUserAsync(int siteItemId, string userName)
        {
            return await Task.Run(() => _base.DeleteSecuredUser(siteItemId, userName));
        }
        
        public async Task<WebGroup[]> GetSecuredGroupsAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetSecuredGroups(siteItemId));
        }

        public async Task<WebGroup> GetSecuredGroupAsync(int siteItemId, string groupName)
        {
            return await Task.Run(() => _base.GetSecuredGroup(siteItemId, groupName));
        }

        /// <summary>
        /// The group object is passed by reference, in the same way as the user update.
        /// </summary>
        public async Task<int> UpdateSecuredGroupAsync(int siteItemId, WebGroup group)
        {
            return await Task.Run(() => _base.UpdateSecuredGroup(siteItemId, group));
        }

        public async Task<int> DeleteSecuredGroupAsync(int siteItemId, string groupName)
        {
            return await Task.Run(() => _base.DeleteSecuredGroup(siteItemId, groupName));
        }

        /// <summary>
        /// The credentials travel as plain strings and are neither stored nor altered in this
        /// class.
        /// </summary>
        public async Task<ResultObject> GrantWebDeployPublishingAccessAsync(int siteItemId, string accountName, string accountPassword)
        {
            return await Task.Run(() => _base.GrantWebDeployPublishingAccess(siteItemId, accountName, accountPassword));
        }

        /// <summary>
        /// The id array reference is forwarded as it is and is not copied here.
        /// </summary>
        public async Task<ResultObject> SaveWebDeployPublishingProfileAsync(int siteItemId, int[] serviceItemIds)
        {
            return await Task.Run(() => _base.SaveWebDeployPublishingProfile(siteItemId, serviceItemIds));
        }

        public async Task RevokeWebDeployPublishingAccessAsync(int siteItemId)
        {
            await Task.Run(() => _base.RevokeWebDeployPublishingAccess(siteItemId));
        }

        /// <summary>
        /// The BytesResult is returned as the controller built it.
        /// </summary>
        public async Task<BytesResult> GetWebDeployPublishingProfileAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetWebDeployPublishingProfile(siteItemId));
        }

        public async Task<ResultObject> ChangeWebDeployPublishingPasswordAsync(int siteItemId, string newAccountPassword)
        {
            return await Task.Run(() => _base.ChangeWebDeployPublishingPassword(siteItemId, newAccountPassword));
        }

        /// <summary>
        /// The account name and password are forwarded unchanged, mirroring the publishing-access
        /// call above.
        /// </summary>
        public async Task<ResultObject> GrantWebManagementAccessAsync(int siteItemId, string accountName, string accountPassword)
        {
            return await Task.Run(() => _base.GrantWebManagementAccess(siteItemId, accountName, accountPassword));
        }

        public async Task RevokeWebManagementAccessAsync(int siteItemId)
        {
            await Task.Run(() => _base.RevokeWebManagementAccess(siteItemId));
        }

        public async Task<ResultObject> ChangeWebManagementAccessPasswordAsync(int siteItemId, string accountPassword)
        {
            return await Task.Run(() => _base.ChangeWebManagementAccessPassword(siteItemId, accountPassword));
        }

        /// <summary>
        /// The argument order is certificate first, then site item id, which is the reverse of
        /// several other certificate wrappers.
        /// </summary>
        public async Task<SSLCertificate> CertificateRequestAsync(SSLCertificate sslCertificate, int siteItemId)
        {
            return await Task.Run(() => _base.CertificateRequest(sslCertificate, siteItemId));
        }

        public async Task<ResultObject> InstallCertificateAsync(SSLCertificate sslCertificate, int siteItemId)
        {
            return await Task.Run(() => _base.InstallCertificate(sslCertificate, siteItemId));
        }

        /// <summary>
        /// The certificate bytes and password pass straight to the controller. The array reference
        /// is not copied here.
        /// </summary>
        public async Task<ResultObject> InstallPfxAsync(byte[] certificate, int siteItemId, string password)
        {
            return await Task.Run(() => _base.InstallPfx(certificate, siteItemId, password));
        }

        /// <summary>
        /// Converted with ToArray, like the other list results.
        /// </summary>
        public async Task<SSLCertificate[]> GetPendingCertificatesAsync(int siteItemId)
        {
            return (await Task.Run(() =>  _base.GetPendingCertificates(siteItemId))).ToArray();
        }
        
        public async Task<SSLCertificate> GetSSLCertificateByIDAsync(int Id)
        {
            return await Task.Run(() => _base.GetSSLCertificateByID(Id));
        }

        public async Task<SSLCertificate> GetSiteCertAsync(int siteID)
        {
            return await Task.Run(() => _base.GetSiteCert(siteID));
        }

        public async Task<int> GetSSLStatusForWebsiteAsync(int siteID)
        {
            return await Task.Run(() => _base.GetSSLStatusForWebsite(siteID));
        }

        /// <summary>
        /// The renewal flag is forwarded, and the int result is returned without interpretation.
        /// </summary>
        public async Task<int> CheckSSLForWebsiteAsync(int siteID, bool renewal) 
        {
            return await Task.Run(() => _base.CheckSSLForWebsite(siteID, renewal));
        }

        public async Task<ResultObject> CheckSSLForDomainAsync(string domain, int siteID)
        {
            return await Task.Run(() => _base.CheckSSLForDomain(domain, siteID));
        }

        /// <summary>
        /// The serial number and password are forwarded, and the raw bytes are returned as the
        /// controller produced them.
        /// </summary>
        public async Task<byte[]> ExportCertificateAsync(int siteId, string serialNumber, string password)
        {
            return await Task.Run(() => _base.ExportCertificate(siteId, serialNumber, password));
        }

        /// <summary>
        /// Converted with ToArray before returning.
        /// </summary>
        public async Task<SSLCertificate[]> GetCertificatesForSiteAsync(int siteId)
        {
            return (await Task.Run(() => _base.GetCertificatesForSite(siteId))).ToArray();
        }

        /// <summary>
        /// The site id comes first, followed by the certificate object passed by reference.
        /// </summary>
        public async Task<ResultObject> DeleteCertificateAsync(int siteId, SSLCertificate sslCertificate)
        {
            return await Task.Run(() => _base.DeleteCertificate(siteId, sslCertificate));
        }

        public async Task<ResultObject> ImportCertificateAsync(int siteId)
        {
            return await Task.Run(() => _base.ImportCertificate(siteId));
        }

        public async Task<ResultObject> CheckCertificateAsync(int siteId)
        {
            return await Task.Run(() => _base.CheckCertificate(siteId));
        }

        public async Task<ResultObject> DeleteCertificateRequestAsync(int siteId, int csrID)
        {
            return await Task.Run(() => _base.DeleteCertificateRequest(siteId, csrID));
        }

        /// <summary>
        /// The host name and the array of extra names are forwarded unchanged, and the
        /// StringArrayResultObject is returned as produced.
        /// </summary>
        public async Task<StringArrayResultObject> InstallLetsEncryptCertificateAsync(int siteId, string hostName, string[] SANs)
        {
            return await Task.Run(() => _base.InstallLetsEncryptCertificate(siteId, hostName, SANs));
        }

        public async Task<ResultObject> RenewLetsEncryptCertificateAsync(SSLCertificate sslCertificate)
        {
            return await Task.Run(() => _base.RenewLetsEncryptCertificate(sslCertificate));
        }

        public async Task<WebSiteHSTSSetting> GetHSTSSettingsAsync(int siteItemId)
        {
            return await Task.Run(() => _base.GetHSTSSettings(siteItemId));
        }

        /// <summary>
        /// Returns no value, so only an exception signals a failure.
        /// </summary>
        public async Task SetHSTSSettingsAsync(int siteItemId, WebSiteHSTSSetting settings)
        {
            await Task.Run(() => _base.SetHSTSSettings(siteItemId, settings));
        }

        /// <summary>
        /// Awaited directly because the controller returns an awaitable, with no Task.Run hop.
        /// </summary>
        public async Task<IpSecureFolder[]> GetAllIpSecureFoldersAsync(int siteItemId)
        {
            return await _base.GetAllIpSecureFolders(siteItemId);
        }

        /// <summary>
        /// The location string is forwarded verbatim to select which part of the site is addressed.
        /// </summary>
        public async Task<WebIpSecurityAddress[]> GetIpSecurityForLocationAsync(int websiteId, string location)
        {
            return await _base.GetIpSecurityForLocation(websiteId, location);
        }

        public async Task AddIpSecurityForLocationAsync(int websiteId, string location, WebIpSecurityAddress ipSecurityAddress)
        {
            await _base.AddIpSecurityForLocation(websiteId, location, ipSecurityAddress);
        }

        /// <summary>
        /// Takes a whole array in one call, rather than one address per call as the wrapper above
        /// does.
        /// </summary>
        public async Task AddIpSecurityRangeForLocationAsync(int websiteId, string location, WebIpSecurityAddress[] ipSecurityAddresses)
        {
            await _base.AddIpSecurityRangeForLocation(websiteId, location, ipSecurityAddresses);
        }

        public async Task RemoveIpSecurityForLocationAsync(int websiteId, string location, WebIpSecurityAddress ipSecurityAddress)
        {
            await _base.RemoveIpSecurityForLocation(websiteId, location, ipSecurityAddress);
        }

        /// <summary>
        /// Needs only the site id and location, and no address list is passed.
        /// </summary>
        public async Task RemoveAllIpSecurityFromLocationAsync(int websiteId, string location)
        {
            await _base.RemoveAllIpSecurityFromLocation(websiteId, location);
        }
        
        /// <summary>
        /// The fully qualified result type pins the PortalDiscoveryResult from Base.Common. The
        /// controller's result is converted with ToArray.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.Common.PortalDiscoveryResult[]> DiscoverPortalInstancesAsync(string iisSiteName)
        {
            return (await Task.Run(() => _base.DiscoverPortalInstances(iisSiteName))).ToArray();
        }

        /// <summary>
        /// The port is forwarded with no range check in this wrapper, and the email and name arrays
        /// pass unchanged.
        /// </summary>
        public async Task<LetsEncryptResult> InstallPortalLetsEncryptAsync(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort)
        {
            return await Task.Run(() => _base.InstallPortalLetsEncrypt(serviceId, iisSiteName, primaryHost, sans, email, httpsPort));
        }

        /// <summary>
        /// The task completes when the controller call returns. Progress after that is read through
        /// the status call below.
        /// </summary>
        public async Task StartPortalLetsEncryptBackgroundAsync(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort)
        {
            await Task.Run(() => _base.StartPortalLetsEncryptBackground(serviceId, iisSiteName, primaryHost, sans, email, httpsPort));
        }

        /// <summary>
        /// Keyed by service id and IIS site name, the same pair given to the start call above.
        /// </summary>
        public async Task<PortalLetsEncryptInstallStatus> GetPortalLetsEncryptInstallStatusAsync(int serviceId, string iisSiteName)
        {
            return await Task.Run(() => _base.GetPortalLetsEncryptInstallStatus(serviceId, iisSiteName));
        }
    }
}
