/*
 * Carries only the "id" of a referenced resource, such as a security group.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class SubnetResourceReference
{
    [JsonProperty("id")] public string Id { get; set; }
}
