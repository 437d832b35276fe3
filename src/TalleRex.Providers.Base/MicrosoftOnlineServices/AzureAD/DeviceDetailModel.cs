using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The device a sign-in came from.
/// </summary>
public class DeviceDetailModel
{
    [JsonProperty("browser")] public string Browser { get; set; }
    [JsonProperty("deviceId")] public string DeviceId { get; set; }
    [JsonProperty("displayName")] public string DisplayName { get; set; }
    [JsonProperty("isCompliant")] public bool? IsCompliant { get; set; }
    [JsonProperty("isManaged")] public bool? IsManaged { get; set; }
    [JsonProperty("operatingSystem")] public string OperatingSystem { get; set; }
    [JsonProperty("trustType")] public string TrustType { get; set; }
}
