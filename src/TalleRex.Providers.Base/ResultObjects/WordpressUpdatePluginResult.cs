using Newtonsoft.Json;

namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// One entry of WP-CLI's "plugin update --format=json" output.
/// </summary>
public class WordpressUpdatePluginResult
{
    public string Name { get; set; }

    [JsonProperty("old_version")]
    public string OldVersion { get; set; }

    [JsonProperty("new_version")]
    public string NewVersion { get; set; }

    public string Status { get; set; }
}
