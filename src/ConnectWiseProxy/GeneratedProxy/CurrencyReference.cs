
namespace ConnectWiseProxy.GeneratedProxy {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class CurrencyReference {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        
        /// <remarks>
        /// Record Id
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id {
            get;
            set;
        }
        
        /// <remarks>
        /// Defines the look of the number
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("symbol", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Symbol {
            get;
            set;
        }
        
        /// <remarks>
        /// Currency Code
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("currencyCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode {
            get;
            set;
        }
        
        /// <remarks>
        /// Defines the look of the number
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("decimalSeparator", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DecimalSeparator {
            get;
            set;
        }
        
        /// <remarks>
        /// Number of Decimals
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("numberOfDecimals", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int NumberOfDecimals {
            get;
            set;
        }
        
        /// <remarks>
        /// Defines the look of the number
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("thousandsSeparator", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ThousandsSeparator {
            get;
            set;
        }
        
        /// <remarks>
        /// Negative in parentheses
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("negativeParenthesesFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool NegativeParenthesesFlag {
            get;
            set;
        }
        
        /// <remarks>
        /// Symbol displayed
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("displaySymbolFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool DisplaySymbolFlag {
            get;
            set;
        }
        
        [Newtonsoft.Json.JsonProperty("currencyIdentifier", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyIdentifier {
            get;
            set;
        }
        
        /// <remarks>
        /// Show currency Id in dropdowns
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("displayIdFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool DisplayIdFlag {
            get;
            set;
        }
        
        /// <remarks>
        /// Justification
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("rightAlign", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool RightAlign {
            get;
            set;
        }
        
        /// <remarks>
        /// Defines the look of the number
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name {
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
