/*
 * Maps one value tied to a configuration type question, pointing at both the type and the question
 * through reference objects. It also carries ConnectWiseId strings and integer ids for a parent
 * and a grandparent. Value is the only property that must appear and be non-null. The others may
 * be missing, and nullable ones are omitted from output when null. Unmatched JSON members are kept
 * in AdditionalProperties.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    using System = global::System;

    /// <summary>ConfigurationTypeQuestionValue Schema</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ConfigurationTypeQuestionValue
    {
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        [global::Newtonsoft.Json.JsonPropertyAttribute("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("configurationType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ConfigurationTypeReference ConfigurationType { get; set; }

        /// <summary>
        /// Question here is a ConfigurationTypeQuestionReference, not text as in
        /// ConfigurationTypeQuestion. A null is left out on write and rejected if present in input.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("question", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ConfigurationTypeQuestionReference Question { get; set; }

        /// <summary>
        /// Every incoming object must include a non-null "value", and with default settings writing
        /// a null Value throws. A new object therefore needs Value set before it is serialized,
        /// even to an empty string, which model validation accepts.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("value", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Value { get; set; }

        /// <summary>
        /// DefaultFlag has three states, true, false or null, and null leaves the key out when
        /// writing.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("defaultFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DefaultFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("inactiveFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InactiveFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("parentConnectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParentConnectWiseId { get; set; }

        /// <summary>
        /// ParentId and GrandParentId are nullable ints under Default, so JSON null is accepted for
        /// them. An explicit null for ParentConnectWiseId or GrandParentConnectWiseId throws under
        /// DisallowNull.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("parentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ParentId { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("grandParentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GrandParentId { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("grandParentConnectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GrandParentConnectWiseId { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // The dictionary is created on first get. An unknown member read from JSON, such as
            // "extra": 1, ends up here under the key "extra" and is written back on serialization.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }

}

#pragma warning restore  // Enable all warnings
