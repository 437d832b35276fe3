
/*
 * Holds system information as JSON: version, cloud flag and region, server time zone, license bits
 * and a workflow record limit. Every mapped field is optional on read, but none may be an explicit
 * JSON null, since each uses DisallowNull. IsCloud and MaxWorkFlowRecordsAllowed are value types,
 * so when absent they read as false and 0 and are always written on output. LicenseBits stays null
 * rather than empty when the array is absent. Any JSON property the class does not map lands in
 * AdditionalProperties and is written back out.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class Info
    {
        /// <summary>
        /// Filled lazily by the AdditionalProperties getter; it is null until first read.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        /// <summary>
        /// Current Version Number
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("version", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Version { get; set; }

        /// <summary>
        /// Confirms if system is in a cloud server.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("isCloud", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsCloud { get; set; }

        /// <summary>
        /// Current Server Time Zone.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("serverTimeZone", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServerTimeZone { get; set; }

        /// <summary>
        /// List of companies valid license bits.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("licenseBits", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.ICollection<LicenseBit> LicenseBits { get; set; }

        /// <summary>
        /// Confirms Cloud Region
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("cloudRegion", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CloudRegion { get; set; }

        /// <summary>
        /// The Maximum Number of workflow records allowed
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("maxWorkFlowRecordsAllowed", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int MaxWorkFlowRecordsAllowed { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Creates the dictionary on first access, so callers and the serializer can add
            // entries without a null check.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Replacing it with null is allowed; the next get makes a fresh empty dictionary.
            set { _additionalProperties = value; }
        }
    
    }
}
