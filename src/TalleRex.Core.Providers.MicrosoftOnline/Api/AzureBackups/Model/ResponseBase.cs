/*
 * Shared JSON shapes: ResponseBase reads a list from "value", and EntityBase reads id, name, type
 * and typed "properties".
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class ResponseBase<T>
{
    [JsonProperty("value")] public T Value { get; set; }
}

public class EntityBase<T>
{
    [JsonProperty("id")] public string Id { get; set; }
    [JsonProperty("name")] public string Name { get; set; }
    [JsonProperty("type")] public string Type { get; set; }
    [JsonProperty("properties")] public T Properties { get; set; }
}
