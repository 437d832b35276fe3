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
    IPAccess = 14
}
