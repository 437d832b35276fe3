using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.Web;

/// <summary>
/// The web server provider the server's WebServer controller calls: host information, sites,
/// application pools, virtual directories, IP security, secured folders, web management,
/// certificates and WordPress/PHP support.
/// </summary>
public interface IGenericWebServer
{
    bool IsUnixHost();
    bool IsWindowsHost();
    Platforms HostPlatform();
    HttpServers HostServer();
    Version HostVersion();

    void GrantWebDeployPublishingAccess(string siteId, string accountName, string accountPassword);
    void RevokeWebDeployPublishingAccess(string siteId, string accountName);
    ResultObject InstallWordpress(WebSite site, WordpressInstallSettings settings);
    PhpVersion[] GetAllPhpVersionsOnServer();
    PhpVersion[] GetPhpExe(WebSite site);
    string[] GetWordpressInstallFolders(WebSite site);
    void SetActivePhpHandler(WebSite site, string phpPath);
    WordpressInfo GetWordpressInfo(WebSite site, string phpExePath);
    WordpressUpdatePluginResult[] UpdateWordpressPlugin(WebSite site, string phpExePath, string pluginName);

    // Web sites
    void ChangeSiteState(string siteId, ServerState state);
    string GetAppPoolUsername();
    ServerState GetSiteState(string siteId);
    string GetSiteId(string siteName);
    string[] GetSitesAccounts(string[] siteIds);
    bool SiteExists(string siteId);
    string[] GetSites();
    WebSite GetSite(string siteId);
    ServerBinding[] GetSiteBindings(string siteId);
    string CreateSite(WebSite site);
    string CloneSite(WebSite site);
    void CreateSiteDirectories(WebSite site);
    void CopySiteDirectory(string source, string dest);
    void UpdateSite(WebSite site);
    void UpdateSiteBindings(string siteId, ServerBinding[] bindings, bool emptyBindingsAllowed);
    void UpdateHostsEntry(WebSite site, ServerBinding[] bindings);
    void UpdateSiteHeaders(WebSite site);
    void SetCommonUrlRewriteRules(WebVirtualDirectory virtualDir);
    void DeleteSite(string siteId, bool inStorage);

    // Application pools
    void ChangeAppPoolState(string siteId, AppPoolState state);
    AppPoolState GetAppPoolState(string siteId);
    void SetAppPoolCpuLimit(WebSite site);

    // Virtual directories
    bool VirtualDirectoryExists(string siteId, string directory);
    WebVirtualDirectory[] GetVirtualDirectories(string siteId);
    WebVirtualDirectory GetVirtualDirectory(string siteId, string directory);
    void CreateVirtualDirectory(string siteId, WebVirtualDirectory directory);
    void CreateEnterpriseStorageVirtualDirectory(string siteId, WebVirtualDirectory directory);
    void UpdateVirtualDirectory(string siteId, WebVirtualDirectory directory);
    void UpdateEnterpriseStorageVirtualDirectory(string siteId, WebVirtualDirectory directory);
    void DeleteVirtualDirectory(string siteId, string directory);

    // IP security
    Task AddIpSecurityToLocation(string websiteName, string location, WebIpSecurityAddress ipSecurityAddress);
    Task AddIpSecurityRangeToLocation(string websiteName, string location, WebIpSecurityAddress[] ipSecurityAddresses);
    Task RemoveIpSecurityFromLocation(string websiteName, string location, WebIpSecurityAddress ipSecurityAddress);
    Task RemoveAllIpSecurityFromLocation(string websiteName, string location);
    Task<WebIpSecurityAddress[]> GetIpSecurityFromLocation(string websiteName, string location);
    Task<IpSecureFolder[]> GetIpSecureFolders(string websiteName);

    // Folder protection
    void GrantWebSiteAccessNTFS(string path, string siteId, NTFSPermission permission);
    void GrantWebSiteAccessUnix(string path, string siteId, UnixPermission permission);
    void InstallSecuredFolders(string siteId);
    void UninstallSecuredFolders(string siteId);
    WebFolder[] GetFolders(string siteId);
    WebFolder GetFolder(string siteId, string folderPath);
    void UpdateFolder(string siteId, WebFolder folder);
    void DeleteFolder(string siteId, string folderPath);
    string RestoreSiteContentFolder(string siteId);

    // Users and groups of secured folders
    WebUser[] GetUsers(string siteId);
    WebUser GetUser(string siteId, string userName);
    void UpdateUser(string siteId, WebUser user);
    void DeleteUser(string siteId, string userName);
    WebGroup[] GetGroups(string siteId);
    WebGroup GetGroup(string siteId, string groupName);
    void UpdateGroup(string siteId, WebGroup group);
    void DeleteGroup(string siteId, string groupName);

    // User profile
    bool CheckLoadUserProfile();
    void EnableLoadUserProfile();

    // Delegated web management
    bool IsMsDeployInstalled();
    bool CheckWebManagementAccountExists(string accountName);
    ResultObject CheckWebManagementPasswordComplexity(string accountPassword);
    void GrantWebManagementAccess(string siteId, string accountName, string accountPassword);
    void RevokeWebManagementAccess(string siteId, string accountName);
    void ChangeWebManagementAccessPassword(string accountName, string accountPassword);

    // SSL
    SSLCertificate GenerateCSR(SSLCertificate certificate);
    SSLCertificate GenerateRenewalCSR(SSLCertificate certificate);
    SSLCertificate GetCertificate(WebSite site);
    SSLCertificate InstallCertificate(SSLCertificate certificate, WebSite website);
    SSLCertificate InstallPFX(byte[] certificate, string password, WebSite website);
    byte[] ExportCertificate(string serialNumber, string password);
    SSLCertificate[] GetServerCertificates();
    ResultObject DeleteCertificate(SSLCertificate certificate, WebSite website);
    SSLCertificate ImportCertificate(WebSite website);
    bool CheckCertificate(WebSite webSite);

    // Let's Encrypt
    LetsEncryptResult InstallLetsEncryptCertificate(WebSite webSite, string hostName, string[] SANs, string vaultProfile, string email);
    LetsEncryptResult InstallLetsEncryptCertificateForNamedSite(string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort);
    void StartInstallLetsEncryptForNamedSite(string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort);
    PortalLetsEncryptInstallStatus GetInstallLetsEncryptStatus(string iisSiteName);

    // HSTS and directory browsing
    WebSiteHSTSSetting GetHSTSSettings(string siteId);
    void SetHSTSSettings(string siteId, WebSiteHSTSSetting settings);
    bool GetDirectoryBrowseEnabled(string siteId);
    void SetDirectoryBrowseEnabled(string siteId, bool enabled);

    int GetInstalledIisVersion();
}
