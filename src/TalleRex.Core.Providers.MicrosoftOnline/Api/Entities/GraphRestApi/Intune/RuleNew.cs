/*
 * Models a generic Win32 app rule for a create request, using enum types for the odata type, rule
 * type, operation and operator, and a string for the script content.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class RuleNew : IRuleNew
    {
        /// <summary>
        /// Unlike the file system and registry rules, the type here is settable, so the caller must
        /// choose it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("@odata.type")]
        public RuleNewOdataType OdataType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ruleType")]
        public RuleNewRuleType RuleType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("displayName")]
        public object DisplayName { get; set; }

        [Newtonsoft.Json.JsonProperty("enforceSignatureCheck")]
        public bool EnforceSignatureCheck { get; set; }

        [Newtonsoft.Json.JsonProperty("runAs32Bit")]
        public bool RunAs32Bit { get; set; }

        /// <summary>
        /// A string here, whereas Rule uses object; no attribute omits it, so a null is written out
        /// as null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("runAsAccount")]
        public string RunAsAccount { get; set; }


        [Newtonsoft.Json.JsonProperty("scriptContent")]
        public string ScriptContent { get; set; }

        [Newtonsoft.Json.JsonProperty("operationType")]
        public RuleNewOperationType OperationType { get; set; }

        [Newtonsoft.Json.JsonProperty("operator")]
        public RuleNewOperator Operator { get; set; }

        [Newtonsoft.Json.JsonProperty("comparisonValue")]
        public string ComparisonValue { get; set; }
    }
}
