using ConnectWiseProxy.GeneratedProxy;


#nullable enable
// Generated code - edits will be overwritten

// Warnings for syntax errors
#pragma warning disable CS1570
#pragma warning disable CS1587
#pragma warning disable CS1734
#pragma warning disable CS1570
#pragma warning disable CS1587
#pragma warning disable CS1591
#pragma warning disable CS1734
#pragma warning disable CS8073
#pragma warning disable CS3016

namespace ConnectWiseProxy.GeneratedProxy
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class BoardAutoAssignResource
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;


        /// <summary>
        /// Notification Recipient that is notifying the member
        /// </summary>
        [Newtonsoft.Json.JsonProperty("notifyWho", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public NotificationRecipientReference NotifyWho { get; set; } = new NotificationRecipientReference();
        
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("member", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference Member { get; set; }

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

#pragma warning restore  1591
#pragma warning restore  1573
#pragma warning restore  1572
#pragma warning restore  1570
#pragma warning restore  1587
#pragma warning restore  1734
