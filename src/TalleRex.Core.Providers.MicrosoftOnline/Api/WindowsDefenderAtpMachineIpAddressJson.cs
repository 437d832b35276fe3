using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// One network adapter address of a Defender for Endpoint device (its ipAddresses list).
    /// </summary>
    public class WindowsDefenderAtpMachineIpAddressJson
    {
        [JsonProperty("ipAddress")] public string IpAddress { get; set; }
        [JsonProperty("macAddress")] public string MacAddress { get; set; }
        [JsonProperty("operationalStatus")] public string OperationalStatus { get; set; }
        [JsonProperty("type")] public string Type { get; set; }
    }
}
