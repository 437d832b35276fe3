/*
 * Holds the result of a mass maintenance import as JSON, read and written with Newtonsoft.Json. It
 * carries two deletion counts, a message and a success flag, plus a bag for any JSON properties
 * the class does not map.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ImportMassMaintenance
    {
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        /// <summary>
        /// The property is non-nullable, so a missing "deletedContactCount" leaves 0 and cannot be
        /// told apart from a real zero. An explicit JSON null throws under DisallowNull, and the
        /// value is always written on output.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("deletedContactCount", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int DeletedContactCount { get; set; }

        [global::Newtonsoft.Json.JsonProperty("deletedCompanyCount", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int DeletedCompanyCount { get; set; }

        [global::Newtonsoft.Json.JsonProperty("message", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Message { get; set; }

        /// <summary>
        /// A response without "success" deserializes as false, the same as a reported failure.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("success", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Success { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }
}
