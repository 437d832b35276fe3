namespace TalleRex.Providers.Base.Web;

/// <summary>
/// The HSTS settings of a site (IIS system.applicationHost/sites/site/hsts).
/// </summary>
public class WebSiteHSTSSetting
{
    public bool Enabled { get; set; }
    public int MaxAge { get; set; }
    public bool IncludeSubDomains { get; set; }
    public bool RedirectHttpToHttps { get; set; }
    public bool Preload { get; set; }
}
