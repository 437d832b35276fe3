/*
 * Maps one hosted setup record holding a description and URL, a Type enum, size settings for a pod
 * and a toolbar button dialog, toolbar button text, a location id list with its flag, and creation
 * details. Description and Url must always be present and non-null. ScreenId and Type must appear
 * but may be null. Every other property is optional and dropped from output when null. Type
 * travels as its enum name, DateCreated stays a plain string, and unknown JSON members are kept in
 * AdditionalProperties.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    using System = global::System;

    /// <summary>ConnectWiseHostedSetup Schema</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ConnectWiseHostedSetup
    {
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        /// <summary>
        /// Id is a non-nullable int, so with default settings it is serialized as 0 when never set.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// ScreenId uses AllowNull, so input without "screenId" throws. With default settings a
        /// null ScreenId is written as "screenId": null rather than left out.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("screenId", Required = global::Newtonsoft.Json.Required.AllowNull)]
        public int? ScreenId { get; set; }

        /// <summary>
        /// Description and Url both use Always, so input missing either one throws. With default
        /// settings writing either one as null throws too. Model validation accepts empty strings
        /// for both.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("description", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Description { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("url", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Url { get; set; }

        /// <summary>
        /// Type follows the same AllowNull rule as ScreenId. When set, StringEnumConverter writes
        /// the ConnectWiseHostedSetupType member name as a JSON string.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("type", Required = global::Newtonsoft.Json.Required.AllowNull)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ConnectWiseHostedSetupType? Type { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("clientId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClientId { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("origin", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Origin { get; set; }

        /// <summary>
        /// PodHeight and the two dialog sizes are plain nullable ints with no range check here. A
        /// null leaves its key out, so a setup with none of them set sends none of those keys.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("podHeight", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PodHeight { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("toolbarButtonDialogHeight", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ToolbarButtonDialogHeight { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("toolbarButtonDialogWidth", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ToolbarButtonDialogWidth { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("toolbarButtonText", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ToolbarButtonText { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("toolbarButtonToolTip", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ToolbarButtonToolTip { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("toolbarButtonIconDocumentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ToolbarButtonIconDocumentId { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("disabledFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DisabledFlag { get; set; }

        /// <summary>
        /// LocationIds may be absent, but an explicit null throws on read. Only null is skipped on
        /// write, so an empty collection is still written as [].
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("locationIds", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.ICollection<int> LocationIds { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("locationsEnabledFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LocationsEnabledFlag { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("createdBy", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CreatedBy { get; set; }

        /// <summary>
        /// DateCreated is a string, so the JSON text is kept as it is, with no date parsing or
        /// formatting.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("dateCreated", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DateCreated { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonPropertyAttribute("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Never returns null, because the first get stores a new empty Dictionary. An entry
            // added here before serialization is written out as an extra top-level JSON member.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }

}

#pragma warning restore  // Enable all warnings
