/*
 * Builds the request body for creating a WinGet store app in Intune, identified by its package
 * identifier and manifest hash, with the "@odata.type" fixed to winGetApp.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class IntuneAppNewWinStore : IntuneAppNewBase
    {
        [JsonProperty("@odata.type")]
        public override string OdataType => "#microsoft.graph.winGetApp";

        [JsonProperty("manifestHash")]
        public string ManifestHash { get; set; }

        [JsonProperty("packageIdentifier")]
        public string PackageIdentifier { get; set; }
    }
}
