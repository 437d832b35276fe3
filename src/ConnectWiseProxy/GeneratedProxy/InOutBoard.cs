
/*
 * Models one in/out board entry for a member as JSON: who (Member), their status (InOutType), when
 * they return (DateBack) and free text. Deserialization throws unless "dateBack", "member" and
 * "inOutType" are all present and non-null, while the other mapped fields may be absent. Member
 * and InOutType start as new empty instances, so a freshly built entry already has non-null
 * references before it is written.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class InOutBoard
    {
        /// <summary>
        /// Backing field for AdditionalProperties; it stays null until the getter is first read.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        /// <summary>
        /// Unique identifier for each record.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Additional place the member has went.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("additionalInfo", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Date the member will will return from their appointment.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("dateBack", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.DateTimeOffset DateBack { get; set; }

        /// <summary>
        /// String-to-string map read from the "_info" object. If it is absent the property stays
        /// null, and a JSON null throws because of DisallowNull.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// Collects every JSON property that has no mapped member on read and writes those entries
        /// back as top-level properties, so unknown fields survive a round trip.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Assigning null is allowed; the next get then creates a new empty dictionary.
            set { _additionalProperties = value; }
        }

        /// <summary>
        /// Member's name.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("member", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public MemberReference Member { get; set; } = new MemberReference();
    
        /// <summary>
        /// Member's Status (i.e.. in office, out of office)
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("inOutType", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public InOutTypeReference InOutType { get; set; } = new InOutTypeReference();
    
    }
}
