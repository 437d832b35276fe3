/*
 * Abstract base for request bodies that create Intune apps, holding shared metadata fields; each
 * subclass fixes the OData type.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public abstract class IntuneAppNewBase
    {
        [JsonProperty("@odata.type")]
        public abstract string OdataType { get; }
        /// <summary>
        /// Typed dynamic, so any JSON-serializable value assigned here is written as is.
        /// </summary>
        [JsonProperty("displayName")]
        public dynamic? DisplayName { get; set; }
        /// <summary>
        /// The empty-string defaults mean these fields are written as "" rather than null when left
        /// unset. Developer has no default and is written as null.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; } = "";
        [JsonProperty("developer")]
        public string Developer { get; set; }
        [JsonProperty("informationUrl")]
        public string InformationUrl { get; set; } = "";
        [JsonProperty("isFeatured")]
        public bool IsFeatured { get; set; }
        [JsonProperty("notes")]
        public string Notes { get; set; } = "";
        [JsonProperty("owner")]
        public string Owner { get; set; } = "";
        [JsonProperty("privacyInformationUrl")]
        public string PrivacyInformationUrl { get; set; } = "";
        [JsonProperty("publisher")]
        public string Publisher { get; set; } = "";
        [JsonProperty("roleScopeTagIds")]
        public List<string> RoleScopeTagIds { get; set; } = new List<string>();
    }
}
