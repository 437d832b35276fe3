/*
 * Maps one question belonging to a configuration type, with the type given as a
 * ConfigurationTypeReference and the question also carrying ParentId and ParentConnectWiseId. Its
 * properties follow three presence rules. Question must always carry text, and FieldType,
 * EntryType and SequenceNumber must appear but may be null. The remaining properties are optional
 * and dropped from output when null. Both enums travel as their names, and unknown JSON members
 * are kept in AdditionalProperties.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    using System = global::System;

    /// <summary>ConfigurationTypeQuestion Schema</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ConfigurationTypeQuestion
    {
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        [global::Newtonsoft.Json.JsonPropertyAttribute("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// A null reference is omitted on write. If present in input it must be an object, because
        /// an explicit null throws under DisallowNull.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("configurationType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ConfigurationTypeReference ConfigurationType { get; set; }

        /// <summary>
        /// Required.AllowNull is set with no NullValueHandling, so with default settings a null
        /// FieldType is still written as "fieldType": null, and JSON lacking the key throws on
        /// read. StringEnumConverter writes the member name rather than its number.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("fieldType", Required = global::Newtonsoft.Json.Required.AllowNull)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ConfigurationTypeQuestionFieldType? FieldType { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("entryType", Required = global::Newtonsoft.Json.Required.AllowNull)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ConfigurationTypeQuestionEntryType? EntryType { get; set; }

        /// <summary>
        /// SequenceNumber follows the same presence rule as FieldType, so with default settings a
        /// null goes out as "sequenceNumber": null. Because the type is double, a value such as 2.5
        /// is written as 2.5.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("sequenceNumber", Required = global::Newtonsoft.Json.Required.AllowNull)]
        public double? SequenceNumber { get; set; }

        /// <summary>
        /// Input without a non-null "question" throws, and with default settings so does writing a
        /// null Question. Model validation lets an empty string through.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("question", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Question { get; set; }

        /// <summary>
        /// NumberOfDecimals is optional, and when null its key is left out entirely, unlike the
        /// AllowNull properties above.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("numberOfDecimals", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? NumberOfDecimals { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("requiredFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RequiredFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("inactiveFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InactiveFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("parentConnectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParentConnectWiseId { get; set; }

        /// <summary>
        /// ParentId is nullable and dropped from output when unset, whereas the non-nullable Id is
        /// written even when 0.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("parentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ParentId { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }

}

#pragma warning restore  // Enable all warnings
