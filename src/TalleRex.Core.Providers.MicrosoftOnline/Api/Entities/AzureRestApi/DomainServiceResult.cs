/*
 * Holds one page of domain services with the response's "nextLink" string; nothing here follows
 * that link.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class DomainServiceResult
{
    [JsonProperty("nextLink")] public string NextLink { get; set; }

    [JsonProperty("value")] public DomainService[]? DomainServices { get; set; }
}
