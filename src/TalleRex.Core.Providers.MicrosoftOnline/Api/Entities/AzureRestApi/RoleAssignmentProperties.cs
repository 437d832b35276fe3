/*
 * Maps a role assignment's principal and role definition ids.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class RoleAssignmentProperties
{
    [JsonProperty("principalId")] public string? PrincipalId { get; set; }

    [JsonProperty("roleDefinitionId")] public string? RoleDefinitionId { get; set; }
    /// <summary>
    /// This has no JsonProperty, so Newtonsoft.Json binds it by its own name, "RoleName".
    /// </summary>
    public string? RoleName { get; set; }
}
