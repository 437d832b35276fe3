namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// The WordPress install of a site: its version, the latest one and its plugins.
/// </summary>
public class WordpressInfo
{
    public string SiteId { get; set; }
    public string SiteName { get; set; }
    public string Version { get; set; }
    public string LatestVersion { get; set; }
    public WordpressPluginStatus[] Plugins { get; set; }
    public string PhpVersion { get; set; }
}
