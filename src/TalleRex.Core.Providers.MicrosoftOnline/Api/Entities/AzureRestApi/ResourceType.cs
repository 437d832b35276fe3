/*
 * Maps one resource type of a provider and picks an API version from its list.
 */
using System.Linq;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class ResourceType
{
    [JsonProperty("resourceType")] public string Type { get; set; }

    [JsonProperty("locations")] public string[]? Locations { get; set; }

    [JsonProperty("apiVersions")] public string[]? ApiVersions { get; set; }

    /// <summary>
    /// This takes the first version that has no "-preview" in any case, or else the first version
    /// of any kind. For ["x-preview", "y"] it gives "y", and null or empty ApiVersions gives null.
    /// The result depends on list order alone.
    /// </summary>
    [JsonIgnore]
    public string? LastApiVersion =>
        ApiVersions?.FirstOrDefault(v => v != null && v.IndexOf("-preview", StringComparison.OrdinalIgnoreCase) < 0) ??
        ApiVersions?.FirstOrDefault();
}

public class AliasType
{
    [JsonProperty("name")] public string? Name { get; set; }
}
