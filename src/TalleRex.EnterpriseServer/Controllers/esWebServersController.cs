using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.WebServers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using System.Data;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esWebServers: passes each call on to the service that does the work, with the arguments as given.
/// The security context and system controller are taken as esWebServers hands them over; the web
/// server service does its own access checks.
/// </summary>
public class esWebServersController
{
    private readonly IWebServerController _webServerController;

    public esWebServersController(IWebServerController webServerController, SecurityContext securityContext, ISystemController systemController)
    {
        _webServerController = webServerController;
    }

    public UserSettings GetWebPolicy(int userId) => _webServerController.GetWebPolicy(userId);

    public UserSettings GetFtpPolicy(int userId) => _webServerController.GetFtpPolicy(userId);

    public DataSet GetRawWebSitesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _webServerController.GetRawWebSitesPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public List<WebSite> GetWebSites(int packageId, bool recursive) => _webServerController.GetWebSites(packageId, recursive);

    public int GetWebSitesCount(int packageId) => _webServerController.GetWebSitesCount(packageId);

    public WebSite GetWebSite(int siteItemId) => _webServerController.GetWebSite(siteItemId);

    public KeyValue[] GetWebAppPoolSettings(int packageId) => _webServerController.GetWebAppPoolSettings(packageId);

    public KeyValue[] GetWebAppPoolSettingsBySite(int siteItemId) => _webServerController.GetWebAppPoolSettingsBySite(siteItemId);

    public string GetPublicHostname(int siteId) => _webServerController.GetPublicHostname(siteId);

    public ServerState GetSiteState(int siteItemId) => _webServerController.GetSiteState(siteItemId);

    public List<WebVirtualDirectory> GetVirtualDirectories(int siteItemId) => _webServerController.GetVirtualDirectories(siteItemId);

    public WebVirtualDirectory GetVirtualDirectory(int siteItemId, string vdirName) => _webServerController.GetVirtualDirectory(siteItemId, vdirName);

    public List<DomainInfo> GetWebSitePointers(int siteItemId) => _webServerController.GetWebSitePointers(siteItemId);

    public int AddWebSitePointer(int siteItemId, string hostName, int domainId) => _webServerController.AddWebSitePointer(siteItemId, hostName, domainId);

    public int DeleteWebSitePointer(int siteItemId, int domainId) => _webServerController.DeleteWebSitePointer(siteItemId, domainId);

    public ResultObject AddWebSite(WebSiteAddSettings settings) => _webServerController.AddWebSite(settings);

    public void AddWebSiteBackground(WebSiteAddSettings settings) => _webServerController.AddWebSiteBackground(settings);

    public int AddVirtualDirectory(int siteItemId, string vdirName, string vdirPath, string aspNetVersion) => _webServerController.AddVirtualDirectory(siteItemId, vdirName, vdirPath, aspNetVersion);

    public int UpdateWebSite(WebSite site) => _webServerController.UpdateWebSite(site);

    public string RestoreSiteContentFolder(int siteItemId) => _webServerController.RestoreSiteContentFolder(siteItemId);

    public int RepairWebSite(int siteItemId) => _webServerController.RepairWebSite(siteItemId);

    public int UpdateVirtualDirectory(int siteItemId, WebVirtualDirectory vdir) => _webServerController.UpdateVirtualDirectory(siteItemId, vdir);

    public int DeleteWebSite(int siteItemId) => _webServerController.DeleteWebSite(siteItemId);

    public int SwitchWebSiteToDedicatedIP(int siteItemId, int ipAddressId) => _webServerController.SwitchWebSiteToDedicatedIP(siteItemId, ipAddressId);

    public int SwitchWebSiteToSharedIP(int siteItemId) => _webServerController.SwitchWebSiteToSharedIP(siteItemId);

    public int DeleteVirtualDirectory(int siteItemId, string vdirName) => _webServerController.DeleteVirtualDirectory(siteItemId, vdirName);

    public int ChangeSiteState(int siteItemId, ServerState state) => _webServerController.ChangeSiteState(siteItemId, state);

    public int ChangeAppPoolState(int siteItemId, AppPoolState state) => _webServerController.ChangeAppPoolState(siteItemId, state);

    public AppPoolState GetAppPoolState(int siteItemId) => _webServerController.GetAppPoolState(siteItemId);

    public void ResetAppPoolCpuLimits() => _webServerController.ResetAppPoolCpuLimits();

    public bool IsSiteInfected(int siteId) => _webServerController.IsSiteInfected(siteId);

    public void InstallWordpress(int siteId, WordpressInstallSettings settings) => _webServerController.InstallWordpress(siteId, settings);

    public PhpVersion[] GetAllPhpVersions() => _webServerController.GetAllPhpVersions();

    public PhpVersion[] GetPhpExe(int siteId) => _webServerController.GetPhpExe(siteId);

    public PhpVersion[] GetAllPhpExe(int serverId) => _webServerController.GetAllPhpExe(serverId);

    public string[] GetWordpressInstallFolders(int siteId) => _webServerController.GetWordpressInstallFolders(siteId);

