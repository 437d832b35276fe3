/*
 * Models a Win32 app rule in a loose form. The type and operation fields are plain strings, and
 * the display name, run-as account and comparison value are typed as object, so any JSON value is
 * accepted as it is.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class Rule
    {
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }

        [JsonProperty("ruleType")]
        public string RuleType { get; set; }

        /// <summary>
        /// Typed as object, so a string, a null or any other JSON value fits without a conversion
        /// error.
        /// </summary>
        [JsonProperty("displayName")]
        public object DisplayName { get; set; }

        [JsonProperty("enforceSignatureCheck")]
        public bool EnforceSignatureCheck { get; set; }

        [JsonProperty("runAs32Bit")]
        public bool RunAs32Bit { get; set; }

        [JsonProperty("runAsAccount")]
        public object RunAsAccount { get; set; }

        [JsonProperty("scriptContent")]
        public string ScriptContent { get; set; }

        [JsonProperty("operationType")]
        public string OperationType { get; set; }

        [JsonProperty("operator")]
        public string Operator { get; set; }

        [JsonProperty("comparisonValue")]
        public object ComparisonValue { get; set; }
    }
}
