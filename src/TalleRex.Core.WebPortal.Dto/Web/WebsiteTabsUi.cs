namespace TalleRex.Core.WebPortal.Dto.Web;

/// <summary>
/// Values index website tabs; renumbering changes which tab a stored value opens.
/// </summary>
public enum WebsiteTabsUi
{
    HomeFolder = 0,
    WebsitePointers = 1,
    VirtualDirectories = 2,
    SecuredFolders = 3,
    Extensions = 4,
    CustomErrors = 5,
    CustomHeaders = 6,
    WebDeployPublishing = 7,
    UrlRewrite = 8,
    MimeTypes = 9,
    WebManagement = 10,
    Ssl = 11,
    AntiVirus = 12,
    WordPress = 13,
    IPAccess = 14,
    /// <summary>Tabs that the tab bar shows only for a package with their quota (WebsiteTabs.IsTabEnabled).</summary>
    Aliases = 15,
    Directories = 16,
    Headers = 17,
    Redirects = 18,
    Restrictions = 19,
    SecureSockets = 20,
    Webmail = 21,
    WordpressPlugins = 22,
    WordpressThemes = 23,
    Metrics = 24
}
