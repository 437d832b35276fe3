using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

/// <summary>
/// An operation of a resource provider, e.g. "Microsoft.Web/sites/read", with its display texts.
/// </summary>
public class ProviderOperation
{
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("display")] public ProviderOperationDisplay? DisplayProperties { get; set; }
}

public class ProviderOperationDisplay
{
    [JsonProperty("provider")] public string? Provider { get; set; }
    [JsonProperty("resource")] public string? Resource { get; set; }
    [JsonProperty("operation")] public string? Operation { get; set; }
    [JsonProperty("description")] public string? Description { get; set; }
}
