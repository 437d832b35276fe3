/*
 * Reads, creates and deletes the assignments of one Windows Autopilot deployment profile through
 * the Microsoft Graph beta endpoint, using the RestApiClient and GetPaginatedResults inherited
 * from GraphRestApiClientBase. Each method builds the assignment URL from the profile id and
 * blocks on the async call, so callers get a synchronous result.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/graph/api/resources/intune-shared-windowsautopilotdeploymentprofileassignment?view=graph-rest-beta
    /// DeviceAndAppManagementAssignmentFilterType: none, include, exclude
    /// </summary>
    public class GraphRestApiClientWindowsAutopilotProfileAssignments(string tenantId, string tenantApplicationId,
        string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : GraphRestApiClientBase(tenantId,
            tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {

        public GraphWindowsAutopilotProfileAssignments GetWindowsAutopilotProfileAssignments(
            string windowsAutopilotProfileId)
        {
            string url = $"https://graph.microsoft.com/beta/deviceManagement/windowsAutopilotDeploymentProfiles/"
            + $"{windowsAutopilotProfileId}/assignments";
            // Both the collection type and the item type are passed so GetPaginatedResults can
            // return the assignments as one GraphWindowsAutopilotProfileAssignments value.
            return GetPaginatedResults<GraphWindowsAutopilotProfileAssignments, GraphWindowsAutopilotProfileAssignmentItem>(url);
        }

        public GraphWindowsAutopilotProfileAssignmentItem CreateWindowsAutopilotProfileAssignment(
            string windowsAutopilotProfileId, GraphWindowsAutopilotProfileAssignmentItem assignment)
        {
            string url = $"https://graph.microsoft.com/beta/deviceManagement/windowsAutopilotDeploymentProfiles/"
                + $"{windowsAutopilotProfileId}/assignments";

            // Null properties are left out of the JSON, so only the fields set on the assignment
            // are posted.
            string assignmentObject = JsonConvert.SerializeObject(assignment,
                Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            // Running the post on the thread pool and reading Result blocks until the created
            // assignment comes back; a failure comes out wrapped in an AggregateException.
            return Task.Run(async () => await RestApiClient.PostAsync<GraphWindowsAutopilotProfileAssignmentItem>(url, assignmentObject)).Result;
        }

        public void DeleteWindowsAutopilotProfileAssignment(string windowsAutopilotProfileId,
            string windowsAutopilotProfileAssignmentId)
        {
            string url = $"{GraphBetaUrl}/deviceManagement/windowsAutopilotDeploymentProfiles/{windowsAutopilotProfileId}"
                + $"/assignments/{windowsAutopilotProfileAssignmentId}";

            Task.Run(async () => await RestApiClient.DeleteAsync<JObject>(url)).Wait();
        }
    }
}
