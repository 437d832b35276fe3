using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A web site: the root virtual directory of a site, with the site-level settings.
/// </summary>
public class WebSite : WebVirtualDirectory
{
    /// <summary>The IIS site name.</summary>
    public string SiteId { get; set; }
    /// <summary>The IIS site's numeric id.</summary>
    public long IisId { get; set; }
    public string SiteIPAddress { get; set; }
    public bool IsDedicatedIP { get; set; }
    public ServerState SiteState { get; set; }
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string[] CustomErrors { get; set; }
    public bool SecuredFoldersInstalled { get; set; }
    public bool SniEnabled { get; set; }
    public string PhpSessionsAndErrorPath { get; set; }
    public bool EnableSiteLevelPhpSessions { get; set; }
    public bool EnableSiteLevelPhpErrorLogs { get; set; }
}
