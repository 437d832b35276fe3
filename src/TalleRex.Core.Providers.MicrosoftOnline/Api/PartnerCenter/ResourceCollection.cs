using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter;

/// <summary>
/// A list answer of the partner API: the items of one response.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class ResourceCollection<T>
{
    public ResourceCollection() { }

    public ResourceCollection(IEnumerable<T> items) { Items = items; }

    public IEnumerable<T> Items { get; set; } = [];
}