    public void SetActivePhpHandler(int siteItemId, string phpPath) => _webServerController.SetActivePhpHandler(siteItemId, phpPath);

    public WordpressInfo GetWordpressInfo(int siteId) => _webServerController.GetWordpressInfo(siteId);

    public WordpressUpdatePluginResult[] UpdateWordpressPlugin(int siteId, string pluginName) => _webServerController.UpdateWordpressPlugin(siteId, pluginName);

    public Task<WebIpSecurityAddress[]> GetIpSecurityForWordPress(int websiteId) => _webServerController.GetIpSecurityForWordPress(websiteId);

    public Task AddIpSecurityForWordPress(int websiteId, WebIpSecurityAddress ipSecurityAddress) => _webServerController.AddIpSecurityForWordPress(websiteId, ipSecurityAddress);

    public Task RemoveIpSecurityForWordPress(int websiteId, WebIpSecurityAddress ipSecurityAddress) => _webServerController.RemoveIpSecurityForWordPress(websiteId, ipSecurityAddress);

    public bool WebsiteExists(int packageId, string websiteName) => _webServerController.WebsiteExists(packageId, websiteName);

    public List<string> GetSharedSSLDomains(int packageId) => _webServerController.GetSharedSSLDomains(packageId);

    public DataSet GetRawSSLFoldersPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _webServerController.GetRawSSLFoldersPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public List<SharedSSLFolder> GetSharedSSLFolders(int packageId, bool recursive) => _webServerController.GetSharedSSLFolders(packageId, recursive);

    public SharedSSLFolder GetSharedSSLFolder(int itemId) => _webServerController.GetSharedSSLFolder(itemId);

    public int AddSharedSSLFolder(int packageId, string sslDomain, int siteId, string vdirName, string vdirPath) => _webServerController.AddSharedSSLFolder(packageId, sslDomain, siteId, vdirName, vdirPath);

    public int UpdateSharedSSLFolder(SharedSSLFolder vdir) => _webServerController.UpdateSharedSSLFolder(vdir);

    public int DeleteSharedSSLFolder(int itemId) => _webServerController.DeleteSharedSSLFolder(itemId);

    public int InstallSecuredFolders(int siteItemId) => _webServerController.InstallSecuredFolders(siteItemId);

    public int UninstallSecuredFolders(int siteItemId) => _webServerController.UninstallSecuredFolders(siteItemId);

    public WebFolder[] GetSecuredFolders(int siteItemId) => _webServerController.GetSecuredFolders(siteItemId);

    public WebFolder GetSecuredFolder(int siteItemId, string folderPath) => _webServerController.GetSecuredFolder(siteItemId, folderPath);

    public int UpdateSecuredFolder(int siteItemId, WebFolder folder) => _webServerController.UpdateSecuredFolder(siteItemId, folder);

    public int DeleteSecuredFolder(int siteItemId, string folderPath) => _webServerController.DeleteSecuredFolder(siteItemId, folderPath);

    public WebUser[] GetSecuredUsers(int siteItemId) => _webServerController.GetSecuredUsers(siteItemId);

    public WebUser GetSecuredUser(int siteItemId, string userName) => _webServerController.GetSecuredUser(siteItemId, userName);

    public int UpdateSecuredUser(int siteItemId, WebUser user) => _webServerController.UpdateSecuredUser(siteItemId, user);

    public int DeleteSecuredUser(int siteItemId, string userName) => _webServerController.DeleteSecuredUser(siteItemId, userName);

    public WebGroup[] GetSecuredGroups(int siteItemId) => _webServerController.GetSecuredGroups(siteItemId);

    public WebGroup GetSecuredGroup(int siteItemId, string groupName) => _webServerController.GetSecuredGroup(siteItemId, groupName);

    public int UpdateSecuredGroup(int siteItemId, WebGroup group) => _webServerController.UpdateSecuredGroup(siteItemId, group);

    public int DeleteSecuredGroup(int siteItemId, string groupName) => _webServerController.DeleteSecuredGroup(siteItemId, groupName);

    public ResultObject GrantWebDeployPublishingAccess(int siteItemId, string accountName, string accountPassword) => _webServerController.GrantWebDeployPublishingAccess(siteItemId, accountName, accountPassword);

    public ResultObject SaveWebDeployPublishingProfile(int siteItemId, int[] serviceItemIds) => _webServerController.SaveWebDeployPublishingProfile(siteItemId, serviceItemIds);

    public void RevokeWebDeployPublishingAccess(int siteItemId) => _webServerController.RevokeWebDeployPublishingAccess(siteItemId);

    public BytesResult GetWebDeployPublishingProfile(int siteItemId) => _webServerController.GetWebDeployPublishingProfile(siteItemId);

    public ResultObject ChangeWebDeployPublishingPassword(int siteItemId, string newAccountPassword) => _webServerController.ChangeWebDeployPublishingPassword(siteItemId, newAccountPassword);

    public ResultObject GrantWebManagementAccess(int siteItemId, string accountName, string accountPassword) => _webServerController.GrantWebManagementAccess(siteItemId, accountName, accountPassword);

