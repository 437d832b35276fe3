/*
 * Builds a Win32 app file system detection rule for Intune. The "@odata.type" string is fixed, and
 * by default the rule checks that a file or folder exists, with no comparison value.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class FileSystemRuleNew : IRuleNew
    {
        [JsonProperty("@odata.type")]
        public string OdataType => "#microsoft.graph.win32LobAppFileSystemRule";

        [JsonProperty("ruleType")]
        public RuleNewRuleType RuleType { get; set; }

        [JsonProperty("check32BitOn64System")]
        public bool Check32BitOn64System { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("fileOrFolderName")]
        public string FileOrFolderName { get; set; }

        [JsonProperty("operationType")]
        public string OperationType { get; set; } = "exists";

        [JsonProperty("operator")]
        public string Operator { get; set; } = "notConfigured";

        /// <summary>
        /// Left out of the JSON while null, which fits the default "exists" check that has nothing
        /// to compare.
        /// </summary>
        [JsonProperty("comparisonValue", NullValueHandling = NullValueHandling.Ignore)]
        public string ComparisonValue { get; set; } = null;        
    }
}
