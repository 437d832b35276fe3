/*
 * Creates, updates, assigns and deletes Windows feature update profiles through the Graph beta
 * deviceManagement endpoint, blocking until each asynchronous REST call finishes.
 * SetWindowsFeatureUpdateProfile looks for an existing profile by display name, then either POSTs
 * a new profile or PATCHes the one it found. It returns the profile id, which
 * AssignWindowsFeatureUpdateProfile and DeleteWindowsFeatureUpdateProfile then take.
 * ConvertToGraph sends only the name and the feature update version. Every call goes through the
 * RestApiClient inherited from the base class, which is built from the tenant credentials and the
 * HTTP client factory.
 */
using System;
using System.Linq;
using System.Net.Http;

using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientWindowsFeatureUpdateProfiles : GraphRestApiClientBase
    {
        public GraphRestApiClientWindowsFeatureUpdateProfiles(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
            : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// The lookup runs before any write, so a profile whose name differs only in case counts as
        /// existing and is patched rather than created a second time. The method returns the id of
        /// the created profile or of the matched one.
        /// </summary>
        public string SetWindowsFeatureUpdateProfile(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsFeatureUpdateProfile profile)
        {
            GraphWindowsFeatureUpdateProfile existingProfile = GetWindowsFeatureUpdateProfile(profile.Name);
            GraphWindowsFeatureUpdateProfile graphProfile = ConvertToGraph(profile);

            if (existingProfile == null)
            {
                string creationUri = "https://graph.microsoft.com/beta/deviceManagement/windowsFeatureUpdateProfiles";
                // Task.Run with .Result blocks until the POST completes, and the new id is read
                // from the response body, which is deserialized as a profile.
                return System.Threading.Tasks.Task.Run(async () =>
                {
                    return await RestApiClient.PostAsync<GraphWindowsFeatureUpdateProfile>(creationUri, graphProfile);
                }).Result.Id;
            }
            else
            {
                string updateUri = $"https://graph.microsoft.com/beta/deviceManagement/windowsFeatureUpdateProfiles/{existingProfile.Id}";
                // The PATCH response is never read, so the id returned below is the one found by
                // the lookup.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await RestApiClient.PatchAsync(updateUri, graphProfile);
                }).Wait();
                return existingProfile.Id;
            }
        }

        /// <summary>
        /// A null or empty groupId sends an empty assignment list, and any other groupId sends a
        /// list with exactly one group target. A null or empty profileId makes no request.
        /// </summary>
        public void AssignWindowsFeatureUpdateProfile(string profileId, string groupId)
        {
            if (string.IsNullOrEmpty(profileId))
                return;

            string assignmentUri = $"https://graph.microsoft.com/beta/deviceManagement/windowsFeatureUpdateProfiles/{profileId}/assign";

            GraphIntuneProfileAssignments assignment = new GraphIntuneProfileAssignments
            {
                Assignments = !string.IsNullOrEmpty(groupId)
                    ? new System.Collections.Generic.List<GraphIntuneProfileAssignment>
                    {
                        new GraphIntuneProfileAssignment
                        {
                            Target = new GraphIntuneProfileAssignmentTarget { GroupId = groupId }
                        }
                    }
                    : new System.Collections.Generic.List<GraphIntuneProfileAssignment>()
            };

            // The POST is awaited to completion, and its response body is not read.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await RestApiClient.PostAsync(assignmentUri, assignment);
            }).Wait();
        }

        /// <summary>
        /// A null or empty id returns without a request, so callers can pass an id that was never
        /// set.
        /// </summary>
        public void DeleteWindowsFeatureUpdateProfile(string profileId)
        {
            if (string.IsNullOrEmpty(profileId))
                return;

            string deleteUri = $"https://graph.microsoft.com/beta/deviceManagement/windowsFeatureUpdateProfiles/{profileId}";
            System.Threading.Tasks.Task.Run(async () =>
            {
                await RestApiClient.DeleteAsync(deleteUri);
            }).Wait();
        }

        /// <summary>
        /// Fetches the profile collection in one GET and returns the first profile whose display
        /// name matches, ignoring case. It returns null when the response or its Value is null or
        /// empty.
        /// </summary>
        private GraphWindowsFeatureUpdateProfile GetWindowsFeatureUpdateProfile(string name)
        {
            string getUri = "https://graph.microsoft.com/beta/deviceManagement/windowsFeatureUpdateProfiles";
            GraphWindowsFeatureUpdateProfiles profiles = System.Threading.Tasks.Task.Run(async () =>
            {
                return await RestApiClient.GetAsyncWithErrorContent<GraphWindowsFeatureUpdateProfiles>(getUri);
            }).Result;

            if (profiles?.Value == null || !profiles.Value.Any())
                return null;

            // When several profiles share a name, the first one in the response order wins.
            return profiles.Value.FirstOrDefault(p => p.DisplayName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Only DisplayName and FeatureUpdateVersion are filled in, and every other Graph field
        /// stays at its default.
        /// </summary>
        private static GraphWindowsFeatureUpdateProfile ConvertToGraph(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsFeatureUpdateProfile profile)
        {
            return new GraphWindowsFeatureUpdateProfile
            {
                DisplayName = profile.Name,
                FeatureUpdateVersion = profile.FeatureUpdateVersion
            };
        }
    }
}
