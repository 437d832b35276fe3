using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi;

/// <summary>
/// The error body of a failed Partner Center REST call, e.g. {"code": 600, "description": "..."}.
/// </summary>
public class PartnerCenterRestApiErrorResult
{
    [JsonProperty("code")] public int Code { get; set; }
    [JsonProperty("description")] public string? Description { get; set; }
}
