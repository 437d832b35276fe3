namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    /// <summary>
    /// PortalConfigurationPasswordEmailSetup Schema
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class PortalConfigurationPasswordEmailSetup
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("validPasswordEmailUseCustomEmailFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ValidPasswordEmailUseCustomEmailFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("validPasswordEmailFromFirstName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ValidPasswordEmailFromFirstName { get; set; }

        [Newtonsoft.Json.JsonProperty("validPasswordEmailFromLastName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ValidPasswordEmailFromLastName { get; set; }

        [Newtonsoft.Json.JsonProperty("validPasswordEmailFromEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ValidPasswordEmailFromEmail { get; set; }

        [Newtonsoft.Json.JsonProperty("validPasswordEmailSubject", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ValidPasswordEmailSubject { get; set; }

        [Newtonsoft.Json.JsonProperty("validPasswordEmailBody", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ValidPasswordEmailBody { get; set; }

        [Newtonsoft.Json.JsonProperty("invalidPasswordEmailUseCustomEmailFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InvalidPasswordEmailUseCustomEmailFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("invalidPasswordEmailFromFirstName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvalidPasswordEmailFromFirstName { get; set; }

        [Newtonsoft.Json.JsonProperty("invalidPasswordEmailFromLastName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvalidPasswordEmailFromLastName { get; set; }

        [Newtonsoft.Json.JsonProperty("invalidPasswordEmailFromEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvalidPasswordEmailFromEmail { get; set; }

        [Newtonsoft.Json.JsonProperty("invalidPasswordEmailSubject", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvalidPasswordEmailSubject { get; set; }

        [Newtonsoft.Json.JsonProperty("invalidPasswordEmailBody", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvalidPasswordEmailBody { get; set; }

        [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [Newtonsoft.Json.JsonProperty("connectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        [Newtonsoft.Json.JsonProperty("parentConnectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParentConnectWiseId { get; set; }

        [Newtonsoft.Json.JsonProperty("parentId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ParentId { get; set; }

        [Newtonsoft.Json.JsonProperty("grandParentId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GrandParentId { get; set; }

        [Newtonsoft.Json.JsonProperty("grandParentConnectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GrandParentConnectWiseId { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }

}
