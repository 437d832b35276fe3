using TalleRex.EnterpriseServer.Code.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;

namespace TalleRex.EnterpriseServer.Code.WebServers;

/// <summary>
/// The parts of a site that its provider holds: secured folders and their users and groups, Web Deploy and
/// management access, PHP and WordPress, IP restrictions, HSTS and certificates (kept also in SSLCertificates, so
/// that the site's pages list them), and the portal's own Let's Encrypt install on a server's Web service.
/// </summary>
public partial class WebServerController
{
    private int Pass(int siteItemId, string taskName, Action<ServiceItemsEntity, WebServerProxy, string> work)
    {
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return check;
        var proxy = Proxy(item);
        return InTask(taskName, item.ItemName!, () =>
        {
            work(item, proxy, SiteId(item));
            return 0;
        });
    }

    /// <summary>Writes the rules into the site's URL rewrite rules on its web service, each replacing a rule of its name.</summary>
    internal int SetCommonUrlRewriteRules(int siteItemId, UrlRewriteRule[] rules) =>
        Pass(siteItemId, "SET_URL_REWRITE_RULES", (_, proxy, siteId) => proxy.SetCommonUrlRewriteRules(new WebVirtualDirectory { Name = siteId, UrlRewriteRules = rules }));

    private T Read<T>(int siteItemId, Func<WebServerProxy, string, T> read)
    {
        var item = DemandSite(siteItemId);
        return read(Proxy(item), SiteId(item));
    }

    private ResultObject Fail(ResultObject result, int code)
    {
        result.AddError(code.ToString(CultureInfo.InvariantCulture));
        return result;
    }

    #region Secured folders

