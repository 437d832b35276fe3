/*
 * Base for Intune app update bodies that change only the install command line and display version.
 * Each subclass must supply its "@odata.type" string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public abstract class IntuneAppUpdateBase
    {
        /// <summary>
        /// Abstract and get-only, so every concrete update type must fix its own type string.
        /// </summary>
        [JsonProperty("@odata.type")]
        public abstract string OdataType { get; }

        [JsonProperty("installCommandLine")]
        public string InstallCommandLine { get; set; }

        [JsonProperty("displayVersion")]
        public string DisplayVersion { get; set; }
    }
}
