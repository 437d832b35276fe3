using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A virtual directory of a web site (a site itself is the directory without a parent site name).
/// </summary>
public class WebVirtualDirectory : ServiceProviderItem
{
    public string AnonymousUsername { get; set; }
    public string AnonymousUserPassword { get; set; }
    public bool UseExistingAnonymousUserPassword { get; set; }
    public string UserOU { get; set; }
    public string ContentPath { get; set; }
    public string ContentFullPath { get; set; }
    public string ApplicationPool { get; set; }
    public bool EnableWritePermissions { get; set; }
    public bool EnableDirectoryBrowsing { get; set; }
    public bool EnableParentPaths { get; set; }
    public bool ScriptErrorSentToBrowser { get; set; }
    public bool DedicatedApplicationPool { get; set; }
    public bool SharePointInstalled { get; set; }
    public string ConsoleUrl { get; set; }
    public string Php5VersionsInstalled { get; set; }
    public bool EnableAnonymousAccess { get; set; }
    public bool EnableWindowsAuthentication { get; set; }
    public bool EnableBasicAuthentication { get; set; }
    public bool EnableDynamicCompression { get; set; }
    public bool EnableStaticCompression { get; set; }
    public string DefaultDocs { get; set; }
    public bool HttpRedirectEnabled { get; set; }
    public string HttpRedirect { get; set; }
    public bool IsIIS { get; set; }
    public string ParentSiteName { get; set; }
    public bool RedirectExactUrl { get; set; }
    public bool RedirectDirectoryBelow { get; set; }
    public bool RedirectPermanent { get; set; }
    public string AspNetInstalled { get; set; }
    public bool AspInstalled { get; set; }
    public string PhpInstalled { get; set; }
    public bool PerlInstalled { get; set; }
    public bool PythonInstalled { get; set; }
    public bool CgiBinInstalled { get; set; }
    public bool Enable32BitAppOnWin64 { get; set; }
    public UrlRewriteRule[] UrlRewriteRules { get; set; }
    public bool WebDeployPublishingAvailable { get; set; }
    public bool WebDeploySitePublishingEnabled { get; set; }
    public string WebDeploySitePublishingProfile { get; set; }
    public string WebDeployPublishingAccount { get; set; }
    public string WebDeployPublishingPassword { get; set; }
    public bool UseExistingWebDeployPublishingPassword { get; set; }
    public string WmSvcAccountName { get; set; }
    public HttpError[] HttpErrors { get; set; }
    public HttpErrorsMode ErrorMode { get; set; }
    public HttpErrorsExistingResponse ExistingResponse { get; set; }
    public HttpHeader[] HttpHeaders { get; set; }
    public CommonHeaders? CommonHeaders { get; set; }
    public MimeMap[] MimeMaps { get; set; }

    /// <summary>
    /// "site/dir" for a virtual directory, the site name for a site.
    /// </summary>
    public string FullQualifiedPath => string.IsNullOrEmpty(ParentSiteName) ? Name : ParentSiteName + "/" + Name;

    /// <summary>
    /// "/dir" for a virtual directory, "/" for a site.
    /// </summary>
    public string VirtualPath => string.IsNullOrEmpty(ParentSiteName) ? "/" : "/" + Name;
}
