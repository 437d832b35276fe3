using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;

/// <summary>
/// One page of the Graph report getMicrosoft365CopilotUsageUserDetail.
/// </summary>
public class CopilotUsageUserDetails
{
    [JsonProperty("@odata.nextLink")] public string NextLink { get; set; }
    [JsonProperty("value")] public CopilotUsageUserDetailItem[] Items { get; set; }
}
