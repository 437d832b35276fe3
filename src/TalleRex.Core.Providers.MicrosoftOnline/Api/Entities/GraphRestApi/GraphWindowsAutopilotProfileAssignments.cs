/*
 * Models one page of Windows Autopilot profile assignments from Graph. The page object inherits
 * HTTP error fields, and each item names its source and a target group with an optional assignment
 * filter.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class GraphWindowsAutopilotProfileAssignments : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.count")]
        public long OdataCount { get; set; }
        /// <summary>
        /// Null on the last page; otherwise it holds the URL of the next page of assignments.
        /// </summary>
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphWindowsAutopilotProfileAssignmentItem[] Items { get; set; }
    }

    public class GraphWindowsAutopilotProfileAssignmentItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("source")]
        public string Source { get; set; }
        [JsonProperty("sourceId")]
        public string SourceId { get; set; }
        [JsonProperty("target")]
        public GraphWindowsAutopilotProfileAssignmentItemTarget Target { get; set; }
    }

    public class GraphWindowsAutopilotProfileAssignmentItemTarget
    {
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }
        [JsonProperty("deviceAndAppManagementAssignmentFilterId")]
        public string DeviceAndAppManagementAssignmentFilterId { get; set; }
        [JsonProperty("deviceAndAppManagementAssignmentFilterType")]
        public string DeviceAndAppManagementAssignmentFilterType { get; set; }
        [JsonProperty("groupId")]
        public string GroupId { get; set; }
    }
}
