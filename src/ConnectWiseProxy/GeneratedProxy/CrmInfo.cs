
namespace ConnectWiseProxy.GeneratedProxy {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class CrmInfo {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        
        /// <remarks>
        /// Record Id
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonProperty("accountManagerRole", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TeamRoleReference AccountManagerRole {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonProperty("technicalContactRole", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TeamRoleReference TechnicalContactRole {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonProperty("salesRepRole", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TeamRoleReference SalesRepRole {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 1 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field1Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field1Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 2 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field2Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field2Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 3 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field3Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field3Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 4 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field4Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field4Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 5 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field5Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field5Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 6 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field6Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field6Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 7 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field7Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field7Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 8 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field8Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field8Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 9 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field9Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field9Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Field 10 Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("field10Caption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Field10Caption {
            get;
            set;
        }
        
        /// <remarks>
        /// Primary Rep Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("primaryRepCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrimaryRepCaption {
            get;
            set;
        }
        
        /// <remarks>
        /// Secondary Rep Caption
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("secondaryRepCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SecondaryRepCaption {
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
