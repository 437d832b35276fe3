
/*
 * Maps one JSON notification object to a typed class for Newtonsoft.Json: the attributes set which
 * keys must appear, which may be null and which are left out when null. Keys the class does not
 * declare are kept in AdditionalProperties, so reading an object and writing it back does not drop
 * them.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ManagedDevicesIntegrationNotification
    {
        /// <summary>
        /// Id is a plain int and can never be null, so NullValueHandling.Ignore never omits it: a
        /// new instance that has not been filled in writes "id": 0.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// DisallowNull lets the key be absent from incoming JSON but rejects an explicit null;
        /// when this property is null on output, Ignore leaves the key out.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("managedDevicesIntegration", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ManagedDevicesIntegrationReference ManagedDevicesIntegration { get; set; }

        [global::Newtonsoft.Json.JsonProperty("member", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference Member { get; set; }

        /// <summary>
        /// Required.Always makes deserialization fail if "notifyWho" is missing or null, and makes
        /// serialization fail if the property is null; the initializer gives new instances a
        /// non-null value so they serialize without being set first.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("notifyWho", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public NotificationRecipientReference NotifyWho { get; set; } = new NotificationRecipientReference();
        
        /// <summary>
        /// Required.AllowNull means the key must be present in incoming JSON but may be null, and
        /// with no Ignore setting a null is written out as "logType": null; StringEnumConverter
        /// writes the enum member's name rather than its number.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("logType", Required = global::Newtonsoft.Json.Required.AllowNull)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ManagedDevicesIntegrationNotificationLogType? LogType { get; set; }

        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("parentConnectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParentConnectWiseId { get; set; }

        /// <summary>
        /// Required.Default makes this key optional and nullable, and a null ParentId is left out
        /// of the output.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("parentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ParentId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("grandParentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GrandParentId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("grandParentConnectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GrandParentConnectWiseId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("notifyCwId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NotifyCwId { get; set; }

        /// <summary>
        /// Backing field stays null until AdditionalProperties is first read.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        /// <summary>
        /// JsonExtensionData collects every incoming key that matches no declared property into
        /// this dictionary and writes those entries back out as ordinary top-level keys.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Creates the dictionary on first read, so callers always get a non-null dictionary,
            // even after the setter is given null.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }
}
