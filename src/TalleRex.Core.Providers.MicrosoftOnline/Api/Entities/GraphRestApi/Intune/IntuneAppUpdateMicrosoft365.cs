/*
 * Builds the request body for updating a Microsoft 365 apps suite in Intune. It stands alone
 * instead of deriving from IntuneAppUpdateBase, because it sends the display name, description,
 * notes and suite options rather than command lines. The defaults match the create body except for
 * the default file format, and description and notes default to empty strings that are still
 * written.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class IntuneAppUpdateMicrosoft365
    {
        /// <summary>
        /// Fixed to officeSuiteApp, so an update body cannot change the app's type.
        /// </summary>
        [JsonProperty("@odata.type")]
        public string OdataType => "#microsoft.graph.officeSuiteApp";

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("isFeatured")]
        public bool IsFeatured { get; set; }

        [JsonProperty("autoAcceptEula")]
        public bool AutoAcceptEula { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; } = "";

        /// <summary>
        /// Starts as a new instance, so the key is present unless it is explicitly set to null.
        /// </summary>
        [JsonProperty("excludedApps")]
        public ExcludedApps ExcludedApps { get; set; } = new ExcludedApps();

        [JsonProperty("installProgressDisplayLevel")]
        public string InstallProgressDisplayLevel { get; set; } = "none";

        [JsonProperty("localesToInstall")]
        public string[] LocalesToInstall { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; } = "";

        /// <summary>
        /// This default differs from the create body, which uses "notConfigured", so an update sets
        /// the Open XML format unless a caller overrides it.
        /// </summary>
        [JsonProperty("officeSuiteAppDefaultFileFormat")]
        public string OfficeSuiteAppDefaultFileFormat { get; set; } = "officeOpenXMLFormat";

        [JsonProperty("productIds")]
        public string[] ProductIds { get; set; }

        [JsonProperty("shouldUninstallOlderVersionsOfOffice")]
        public bool ShouldUninstallOlderVersionsOfOffice { get; set; } = true;

        [JsonProperty("targetVersion")]
        public string TargetVersion { get; set; } = "";

        [JsonProperty("updateChannel")]
        public string UpdateChannel { get; set; } = "current";

        [JsonProperty("useSharedComputerActivation")]
        public bool UseSharedComputerActivation { get; set; }
    }
}
