using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of deviceEnrollmentConfigurations; the client keeps only the Enrollment Status
    /// Page items (windows10EnrollmentCompletionPageConfiguration).
    /// </summary>
    public class GraphEnrollmentStatusPages : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphEnrollmentStatusPageItem[] Items { get; set; }
    }

    /// <summary>
    /// An Enrollment Status Page. Flags are nullable so an update (sent with null values
    /// ignored) changes only what is set.
    /// </summary>
    public class GraphEnrollmentStatusPageItem
    {
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("showInstallationProgress")]
        public bool? ShowInstallationProgress { get; set; }
        [JsonProperty("blockDeviceSetupRetryByUser")]
        public bool? BlockDeviceSetupRetryByUser { get; set; }
        [JsonProperty("allowDeviceResetOnInstallFailure")]
        public bool? AllowDeviceResetOnInstallFailure { get; set; }
        [JsonProperty("allowLogCollectionOnInstallFailure")]
        public bool? AllowLogCollectionOnInstallFailure { get; set; }
        [JsonProperty("customErrorMessage")]
        public string CustomErrorMessage { get; set; }
        [JsonProperty("installProgressTimeoutInMinutes")]
        public int? InstallProgressTimeoutInMinutes { get; set; }
        [JsonProperty("allowDeviceUseOnInstallFailure")]
        public bool? AllowDeviceUseOnInstallFailure { get; set; }
        [JsonProperty("selectedMobileAppIds")]
        public string[] SelectedMobileAppIds { get; set; }
        [JsonProperty("allowNonBlockingAppInstallation")]
        public bool? AllowNonBlockingAppInstallation { get; set; }
        [JsonProperty("installQualityUpdates")]
        public bool? InstallQualityUpdates { get; set; }
        [JsonProperty("trackInstallProgressForAutopilotOnly")]
        public bool? TrackInstallProgressForAutopilotOnly { get; set; }
        [JsonProperty("disableUserStatusTrackingAfterFirstUser")]
        public bool? DisableUserStatusTrackingAfterFirstUser { get; set; }
        [JsonProperty("assignments")]
        public GraphEnrollmentStatusPageAssignmentItem[] Assignments { get; set; }
    }
}
