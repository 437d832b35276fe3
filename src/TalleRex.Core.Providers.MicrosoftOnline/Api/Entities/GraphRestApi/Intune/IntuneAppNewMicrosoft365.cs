/*
 * Builds the request body for creating a Microsoft 365 apps suite in Intune. The defaults
 * configure a current-channel, x64 install with no progress display, removal of older Office
 * versions and no default file format. Callers usually need to supply only the locales and product
 * ids.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class IntuneAppNewMicrosoft365 : IntuneAppNewBase
    {
        [JsonProperty("@odata.type")]
        public override string OdataType => "#microsoft.graph.officeSuiteApp";

        [JsonProperty("autoAcceptEula")]
        public bool AutoAcceptEula { get; set; }

        /// <summary>
        /// Starts as a new instance, so the key is always present unless a caller sets it to null.
        /// </summary>
        [JsonProperty("excludedApps")]
        public ExcludedApps ExcludedApps { get; set; } = new ExcludedApps();

        [JsonProperty("installProgressDisplayLevel")]
        public string InstallProgressDisplayLevel { get; set; } = "none";

        [JsonProperty("localesToInstall")]
        public string[] LocalesToInstall { get; set; }

        /// <summary>
        /// Setting this to null removes the key from the JSON, whereas the default writes "x64".
        /// </summary>
        [JsonProperty("officePlatformArchitecture", NullValueHandling = NullValueHandling.Ignore)]
        public string OfficePlatformArchitecture { get; set; } = "x64";

        [JsonProperty("officeSuiteAppDefaultFileFormat")]
        public string OfficeSuiteAppDefaultFileFormat { get; set; } = "notConfigured";

        [JsonProperty("productIds")]
        public string[] ProductIds { get; set; }

        [JsonProperty("shouldUninstallOlderVersionsOfOffice")]
        public bool ShouldUninstallOlderVersionsOfOffice { get; set; } = true;

        /// <summary>
        /// An empty string is still written, because no attribute omits it; only null values are
        /// candidates for omission.
        /// </summary>
        [JsonProperty("targetVersion")]
        public string TargetVersion { get; set; } = "";

        [JsonProperty("updateChannel")]
        public string UpdateChannel { get; set; } = "current";

        [JsonProperty("useSharedComputerActivation")]
        public bool UseSharedComputerActivation { get; set; }
    }
}
