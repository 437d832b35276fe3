/*
 * Models a Graph page of Windows Autopilot deployment profiles for Newtonsoft.Json.
 * GraphWindowsAutopilotProfiles holds the page and its paging link, and it inherits HTTP error
 * fields from RestApiErrorModel. Each GraphWindowsAutopilotProfileItem holds the profile settings
 * and a nested out-of-box experience block. When Graph returns assignments inline, they are read
 * into GraphWindowsAutopilotProfileAssignmentItem entries.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class GraphWindowsAutopilotProfiles : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.count")]
        public long OdataCount { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphWindowsAutopilotProfileItem[] Items { get; set; }
    }

    public class GraphWindowsAutopilotProfileItem
    {
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("locale")]
        public string Locale { get; set; }
        /// <summary>
        /// Timestamps stay as the raw strings Graph sends, so no date parsing or time zone
        /// conversion happens here.
        /// </summary>
        [JsonProperty("createdDateTime")]
        public string CreatedDateTime { get; set; }
        [JsonProperty("lastModifiedDateTime")]
        public string LastModifiedDateTime { get; set; }
        [JsonProperty("outOfBoxExperienceSetting")]
        public GraphWindowsAutopilotProfileItemOutOfBoxExperienceSetting OutOfBoxExperienceSetting { get; set; }
        /// <summary>
        /// Plain bools read as false when the JSON leaves them out, so an absent field and an
        /// explicit false look the same.
        /// </summary>
        [JsonProperty("hardwareHashExtractionEnabled")]
        public bool HardwareHashExtractionEnabled { get; set; }
        [JsonProperty("deviceNameTemplate")]
        public string DeviceNameTemplate { get; set; }
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }
        [JsonProperty("preprovisioningAllowed")]
        public bool PreprovisioningAllowed { get; set; }
        [JsonProperty("roleScopeTagIds")]
        public string[] RoleScopeTagIds { get; set; }
        [JsonProperty("managementServiceAppId")]
        public string ManagementServiceAppId { get; set; }
        /// <summary>
        /// Nullable, unlike the other flags, so a response without this field leaves it null rather
        /// than false.
        /// </summary>
        [JsonProperty("hybridAzureADJoinSkipConnectivityCheck")]
        public bool? HybridAzureADJoinSkipConnectivityCheck { get; set; }
        /// <summary>
        /// Filled only when the response includes assignments inline; otherwise both this and
        /// Assignments stay null.
        /// </summary>
        [JsonProperty("assignments@odata.context")]
        public string AssignmentsOdataContext { get; set; }
        [JsonProperty("assignments")]
        public GraphWindowsAutopilotProfileAssignmentItem[] Assignments { get; set; }
    }

    /// <summary>
    /// Out-of-box experience options nested in each profile; userType and deviceUsageType stay as
    /// Graph's strings.
    /// </summary>
    public class GraphWindowsAutopilotProfileItemOutOfBoxExperienceSetting
    {
        [JsonProperty("privacySettingsHidden")]
        public bool PrivacySettingsHidden { get; set; }
        [JsonProperty("eulaHidden")]
        public bool EulaHidden { get; set; }
        [JsonProperty("userType")]
        public string UserType { get; set; }
        [JsonProperty("deviceUsageType")]
        public string DeviceUsageType { get; set; }
        [JsonProperty("keyboardSelectionPageSkipped")]
        public bool KeyboardSelectionPageSkipped { get; set; }
        [JsonProperty("escapeLinkHidden")]
        public bool EscapeLinkHidden { get; set; }
    }
}