    public void RevokeWebManagementAccess(int siteItemId) => _webServerController.RevokeWebManagementAccess(siteItemId);

    public ResultObject ChangeWebManagementAccessPassword(int siteItemId, string accountPassword) => _webServerController.ChangeWebManagementAccessPassword(siteItemId, accountPassword);

    public SSLCertificate CertificateRequest(SSLCertificate sslCertificate, int siteItemId) => _webServerController.CertificateRequest(sslCertificate, siteItemId);

    public ResultObject InstallCertificate(SSLCertificate sslCertificate, int siteItemId) => _webServerController.InstallCertificate(sslCertificate, siteItemId);

    public ResultObject InstallPfx(byte[] certificate, int siteItemId, string password) => _webServerController.InstallPfx(certificate, siteItemId, password);

    public List<SSLCertificate> GetPendingCertificates(int siteItemId) => _webServerController.GetPendingCertificates(siteItemId);

    public SSLCertificate GetSSLCertificateByID(int Id) => _webServerController.GetSSLCertificateByID(Id);

    public SSLCertificate GetSiteCert(int siteID) => _webServerController.GetSiteCert(siteID);

    public int GetSSLStatusForWebsite(int siteID) => _webServerController.GetSSLStatusForWebsite(siteID);

    public int CheckSSLForWebsite(int siteID, bool renewal) => _webServerController.CheckSSLForWebsite(siteID, renewal);

    public ResultObject CheckSSLForDomain(string domain, int siteID) => _webServerController.CheckSSLForDomain(domain, siteID);

    public byte[] ExportCertificate(int siteId, string serialNumber, string password) => _webServerController.ExportCertificate(siteId, serialNumber, password);

    public List<SSLCertificate> GetCertificatesForSite(int siteId) => _webServerController.GetCertificatesForSite(siteId);

    public ResultObject DeleteCertificate(int siteId, SSLCertificate sslCertificate) => _webServerController.DeleteCertificate(siteId, sslCertificate);

    public ResultObject ImportCertificate(int siteId) => _webServerController.ImportCertificate(siteId);

    public ResultObject CheckCertificate(int siteId) => _webServerController.CheckCertificate(siteId);

    public ResultObject DeleteCertificateRequest(int siteId, int csrID) => _webServerController.DeleteCertificateRequest(siteId, csrID);

    public StringArrayResultObject InstallLetsEncryptCertificate(int siteId, string hostName, string[] SANs) => _webServerController.InstallLetsEncryptCertificate(siteId, hostName, SANs);

    public ResultObject RenewLetsEncryptCertificate(SSLCertificate sslCertificate) => _webServerController.RenewLetsEncryptCertificate(sslCertificate);

    public WebSiteHSTSSetting GetHSTSSettings(int siteItemId) => _webServerController.GetHSTSSettings(siteItemId);

    public void SetHSTSSettings(int siteItemId, WebSiteHSTSSetting settings) => _webServerController.SetHSTSSettings(siteItemId, settings);

    public Task<IpSecureFolder[]> GetAllIpSecureFolders(int siteItemId) => _webServerController.GetAllIpSecureFolders(siteItemId);

    public Task<WebIpSecurityAddress[]> GetIpSecurityForLocation(int websiteId, string location) => _webServerController.GetIpSecurityForLocation(websiteId, location);

    public Task AddIpSecurityForLocation(int websiteId, string location, WebIpSecurityAddress ipSecurityAddress) => _webServerController.AddIpSecurityForLocation(websiteId, location, ipSecurityAddress);

    public Task AddIpSecurityRangeForLocation(int websiteId, string location, WebIpSecurityAddress[] ipSecurityAddresses) => _webServerController.AddIpSecurityRangeForLocation(websiteId, location, ipSecurityAddresses);

    public Task RemoveIpSecurityForLocation(int websiteId, string location, WebIpSecurityAddress ipSecurityAddress) => _webServerController.RemoveIpSecurityForLocation(websiteId, location, ipSecurityAddress);

    public Task RemoveAllIpSecurityFromLocation(int websiteId, string location) => _webServerController.RemoveAllIpSecurityFromLocation(websiteId, location);

    public List<TalleRex.EnterpriseServer.Base.Common.PortalDiscoveryResult> DiscoverPortalInstances(string iisSiteName) => _webServerController.DiscoverPortalInstances(iisSiteName);

    public LetsEncryptResult InstallPortalLetsEncrypt(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort) => _webServerController.InstallPortalLetsEncrypt(serviceId, iisSiteName, primaryHost, sans, email, httpsPort);

    public void StartPortalLetsEncryptBackground(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort) => _webServerController.StartPortalLetsEncryptBackground(serviceId, iisSiteName, primaryHost, sans, email, httpsPort);

    public PortalLetsEncryptInstallStatus GetPortalLetsEncryptInstallStatus(int serviceId, string iisSiteName) => _webServerController.GetPortalLetsEncryptInstallStatus(serviceId, iisSiteName);
}
