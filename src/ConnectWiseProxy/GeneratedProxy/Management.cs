
/*
 * Maps a JSON settings object with three required nested references, a run time and optional
 * schedule fields. The attributes decide, key by key, whether a missing or null value fails
 * deserialization, is written as null, or is left out.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class Management
    {
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// AddedConfigurationStatus, DeletedConfigurationStatus and IntegratorLogin are all
        /// Required.Always, so incoming JSON without any one of them, or with null for it, fails to
        /// deserialize. Each starts as a new empty object so a freshly built Management can be
        /// serialized.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("addedConfigurationStatus", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public ConfigurationStatusReference AddedConfigurationStatus { get; set; } = new ConfigurationStatusReference();

        [global::Newtonsoft.Json.JsonProperty("deletedConfigurationStatus", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public ConfigurationStatusReference DeletedConfigurationStatus { get; set; } = new ConfigurationStatusReference();

        [global::Newtonsoft.Json.JsonProperty("integratorLogin", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public IntegratorLoginReference IntegratorLogin { get; set; } = new IntegratorLoginReference();

        /// <summary>
        /// A DateTimeOffset struct is never null, so an unset RunTime is written as
        /// default(DateTimeOffset), the minimum value, rather than being left out.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("runTime", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset RunTime { get; set; }

        /// <summary>
        /// AllowNull without Ignore means this key is always written, as
        /// "scheduleExecutiveSummaryReportFlag": null when unset, and incoming JSON must contain
        /// it.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("scheduleExecutiveSummaryReportFlag", Required = global::Newtonsoft.Json.Required.AllowNull)]
        public bool? ScheduleExecutiveSummaryReportFlag { get; set; }

        /// <summary>
        /// The Day, Hour and Minute values are optional nullable ints that are left out when null;
        /// no range is checked here, so values such as 25 or -1 pass through unchanged.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("executiveSummaryReportScheduleDay", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ExecutiveSummaryReportScheduleDay { get; set; }

        [global::Newtonsoft.Json.JsonProperty("executiveSummaryReportScheduleHour", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ExecutiveSummaryReportScheduleHour { get; set; }

        [global::Newtonsoft.Json.JsonProperty("executiveSummaryReportScheduleMinute", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ExecutiveSummaryReportScheduleMinute { get; set; }

        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Gives a non-null dictionary on first read; the serializer fills it with incoming
            // keys that match no property and writes them back out.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }
}
