namespace TalleRex.Core.WebPortal.Controllers.Web
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Shared;
    using TalleRex.Core.WebPortal.Dto.Web;
    using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

    /// <summary>
    /// Actions of the WebPortal server's WebsiteController, called by the client through its proxy.
    /// </summary>
    public interface IWebsiteController
    {
        Task<WebsiteUi?> GetWebsite(int siteId);

        Task<WebsiteUi[]> GetWebsites(int packageId, bool recursive);

        Task<TablePagedDataUi<WebsiteUi>> GetWebsitesPagedList(int packageId, TableSearchPagedFilter filter, bool recursive);

        Task AddWebsite(WebsiteAddSettingsUi settingsUi);

        Task<SslCertificateUi?> GetSslCertificate(int siteId);

        Task<AppPoolStatusUi> GetAppPoolStatus(int siteId);

        Task<WebsiteStatus> GetWebsiteStatus(int siteId);

        Task<string?> GetHostNameFromSettings(int userId);

        Task<bool> GetIncludeZoneTemplateDefaulValueFromSettings(int userId);

        Task<bool> IsAppPoolAvailable(int userId, int packageId);

        Task<bool> IsSiteInfected(int siteId);

        Task DetachPackageItem(int itemId);

        Task ChangeWebsiteStatus(int siteId, WebsiteStatus status);

        Task ChangeAppPoolStatus(int siteId, AppPoolStatusUi status);

        Task<PhpVersionUi[]> GetWebsitePhpVersions(int packageId, int websiteId);

        Task<PhpVersionUi?> GetDefaultPhpVersion(int packageId);

        Task<WordPressMySqlServer[]> GetWordPressMySqlServers(int packageId);

        Task<WordPressMySqlUser[]> GetWordPressMySqlUsers(int databaseId);

        Task<WordPressMySqlUser[]> GetMySqlUsers(int packageId, ResourceGroupsUi group);

        Task<string> RestoreSiteContentFolder(int websiteId);

        Task<IPAddressInfoUi[]> GetIpAddresses(IPAddressPoolUi ipAddressPool, int packageId);

        Task SwitchWebsiteToDedicatedIp(int websiteId, int packageAddressId);

        Task SwitchWebsiteToSharedIp(int websiteId);

        Task<bool> IsDedicatedPoolEnabledFromUserSettings(int userId);

        Task UpdateWebsite(WebsiteUi websiteUi);

        Task DeleteWebsite(int websiteId);

        Task<WebsitePointerRow[]> GetWebsitePointerRows(int websiteId);

        Task DeleteWebsitePointer(int domainId, int websiteId);

        Task RenewLetsEncryptCertificate(SslCertificateUi sslCertificateUi);

        Task AddWebsitePointer(WebsitePointerAddSettingsUi settingsUi);

        Task<SslCertificateUi[]> GetCertificatesForSite(int websiteId);

        Task<WebVirtualDirectoryUi?> GetVirtualDirectory(int websiteId, string virDirectoryName);

        Task<WebVirtualDirectoryUi[]> GetVirtualDirectories(int websiteId);

        Task AddVirtualDirectory(WebVirtualDirectoryAddSettingsUi vdir);

        Task UpdateVirtualDirectory(int websiteId, WebVirtualDirectoryUi virDirectory);

        Task DeleteVirtualDirectory(int websiteId, string virDirectoryName);

        Task InstallSecuredFolders(int websiteId);

        Task UninstallSecuredFolders(int websiteId);

        Task<WebUserUi> GetSecuredUser(int siteItemId, string userName);

        Task<WebUserUi[]> GetSecuredUsers(int websiteId);

        Task<int> UpdateSecuredUser(int siteItemId, WebUserUi user);

        Task DeleteSecuredUser(int websiteId, string userName);

        Task<WebFolderUi> GetSecuredFolder(int websiteId, string folderPath);

        Task<WebFolderUi[]> GetSecuredFolders(int websiteId);

        Task<int> UpdateSecuredFolder(int siteItemId, WebFolderUi folder);

        Task DeleteSecuredFolder(int websiteId, string folderName);

        Task<WebGroupUi> GetSecuredGroup(int websiteId, string groupName);

        Task<WebGroupUi[]> GetSecuredGroups(int websiteId);

        Task<int> UpdateSecuredGroup(int siteItemId, WebGroupUi group);

        Task DeleteSecuredGroup(int websiteId, string groupName);

        Task<List<KeyValue>?> GetAspNetList(int? webSiteId, int packageId, bool isIIS);

        Task<byte[]> GetWebDeployPublishingProfile(int websiteId);

        Task SaveWebDeployPublishingProfile(int websiteId, int[] ids);

        Task GrantWebDeployPublishingAccess(int websiteId, string accountName, string accountPassword);

        Task ChangeWebDeployPublishingPassword(int websiteId, string accountPassword);

        Task RevokeWebDeployPublishingAccess(int websiteId);

        Task GrantWebManagementAccess(int websiteId, string accountName, string accountPassword);

        Task ChangeWebManagementAccessPassword(int websiteId, string accountPassword);

        Task RevokeWebManagementAccess(int websiteId);

        Task<SslCertificateUi> CertificateRequest(SslCertificateUi certificateUi, int websiteId);

        Task DeleteCertificateRequest(int websiteId, int requestId);

        Task<SslCertificateUi> GetSslCertificateById(int certificateId);

        Task InstallCertificate(SslCertificateUi sslCertificateUi, int websiteId);

        Task<byte[]> ExportCertificate(SslCertificateExportSettings exportSettings);

        Task DeleteCertificate(int websiteId, SslCertificateUi sslCertificateUi);

        Task InstallPfx(byte[] certificate, int websiteId, string password);

        Task<bool> CheckCertificate(int websiteId);

        Task ImportCertificate(int websiteId);

        Task InstallLetsEncryptCertificate(int websiteId, string hostName, string[] sans);

        Task<WebsiteHstsSettingUi?> GetHstsSettings(int websiteId);

        Task SetDefaultHstsSettingsIfNeeded(int websiteId);

        Task SetHstsSettings(int websiteId, WebsiteHstsSettingUi hstsSettingsUi);

        Task<string> GetInfectedFileContent(int packageId, string path);

        Task UpdateInfectedFile(int packageId, string path, string content);

        Task<string[]> GetWordpressInstallFolders(int websiteId);

        Task<WordpressInfoUi> GetWordpressInfo(int websiteId);

        Task UpdateWordpressPlugin(int websiteId, string pluginName);

        Task InstallWordPress(int websiteId, WordpressInstallSettingsUi wordPressSettings);

        Task<bool> WebsiteExist(int packageId, string websiteName);

        Task<string?> GetRootFolderName(int userId);

        Task<WebIpSecurityAddressUi[]> GetIpSecurityForWordPress(int websiteId);

        Task AddIpSecurityForWordPress(int websiteId, WebIpSecurityAddressUi ipSecurityAddressUi);

        Task RemoveIpSecurityForWordPress(int websiteId, WebIpSecurityAddressUi ipSecurityAddressUi);

        Task<IpSecureFolderUi[]> GetAllIpSecureFolders(int websiteId);

        Task<WebIpSecurityAddressUi[]> GetIpSecurityForLocation(int websiteId, string location);

        Task AddIpSecurityForLocation(int websiteId, string location, WebIpSecurityAddressUi ipSecurityAddressUi);

        Task AddIpSecurityRangeForLocation(int websiteId, string location, WebIpSecurityAddressUi[] ipSecurityAddressesUi);

        Task RemoveIpSecurityForLocation(int websiteId, string location, WebIpSecurityAddressUi ipSecurityAddressUi);

        Task RemoveAllIpSecurityForLocation(int websiteId, string location);
    }
}
