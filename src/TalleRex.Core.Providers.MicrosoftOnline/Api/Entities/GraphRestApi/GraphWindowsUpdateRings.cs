/*
 * Models Graph Windows update rings both as a read response and as a request body. The list
 * wrapper inherits HTTP error fields. Optional settings ignore nulls when written, so a body built
 * from GraphWindowsUpdateRing sends only the fields that were set.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class GraphWindowsUpdateRings : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("value")]
        public List<GraphWindowsUpdateRing> Value { get; set; }
    }

    public class GraphWindowsUpdateRing
    {
        /// <summary>
        /// Fixed value with no setter: it is always written into request bodies, and Newtonsoft
        /// skips it when reading because there is nothing to assign.
        /// </summary>
        [JsonProperty("@odata.type")]
        public string ODataType { get { return "#microsoft.graph.windowsUpdateForBusinessConfiguration"; } }
        /// <summary>
        /// Left out when null, so a body built without an id carries no id field.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string? Id { get; set; }
        /// <summary>
        /// Unlike the other settings, a null display name is still written, as an explicit JSON
        /// null.
        /// </summary>
        [JsonProperty("displayName")]
        public string? DisplayName { get; set; }
        [JsonProperty("qualityUpdatesDeferralPeriodInDays", NullValueHandling = NullValueHandling.Ignore)]
        public int? QualityUpdatesDeferralPeriodInDays { get; set; }
        /// <summary>
        /// Day counts stay null when not set and are then omitted, so a body that does not set them
        /// sends no zero values for them.
        /// </summary>
        [JsonProperty("featureUpdatesDeferralPeriodInDays", NullValueHandling = NullValueHandling.Ignore)]
        public int? FeatureUpdatesDeferralPeriodInDays { get; set; }
        /// <summary>
        /// Nullable with nulls ignored like the values above, so an update that does not set them
        /// leaves the rings paused or unpaused as they are.
        /// </summary>
        [JsonProperty("qualityUpdatesPaused", NullValueHandling = NullValueHandling.Ignore)]
        public bool? QualityUpdatesPaused { get; set; }
        [JsonProperty("featureUpdatesPaused", NullValueHandling = NullValueHandling.Ignore)]
        public bool? FeatureUpdatesPaused { get; set; }
        [JsonProperty("automaticUpdateMode", NullValueHandling = NullValueHandling.Ignore)]
        public string? AutomaticUpdateMode { get; set; }
        [JsonProperty("deadlineForFeatureUpdatesInDays", NullValueHandling = NullValueHandling.Ignore)]
        public int? DeadlineForFeatureUpdatesInDays { get; set; }
        [JsonProperty("deadlineForQualityUpdatesInDays", NullValueHandling = NullValueHandling.Ignore)]
        public int? DeadlineForQualityUpdatesInDays { get; set; }
        [JsonProperty("deadlineGracePeriodInDays", NullValueHandling = NullValueHandling.Ignore)]
        public int? DeadlineGracePeriodInDays { get; set; }
        /// <summary>
        /// Active hours are kept as the strings Graph uses rather than parsed into times.
        /// </summary>
        [JsonProperty("activeHoursStart", NullValueHandling = NullValueHandling.Ignore)]
        public string? ActiveHoursStart { get; set; }
        [JsonProperty("activeHoursEnd", NullValueHandling = NullValueHandling.Ignore)]
        public string? ActiveHoursEnd { get; set; }
    }
}
