using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter;

/// <summary>
/// A page of a list that is read page by page; ContinuationToken (null or empty on the last page) asks for the next one.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class SeekBasedResourceCollection<T> : ResourceCollection<T>
{
    public string ContinuationToken { get; set; }
}
