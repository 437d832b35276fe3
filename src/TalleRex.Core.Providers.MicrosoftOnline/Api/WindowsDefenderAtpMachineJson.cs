using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// A device as the Defender for Endpoint API (api/machines) returns it.
    /// </summary>
    public class WindowsDefenderAtpMachineJson
    {
        [JsonProperty("id")] public string Id { get; set; }
        [JsonProperty("computerDnsName")] public string ComputerDnsName { get; set; }
        [JsonProperty("firstSeen")] public DateTime? FirstSeen { get; set; }
        [JsonProperty("lastSeen")] public DateTime? LastSeen { get; set; }
        [JsonProperty("osPlatform")] public string OsPlatform { get; set; }
        [JsonProperty("osProcessor")] public string OsProcessor { get; set; }
        [JsonProperty("osBuild")] public long? OsBuild { get; set; }
        [JsonProperty("lastIpAddress")] public string LastIpAddress { get; set; }
        [JsonProperty("lastExternalIpAddress")] public string LastExternalIpAddress { get; set; }
        [JsonProperty("healthStatus")] public string HealthStatus { get; set; }
        [JsonProperty("rbacGroupId")] public long? RbacGroupId { get; set; }
        [JsonProperty("rbacGroupName")] public string RbacGroupName { get; set; }
        [JsonProperty("riskScore")] public string RiskScore { get; set; }
        [JsonProperty("exposureLevel")] public string ExposureLevel { get; set; }
        [JsonProperty("isAadJoined")] public bool? IsAadJoined { get; set; }
        [JsonProperty("aadDeviceId")] public string AadDeviceId { get; set; }
        [JsonProperty("machineTags")] public string[] MachineTags { get; set; }
        [JsonProperty("ipAddresses")] public WindowsDefenderAtpMachineIpAddressJson[] IpAddresses { get; set; }
    }
}
