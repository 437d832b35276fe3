/*
 * Carries one configuration type record between JSON and .NET objects through Newtonsoft.Json.
 * Attributes decide for each property whether it must appear, whether null is allowed and whether
 * null is written. JSON members with no matching property are kept in AdditionalProperties, so
 * reading and then writing the object keeps them.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    using System = global::System;

    /// <summary>ConfigurationType Schema</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ConfigurationType
    {
        /// <summary>
        /// Backing store for AdditionalProperties, which stays null until the getter first runs or
        /// the setter replaces it.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        /// <summary>
        /// Id is a non-nullable int, so NullValueHandling.Ignore can never skip it. With default
        /// settings an unset Id is written as "id": 0, JSON without "id" leaves it at 0, and "id":
        /// null fails on read.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Incoming JSON without "name", or with "name": null, throws on read, and with default
        /// settings writing a null Name throws too. Model validation rejects null but accepts an
        /// empty string.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("name", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("inactiveFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InactiveFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("systemFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SystemFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }

}

#pragma warning restore  // Enable all warnings
