/*
 * Maps a JSON object holding a required name, a type enum, server and override URLs, on/off flags
 * and several username/password pairs. The attributes decide which keys must appear and which are
 * dropped when null, and undeclared keys are kept in AdditionalProperties.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ManagementItSolution
    {
        /// <summary>
        /// Non-nullable, so 0 is written out when Id has not been set.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Name has no initializer, so a new instance holds null and serializing it throws until
        /// Name is set, because Required.Always forbids writing a null. AllowEmptyStrings lets ""
        /// pass DataAnnotations validation and Newtonsoft's Always check alike.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }

        /// <summary>
        /// Required to be present on input but nullable; StringEnumConverter turns a non-null value
        /// into its member name, and null is written as "managementItSolutionType": null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("managementItSolutionType", Required = global::Newtonsoft.Json.Required.AllowNull)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ManagementItSolutionType? ManagementItSolutionType { get; set; }

        [global::Newtonsoft.Json.JsonProperty("managementSolutionName", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ManagementSolutionName { get; set; }

        /// <summary>
        /// The three URL values are plain strings: nothing here parses them or checks that they are
        /// well formed.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("managementServerUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ManagementServerUrl { get; set; }

        [global::Newtonsoft.Json.JsonProperty("webserviceOverrideUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WebserviceOverrideUrl { get; set; }

        [global::Newtonsoft.Json.JsonProperty("portalOverrideLoginUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PortalOverrideLoginUrl { get; set; }

        /// <summary>
        /// Each bool? flag is Required.Default with Ignore, so it can be missing or null on input
        /// and is left out of the output while unset; false, by contrast, is written.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("globalLoginFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GlobalLoginFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("globalLoginUsername", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlobalLoginUsername { get; set; }

        /// <summary>
        /// Credential strings are serialized exactly like the other strings: written as-is when
        /// non-null and left out when null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("globalLoginPassword", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlobalLoginPassword { get; set; }

        [global::Newtonsoft.Json.JsonProperty("usingSslFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UsingSslFlag { get; set; }

        /// <summary>
        /// This and each later username/password pair is independent; no code here requires both
        /// halves to be set together.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("nAbleUsername", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NAbleUsername { get; set; }

        [global::Newtonsoft.Json.JsonProperty("nAblePassword", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NAblePassword { get; set; }

        [global::Newtonsoft.Json.JsonProperty("overrideWebServiceLocationFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OverrideWebServiceLocationFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("overrideLoginLocationFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OverrideLoginLocationFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("continuumApiUsername", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContinuumApiUsername { get; set; }

        [global::Newtonsoft.Json.JsonProperty("continuumApiPassword", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContinuumApiPassword { get; set; }

        [global::Newtonsoft.Json.JsonProperty("levelApiUsername", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LevelApiUsername { get; set; }

        [global::Newtonsoft.Json.JsonProperty("levelApiPassword", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LevelApiPassword { get; set; }

        /// <summary>
        /// Optional string, left out of the output while null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("levelVarDomain", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LevelVarDomain { get; set; }

        /// <summary>
        /// Same rules as the other bool? flags: left out when null and written when true or false.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("noDisplayFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NoDisplayFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// Left out of the output while null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Never returns null: the dictionary is created on first read if none is set.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }
}
