/*
 * Lists, counts, reads, creates and deletes Windows Autopilot deployment profiles on the Microsoft
 * Graph beta endpoint through the inherited RestApiClient. Every method is synchronous: it starts
 * the async request on the thread pool and blocks with Result or Wait, so failures surface wrapped
 * in an AggregateException.
 */
using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientWindowsAutopilotProfiles(string tenantId, string tenantApplicationId, string tenantApplicationSecret,
        IHttpClientFactory httpClientFactory) : GraphRestApiClientBase(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
        /// <summary>
        /// Get Windows Autopilot profiles Count.
        /// </summary>
        public GraphWindowsAutopilotProfiles GetWindowsAutopilotProfilesCount()
        {
            // With $count=true and $top=0 the service returns the total count and no profile
            // items, so the count comes without downloading any profiles.
            string url = "https://graph.microsoft.com/beta/deviceManagement/windowsAutopilotDeploymentProfiles?$count=true&$top=0";
            return Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<GraphWindowsAutopilotProfiles>(url)).Result;
        }

        /// <summary>
        /// Get Windows Autopilot profiles.
        /// </summary>
        /// <param name="includeAssignments">Includes the Assignments; Increase performance when false
        /// since additional HTTP request required for each profile.</param>
        public GraphWindowsAutopilotProfiles GetWindowsAutopilotProfiles(bool includeAssignments)
        {
            // $top=1000 sets the page size; GetPaginatedResults then receives the URL along with
            // the collection and item types.
            string url = "https://graph.microsoft.com/beta/deviceManagement/windowsAutopilotDeploymentProfiles?$top=1000";
            if (includeAssignments)
            {
                // Appended with & because the query string already starts with $top; expanding
                // assignments inlines each profile's assignments in the same response.
                url += "&$expand=assignments";
            }
            return GetPaginatedResults<GraphWindowsAutopilotProfiles, GraphWindowsAutopilotProfileItem>(url);
        }

        /// <summary>
        /// Get Windows Autopilot profile by id.
        /// </summary>
        public GraphWindowsAutopilotProfileItem GetWindowsAutopilotProfileById(string profileId)
        {
            // The id is appended as a path segment without encoding, so it must be a bare profile
            // id.
            string url = "https://graph.microsoft.com/beta/deviceManagement/windowsAutopilotDeploymentProfiles/" + profileId;
            return Task.Run(async () => await RestApiClient.GetAsync<GraphWindowsAutopilotProfileItem>(url)).Result;
        }

        /// <summary>
        /// Create Windows Autopilot profile.
        /// https://learn.microsoft.com/en-us/graph/api/intune-enrollment-windowsautopilotdeploymentprofile-create?view=graph-rest-beta.
        /// </summary>
        public GraphWindowsAutopilotProfileItem CreateWindowsAutopilotProfile(GraphWindowsAutopilotProfileItem profile)
        {
            string url = "https://graph.microsoft.com/beta/deviceManagement/windowsAutopilotDeploymentProfiles";

            // NullValueHandling.Ignore drops unset properties, so the posted profile carries only
            // the fields the caller filled in.
            string profileObject = JsonConvert.SerializeObject(profile,
                Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            return Task.Run(async () => await RestApiClient.PostAsync<GraphWindowsAutopilotProfileItem>(url, profileObject)).Result;
        }

        /// <summary>
        /// Delete Windows Autopilot profile.
        /// </summary>
        public void DeleteWindowsAutopilotProfile(string profileId)
        {
            string url = "https://graph.microsoft.com/beta/deviceManagement/windowsAutopilotDeploymentProfiles/" + profileId;
            // Wait discards the response body and only blocks until the request finishes or
            // throws.
            Task.Run(async () => await RestApiClient.DeleteAsync<JObject>(url)).Wait();
        }
    }
}
