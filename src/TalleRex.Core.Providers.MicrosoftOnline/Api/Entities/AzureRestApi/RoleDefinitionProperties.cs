/*
 * Maps a role definition's description, role name and the scopes it can be assigned at, all
 * optional.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class RoleDefinitionProperties
{
    [JsonProperty("description")] public string? Description { get; set; }

    [JsonProperty("roleName")] public string? RoleName { get; set; }

    [JsonProperty("assignableScopes")] public string[]? AssignableScopes { get; set; }
}
