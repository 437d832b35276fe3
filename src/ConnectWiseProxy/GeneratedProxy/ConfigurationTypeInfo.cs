/*
 * Holds the same id, name, flags and _info map as ConfigurationType but has no ConnectWiseId, and
 * none of its properties has to appear in input. An explicit null for a DisallowNull property
 * still fails, and unknown JSON members land in AdditionalProperties.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    using System = global::System;

    /// <summary>ConfigurationTypeInfo Schema</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ConfigurationTypeInfo
    {
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        [global::Newtonsoft.Json.JsonPropertyAttribute("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Unlike ConfigurationType.Name, Name may be missing from input, and a null Name is left
        /// out on write. An object with only Id set to 5 therefore serializes as {"id":5}.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("inactiveFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InactiveFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("systemFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SystemFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // The getter creates the dictionary on first read, so callers can add entries without
            // a null check. Assigning null just makes the next read start a fresh empty
            // dictionary.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }

}

#pragma warning restore  // Enable all warnings
