/*
 * Models Graph Windows feature update profiles: a list wrapper with inherited error fields, and
 * per-profile id, name and target version.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class GraphWindowsFeatureUpdateProfiles : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("value")]
        public List<GraphWindowsFeatureUpdateProfile> Value { get; set; }
    }

    public class GraphWindowsFeatureUpdateProfile
    {
        /// <summary>
        /// A null id or version is left out when serializing, so the same class can build a request
        /// body that carries only a display name.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string? Id { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("featureUpdateVersion", NullValueHandling = NullValueHandling.Ignore)]
        public string? FeatureUpdateVersion { get; set; }
    }
}
