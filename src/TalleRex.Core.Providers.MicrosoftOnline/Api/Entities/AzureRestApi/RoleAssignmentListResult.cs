/*
 * Holds one page of role assignments from "value", with the optional "nextLink" string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class RoleAssignmentListResult
{
    [JsonProperty("nextLink")] public string? NextLink { get; set; }

    [JsonProperty("value")] public RoleAssignment[]? RoleAssignments { get; set; }
}
