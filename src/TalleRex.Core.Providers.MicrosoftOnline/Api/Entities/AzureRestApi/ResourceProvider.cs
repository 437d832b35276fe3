/*
 * Maps a resource provider's id, namespace, resource types and registration state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class ResourceProvider
{
    [JsonProperty("id")] public string? Id { get; set; }

    [JsonProperty("namespace")] public string? NameSpace { get; set; }

    [JsonProperty("resourceTypes")] public ResourceType[]? ResourceTypes { get; set; }

    /// <summary>
    /// StringEnumConverter reads the state from its name text instead of a number, so a name with
    /// no matching enum member fails deserialization.
    /// </summary>
    [JsonProperty("registrationState")]
    [JsonConverter(typeof(StringEnumConverter))]
    public RegistrationState RegistrationState { get; set; }
}
