using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// A role definition (Microsoft.Authorization/roleDefinitions).
/// </summary>
public class RoleDefinition
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("type")] public string? Type { get; set; }
    [JsonProperty("properties")] public RoleDefinitionProperties? Properties { get; set; }
}
