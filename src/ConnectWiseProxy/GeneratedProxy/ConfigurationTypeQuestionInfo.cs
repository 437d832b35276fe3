/*
 * Mirrors ConfigurationTypeQuestion with every property optional. Nothing has to appear in input,
 * null properties are left out on write, and explicit nulls in input are refused only where
 * DisallowNull is set. Its enums are the separate types ConfigurationTypeQuestionInfoFieldType and
 * ConfigurationTypeQuestionInfoEntryType. It has no ConnectWiseId or parent properties, and
 * unknown JSON members go to AdditionalProperties.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    using System = global::System;

    /// <summary>ConfigurationTypeQuestionInfo Schema</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ConfigurationTypeQuestionInfo
    {
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        [global::Newtonsoft.Json.JsonPropertyAttribute("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("configurationType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ConfigurationTypeReference ConfigurationType { get; set; }

        /// <summary>
        /// FieldType may be absent or null on input and is left out of output when null, unlike the
        /// AllowNull rule on ConfigurationTypeQuestion.FieldType. StringEnumConverter still writes
        /// the enum member name.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("fieldType", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ConfigurationTypeQuestionInfoFieldType? FieldType { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("entryType", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ConfigurationTypeQuestionInfoEntryType? EntryType { get; set; }

        /// <summary>
        /// Default plus Ignore means that an object whose SequenceNumber, NumberOfDecimals and
        /// flags are all null serializes without those keys, rather than with null values.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("sequenceNumber", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SequenceNumber { get; set; }

        /// <summary>
        /// Question is optional here, but an explicit "question": null in input throws because of
        /// DisallowNull.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("question", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Question { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("numberOfDecimals", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? NumberOfDecimals { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("requiredFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RequiredFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("inactiveFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InactiveFlag { get; set; }

        /// <summary>
        /// _info maps strings to strings. A null map is skipped on write, and a null in input
        /// throws.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // The getter never returns null, because it creates and keeps an empty dictionary on
            // first access.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }

}

#pragma warning restore  // Enable all warnings
