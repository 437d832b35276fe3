/*
 * Moves one adjustment record to and from JSON through Newtonsoft.Json, each property bound to the
 * member name in its attribute. Reading enforces the Required rules and keeps unnamed members in
 * AdditionalProperties. Writing skips properties that hold null, but NullValueHandling cannot drop
 * the non-nullable Id and EffectiveDate.
 */
#pragma warning disable // Disable all warnings

namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class Adjustment
    {
        /// <summary>
        /// Id is a plain int, so it can never be null: under default serializer settings a new
        /// object writes "id":0, and an explicit JSON null for "id" fails the read because of
        /// DisallowNull.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
        
        /// <summary>
        /// Required.Default on a nullable double lets "amount" be absent or null on read, and a
        /// null Amount is left out of the written JSON.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("amount", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Amount { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("description", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("effectiveDate", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset EffectiveDate { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("agreementId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? AgreementId { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("customFields", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.ICollection<CustomFieldValue> CustomFields { get; set; }

        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // The getter creates an empty dictionary on first use, even after the setter stores
            // null, so callers never see null; unknown members land here on read and are written
            // back, keeping fields this class does not name.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}

#pragma warning restore  // Enable all warnings
