namespace ConnectWiseProxy.GeneratedProxy {
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketBundle {
        
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        
        public System.Collections.Generic.ICollection<int> ChildTicketIds { get; set; }
        
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties {
            get {
                return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>());
            }
            set {
                _additionalProperties = value;
            }
        }
    }
}
