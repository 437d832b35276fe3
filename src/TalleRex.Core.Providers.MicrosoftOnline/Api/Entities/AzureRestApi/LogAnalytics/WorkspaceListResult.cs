/*
 * Wraps the value array of workspaces, which is null when absent.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public class WorkspaceListResult
    {
        [JsonProperty("value")]
        public Workspace[] Workspaces { get; set; }
    }
}
