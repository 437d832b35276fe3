/*
 * Maps a two-field JSON object with a file path and a file size, keeping undeclared keys in
 * AdditionalProperties.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ManagementLogDocumentInfo
    {
        /// <summary>
        /// Optional string, left out of the output while null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("fullPathFileName", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FullPathFileName { get; set; }

        /// <summary>
        /// FileSize is held as a string, so no numeric parsing or unit conversion takes place here;
        /// a value such as "12 KB" passes through unchanged.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("fileSize", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FileSize { get; set; }


        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Returns a non-null dictionary, creating it on first read.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }
}
