/*
 * Scheduled query alert rule resource that extends BaseProperties with a kind, typed properties
 * and a workspace log alert check.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts
{
    public class ScheduledQueryRuleResource : BaseProperties
    {

        [JsonProperty("kind")]
        public string Kind { get; set; }

        [JsonProperty("properties")]
        public ScheduledQueryRuleProperties Properties { get; set; }

        /// <summary>
        /// True only when Kind is empty or LogAlert in any case and there is exactly one scope
        /// containing the workspaces provider path. Two scopes or null Properties give false.
        /// </summary>
        public bool IsWorkspaceLogAlert()
        {
            if (!string.IsNullOrEmpty(Kind) && !string.Equals(Kind, "LogAlert", System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var scopes = Properties?.Scopes;
            return scopes != null && scopes.Length == 1 && 
                !string.IsNullOrEmpty(scopes[0]) && 
                scopes[0].IndexOf("/providers/Microsoft.OperationalInsights/workspaces/", System.StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
