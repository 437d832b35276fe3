/*
 * Builds a Win32 app registry detection rule for Intune. The "@odata.type" string is fixed, and by
 * default the rule checks that the key path exists. A value name and a comparison value are sent
 * only when set.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class RegistryRuleNew : IRuleNew
    {
        [JsonProperty("@odata.type")]
        public string OdataType => "#microsoft.graph.win32LobAppRegistryRule";

        [JsonProperty("ruleType")]
        public RuleNewRuleType RuleType { get; set; }

        [JsonProperty("check32BitOn64System")]
        public bool Check32BitOn64System { get; set; }

        [JsonProperty("keyPath")]
        public string KeyPath { get; set; }

        [JsonProperty("operationType")]
        public string OperationType { get; set; } = "exists";

        [JsonProperty("operator")]
        public string Operator { get; set; } = "notConfigured";

        /// <summary>
        /// Omitted while null, which makes the check apply to the key itself rather than to a named
        /// value.
        /// </summary>
        [JsonProperty("valueName", NullValueHandling = NullValueHandling.Ignore)]
        public string ValueName { get; set; }

        [JsonProperty("comparisonValue", NullValueHandling = NullValueHandling.Ignore)]
        public string ComparisonValue { get; set; } = null;
    }
}
