/*
 * Keeps Windows update ring device configurations in the Graph v1.0 deviceManagement endpoint in
 * line with a desired ring, and skips writes when nothing has changed. SetWindowsUpdateRing finds
 * an existing configuration by id, or else by display name, among configurations filtered to
 * windowsUpdateForBusinessConfiguration. It then creates the configuration, patches it, or leaves
 * it alone, depending on the name and on HasSameSettings. AssignWindowsUpdateRing reads the
 * current assignments first and posts only when they differ from the single requested group, or
 * from none. Each REST call blocks on the inherited RestApiClient.
 */
using System;
using System.Linq;
using System.Net.Http;

using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientWindowsUpdateRings : GraphRestApiClientBase
    {
        public GraphRestApiClientWindowsUpdateRings(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
            : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// Because matching by id comes first, a ring whose Id matches but whose Name has changed
        /// is patched with the new name rather than created again. The method always returns the id
        /// of the created or existing configuration.
        /// </summary>
        public string SetWindowsUpdateRing(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsUpdateRing ring)
        {
            GraphWindowsUpdateRing existingRing = GetWindowsUpdateRing(ring.Id, ring.Name);
            GraphWindowsUpdateRing graphRing = ConvertToGraph(ring);

            // Nothing matched by id or by name, so a POST creates the configuration and its id is
            // taken from the response.
            if (existingRing == null)
            {
                string creationUri = "https://graph.microsoft.com/v1.0/deviceManagement/deviceConfigurations";
                return System.Threading.Tasks.Task.Run(async () =>
                {
                    return await RestApiClient.PostAsync<GraphWindowsUpdateRing>(creationUri, graphRing);
                }).Result.Id;
            }

            // Avoid repeated writes once the device configuration already reflects the desired values.
            if (!string.Equals(existingRing.DisplayName, graphRing.DisplayName, StringComparison.Ordinal) ||
                !HasSameSettings(existingRing, graphRing))
            {
                // A rename that changes only the case still reaches this line, because the name
                // lookup ignores case while the check above is ordinal.
                string updateUri = $"https://graph.microsoft.com/v1.0/deviceManagement/deviceConfigurations/{existingRing.Id}";
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await RestApiClient.PatchAsync(updateUri, graphRing);
                }).Wait();
            }

            // The existing id is returned whether or not a PATCH was sent.
            return existingRing.Id;
        }

        public void AssignWindowsUpdateRing(string ringId, string groupId)
        {
            // A null or empty ringId makes no request at all, not even the assignment read.
            if (string.IsNullOrEmpty(ringId))
                return;

            System.Collections.Generic.List<string> existingGroupIds = GetAssignedGroupIds(ringId);
            // The desired state is exactly one group, or none when groupId is empty. For example,
            // existing [A] with groupId "a" counts as assigned, so nothing is posted. Existing [A,
            // B] with groupId A has Count 2, so a list holding only A is posted. Existing [] with
            // a null groupId is skipped.
            bool isAlreadyAssigned = string.IsNullOrEmpty(groupId)
                ? existingGroupIds.Count == 0
                : existingGroupIds.Count == 1 && string.Equals(existingGroupIds[0], groupId, StringComparison.OrdinalIgnoreCase);

            if (isAlreadyAssigned)
                return;

            // This line is reached only when the assignments differ, including the case where
            // groups must be cleared with an empty list.
            string assignmentUri = $"https://graph.microsoft.com/v1.0/deviceManagement/deviceConfigurations/{ringId}/assign";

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

            // The POST is awaited to completion, and no response body is read.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await RestApiClient.PostAsync(assignmentUri, assignment);
            }).Wait();
        }

        public void DeleteWindowsUpdateRing(string ringId)
        {
            // A null or empty id returns without a request.
            if (string.IsNullOrEmpty(ringId))
                return;

            string deleteUri = $"https://graph.microsoft.com/v1.0/deviceManagement/deviceConfigurations/{ringId}";
            System.Threading.Tasks.Task.Run(async () =>
            {
                await RestApiClient.DeleteAsync(deleteUri);
            }).Wait();
        }

        /// <summary>
        /// A match by id, ignoring case, takes precedence. A match by display name, ignoring
        /// culture-invariant case, is the fallback. If the response or its Value is null, the
        /// method returns null and the caller creates a new configuration.
        /// </summary>
        private GraphWindowsUpdateRing GetWindowsUpdateRing(string id, string name)
        {
            string getUri = "https://graph.microsoft.com/v1.0/deviceManagement/deviceConfigurations?$filter=isof('microsoft.graph.windowsUpdateForBusinessConfiguration')";
            GraphWindowsUpdateRings collection = System.Threading.Tasks.Task.Run(async () =>
            {
                return await RestApiClient.GetAsync<GraphWindowsUpdateRings>(getUri);
            }).Result;

            GraphWindowsUpdateRing ringById = string.IsNullOrEmpty(id)
                ? null
                : collection?.Value?.FirstOrDefault(r => string.Equals(r.Id, id, StringComparison.OrdinalIgnoreCase));

            if (ringById != null)
                return ringById;

            return collection?.Value?.FirstOrDefault(r => string.Equals(r.DisplayName, name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Each assignment contributes Target.GroupId, which is null when Target is null, so an
        /// assignment without a group still raises the Count checked by the caller. An empty list
        /// is returned when the response or its Items is null.
        /// </summary>
        private System.Collections.Generic.List<string> GetAssignedGroupIds(string ringId)
        {
            string assignmentsUri = $"https://graph.microsoft.com/v1.0/deviceManagement/deviceConfigurations/{ringId}/assignments";
            GraphCollection<GraphIntuneProfileAssignment> collection = System.Threading.Tasks.Task.Run(async () =>
            {
                return await RestApiClient.GetAsync<GraphCollection<GraphIntuneProfileAssignment>>(assignmentsUri);
            }).Result;

            return collection?.Items?.Select(a => a.Target?.GroupId).ToList() ?? new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Only fields set on the desired ring are compared, and a null desired value matches any
        /// existing value, so unset fields never trigger a PATCH. For example, a desired quality
        /// deferral of 7 against an existing 7 matches, and a desired null against an existing 30
        /// also matches. Display name is checked separately by the caller.
        /// </summary>
        private static bool HasSameSettings(GraphWindowsUpdateRing existing, GraphWindowsUpdateRing desired)
        {
            return SameInt(existing.QualityUpdatesDeferralPeriodInDays, desired.QualityUpdatesDeferralPeriodInDays) &&
                   SameInt(existing.FeatureUpdatesDeferralPeriodInDays, desired.FeatureUpdatesDeferralPeriodInDays) &&
                   (desired.QualityUpdatesPaused == null || existing.QualityUpdatesPaused == desired.QualityUpdatesPaused) &&
                   (desired.FeatureUpdatesPaused == null || existing.FeatureUpdatesPaused == desired.FeatureUpdatesPaused) &&
                   (desired.AutomaticUpdateMode == null ||
                    string.Equals(existing.AutomaticUpdateMode, desired.AutomaticUpdateMode, StringComparison.OrdinalIgnoreCase)) &&
                   SameInt(existing.DeadlineForFeatureUpdatesInDays, desired.DeadlineForFeatureUpdatesInDays) &&
                   SameInt(existing.DeadlineForQualityUpdatesInDays, desired.DeadlineForQualityUpdatesInDays) &&
                   SameInt(existing.DeadlineGracePeriodInDays, desired.DeadlineGracePeriodInDays) &&
                   SameTime(existing.ActiveHoursStart, desired.ActiveHoursStart) &&
                   SameTime(existing.ActiveHoursEnd, desired.ActiveHoursEnd);
        }

        /// <summary>
        /// For example, (5, null) is true, (null, 5) is false and (5, 5) is true.
        /// </summary>
        private static bool SameInt(int? existing, int? desired)
        {
            return !desired.HasValue || existing == desired;
        }

        /// <summary>
        /// Times are compared as parsed TimeSpans, so "08:00:00" and "8:00" match. A desired value
        /// set against an existing value that fails to parse, such as null, gives false and forces
        /// a PATCH.
        /// </summary>
        private static bool SameTime(string existing, string desired)
        {
            return desired == null ||
                   (TimeSpan.TryParse(existing, System.Globalization.CultureInfo.InvariantCulture, out TimeSpan existingTime) &&
                    TimeSpan.TryParse(desired, System.Globalization.CultureInfo.InvariantCulture, out TimeSpan desiredTime) &&
                    existingTime == desiredTime);
        }

        /// <summary>
        /// Active hours are formatted with escaped colons as hours:minutes:seconds, and any day
        /// component is dropped. For example, 8 hours 30 minutes becomes "08:30:00", which SameTime
        /// later parses back.
        /// </summary>
        private static GraphWindowsUpdateRing ConvertToGraph(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsUpdateRing ring)
        {
            return new GraphWindowsUpdateRing
            {
                DisplayName = ring.Name,
                QualityUpdatesDeferralPeriodInDays = ring.QualityUpdatesDeferralPeriodInDays,
                FeatureUpdatesDeferralPeriodInDays = ring.FeatureUpdatesDeferralPeriodInDays,
                QualityUpdatesPaused = ring.QualityUpdatesPaused,
                FeatureUpdatesPaused = ring.FeatureUpdatesPaused,
                AutomaticUpdateMode = ToGraphAutomaticUpdateMode(ring.AutomaticUpdateMode),
                ActiveHoursStart = ring.ActiveHoursStart?.ToString("hh\\:mm\\:ss"),
                ActiveHoursEnd = ring.ActiveHoursEnd?.ToString("hh\\:mm\\:ss"),
                DeadlineForFeatureUpdatesInDays = ring.DeadlineForFeatureUpdatesInDays,
                DeadlineForQualityUpdatesInDays = ring.DeadlineForQualityUpdatesInDays,
                DeadlineGracePeriodInDays = ring.DeadlineGracePeriodInDays
            };
        }

        /// <summary>
        /// The first character of the enum member name is lowercased and the rest kept, so a member
        /// named NotifyDownload would become notifyDownload.
        /// </summary>
        private static string ToGraphAutomaticUpdateMode(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsUpdateRingAutomaticUpdateMode mode)
        {
            string name = mode.ToString();
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }
}
