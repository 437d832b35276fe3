
namespace ConnectWiseProxy.GeneratedProxy {
    /// <remarks>
    /// A container class used to convey information about a custom field.
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class CustomFieldInfo {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        
        /// <remarks>
        /// The name of the custom field as it will appear on the associated record's custom fields tab.
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// A unique ID to the posting overall company. This value is used to uniquly identify the specific field across all systems.
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("connectWiseID", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseID {
            get;
            set;
        }
        
        /// <remarks>
        /// The method the field will be sent to the DynamicsGP side.  
        /// 
        /// Values: Manual = 0, GetMax = 1, Autonumber = 2, GetMaxPlus1 = 3, DateTimeStamp = 4
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("entryMethod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CustomFieldInfoEntryMethod? EntryMethod {
            get;
            set;
        }
        
        /// <remarks>
        /// The database ID of the field in the local database.  Not to be confilcted with the recordId.  This value is unique to the current system.
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id {
            get;
            set;
        }
        
        /// <remarks>
        /// The numbers of decimal places, if this is a number type
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("numberOfDecimals", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? NumberOfDecimals {
            get;
            set;
        }
        
        /// <remarks>
        /// The POD Id of the product.  This value is unique accross all systems.
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("podId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PodId {
            get;
            set;
        }
        
        /// <remarks>
        /// The placement of the field when displayed on the UI.
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("rowNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? RowNum {
            get;
            set;
        }
        
        /// <remarks>
        /// The data type that this field should be cast to when stored into the database.
        /// 
        /// Values: Checkbox = 0, Date = 1, Decimal = 2, Percent = 3, Picklist = 4, Text = 5, 
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CustomFieldInfoType? Type {
            get;
            set;
        }
        
        /// <remarks>
        /// The record Id of the field within the connectwise system.
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("userDefinedFieldRecId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int UserDefinedFieldRecId {
            get;
            set;
        }
        
        /// <remarks>
        /// The value of the custom field as returned from ConnectWise
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public object Value {
            get;
            set;
        }
        
        /// <remarks>
        /// The view where the field is locate one the UI.  (Example: Communication)
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("screenId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ScreenId {
            get;
            set;
        }
        
        /// <remarks>
        /// The value that determines if the custom field will be displayed on the UI surface.
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("displayOnScreenFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DisplayOnScreenFlag {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> _info {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }
}
