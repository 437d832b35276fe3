/*
 * Maps a JSON object of string fields plus one integer status id for Newtonsoft.Json, with
 * undeclared keys kept in AdditionalProperties.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ManagedInformation
    {
        /// <summary>
        /// Each string key here is optional on input but may not be an explicit null, and it is
        /// left out of the output while the property is null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("managementSolutionName", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ManagementSolutionName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("managedIdentifier", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ManagedIdentifier { get; set; }

        [global::Newtonsoft.Json.JsonProperty("type", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Type { get; set; }

        [global::Newtonsoft.Json.JsonProperty("level", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Level { get; set; }

        /// <summary>
        /// Both "...MatchingOn" values are carried as plain strings, so nothing in this class
        /// checks them against a fixed set of values.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("childConfigurationsMatchingOn", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ChildConfigurationsMatchingOn { get; set; }

        [global::Newtonsoft.Json.JsonProperty("inactivateConfigurationsMatchingOn", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InactivateConfigurationsMatchingOn { get; set; }

        /// <summary>
        /// Non-nullable int: if the key is absent the value stays 0, and 0 is still written out
        /// because Ignore only drops nulls, not default values.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("inactiveConfigurationStatusId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int InactiveConfigurationStatusId { get; set; }


        /// <summary>
        /// Stays null until AdditionalProperties is first read.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Lazy creation means a fresh instance allocates no dictionary unless something reads
            // it, and JsonExtensionData writes any entries it holds back out as top-level keys.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }
}
