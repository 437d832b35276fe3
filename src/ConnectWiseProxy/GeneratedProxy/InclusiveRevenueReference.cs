/*
 * Carries an id with revenue, cost, margin and percentage figures as JSON. Every figure is
 * nullable and optional, so an absent field and a JSON null both read as null, and nulls are left
 * out on write. Values are stored as received: nothing here derives margin or percentage from
 * revenue and cost.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class InclusiveRevenueReference
    {
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }

        /// <summary>
        /// For example, {"revenue": 100, "cost": null} gives Revenue 100, with Id, Cost, Margin and
        /// Percentage null. Writing it back emits only "revenue".
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("revenue", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Revenue { get; set; }

        [global::Newtonsoft.Json.JsonProperty("cost", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Cost { get; set; }

        [global::Newtonsoft.Json.JsonProperty("margin", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Margin { get; set; }

        [global::Newtonsoft.Json.JsonProperty("percentage", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Percentage { get; set; }

        /// <summary>
        /// Unlike the figures, "_info" uses DisallowNull, so an explicit JSON null here throws on
        /// read, while an absent field leaves it null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }
}
