
/*
 * Maps a JSON object that links a required agreement type reference to optional integration and
 * product references, together with parent and grandparent ids and string id fields. Undeclared
 * keys are kept in AdditionalProperties so nothing is lost on a round trip.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ManagementItSolutionAgreementInterfaceParameter
    {
        /// <summary>
        /// Non-nullable, so an unset Id is still written as 0.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// The only Required.Always member: deserialization fails without a non-null
        /// "agreementType", and the empty object it starts with keeps serialization from throwing
        /// on a new instance.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("agreementType", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public AgreementTypeReference AgreementType { get; set; } = new AgreementTypeReference();

        [global::Newtonsoft.Json.JsonProperty("managedDevicesIntegration", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ManagedDevicesIntegrationReference ManagedDevicesIntegration { get; set; }

        /// <summary>
        /// ServerProduct, WorkstationProduct and SpamStatsProduct share one reference type and the
        /// same rules: they may be absent, and each is left out when null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("serverProduct", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public IvItemReference ServerProduct { get; set; }

        [global::Newtonsoft.Json.JsonProperty("workstationProduct", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public IvItemReference WorkstationProduct { get; set; }

        [global::Newtonsoft.Json.JsonProperty("spamStatsProduct", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public IvItemReference SpamStatsProduct { get; set; }

        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("parentConnectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParentConnectWiseId { get; set; }

        /// <summary>
        /// ParentId and GrandParentId are optional nullable ints; when null they are left out, so a
        /// consumer cannot tell an unset id from a key that was never sent.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("parentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ParentId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("grandParentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GrandParentId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("grandParentConnectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GrandParentConnectWiseId { get; set; }

        /// <summary>
        /// Each "...CwId" string is set on its own; nothing in this class keeps it in step with the
        /// matching reference object above.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("agrTypeCwId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AgrTypeCwId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("serverProductCwId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServerProductCwId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("workstationProductCwId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WorkstationProductCwId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("spamStatsProductCwId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SpamStatsProductCwId { get; set; }

        /// <summary>
        /// Stays null until AdditionalProperties is first read.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Lazily created on first read and filled by the serializer with any keys not declared
            // above.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }
}
