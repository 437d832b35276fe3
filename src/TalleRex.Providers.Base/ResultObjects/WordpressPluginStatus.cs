namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// One WordPress plugin: its status, version and available update.
/// </summary>
public class WordpressPluginStatus
{
    public string Name { get; set; }
    public string Status { get; set; }
    public string Update { get; set; }
    public string Version { get; set; }
}
