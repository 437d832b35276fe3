/*
 * Implements the website controller contract on the client by turning every call into a POST
 * through the inherited Post and PostNullable helpers. Each request goes to a route made of
 * "Web/Website/" followed by the method's own name. Every operation has two overloads that share
 * route and payload: a short one, and one that also forwards an optional cancellation token and
 * timeout. A single scalar argument is sent as the bare value, while several arguments are packed
 * into an anonymous object. The class declares no fields, so any shared state lives in the base
 * class built from the constructor's dependencies.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Dto.Shared;
using Newtonsoft.Json;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Web
{
    // ReSharper disable once UnusedType.Global
    public class WebsiteProxy: ProxyBase<IWebsiteController>, IWebsiteController
    {
        /// <summary>
        /// Hands the HTTP client factory and navigation manager straight to ProxyBase; the body is
        /// empty, so sending requests and building addresses depend entirely on the base class.
        /// </summary>
        public WebsiteProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        { }

        /// <summary>
        /// Sends the site id as the bare payload and reads the answer through PostNullable, the
        /// helper used here when a WebsiteUi may be absent; for GetWebsite(42) the payload is just
        /// 42, not an object with a siteId member.
        /// </summary>
        public async Task<WebsiteUi?> GetWebsite(int siteId)
            => await PostNullable<WebsiteUi>("Web/Website/GetWebsite", siteId);
        /// <summary>
        /// Uses the same route and payload as the short overload; the nullable token and timeout
        /// are passed through unchanged, so what a null for either means is decided by the base
        /// helper.
        /// </summary>
        public async Task<WebsiteUi?> GetWebsite(int siteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<WebsiteUi>("Web/Website/GetWebsite", siteId, cancellationToken, timeout);

        /// <summary>
        /// The two arguments are wrapped in an anonymous object whose member names come from the
        /// parameter names, so GetWebsites(7, true) sends members packageId 7 and recursive true;
        /// renaming a parameter renames the member that is sent.
        /// </summary>
        public async Task<WebsiteUi[]> GetWebsites(int packageId, bool recursive)
            => await Post<WebsiteUi[]>("Web/Website/GetWebsites", new { packageId, recursive });
        /// <summary>
        /// Keeps the same anonymous shape as the short overload; a change to one payload has to be
        /// copied here, or the two overloads will send different members to the same route.
        /// </summary>
        public async Task<WebsiteUi[]> GetWebsites(int packageId, bool recursive, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebsiteUi[]>("Web/Website/GetWebsites", new { packageId, recursive }, cancellationToken, timeout);

        /// <summary>
        /// Packs the package id, the table filter object and the recursive flag into one payload,
        /// and reads the result as the paged wrapper type rather than a bare array.
        /// </summary>
        public async Task<TablePagedDataUi<WebsiteUi>> GetWebsitesPagedList(int packageId, TableSearchPagedFilter filter,
            bool recursive)
            => await Post<TablePagedDataUi<WebsiteUi>>("Web/Website/GetWebsitesPagedList",
                new { packageId, filter, recursive });
        /// <summary>
        /// Sends the same three members as the short overload; the token and timeout go to Post as
        /// separate arguments and never become part of the payload.
        /// </summary>
        public async Task<TablePagedDataUi<WebsiteUi>> GetWebsitesPagedList(int packageId, TableSearchPagedFilter filter,
            bool recursive, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<TablePagedDataUi<WebsiteUi>>("Web/Website/GetWebsitesPagedList",
                new { packageId, filter, recursive}, cancellationToken, timeout);

        /// <summary>
        /// The settings object itself is the payload, unwrapped, and the non-generic Post is used,
        /// so nothing is read back; the caller learns the outcome only from the awaited task.
        /// </summary>
        public async Task AddWebsite(WebsiteAddSettingsUi settingsUi)
            => await Post("Web/Website/AddWebsite", settingsUi);
        public async Task AddWebsite(WebsiteAddSettingsUi settingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/AddWebsite", settingsUi, cancellationToken, timeout);

        /// <summary>
        /// A missing certificate is modelled as a null SslCertificateUi through PostNullable, in
        /// contrast to GetSslCertificateById further down, which uses Post and a non-nullable
        /// result.
        /// </summary>
        public async Task<SslCertificateUi?> GetSslCertificate(int siteId)
            => await PostNullable<SslCertificateUi>("Web/Website/GetSslCertificate", siteId);
        public async Task<SslCertificateUi?> GetSslCertificate(int siteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<SslCertificateUi>("Web/Website/GetSslCertificate", siteId, cancellationToken, timeout);

        /// <summary>
        /// Uses Post with a non-nullable AppPoolStatusUi, so unlike the certificate lookup above,
        /// the declared return type leaves no room for a null status.
        /// </summary>
        public async Task<AppPoolStatusUi> GetAppPoolStatus(int siteId)
            => await Post<AppPoolStatusUi>("Web/Website/GetAppPoolStatus", siteId);
        public async Task<AppPoolStatusUi> GetAppPoolStatus(int siteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<AppPoolStatusUi>("Web/Website/GetAppPoolStatus", siteId, cancellationToken, timeout);

        /// <summary>
        /// WebsiteStatus is both what this returns and what ChangeWebsiteStatus accepts, so a value
        /// read here can be sent back unchanged to restore an earlier status.
        /// </summary>
        public async Task<WebsiteStatus> GetWebsiteStatus(int siteId)
            => await Post<WebsiteStatus>("Web/Website/GetWebsiteStatus", siteId);
        public async Task<WebsiteStatus> GetWebsiteStatus(int siteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebsiteStatus>("Web/Website/GetWebsiteStatus", siteId, cancellationToken, timeout);

        /// <summary>
        /// Takes a user id rather than a site id, and reads the result with Post&lt;string?&gt;, so
        /// the nullable string type argument carries an absent host name instead of PostNullable.
        /// </summary>
        public async Task<string?> GetHostNameFromSettings(int userId)
            => await Post<string?>("Web/Website/GetHostNameFromSettings", userId);
        public async Task<string?> GetHostNameFromSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string?>("Web/Website/GetHostNameFromSettings", userId, cancellationToken, timeout);
        
        /// <summary>
        /// Sends only the user id; the bool comes straight from Post&lt;bool&gt;, and the client
        /// holds no default of its own for this setting.
        /// </summary>
        public async Task<bool> GetIncludeZoneTemplateDefaulValueFromSettings(int userId)
            => await Post<bool>("Web/Website/GetIncludeZoneTemplateDefaulValueFromSettings", userId);
        public async Task<bool> GetIncludeZoneTemplateDefaulValueFromSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>("Web/Website/GetIncludeZoneTemplateDefaulValueFromSettings", userId,
                cancellationToken, timeout);
        
        /// <summary>
        /// Combines the user id and package id in one object; for IsAppPoolAvailable(3, 9) the
        /// members are userId 3 and packageId 9, in parameter order.
        /// </summary>
        public async Task<bool> IsAppPoolAvailable(int userId, int packageId)
            => await Post<bool>("Web/Website/IsAppPoolAvailable", new { userId, packageId });
        public async Task<bool> IsAppPoolAvailable(int userId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>("Web/Website/IsAppPoolAvailable", new { userId, packageId }, cancellationToken,
                timeout);

        /// <summary>
        /// A bare site id goes out and a bool comes back; GetInfectedFileContent and
        /// UpdateInfectedFile further down address files by package id and path instead of a site
        /// id.
        /// </summary>
        public async Task<bool> IsSiteInfected(int siteId)
            => await Post<bool>("Web/Website/IsSiteInfected", siteId);
        public async Task<bool> IsSiteInfected(int siteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>("Web/Website/IsSiteInfected", siteId, cancellationToken, timeout);

        /// <summary>
        /// Here the id is an item id rather than a site id, and the non-generic Post is used, so
        /// completion is reported only through the returned task.
        /// </summary>
        public async Task DetachPackageItem(int itemId)
            => await Post("Web/Website/DetachPackageItem", itemId);
        public async Task DetachPackageItem(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DetachPackageItem", itemId, cancellationToken, timeout);
        
        /// <summary>
        /// Sends the site id and the requested WebsiteStatus together in one object; the status is
        /// the same enum type that GetWebsiteStatus returns.
        /// </summary>
        public async Task ChangeWebsiteStatus(int siteId, WebsiteStatus status)
            => await Post("Web/Website/ChangeWebsiteStatus", new { siteId, status });
        public async Task ChangeWebsiteStatus(int siteId, WebsiteStatus status, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/ChangeWebsiteStatus", new { siteId, status }, cancellationToken, timeout);

        /// <summary>
        /// The desired state is given as an AppPoolStatusUi, the type GetAppPoolStatus returns, and
        /// is packed next to siteId in the payload.
        /// </summary>
        public async Task ChangeAppPoolStatus(int siteId, AppPoolStatusUi status)
            => await Post("Web/Website/ChangeAppPoolStatus", new { siteId, status });
        public async Task ChangeAppPoolStatus(int siteId, AppPoolStatusUi status, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/ChangeAppPoolStatus", new { siteId, status }, cancellationToken, timeout);

        /// <summary>
        /// Needs both the package id and the website id, sent as members packageId and websiteId,
        /// while GetDefaultPhpVersion below works from the package id alone.
        /// </summary>
        public async Task<PhpVersionUi[]> GetWebsitePhpVersions(int packageId, int websiteId)
            => await Post<PhpVersionUi[]>("Web/Website/GetWebsitePhpVersions", new { packageId, websiteId });
        public async Task<PhpVersionUi[]> GetWebsitePhpVersions(int packageId, int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<PhpVersionUi[]>("Web/Website/GetWebsitePhpVersions", new { packageId, websiteId }, cancellationToken, timeout);
        
        /// <summary>
        /// Uses Post&lt;PhpVersionUi?&gt; rather than PostNullable, so a missing default is
        /// expressed by the nullable type argument itself.
        /// </summary>
        public async Task<PhpVersionUi?> GetDefaultPhpVersion(int packageId)
            => await Post<PhpVersionUi?>("Web/Website/GetDefaultPhpVersion", packageId);
        public async Task<PhpVersionUi?> GetDefaultPhpVersion(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<PhpVersionUi?>("Web/Website/GetDefaultPhpVersion", packageId, cancellationToken,
                timeout);

        /// <summary>
        /// Selects MySQL servers from the package id alone; listing WordPress users in the next
        /// method takes a database id instead, which the caller must have from elsewhere.
        /// </summary>
        public async Task<WordPressMySqlServer[]> GetWordPressMySqlServers(int packageId)
            => await Post<WordPressMySqlServer[]>("Web/Website/GetWordPressMySqlServers", packageId);
        public async Task<WordPressMySqlServer[]> GetWordPressMySqlServers(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WordPressMySqlServer[]>("Web/Website/GetWordPressMySqlServers", packageId, cancellationToken,
                timeout);

        public async Task<WordPressMySqlUser[]> GetWordPressMySqlUsers(int databaseId)
            => await Post<WordPressMySqlUser[]>("Web/Website/GetWordPressMySqlUsers", databaseId);
        public async Task<WordPressMySqlUser[]> GetWordPressMySqlUsers(int databaseId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WordPressMySqlUser[]>("Web/Website/GetWordPressMySqlUsers", databaseId, cancellationToken, timeout);

        /// <summary>
        /// Returns the same WordPressMySqlUser element type as GetWordPressMySqlUsers, but the
        /// lookup key is a package id and a ResourceGroupsUi value packed together instead of a
        /// database id.
        /// </summary>
        public async Task<WordPressMySqlUser[]> GetMySqlUsers(int packageId, ResourceGroupsUi group)
            => await Post<WordPressMySqlUser[]>("Web/Website/GetMySqlUsers", new { packageId, group });
        public async Task<WordPressMySqlUser[]> GetMySqlUsers(int packageId, ResourceGroupsUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WordPressMySqlUser[]>("Web/Website/GetMySqlUsers", new { packageId, group },
                cancellationToken, timeout);

        /// <summary>
        /// The website id is sent bare and the server's answer is read as a non-nullable string
        /// that the proxy returns without looking at it.
        /// </summary>
        public async Task<string> RestoreSiteContentFolder(int websiteId)
            => await Post<string>("Web/Website/RestoreSiteContentFolder", websiteId);
        public async Task<string> RestoreSiteContentFolder(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string>("Web/Website/RestoreSiteContentFolder", websiteId, cancellationToken, timeout);

        /// <summary>
        /// The pool value comes first in both the parameter list and the payload, ahead of the
        /// package id, and the anonymous object keeps that order.
        /// </summary>
        public async Task<IPAddressInfoUi[]> GetIpAddresses(IPAddressPoolUi ipAddressPool, int packageId)
            => await Post<IPAddressInfoUi[]>("Web/Website/GetIpAddresses", new { ipAddressPool, packageId });
        public async Task<IPAddressInfoUi[]> GetIpAddresses(IPAddressPoolUi ipAddressPool, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<IPAddressInfoUi[]>("Web/Website/GetIpAddresses", new { ipAddressPool, packageId },
                    cancellationToken, timeout);

        /// <summary>
        /// Needs the package address id as well as the website id, whereas the switch back to a
        /// shared address below takes only the website id.
        /// </summary>
        public async Task SwitchWebsiteToDedicatedIp(int websiteId, int packageAddressId)
            => await Post("Web/Website/SwitchWebsiteToDedicatedIp", new { websiteId, packageAddressId });
            /// <summary>
            /// Sends the same two-member payload as the short overload, adding only the token and
            /// timeout as separate arguments.
            /// </summary>
            public async Task SwitchWebsiteToDedicatedIp(int websiteId, int packageAddressId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/SwitchWebsiteToDedicatedIp", new { websiteId, packageAddressId },
                cancellationToken, timeout);

        /// <summary>
        /// Only the website id is sent, as a bare value, with no address id to match the
        /// dedicated-address switch above.
        /// </summary>
        public async Task SwitchWebsiteToSharedIp(int websiteId)
            => await Post("Web/Website/SwitchWebsiteToSharedIp", websiteId);
        public async Task SwitchWebsiteToSharedIp(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/SwitchWebsiteToSharedIp", websiteId, cancellationToken, timeout);

        /// <summary>
        /// Like the other settings reads in this class, this is keyed by user id and returns the
        /// server's bool unchanged.
        /// </summary>
        public async Task<bool> IsDedicatedPoolEnabledFromUserSettings(int userId)
            => await Post<bool>("Web/Website/IsDedicatedPoolEnabledFromUserSettings", userId);
        public async Task<bool> IsDedicatedPoolEnabledFromUserSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>("Web/Website/IsDedicatedPoolEnabledFromUserSettings", userId,
                cancellationToken, timeout);

        /// <summary>
        /// The whole WebsiteUi is the payload, so whatever state the object holds at the moment of
        /// the call is what the server receives; nothing is read back.
        /// </summary>
        public async Task UpdateWebsite(WebsiteUi websiteUi)
            => await Post("Web/Website/UpdateWebsite", websiteUi);
        public async Task UpdateWebsite(WebsiteUi websiteUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/UpdateWebsite", websiteUi, cancellationToken, timeout);

        /// <summary>
        /// Deletes by the bare website id with no confirmation step in the proxy itself; the
        /// awaited task is the only outcome the caller sees.
        /// </summary>
        public async Task DeleteWebsite(int websiteId)
            => await Post("Web/Website/DeleteWebsite", websiteId);
        public async Task DeleteWebsite(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DeleteWebsite", websiteId, cancellationToken, timeout);

        /// <summary>
        /// Pointer rows are looked up by website id alone, while DeleteWebsitePointer also needs
        /// the pointer's domain id.
        /// </summary>
        public async Task<WebsitePointerRow[]> GetWebsitePointerRows(int websiteId)
            => await Post<WebsitePointerRow[]>("Web/Website/GetWebsitePointerRows", websiteId);
        public async Task<WebsitePointerRow[]> GetWebsitePointerRows(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebsitePointerRow[]>("Web/Website/GetWebsitePointerRows", websiteId, cancellationToken, timeout);

        /// <summary>
        /// The domain id comes first in the payload, before the website id, as in the parameters;
        /// DeleteWebsitePointer(11, 4) sends domainId 11 and websiteId 4.
        /// </summary>
        public async Task DeleteWebsitePointer(int domainId, int websiteId)
            => await Post("Web/Website/DeleteWebsitePointer", new { domainId, websiteId });
        public async Task DeleteWebsitePointer(int domainId, int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DeleteWebsitePointer", new { domainId, websiteId }, cancellationToken, timeout);

        /// <summary>
        /// Sends the whole certificate object rather than an id, so the caller needs a certificate
        /// object in hand, such as one returned by GetSslCertificate or GetCertificatesForSite.
        /// </summary>
        public async Task RenewLetsEncryptCertificate(SslCertificateUi sslCertificateUi)
            => await Post("Web/Website/RenewLetsEncryptCertificate", sslCertificateUi);
        public async Task RenewLetsEncryptCertificate(SslCertificateUi sslCertificateUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/RenewLetsEncryptCertificate", sslCertificateUi, cancellationToken, timeout);

        /// <summary>
        /// The settings object is sent as it stands, in the same way AddWebsite sends its settings.
        /// </summary>
        public async Task AddWebsitePointer(WebsitePointerAddSettingsUi settingsUi)
            => await Post("Web/Website/AddWebsitePointer", settingsUi);
        public async Task AddWebsitePointer(WebsitePointerAddSettingsUi settingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/AddWebsitePointer", settingsUi, cancellationToken, timeout);

        /// <summary>
        /// Returns an array of certificates for the site, unlike GetSslCertificate, which yields at
        /// most one nullable certificate.
        /// </summary>
        public async Task<SslCertificateUi[]> GetCertificatesForSite(int websiteId)
            => await Post<SslCertificateUi[]>("Web/Website/GetCertificatesForSite", websiteId);
        public async Task<SslCertificateUi[]> GetCertificatesForSite(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SslCertificateUi[]>("Web/Website/GetCertificatesForSite", websiteId, cancellationToken, timeout);

        /// <summary>
        /// One directory is found by website id plus name and read through PostNullable, so an
        /// unknown name can come back as null rather than as an object.
        /// </summary>
        public async Task<WebVirtualDirectoryUi?> GetVirtualDirectory(int websiteId, string virDirectoryName)
            => await PostNullable<WebVirtualDirectoryUi>("Web/Website/GetVirtualDirectory", new { websiteId, virDirectoryName });
        public async Task<WebVirtualDirectoryUi?> GetVirtualDirectory(int websiteId, string virDirectoryName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<WebVirtualDirectoryUi>("Web/Website/GetVirtualDirectory",
                new { websiteId, virDirectoryName }, cancellationToken, timeout);

        /// <summary>
        /// Lists the site's virtual directories from the bare website id and reads a non-nullable
        /// array.
        /// </summary>
        public async Task<WebVirtualDirectoryUi[]> GetVirtualDirectories(int websiteId)
            => await Post<WebVirtualDirectoryUi[]>("Web/Website/GetVirtualDirectories", websiteId);
        public async Task<WebVirtualDirectoryUi[]> GetVirtualDirectories(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebVirtualDirectoryUi[]>("Web/Website/GetVirtualDirectories", websiteId, cancellationToken,
                timeout);

        /// <summary>
        /// The add settings object goes out unwrapped, while the update below pairs the website id
        /// with a WebVirtualDirectoryUi.
        /// </summary>
        public async Task AddVirtualDirectory(WebVirtualDirectoryAddSettingsUi vdir)
            => await Post("Web/Website/AddVirtualDirectory", vdir);
        public async Task AddVirtualDirectory(WebVirtualDirectoryAddSettingsUi vdir, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/AddVirtualDirectory", vdir, cancellationToken, timeout);

        /// <summary>
        /// The directory object travels under the member name virDirectory beside websiteId.
        /// </summary>
        public async Task UpdateVirtualDirectory(int websiteId, WebVirtualDirectoryUi virDirectory)
            => await Post("Web/Website/UpdateVirtualDirectory", new { websiteId, virDirectory });
        public async Task UpdateVirtualDirectory(int websiteId, WebVirtualDirectoryUi virDirectory, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/UpdateVirtualDirectory", new { websiteId, virDirectory },
                cancellationToken, timeout);

        /// <summary>
        /// Deletion identifies the directory by name, the same key GetVirtualDirectory uses, and
        /// not by a directory object.
        /// </summary>
        public async Task DeleteVirtualDirectory(int websiteId, string virDirectoryName)
            => await Post("Web/Website/DeleteVirtualDirectory", new { websiteId, virDirectoryName });
        public async Task DeleteVirtualDirectory(int websiteId, string virDirectoryName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DeleteVirtualDirectory", new { websiteId, virDirectoryName },
                cancellationToken, timeout);

        /// <summary>
        /// Installing and uninstalling secured folders each take only the bare website id and
        /// return nothing.
        /// </summary>
        public async Task InstallSecuredFolders(int websiteId)
            => await Post("Web/Website/InstallSecuredFolders", websiteId);
        public async Task InstallSecuredFolders(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/InstallSecuredFolders", websiteId, cancellationToken, timeout);

        public async Task UninstallSecuredFolders(int websiteId)
            => await Post("Web/Website/UninstallSecuredFolders", websiteId);
        public async Task UninstallSecuredFolders(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/UninstallSecuredFolders", websiteId, cancellationToken, timeout);

        /// <summary>
        /// The parameter here is siteItemId, while the list call uses websiteId; the member name in
        /// each payload follows whichever name its parameter has.
        /// </summary>
        public async Task<WebUserUi> GetSecuredUser(int siteItemId, string userName)
            => await Post<WebUserUi>("Web/Website/GetSecuredUser", new { siteItemId, userName });
        public async Task<WebUserUi> GetSecuredUser(int siteItemId, string userName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebUserUi>("Web/Website/GetSecuredUser", new { siteItemId, userName }, cancellationToken,
                timeout);

        /// <summary>
        /// Lists secured users from the bare website id, whereas the single-user lookup above pairs
        /// siteItemId with userName.
        /// </summary>
        public async Task<WebUserUi[]> GetSecuredUsers(int websiteId)
            => await Post<WebUserUi[]>("Web/Website/GetSecuredUsers", websiteId);

        public async Task<WebUserUi[]> GetSecuredUsers(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebUserUi[]>("Web/Website/GetSecuredUsers", websiteId, cancellationToken, timeout);

        /// <summary>
        /// Returns an int read with Post&lt;int&gt;; the proxy passes it on without interpreting
        /// it, as the folder and group updates below also do.
        /// </summary>
        public async Task<int> UpdateSecuredUser(int siteItemId, WebUserUi user)
            => await Post<int>("Web/Website/UpdateSecuredUser", new { siteItemId, user });
        public async Task<int> UpdateSecuredUser(int siteItemId, WebUserUi user, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<int>("Web/Website/UpdateSecuredUser", new { siteItemId, user },
                cancellationToken, timeout);

        /// <summary>
        /// Deletion sends websiteId and userName, while the update sends siteItemId and a user
        /// object, so the two payloads use different member names.
        /// </summary>
        public async Task DeleteSecuredUser(int websiteId, string userName)
            => await Post("Web/Website/DeleteSecuredUser", new { websiteId, userName });
        public async Task DeleteSecuredUser(int websiteId, string userName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DeleteSecuredUser", new { websiteId, userName },
                cancellationToken, timeout);

        /// <summary>
        /// Folder lookup sends members websiteId and folderPath, while DeleteSecuredFolder names
        /// its string folderName, so the two payloads differ.
        /// </summary>
        public async Task<WebFolderUi> GetSecuredFolder(int websiteId, string folderPath)
            => await Post<WebFolderUi>("Web/Website/GetSecuredFolder", new { websiteId, folderPath });
        public async Task<WebFolderUi> GetSecuredFolder(int websiteId, string folderPath, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebFolderUi>("Web/Website/GetSecuredFolder", new { websiteId, folderPath },
                cancellationToken, timeout);

        public async Task<WebFolderUi[]> GetSecuredFolders(int websiteId)
            => await Post<WebFolderUi[]>("Web/Website/GetSecuredFolders", websiteId);
        public async Task<WebFolderUi[]> GetSecuredFolders(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebFolderUi[]>("Web/Website/GetSecuredFolders", websiteId, cancellationToken, timeout);

        /// <summary>
        /// The folder object is sent under the member name folder beside siteItemId, and the int
        /// result is handed back untouched.
        /// </summary>
        public async Task<int> UpdateSecuredFolder(int siteItemId, WebFolderUi folder)
            => await Post<int>("Web/Website/UpdateSecuredFolder", new { siteItemId, folder });
        public async Task<int> UpdateSecuredFolder(int siteItemId, WebFolderUi folder, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<int>("Web/Website/UpdateSecuredFolder", new { siteItemId, folder },
                cancellationToken, timeout);

        public async Task DeleteSecuredFolder(int websiteId, string folderName)
            => await Post("Web/Website/DeleteSecuredFolder", new { websiteId, folderName });
        public async Task DeleteSecuredFolder(int websiteId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DeleteSecuredFolder", new { websiteId, folderName },
                cancellationToken, timeout);

        /// <summary>
        /// Groups follow the same shape as users: lookup and delete use websiteId and a name, and
        /// the update uses siteItemId and an object.
        /// </summary>
        public async Task<WebGroupUi> GetSecuredGroup(int websiteId, string groupName)
            => await Post<WebGroupUi>("Web/Website/GetSecuredGroup", new { websiteId, groupName });
        public async Task<WebGroupUi> GetSecuredGroup(int websiteId, string groupName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebGroupUi>("Web/Website/GetSecuredGroup", new { websiteId, groupName }, cancellationToken,
                timeout);

        public async Task<WebGroupUi[]> GetSecuredGroups(int websiteId)
            => await Post<WebGroupUi[]>("Web/Website/GetSecuredGroups", websiteId);
        public async Task<WebGroupUi[]> GetSecuredGroups(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebGroupUi[]>("Web/Website/GetSecuredGroups", websiteId, cancellationToken, timeout);

        /// <summary>
        /// The group object is sent under the member name group beside siteItemId.
        /// </summary>
        public async Task<int> UpdateSecuredGroup(int siteItemId, WebGroupUi group)
            => await Post<int>("Web/Website/UpdateSecuredGroup", new { siteItemId, group });
        public async Task<int> UpdateSecuredGroup(int siteItemId, WebGroupUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<int>("Web/Website/UpdateSecuredGroup", new { siteItemId, group }, cancellationToken,
                timeout);

        public async Task DeleteSecuredGroup(int websiteId, string groupName)
            => await Post("Web/Website/DeleteSecuredGroup", new { websiteId, groupName });
        public async Task DeleteSecuredGroup(int websiteId, string groupName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DeleteSecuredGroup", new { websiteId, groupName }, cancellationToken,
                timeout);

        /// <summary>
        /// Uses the KeyValue alias from the top of the file for the list of string pairs; the int?
        /// parameter lets a caller pass null for the webSiteId member while packageId and isIIS are
        /// still sent.
        /// </summary>
        public async Task<List<KeyValue>?> GetAspNetList(int? webSiteId, int packageId, bool isIIS)
            => await PostNullable<List<KeyValue>>("Web/Website/GetAspNetList", new { webSiteId, packageId, isIIS });
        public async Task<List<KeyValue>?> GetAspNetList(int? webSiteId, int packageId, bool isIIS, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<List<KeyValue>>("Web/Website/GetAspNetList", new { webSiteId, packageId, isIIS },
                cancellationToken, timeout);

        /// <summary>
        /// The profile comes back as a raw byte array through Post&lt;byte[]&gt;, and the proxy
        /// does not decode it.
        /// </summary>
        public async Task<byte[]> GetWebDeployPublishingProfile(int websiteId)
            => await Post<byte[]>("Web/Website/GetWebDeployPublishingProfile", websiteId);
        public async Task<byte[]> GetWebDeployPublishingProfile(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<byte[]>("Web/Website/GetWebDeployPublishingProfile", websiteId, cancellationToken, timeout);

        /// <summary>
        /// Sends the website id with an int array named ids; the array is passed as given, since
        /// nothing here checks its length or contents.
        /// </summary>
        public async Task SaveWebDeployPublishingProfile(int websiteId, int[] ids)
            => await Post("Web/Website/SaveWebDeployPublishingProfile", new { websiteId, ids });
        public async Task SaveWebDeployPublishingProfile(int websiteId, int[] ids, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/SaveWebDeployPublishingProfile", new { websiteId, ids }, cancellationToken,
                timeout);

        /// <summary>
        /// Account name and password travel in one payload object with the website id; the proxy
        /// adds nothing and, having no fields, keeps no copy.
        /// </summary>
        public async Task GrantWebDeployPublishingAccess(int websiteId, string accountName, string accountPassword)
            => await Post("Web/Website/GrantWebDeployPublishingAccess", new { websiteId, accountName, accountPassword });
        public async Task GrantWebDeployPublishingAccess(int websiteId, string accountName, string accountPassword, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/GrantWebDeployPublishingAccess",
                new { websiteId, accountName, accountPassword }, cancellationToken, timeout);

        /// <summary>
        /// Changing the password sends only websiteId and accountPassword, with no account name.
        /// </summary>
        public async Task ChangeWebDeployPublishingPassword(int websiteId, string accountPassword)
            => await Post("Web/Website/ChangeWebDeployPublishingPassword", new { websiteId, accountPassword });
        public async Task ChangeWebDeployPublishingPassword(int websiteId, string accountPassword, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/ChangeWebDeployPublishingPassword", new { websiteId, accountPassword },
                cancellationToken, timeout);

        public async Task RevokeWebDeployPublishingAccess(int websiteId)
            => await Post("Web/Website/RevokeWebDeployPublishingAccess", websiteId);
        public async Task RevokeWebDeployPublishingAccess(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/RevokeWebDeployPublishingAccess", websiteId, cancellationToken, timeout);

        /// <summary>
        /// Uses the same three-member shape as the publishing grant, on its own route.
        /// </summary>
        public async Task GrantWebManagementAccess(int websiteId, string accountName, string accountPassword)
            => await Post("Web/Website/GrantWebManagementAccess", new { websiteId, accountName, accountPassword });
        public async Task GrantWebManagementAccess(int websiteId, string accountName, string accountPassword, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/GrantWebManagementAccess", new { websiteId, accountName, accountPassword },
                cancellationToken, timeout);

        public async Task ChangeWebManagementAccessPassword(int websiteId, string accountPassword)
            => await Post("Web/Website/ChangeWebManagementAccessPassword", new { websiteId, accountPassword });
        public async Task ChangeWebManagementAccessPassword(int websiteId, string accountPassword, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/ChangeWebManagementAccessPassword", new { websiteId, accountPassword },
                cancellationToken, timeout);

        public async Task RevokeWebManagementAccess(int websiteId)
            => await Post("Web/Website/RevokeWebManagementAccess", websiteId);
        public async Task RevokeWebManagementAccess(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/RevokeWebManagementAccess", websiteId, cancellationToken, timeout);

        /// <summary>
        /// Sends the certificate object and the website id together and reads back a non-nullable
        /// SslCertificateUi as the result of the request step.
        /// </summary>
        public async Task<SslCertificateUi> CertificateRequest(SslCertificateUi certificateUi, int websiteId)
            => await Post<SslCertificateUi>("Web/Website/CertificateRequest", new { certificateUi, websiteId });
        public async Task<SslCertificateUi> CertificateRequest(SslCertificateUi certificateUi, int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SslCertificateUi>("Web/Website/CertificateRequest", new { certificateUi, websiteId },
                cancellationToken, timeout);

        /// <summary>
        /// Removes a certificate request by the pair websiteId and requestId, in that order.
        /// </summary>
        public async Task DeleteCertificateRequest(int websiteId, int requestId)
            => await Post("Web/Website/DeleteCertificateRequest", new { websiteId, requestId });
        public async Task DeleteCertificateRequest(int websiteId, int requestId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DeleteCertificateRequest", new { websiteId, requestId },
                cancellationToken, timeout);

        /// <summary>
        /// Fetches by certificate id with Post and a non-nullable result, unlike the nullable
        /// lookup by site.
        /// </summary>
        public async Task<SslCertificateUi> GetSslCertificateById(int certificateId)
            => await Post<SslCertificateUi>("Web/Website/GetSslCertificateById", certificateId);
        public async Task<SslCertificateUi> GetSslCertificateById(int certificateId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SslCertificateUi>("Web/Website/GetSslCertificateById", certificateId, cancellationToken,
                timeout);

        /// <summary>
        /// The certificate object comes first and the website id second, in both parameters and
        /// payload; DeleteCertificate below lists them the other way round.
        /// </summary>
        public async Task InstallCertificate(SslCertificateUi sslCertificateUi, int websiteId)
            => await Post("Web/Website/InstallCertificate", new { sslCertificateUi, websiteId });
        public async Task InstallCertificate(SslCertificateUi sslCertificateUi, int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/InstallCertificate", new { sslCertificateUi, websiteId },
                cancellationToken, timeout);

        /// <summary>
        /// The export settings object is the whole payload, and the exported certificate comes back
        /// as raw bytes.
        /// </summary>
        public async Task<byte[]> ExportCertificate(SslCertificateExportSettings exportSettings)
            => await Post<byte[]>("Web/Website/ExportCertificate", exportSettings);
        public async Task<byte[]> ExportCertificate(SslCertificateExportSettings exportSettings, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<byte[]>("Web/Website/ExportCertificate", exportSettings, cancellationToken, timeout);

        public async Task DeleteCertificate(int websiteId, SslCertificateUi sslCertificateUi)
            => await Post("Web/Website/DeleteCertificate", new { websiteId, sslCertificateUi });
        public async Task DeleteCertificate(int websiteId, SslCertificateUi sslCertificateUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/DeleteCertificate", new { websiteId, sslCertificateUi },
                cancellationToken, timeout);

        /// <summary>
        /// Raw PFX bytes, the website id and the password are sent in one object; the byte array is
        /// passed as is, and its encoding on the wire is left to the base helper.
        /// </summary>
        public async Task InstallPfx(byte[] certificate, int websiteId, string password)
            => await Post("Web/Website/InstallPfx", new { certificate, websiteId, password });
        public async Task InstallPfx(byte[] certificate, int websiteId, string password, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/InstallPfx", new { certificate, websiteId, password },
                cancellationToken, timeout);

        /// <summary>
        /// Returns the server's bool for the bare website id.
        /// </summary>
        public async Task<bool> CheckCertificate(int websiteId)
            => await Post<bool>("Web/Website/CheckCertificate", websiteId);
        public async Task<bool> CheckCertificate(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>("Web/Website/CheckCertificate", websiteId, cancellationToken, timeout);

        /// <summary>
        /// Takes only the website id and returns nothing; no certificate data is sent from the
        /// client.
        /// </summary>
        public async Task ImportCertificate(int websiteId)
            => await Post("Web/Website/ImportCertificate", websiteId);
        public async Task ImportCertificate(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/ImportCertificate", websiteId, cancellationToken, timeout);

        /// <summary>
        /// The host name and the sans string array go with the website id; an empty sans array is
        /// passed through as given.
        /// </summary>
        public async Task InstallLetsEncryptCertificate(int websiteId, string hostName, string[] sans)
            => await Post("Web/Website/InstallLetsEncryptCertificate", new { websiteId, hostName, sans });
        public async Task InstallLetsEncryptCertificate(int websiteId, string hostName, string[] sans, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/InstallLetsEncryptCertificate", new { websiteId, hostName, sans },
                cancellationToken, timeout);

        /// <summary>
        /// HSTS settings are read through PostNullable, so a site with none can yield null; the two
        /// methods below are the ones that write them.
        /// </summary>
        public async Task<WebsiteHstsSettingUi?> GetHstsSettings(int websiteId)
            => await PostNullable<WebsiteHstsSettingUi>("Web/Website/GetHstsSettings", websiteId);
        public async Task<WebsiteHstsSettingUi?> GetHstsSettings(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<WebsiteHstsSettingUi>("Web/Website/GetHstsSettings", websiteId,
                cancellationToken, timeout);

        /// <summary>
        /// Sends just the website id; the proxy itself makes no decision about whether defaults are
        /// needed.
        /// </summary>
        public async Task SetDefaultHstsSettingsIfNeeded(int websiteId)
            => await Post("Web/Website/SetDefaultHstsSettingsIfNeeded", websiteId);
        public async Task SetDefaultHstsSettingsIfNeeded(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/SetDefaultHstsSettingsIfNeeded", websiteId, cancellationToken, timeout);

        /// <summary>
        /// The settings object goes under the member hstsSettingsUi next to websiteId, so a value
        /// returned by GetHstsSettings can be edited and sent back.
        /// </summary>
        public async Task SetHstsSettings(int websiteId, WebsiteHstsSettingUi hstsSettingsUi)
            => await Post("Web/Website/SetHstsSettings", new { websiteId, hstsSettingsUi });
        public async Task SetHstsSettings(int websiteId, WebsiteHstsSettingUi hstsSettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/SetHstsSettings", new { websiteId, hstsSettingsUi },
                cancellationToken, timeout);

        /// <summary>
        /// Infected files are addressed by package id and path rather than site id, and the file
        /// content comes back as a string.
        /// </summary>
        public async Task<string> GetInfectedFileContent(int packageId, string path)
            => await Post<string>("Web/Website/GetInfectedFileContent", new { packageId, path });
        public async Task<string> GetInfectedFileContent(int packageId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string>("Web/Website/GetInfectedFileContent", new { packageId, path }, cancellationToken,
                timeout);

        /// <summary>
        /// Sends packageId, path and the new content together; the content string is passed as is,
        /// with no size check here.
        /// </summary>
        public async Task UpdateInfectedFile(int packageId, string path, string content)
            => await Post("Web/Website/UpdateInfectedFile", new { packageId, path, content });
        public async Task UpdateInfectedFile(int packageId, string path, string content, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/UpdateInfectedFile", new { packageId, path, content },
                cancellationToken, timeout);

        /// <summary>
        /// Returns the install folder names as a string array for the bare website id.
        /// </summary>
        public async Task<string[]> GetWordpressInstallFolders(int websiteId)
            => await Post<string[]>("Web/Website/GetWordpressInstallFolders", websiteId);
        public async Task<string[]> GetWordpressInstallFolders(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string[]>("Web/Website/GetWordpressInstallFolders", websiteId, cancellationToken, timeout);

        public async Task<WordpressInfoUi> GetWordpressInfo(int websiteId)
            => await Post<WordpressInfoUi>("Web/Website/GetWordpressInfo", websiteId);
        public async Task<WordpressInfoUi> GetWordpressInfo(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WordpressInfoUi>("Web/Website/GetWordpressInfo", websiteId, cancellationToken,
                timeout);

        /// <summary>
        /// Identifies a plugin by its name, sent alongside the website id.
        /// </summary>
        public async Task UpdateWordpressPlugin(int websiteId, string pluginName)
            => await Post("Web/Website/UpdateWordpressPlugin", new { websiteId, pluginName });
        public async Task UpdateWordpressPlugin(int websiteId, string pluginName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/UpdateWordpressPlugin", new { websiteId, pluginName }, cancellationToken,
                timeout);

        /// <summary>
        /// The install settings object is sent under the member wordPressSettings next to
        /// websiteId.
        /// </summary>
        public async Task InstallWordPress(int websiteId, WordpressInstallSettingsUi wordPressSettings)
            => await Post("Web/Website/InstallWordPress", new { websiteId, wordPressSettings });
        public async Task InstallWordPress(int websiteId, WordpressInstallSettingsUi wordPressSettings, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/InstallWordPress", new { websiteId, wordPressSettings },
                cancellationToken, timeout);

        /// <summary>
        /// Checks a website name within a package by sending members packageId and websiteName, and
        /// returns the server's bool.
        /// </summary>
        public async Task<bool> WebsiteExist(int packageId, string websiteName)
            => await Post<bool>("Web/Website/WebsiteExist", new { packageId, websiteName });
        public async Task<bool> WebsiteExist(int packageId, string websiteName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>("Web/Website/WebsiteExist", new { packageId, websiteName }, cancellationToken,
                timeout);

        /// <summary>
        /// Keyed by user id; the result is read with Post&lt;string&gt; and returned as the
        /// nullable string? type.
        /// </summary>
        public async Task<string?> GetRootFolderName(int userId)
            => await Post<string>("Web/Website/GetRootFolderName", userId);
        public async Task<string?> GetRootFolderName(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string>("Web/Website/GetRootFolderName", userId, cancellationToken, timeout);

        /// <summary>
        /// WordPress IP security entries are listed by website id alone, while the location-based
        /// methods below add a location string.
        /// </summary>
        public async Task<WebIpSecurityAddressUi[]> GetIpSecurityForWordPress(int websiteId)
            => await Post<WebIpSecurityAddressUi[]>("Web/Website/GetIpSecurityForWordPress", websiteId);
        public async Task<WebIpSecurityAddressUi[]> GetIpSecurityForWordPress(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebIpSecurityAddressUi[]>("Web/Website/GetIpSecurityForWordPress", websiteId,
                cancellationToken, timeout);

        /// <summary>
        /// Adds one address object per call; the removal below sends the same two-member shape.
        /// </summary>
        public async Task AddIpSecurityForWordPress(int websiteId, WebIpSecurityAddressUi ipSecurityAddressUi)
            => await Post("Web/Website/AddIpSecurityForWordPress", new { websiteId, ipSecurityAddressUi });
        public async Task AddIpSecurityForWordPress(int websiteId, WebIpSecurityAddressUi ipSecurityAddressUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/AddIpSecurityForWordPress", new { websiteId, ipSecurityAddressUi },
                cancellationToken, timeout);

        public async Task RemoveIpSecurityForWordPress(int websiteId, WebIpSecurityAddressUi ipSecurityAddressUi)
            => await Post("Web/Website/RemoveIpSecurityForWordPress", new { websiteId, ipSecurityAddressUi });
        public async Task RemoveIpSecurityForWordPress(int websiteId, WebIpSecurityAddressUi ipSecurityAddressUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/RemoveIpSecurityForWordPress", new { websiteId, ipSecurityAddressUi },
                cancellationToken, timeout);

        /// <summary>
        /// Lists the IP secure folders from the bare website id as a non-nullable array.
        /// </summary>
        public async Task<IpSecureFolderUi[]> GetAllIpSecureFolders(int websiteId)
            => await Post<IpSecureFolderUi[]>("Web/Website/GetAllIpSecureFolders", websiteId);
        public async Task<IpSecureFolderUi[]> GetAllIpSecureFolders(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<IpSecureFolderUi[]>("Web/Website/GetAllIpSecureFolders", websiteId, cancellationToken,
                timeout);

        /// <summary>
        /// The location is a plain string sent as the member location beside websiteId.
        /// </summary>
        public async Task<WebIpSecurityAddressUi[]> GetIpSecurityForLocation(int websiteId, string location)
            => await Post<WebIpSecurityAddressUi[]>("Web/Website/GetIpSecurityForLocation", new { websiteId, location });
        public async Task<WebIpSecurityAddressUi[]> GetIpSecurityForLocation(int websiteId, string location, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<WebIpSecurityAddressUi[]>("Web/Website/GetIpSecurityForLocation", new { websiteId, location },
                    cancellationToken, timeout);

        /// <summary>
        /// Sends three members, websiteId, location and a single address object, to add one entry.
        /// </summary>
        public async Task AddIpSecurityForLocation(int websiteId, string location,
            WebIpSecurityAddressUi ipSecurityAddressUi)
            => await Post("Web/Website/AddIpSecurityForLocation",
                new { websiteId, location, ipSecurityAddressUi });
        public async Task AddIpSecurityForLocation(int websiteId, string location,
            WebIpSecurityAddressUi ipSecurityAddressUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/AddIpSecurityForLocation",
                new { websiteId, location, ipSecurityAddressUi }, cancellationToken, timeout);

        /// <summary>
        /// Takes an array of address objects under ipSecurityAddressesUi, so several entries go in
        /// one request instead of one call per entry to AddIpSecurityForLocation.
        /// </summary>
        public async Task AddIpSecurityRangeForLocation(int websiteId, string location,
            WebIpSecurityAddressUi[] ipSecurityAddressesUi)
            => await Post("Web/Website/AddIpSecurityRangeForLocation",
                new { websiteId, location, ipSecurityAddressesUi });
        public async Task AddIpSecurityRangeForLocation(int websiteId, string location,
            WebIpSecurityAddressUi[] ipSecurityAddressesUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/AddIpSecurityRangeForLocation",
                new { websiteId, location, ipSecurityAddressesUi }, cancellationToken, timeout);

        /// <summary>
        /// Removal sends the address object itself rather than an index or id.
        /// </summary>
        public async Task RemoveIpSecurityForLocation(int websiteId, string location,
            WebIpSecurityAddressUi ipSecurityAddressUi)
            => await Post("Web/Website/RemoveIpSecurityForLocation",
                new { websiteId, location, ipSecurityAddressUi });
        public async Task RemoveIpSecurityForLocation(int websiteId, string location,
            WebIpSecurityAddressUi ipSecurityAddressUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/RemoveIpSecurityForLocation",
                new { websiteId, location, ipSecurityAddressUi }, cancellationToken, timeout);

        /// <summary>
        /// Sends only websiteId and location, with no address data, unlike the single-entry removal
        /// above.
        /// </summary>
        public async Task RemoveAllIpSecurityForLocation(int websiteId, string location)
            => await Post("Web/Website/RemoveAllIpSecurityForLocation", new { websiteId, location });
        public async Task RemoveAllIpSecurityForLocation(int websiteId, string location, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Website/RemoveAllIpSecurityForLocation", new { websiteId, location },
                cancellationToken, timeout);
    }
}
