/*
 * Holds one page of role definitions from "value", with the optional "nextLink" string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class RoleDefinitionListResult
{
    [JsonProperty("nextLink")] public string? NextLink { get; set; }

    [JsonProperty("value")] public RoleDefinition[]? RoleDefinitions { get; set; }
}
