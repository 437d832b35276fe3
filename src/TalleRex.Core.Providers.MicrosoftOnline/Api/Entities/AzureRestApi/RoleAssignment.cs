using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// A role assignment (Microsoft.Authorization/roleAssignments).
/// </summary>
public class RoleAssignment
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("type")] public string? Type { get; set; }
    [JsonProperty("properties")] public RoleAssignmentProperties? Properties { get; set; }
}