    public int InstallSecuredFolders(int siteItemId) => Pass(siteItemId, "INSTALL_SECURED_FOLDERS", (item, proxy, id) =>
    {
        proxy.InstallSecuredFolders(id);
        SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?> { [nameof(WebSite.SecuredFoldersInstalled)] = bool.TrueString });
    });

    public int UninstallSecuredFolders(int siteItemId) => Pass(siteItemId, "UNINSTALL_SECURED_FOLDERS", (item, proxy, id) =>
    {
        proxy.UninstallSecuredFolders(id);
        SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?> { [nameof(WebSite.SecuredFoldersInstalled)] = null });
    });

    public WebFolder[] GetSecuredFolders(int siteItemId) => Read(siteItemId, (p, id) => p.GetFolders(id) ?? []);

    public WebFolder GetSecuredFolder(int siteItemId, string folderPath) => Read(siteItemId, (p, id) => p.GetFolder(id, folderPath));

    public int UpdateSecuredFolder(int siteItemId, WebFolder folder) => folder == null ? ErrorNameInvalid
        : Pass(siteItemId, "UPDATE_SECURED_FOLDER", (_, p, id) => p.UpdateFolder(id, folder));

    public int DeleteSecuredFolder(int siteItemId, string folderPath) => Pass(siteItemId, "DELETE_SECURED_FOLDER", (_, p, id) => p.DeleteFolder(id, folderPath));

    public WebUser[] GetSecuredUsers(int siteItemId) => Read(siteItemId, (p, id) => p.GetUsers(id) ?? []);

    public WebUser GetSecuredUser(int siteItemId, string userName) => Read(siteItemId, (p, id) => p.GetUser(id, userName));

    public int UpdateSecuredUser(int siteItemId, WebUser user) => user == null ? ErrorNameInvalid
        : Pass(siteItemId, "UPDATE_SECURED_USER", (_, p, id) => p.UpdateUser(id, user));

    public int DeleteSecuredUser(int siteItemId, string userName) => Pass(siteItemId, "DELETE_SECURED_USER", (_, p, id) => p.DeleteUser(id, userName));

    public WebGroup[] GetSecuredGroups(int siteItemId) => Read(siteItemId, (p, id) => p.GetGroups(id) ?? []);

    public WebGroup GetSecuredGroup(int siteItemId, string groupName) => Read(siteItemId, (p, id) => p.GetGroup(id, groupName));

    public int UpdateSecuredGroup(int siteItemId, WebGroup group) => group == null ? ErrorNameInvalid
        : Pass(siteItemId, "UPDATE_SECURED_GROUP", (_, p, id) => p.UpdateGroup(id, group));

    public int DeleteSecuredGroup(int siteItemId, string groupName) => Pass(siteItemId, "DELETE_SECURED_GROUP", (_, p, id) => p.DeleteGroup(id, groupName));

    #endregion

    #region Web Deploy and web management

    public ResultObject GrantWebDeployPublishingAccess(int siteItemId, string accountName, string accountPassword)
    {
        var result = new ResultObject { IsSuccess = true };
        if (string.IsNullOrWhiteSpace(accountName) || string.IsNullOrEmpty(accountPassword))
            return Fail(result, ErrorNameInvalid);
        var code = Pass(siteItemId, "GRANT_WEB_DEPLOY", (item, p, id) =>
        {
            p.GrantWebDeployPublishingAccess(id, accountName, accountPassword);
            SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?>
            {
                [nameof(WebSite.WebDeployPublishingAccount)] = accountName,
                [nameof(WebSite.WebDeploySitePublishingEnabled)] = bool.TrueString,
            });
        });
        return code < 0 ? Fail(result, code) : result;
    }

    public ResultObject ChangeWebDeployPublishingPassword(int siteItemId, string newAccountPassword)
    {
        var result = new ResultObject { IsSuccess = true };
        var account = SiteFromRecord(DemandSite(siteItemId)).WebDeployPublishingAccount;
        if (string.IsNullOrEmpty(account))
            return Fail(result, ErrorItemNotFound);
        return GrantWebDeployPublishingAccess(siteItemId, account, newAccountPassword);
    }

    public void RevokeWebDeployPublishingAccess(int siteItemId)
    {
        var account = SiteFromRecord(DemandSite(siteItemId, true)).WebDeployPublishingAccount;
        if (string.IsNullOrEmpty(account))
            return;
        Pass(siteItemId, "REVOKE_WEB_DEPLOY", (item, p, id) =>
        {
            p.RevokeWebDeployPublishingAccess(id, account);
            SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?>
            {
                [nameof(WebSite.WebDeployPublishingAccount)] = null,
                [nameof(WebSite.WebDeploySitePublishingEnabled)] = null,
                [nameof(WebSite.WebDeploySitePublishingProfile)] = null,
            });
        });
    }

    /// <summary>Keeps the ids of the items (databases, FTP accounts) that the site's publishing profile names.</summary>
    public ResultObject SaveWebDeployPublishingProfile(int siteItemId, int[] serviceItemIds)
    {
        var result = new ResultObject { IsSuccess = true };
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return Fail(result, check);
        var ids = (serviceItemIds ?? []).Distinct().ToList();
        if (_db.ServiceItems.Count(i => ids.Contains(i.ItemID) && i.PackageID == item.PackageID) != ids.Count)
            return Fail(result, ErrorItemNotFound);
        SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?>
        {
            [nameof(WebSite.WebDeploySitePublishingProfile)] = string.Join(",", ids.Select(i => i.ToString(CultureInfo.InvariantCulture))),
        });
        return result;
    }

    /// <summary>The site's .publishsettings document: its Web Deploy endpoint, site and account (the password is the user's to add).</summary>
    public BytesResult GetWebDeployPublishingProfile(int siteItemId)
    {
        var result = new BytesResult { IsSuccess = true };
        var site = SiteFromRecord(DemandSite(siteItemId));
        if (string.IsNullOrEmpty(site.WebDeployPublishingAccount))
        {
            result.AddError(ErrorItemNotFound.ToString(CultureInfo.InvariantCulture));
            return result;
        }
        var settings = Os.ServiceSettings(_db, site.ServiceId);
        var host = settings.GetValueOrDefault("WebDeployServer") is { Length: > 0 } server ? server : site.Name;
        var esc = (string s) => global::System.Security.SecurityElement.Escape(s ?? "");
        result.Value = Encoding.UTF8.GetBytes(
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><publishData>" +
            $"<publishProfile profileName=\"{esc(site.Name)} - Web Deploy\" publishMethod=\"MSDeploy\" publishUrl=\"{esc(host)}:8172\" " +
            $"msdeploySite=\"{esc(site.SiteId)}\" userName=\"{esc(site.WebDeployPublishingAccount)}\" destinationAppUrl=\"http://{esc(site.Name)}\" />" +
            "</publishData>");
        return result;
    }

    public ResultObject GrantWebManagementAccess(int siteItemId, string accountName, string accountPassword)
    {
        var result = new ResultObject { IsSuccess = true };
        if (string.IsNullOrWhiteSpace(accountName) || string.IsNullOrEmpty(accountPassword))
            return Fail(result, ErrorNameInvalid);
        var item = DemandSite(siteItemId, true);
        var proxy = Proxy(item);
        if (proxy.CheckWebManagementAccountExists(accountName))
            return Fail(result, ErrorSiteExists);
        var complexity = proxy.CheckWebManagementPasswordComplexity(accountPassword);
        if (complexity != null && !complexity.IsSuccess)
            return complexity;
        var code = Pass(siteItemId, "GRANT_WEB_MANAGEMENT", (i, p, id) =>
        {
            p.GrantWebManagementAccess(id, accountName, accountPassword);
            SpaceItems.SetProperties(_db, i.ItemID, new Dictionary<string, string?> { [nameof(WebSite.WmSvcAccountName)] = accountName });
        });
        return code < 0 ? Fail(result, code) : result;
    }

    public void RevokeWebManagementAccess(int siteItemId)
    {
        var account = SiteFromRecord(DemandSite(siteItemId, true)).WmSvcAccountName;
        if (string.IsNullOrEmpty(account))
            return;
        Pass(siteItemId, "REVOKE_WEB_MANAGEMENT", (item, p, id) =>
        {
            p.RevokeWebManagementAccess(id, account);
            SpaceItems.SetProperties(_db, item.ItemID, new Dictionary<string, string?> { [nameof(WebSite.WmSvcAccountName)] = null });
        });
    }

    public ResultObject ChangeWebManagementAccessPassword(int siteItemId, string accountPassword)
    {
        var result = new ResultObject { IsSuccess = true };
        var item = DemandSite(siteItemId, true);
        var account = SiteFromRecord(item).WmSvcAccountName;
        if (string.IsNullOrEmpty(account))
            return Fail(result, ErrorItemNotFound);
        var proxy = Proxy(item);
        var complexity = proxy.CheckWebManagementPasswordComplexity(accountPassword);
        if (complexity != null && !complexity.IsSuccess)
            return complexity;
        proxy.ChangeWebManagementAccessPassword(account, accountPassword);
        return result;
    }

    #endregion

    #region PHP and WordPress

    public PhpVersion[] GetAllPhpVersions()
    {
        return WebServiceIds().SelectMany(GetAllPhpExe).GroupBy(v => v.HandlerName + "|" + v.Version).Select(g => g.First()).ToArray();
    }

    public PhpVersion[] GetPhpExe(int siteId) => Read(siteId, (p, _) => p.GetPhpExe(SiteWithProvider(DemandSite(siteId), p)) ?? []);

    /// <summary>The PHP versions installed on the Web service's server (any signed-in user may read the list).</summary>
    public PhpVersion[] GetAllPhpExe(int serverId)
    {
        if (!_db.Services.Any(s => s.ServiceID == serverId))
            return [];
        return ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serverId).GetAllPhpVersionsOnServer() ?? [];
    }

    public void SetActivePhpHandler(int siteItemId, string phpPath)
    {
        var code = Pass(siteItemId, "SET_PHP", (item, p, _) => p.SetActivePhpHandler(SiteWithProvider(item, p), phpPath));
        if (code < 0)
            throw new UnauthorizedAccessException($"Site {siteItemId} may not be changed ({code}).");
    }

    public string[] GetWordpressInstallFolders(int siteId) => Read(siteId, (p, _) => p.GetWordpressInstallFolders(SiteWithProvider(DemandSite(siteId), p)) ?? []);

    public void InstallWordpress(int siteId, WordpressInstallSettings settings)
    {
        var item = DemandSite(siteId, true);
        var proxy = Proxy(item);
        string? failure = null;
        try
        {
            var result = InTask("INSTALL_WORDPRESS", item.ItemName!, () => proxy.InstallWordpress(SiteWithProvider(item, proxy), settings));
            if (result != null && !result.IsSuccess)
                failure = string.Join(", ", result.ErrorCodes);
        }
        catch (Exception ex)
        {
            failure = ex.Message;
            throw;
        }
        finally
        {
            // The outcome goes to the space's owner and the account that owns it, each from its mail template.
            var word = failure == null ? "installed" : "was not installed";
            SiteLetter(item.PackageID ?? 0, false, failure == null ? "InstallWordpressSuccessLetter" : "InstallWordpressFailLetter", $"WordPress {word} on {item.ItemName}", item.ItemName!, failure ?? "");
            SiteLetter(item.PackageID ?? 0, true, failure == null ? "InstallWordpressSuccessAdminLetter" : "InstallWordpressFailAdminLetter", $"WordPress {word} on {item.ItemName}", item.ItemName!, failure ?? "");
        }
        if (failure != null)
            throw new InvalidOperationException(failure);
    }

    private string? ActivePhp(WebServerProxy proxy, WebSite site) =>
        (proxy.GetPhpExe(site) ?? []).Select(v => v.ExecutionPath).FirstOrDefault(p => !string.IsNullOrEmpty(p));

    public WordpressInfo GetWordpressInfo(int siteId)
    {
        var item = DemandSite(siteId);
        var proxy = Proxy(item);
        var site = SiteWithProvider(item, proxy);
        return proxy.GetWordpressInfo(site, ActivePhp(proxy, site)!);
    }

    public WordpressUpdatePluginResult[] UpdateWordpressPlugin(int siteId, string pluginName)
    {
        var item = DemandSite(siteId, true);
        var proxy = Proxy(item);
        var site = SiteWithProvider(item, proxy);
        return InTask("UPDATE_WORDPRESS_PLUGIN", item.ItemName!, () => proxy.UpdateWordpressPlugin(site, ActivePhp(proxy, site)!, pluginName) ?? []);
    }

    public Task<WebIpSecurityAddress[]> GetIpSecurityForWordPress(int websiteId) => GetIpSecurityForLocation(websiteId, "wp-admin");

    public Task AddIpSecurityForWordPress(int websiteId, WebIpSecurityAddress ipSecurityAddress) => AddIpSecurityForLocation(websiteId, "wp-admin", ipSecurityAddress);

    public Task RemoveIpSecurityForWordPress(int websiteId, WebIpSecurityAddress ipSecurityAddress) => RemoveIpSecurityForLocation(websiteId, "wp-admin", ipSecurityAddress);

    #endregion

    #region IP security

    public async Task<IpSecureFolder[]> GetAllIpSecureFolders(int siteItemId)
    {
        var item = DemandSite(siteItemId);
        return await Proxy(item).GetIpSecureFoldersAsync(SiteId(item)) ?? [];
    }

    public async Task<WebIpSecurityAddress[]> GetIpSecurityForLocation(int websiteId, string location)
    {
        var item = DemandSite(websiteId);
        return await Proxy(item).GetIpSecurityFromLocationAsync(SiteId(item), location) ?? [];
    }

    public Task AddIpSecurityForLocation(int websiteId, string location, WebIpSecurityAddress ipSecurityAddress)
    {
        var item = DemandSite(websiteId, true);
        return Proxy(item).AddIpSecurityToLocationAsync(SiteId(item), location, ipSecurityAddress);
    }

    public Task AddIpSecurityRangeForLocation(int websiteId, string location, WebIpSecurityAddress[] ipSecurityAddresses)
    {
        var item = DemandSite(websiteId, true);
        return Proxy(item).AddIpSecurityRangeToLocationAsync(SiteId(item), location, ipSecurityAddresses ?? []);
    }

    public Task RemoveIpSecurityForLocation(int websiteId, string location, WebIpSecurityAddress ipSecurityAddress)
    {
        var item = DemandSite(websiteId, true);
        return Proxy(item).RemoveIpSecurityFromLocationAsync(SiteId(item), location, ipSecurityAddress);
    }

    public Task RemoveAllIpSecurityFromLocation(int websiteId, string location)
    {
        var item = DemandSite(websiteId, true);
        return Proxy(item).RemoveAllIpSecurityFromLocationAsync(SiteId(item), location);
    }

    #endregion

    #region HSTS

    public WebSiteHSTSSetting GetHSTSSettings(int siteItemId) => Read(siteItemId, (p, id) => p.GetHSTSSettings(id));

    public void SetHSTSSettings(int siteItemId, WebSiteHSTSSetting settings)
    {
        var code = Pass(siteItemId, "SET_HSTS", (_, p, id) => p.SetHSTSSettings(id, settings));
        if (code < 0)
            throw new UnauthorizedAccessException($"Site {siteItemId} may not be changed ({code}).");
    }

    #endregion

    #region Certificates

    private static SSLCertificate ToCertificate(SSLCertificatesEntity e) => new()
    {
        id = e.ID,
        UserID = e.UserID,
        SiteID = e.SiteID,
        FriendlyName = e.FriendlyName,
        Hostname = e.Hostname,
        DistinguishedName = e.DistinguishedName,
        CSR = e.CSR,
        CSRLength = e.CSRLength ?? 0,
        Certificate = e.Certificate,
        Installed = e.Installed ?? false,
        IsRenewal = e.IsRenewal ?? false,
        ValidFrom = e.ValidFrom ?? default,
        ExpiryDate = e.ExpiryDate ?? default,
        SerialNumber = e.SerialNumber,
        PreviousId = e.PreviousId ?? 0,
        IsLetsEncryptCertificate = e.IsLetsEncryptCertificate,
        SAN = e.SAN,
    };

    /// <summary>Writes the provider's certificate to the site's row (a new row where <paramref name="row"/> is null).</summary>
    private SSLCertificatesEntity SaveCertificate(ServiceItemsEntity item, SSLCertificate cert, SSLCertificatesEntity? row)
    {
        row ??= _db.SSLCertificates.Add(new SSLCertificatesEntity()).Entity;
        row.SiteID = item.ItemID;
        row.UserID = _db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).First();
        row.FriendlyName = cert.FriendlyName ?? row.FriendlyName;
        row.Hostname = cert.Hostname ?? row.Hostname ?? item.ItemName;
        row.DistinguishedName = cert.DistinguishedName ?? row.DistinguishedName;
        row.CSR = cert.CSR ?? row.CSR;
        row.CSRLength = cert.CSRLength > 0 ? cert.CSRLength : row.CSRLength;
        row.Certificate = cert.Certificate ?? row.Certificate;
        row.Installed = cert.Installed;
        row.IsRenewal = cert.IsRenewal;
        row.ValidFrom = cert.ValidFrom == default ? row.ValidFrom : cert.ValidFrom;
        row.ExpiryDate = cert.ExpiryDate == default ? row.ExpiryDate : cert.ExpiryDate;
        row.SerialNumber = cert.SerialNumber ?? row.SerialNumber;
        row.PreviousId = cert.PreviousId > 0 ? cert.PreviousId : row.PreviousId;
        row.IsLetsEncryptCertificate |= cert.IsLetsEncryptCertificate;
        row.SAN = cert.SAN ?? row.SAN;
        _db.SaveChanges();
        return row;
    }

    /// <summary>Generates the request on the provider and keeps it as the site's pending certificate.</summary>
    public SSLCertificate CertificateRequest(SSLCertificate sslCertificate, int siteItemId)
    {
        var item = DemandSite(siteItemId, true);
        sslCertificate.SiteID = siteItemId;
        var proxy = Proxy(item);
        var csr = sslCertificate.IsRenewal ? proxy.GenerateRenewalCSR(sslCertificate) : proxy.GenerateCSR(sslCertificate);
        csr.Installed = false;
        csr.Hostname ??= sslCertificate.Hostname;
        csr.id = SaveCertificate(item, csr, null).ID;
        return csr;
    }

    public ResultObject InstallCertificate(SSLCertificate sslCertificate, int siteItemId)
    {
        var result = new ResultObject { IsSuccess = true };
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return Fail(result, check);
        var proxy = Proxy(item);
        var installed = proxy.InstallCertificate(sslCertificate, SiteWithProvider(item, proxy));
        if (installed == null || !installed.Success && !installed.Installed)
            return Fail(result, ErrorItemNotFound);
        installed.Installed = true;
        SaveCertificate(item, installed, _db.SSLCertificates.FirstOrDefault(c => c.ID == sslCertificate.id && c.SiteID == siteItemId));
        return result;
    }

    public ResultObject InstallPfx(byte[] certificate, int siteItemId, string password)
    {
        var result = new ResultObject { IsSuccess = true };
        var check = CheckSite(siteItemId, out var item);
        if (check < 0)
            return Fail(result, check);
        var proxy = Proxy(item);
        var installed = proxy.InstallPFX(certificate, password, SiteWithProvider(item, proxy));
        if (installed == null)
            return Fail(result, ErrorItemNotFound);
        installed.Installed = true;
        SaveCertificate(item, installed, null);
        return result;
    }

    public List<SSLCertificate> GetPendingCertificates(int siteItemId)
    {
        DemandSite(siteItemId);
        return _db.SSLCertificates.Where(c => c.SiteID == siteItemId && c.Installed != true).ToList().Select(ToCertificate).ToList();
    }

    public SSLCertificate GetSSLCertificateByID(int Id)
    {
        var row = _db.SSLCertificates.FirstOrDefault(c => c.ID == Id);
        if (row == null)
            return null!;
        DemandSite(row.SiteID);
        return ToCertificate(row);
    }

    public SSLCertificate GetSiteCert(int siteID)
    {
        DemandSite(siteID);
        var row = _db.SSLCertificates.Where(c => c.SiteID == siteID && c.Installed == true).OrderByDescending(c => c.ID).FirstOrDefault();
        return row == null ? null! : ToCertificate(row);
    }

    public List<SSLCertificate> GetCertificatesForSite(int siteId)
    {
        DemandSite(siteId);
        return _db.SSLCertificates.Where(c => c.SiteID == siteId).OrderByDescending(c => c.ID).ToList().Select(ToCertificate).ToList();
    }

    /// <summary>0 no certificate, 1 one is pending, 2 one is installed and valid, 3 the installed one has expired.</summary>
    public int GetSSLStatusForWebsite(int siteID)
    {
        DemandSite(siteID);
        var rows = _db.SSLCertificates.Where(c => c.SiteID == siteID).ToList();
        var installed = rows.Where(c => c.Installed == true).OrderByDescending(c => c.ExpiryDate).FirstOrDefault();
        if (installed != null)
            return installed.ExpiryDate != null && installed.ExpiryDate < DateTime.UtcNow ? 3 : 2;
        return rows.Count > 0 ? 1 : 0;
    }

    /// <summary>As <see cref="GetSSLStatusForWebsite"/>; with <paramref name="renewal"/>, an installed one that ends within 30 days reads as expired.</summary>
    public int CheckSSLForWebsite(int siteID, bool renewal)
    {
        var status = GetSSLStatusForWebsite(siteID);
        if (renewal && status == 2 && _db.SSLCertificates.Any(c => c.SiteID == siteID && c.Installed == true && c.ExpiryDate < DateTime.UtcNow.AddDays(30)))
            return 3;
        return status;
    }

    /// <summary>Refused where another site already holds a certificate for the domain.</summary>
    public ResultObject CheckSSLForDomain(string domain, int siteID)
    {
        var result = new ResultObject { IsSuccess = true };
        DemandSite(siteID);
        var name = (domain ?? "").Trim().ToLowerInvariant();
        if (_db.SSLCertificates.Any(c => c.SiteID != siteID && c.Installed == true && (c.Hostname == name || (c.SAN != null && c.SAN.Contains(name)))))
            return Fail(result, ErrorSiteExists);
        return result;
    }

    public byte[] ExportCertificate(int siteId, string serialNumber, string password)
    {
        var item = DemandSite(siteId, true);
        if (!_db.SSLCertificates.Any(c => c.SiteID == siteId && c.SerialNumber == serialNumber))
            throw new InvalidOperationException($"Site {siteId} holds no certificate {serialNumber}.");
        return Proxy(item).ExportCertificate(serialNumber, password);
    }

    public ResultObject DeleteCertificate(int siteId, SSLCertificate sslCertificate)
    {
        var result = new ResultObject { IsSuccess = true };
        var check = CheckSite(siteId, out var item);
        if (check < 0)
            return Fail(result, check);
        var row = _db.SSLCertificates.FirstOrDefault(c => c.ID == sslCertificate.id && c.SiteID == siteId);
        if (row == null)
            return Fail(result, ErrorItemNotFound);
        if (row.Installed == true)
        {
            var proxy = Proxy(item);
            var deleted = proxy.DeleteCertificate(ToCertificate(row), SiteWithProvider(item, proxy));
            if (deleted != null && !deleted.IsSuccess)
                return deleted;
        }
        _db.SSLCertificates.Remove(row);
        _db.SaveChanges();
        return result;
    }

    public ResultObject DeleteCertificateRequest(int siteId, int csrID)
    {
        var result = new ResultObject { IsSuccess = true };
        var check = CheckSite(siteId, out _);
        if (check < 0)
            return Fail(result, check);
        var row = _db.SSLCertificates.FirstOrDefault(c => c.ID == csrID && c.SiteID == siteId && c.Installed != true);
        if (row == null)
            return Fail(result, ErrorItemNotFound);
        _db.SSLCertificates.Remove(row);
        _db.SaveChanges();
        return result;
    }

    /// <summary>Takes the certificate that the site is bound to on the server into the site's list.</summary>
    public ResultObject ImportCertificate(int siteId)
    {
        var result = new ResultObject { IsSuccess = true };
        var check = CheckSite(siteId, out var item);
        if (check < 0)
            return Fail(result, check);
        var proxy = Proxy(item);
        var cert = proxy.ImportCertificate(SiteWithProvider(item, proxy));
        if (cert == null)
            return Fail(result, ErrorItemNotFound);
        cert.Installed = true;
        SaveCertificate(item, cert, _db.SSLCertificates.FirstOrDefault(c => c.SiteID == siteId && c.SerialNumber == cert.SerialNumber));
        return result;
    }

    public ResultObject CheckCertificate(int siteId)
    {
        var result = new ResultObject { IsSuccess = true };
        var item = DemandSite(siteId);
        var proxy = Proxy(item);
        if (!proxy.CheckCertificate(SiteWithProvider(item, proxy)))
            return Fail(result, ErrorItemNotFound);
        return result;
    }

    public StringArrayResultObject InstallLetsEncryptCertificate(int siteId, string hostName, string[] SANs)
    {
        var result = new StringArrayResultObject { IsSuccess = true, Value = [] };
        var check = CheckSite(siteId, out var item);
        if (check < 0)
        {
            result.AddError(check.ToString(CultureInfo.InvariantCulture));
            return result;
        }
        var host = string.IsNullOrWhiteSpace(hostName) ? item.ItemName! : hostName.Trim().ToLowerInvariant();
        var names = HostNames(item);
        var sans = (SANs ?? []).Select(s => s.Trim().ToLowerInvariant()).Where(s => s.Length > 0 && s != host).Distinct().ToArray();
        if (!names.Contains(host, StringComparer.OrdinalIgnoreCase) || sans.Any(s => !names.Contains(s, StringComparer.OrdinalIgnoreCase)))
        {
            result.AddError(ErrorDomainNotFound.ToString(CultureInfo.InvariantCulture));
            return result;
        }
        var proxy = Proxy(item);
        var owner = _db.Packages.Where(p => p.PackageID == item.PackageID).Join(_db.Users, p => p.UserID, u => u.UserID, (p, u) => u.Email).FirstOrDefault();
        var le = InTask("INSTALL_LETS_ENCRYPT", item.ItemName!, () => proxy.InstallLetsEncryptCertificate(SiteWithProvider(item, proxy), host, sans, null!, owner!));
        if (le == null || !le.IsSuccess)
        {
            foreach (var error in le?.ErrorCodes ?? [ErrorItemNotFound.ToString(CultureInfo.InvariantCulture)])
                result.AddError(error);
            return result;
        }
        SaveCertificate(item, new SSLCertificate
        {
            Hostname = host,
            SAN = sans.Length > 0 ? string.Join(",", sans) : null!,
            Installed = true,
            IsLetsEncryptCertificate = true,
            ValidFrom = DateTime.UtcNow,
            ExpiryDate = DateTime.UtcNow.AddDays(90),
        }, null);
        result.Value = new[] { host }.Concat(sans).ToArray();
        return result;
    }

    public ResultObject RenewLetsEncryptCertificate(SSLCertificate sslCertificate)
    {
        var row = sslCertificate == null ? null : _db.SSLCertificates.FirstOrDefault(c => c.ID == sslCertificate.id);
        if (row == null)
            return Fail(new ResultObject(), ErrorItemNotFound);
        var renewed = InstallLetsEncryptCertificate(row.SiteID, row.Hostname,
            (row.SAN ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        if (renewed.IsSuccess)
        {
            var newest = _db.SSLCertificates.Where(c => c.SiteID == row.SiteID).OrderByDescending(c => c.ID).First();
            newest.PreviousId = row.ID;
            newest.IsRenewal = true;
            row.Installed = false;
            _db.SaveChanges();
        }
        var packageId = _db.ServiceItems.Where(i => i.ItemID == row.SiteID).Select(i => i.PackageID).FirstOrDefault() ?? 0;
        var subject = $"Let's Encrypt certificate of {row.Hostname} {(renewed.IsSuccess ? "renewed" : "was not renewed")}";
        SiteLetter(packageId, false, "LetsEncryptRenewalNotificationLetter", subject, row.Hostname ?? "", string.Join(", ", renewed.ErrorCodes));
        SiteLetter(packageId, true, "LetsEncryptRenewalAdminNotificationLetter", subject, row.Hostname ?? "", string.Join(", ", renewed.ErrorCodes));
        return renewed;
    }

    #endregion

    #region The portal's own site

    private void DemandAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may manage the portal's certificates.");
    }

    private IEnumerable<int> WebServiceIds() =>
        (from s in _db.Services
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where g.GroupName == WebGroup
         select s.ServiceID).ToList();

    /// <summary>The Web services whose servers hold an IIS site of the name, with the host names it is bound to.</summary>
    public List<PortalDiscoveryResult> DiscoverPortalInstances(string iisSiteName)
    {
        DemandAdministrator();
        var found = new List<PortalDiscoveryResult>();
        foreach (var serviceId in WebServiceIds())
        {
            var proxy = ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serviceId);
            if (!proxy.SiteExists(iisSiteName))
                continue;
            var server = (from s in _db.Services join sv in _db.Servers on s.ServerID equals sv.ServerID where s.ServiceID == serviceId select sv.ServerName).FirstOrDefault();
            found.Add(new PortalDiscoveryResult
            {
                ServiceId = serviceId,
                ServerName = server ?? "",
                Hostnames = (proxy.GetSiteBindings(iisSiteName) ?? []).Select(b => b.Host).Where(h => !string.IsNullOrEmpty(h)).Distinct().ToArray(),
            });
        }
        return found;
    }

    public LetsEncryptResult InstallPortalLetsEncrypt(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort)
    {
        DemandAdministrator();
        return ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serviceId)
            .InstallLetsEncryptForNamedSite(iisSiteName, primaryHost, sans ?? [], email, httpsPort);
    }

    public void StartPortalLetsEncryptBackground(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort)
    {
        DemandAdministrator();
        ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serviceId)
            .StartInstallLetsEncryptForNamedSite(iisSiteName, primaryHost, sans ?? [], email, httpsPort);
    }

    public PortalLetsEncryptInstallStatus GetPortalLetsEncryptInstallStatus(int serviceId, string iisSiteName)
    {
        DemandAdministrator();
        return ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serviceId).GetInstallLetsEncryptStatus(iisSiteName);
    }

    #endregion
}
