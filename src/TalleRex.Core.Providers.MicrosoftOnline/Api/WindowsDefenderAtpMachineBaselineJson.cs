using Newtonsoft.Json;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// A device with its default baseline: what api/machines says of it, its OS build, the counts of pending
    /// updates by kind, the critical software it is exposed through and the baseline settings it misses.
    /// No single Defender for Endpoint call answers this; GetMachineDefaultBaseline puts it together. A count
    /// stays null where the API reports nothing of that kind.
    /// </summary>
    public class WindowsDefenderAtpMachineBaselineJson : WindowsDefenderAtpMachineJson
    {
        [JsonProperty("onboardingStatus")] public string OnboardingStatus { get; set; }
        [JsonProperty("osVersion")] public string OsVersion { get; set; }

        [JsonIgnore] public WindowsDefenderAtpOsBuildJson OsBuildJson { get; set; }

        [JsonIgnore] public int? ExposedCriticalSoftwareUpdates { get; set; }
        [JsonIgnore] public int? NewFeaturesUpdates { get; set; }
        [JsonIgnore] public int? NoPatchUpdates { get; set; }
        [JsonIgnore] public int? OtherUpdates { get; set; }
        [JsonIgnore] public int? RegularSecurityIntelPlatformUpdates { get; set; }
        [JsonIgnore] public int? RegularSecurityIntelligenceUpdates { get; set; }
        [JsonIgnore] public int? ReliabilityUpdates { get; set; }
        [JsonIgnore] public int? SecurityPatchesProviderUpdates { get; set; }
        [JsonIgnore] public int? UpgradePackageUpdates { get; set; }

        [JsonIgnore] public List<DefenderExposedSoftware> ExposedSoftware { get; set; } = new();
        [JsonIgnore] public List<DefenderKnownIssue> KnownIssues { get; set; } = new();
    }

    /// <summary>A device's OS build: the version text (e.g. 10.0.22631.4317) and the build number when known.</summary>
    public class WindowsDefenderAtpOsBuildJson
    {
        public string OsBuild { get; set; }
        public long? OsBuildId { get; set; }
    }

    /// <summary>One weakness (CVE) of one product on one device (api/vulnerabilities/machinesVulnerabilities).</summary>
    public class WindowsDefenderAtpMachineVulnerabilityJson
    {
        [JsonProperty("machineId")] public string MachineId { get; set; }
        [JsonProperty("cveId")] public string CveId { get; set; }
        [JsonProperty("productName")] public string ProductName { get; set; }
        [JsonProperty("productVendor")] public string ProductVendor { get; set; }
        [JsonProperty("productVersion")] public string ProductVersion { get; set; }
        [JsonProperty("fixingKbId")] public string FixingKbId { get; set; }
        [JsonProperty("severity")] public string Severity { get; set; }
    }

    /// <summary>One security configuration assessed on one device (api/machines/baselineComplianceAssessmentByMachine).</summary>
    public class WindowsDefenderAtpBaselineAssessmentJson
    {
        [JsonProperty("deviceId")] public string DeviceId { get; set; }
        [JsonProperty("configurationId")] public string ConfigurationId { get; set; }
        [JsonProperty("profileId")] public string ProfileId { get; set; }
        [JsonProperty("isApplicable")] public bool? IsApplicable { get; set; }
        [JsonProperty("isCompliant")] public bool? IsCompliant { get; set; }
    }
}
