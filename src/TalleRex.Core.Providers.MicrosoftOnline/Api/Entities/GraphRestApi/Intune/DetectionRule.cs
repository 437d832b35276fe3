/*
 * Models one Intune app detection rule read from Graph: its OData type, signature and 32-bit
 * options, and script content.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class DetectionRule
    {
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }
        [JsonProperty("enforceSignatureCheck")]
        public bool EnforceSignatureCheck { get; set; }
        [JsonProperty("runAs32Bit")]
        public bool RunAs32Bit { get; set; }
        [JsonProperty("scriptContent")]
        public string ScriptContent { get; set; }
    }
}
