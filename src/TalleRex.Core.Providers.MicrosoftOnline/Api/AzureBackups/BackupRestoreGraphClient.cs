/*
 * Wraps the Microsoft Graph backupRestore API in one class. It covers service setup, protection
 * policies with their units and inclusion rules, restore point searches and restore sessions, plus
 * helpers that resolve users and sites, read subscribed SKUs and read claims from the access
 * token. Each public method builds an absolute v1.0 URL and usually a JObject body, passes them to
 * the single RestApiCalls instance, and maps the reply into the nested DTO classes with
 * Newtonsoft.Json. Workload-specific paths and property names come from a BackupWorkload entry, so
 * one set of policy, unit, rule and session methods serves Exchange, OneDrive for Business and
 * SharePoint. List methods follow @odata.nextLink page by page, and large inputs are split into
 * chunks that respect the per-request limits declared at the top.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups
{
    /// <summary>
    /// Client for the Microsoft Graph Backup and Restore API (/solutions/backupRestore).
    /// All operations use the v1.0 endpoint.
    /// </summary>
    public class BackupRestoreGraphClient
    {
        /// <summary>
        /// Every URL in the class starts from this base, but the two full URLs below repeat the
        /// version rather than derive from it, so a version change has to touch all three.
        /// </summary>
        private const string GraphUrl = "https://graph.microsoft.com/v1.0";
        /// <summary>
        /// The .default scope requests the application permissions already granted to the app; only
        /// the app-secret constructor uses it.
        /// </summary>
        private const string GraphDefaultScope = "https://graph.microsoft.com/.default";
        private const string ServiceAppsUrl = "https://graph.microsoft.com/v1.0/solutions/backupRestore/serviceApps";
        private const string EmailNotificationsSettingUrl = "https://graph.microsoft.com/v1.0/solutions/backupRestore/emailNotificationsSetting";

        public const int MaxProtectionUnitsPerRequest = 50;
        public const int MaxProtectionUnitsPerBulkJob = 50000;
        /// <summary>
        /// Sizes both the restore point search batches and the $batch groups in ResolveSitesAsync,
        /// so changing it changes both.
        /// </summary>
        public const int MaxProtectionUnitsPerRestorePointSearch = 20;

        /// <summary>
        /// Built once from the access token in each constructor and then used by every request
        /// method of the client.
        /// </summary>
        private readonly RestApiCalls _restApiClient;
        /// <summary>
        /// Kept so GetTokenRoles and GetTokenApplicationId can decode claims from the same token
        /// the requests use; nothing in this class replaces it after construction.
        /// </summary>
        private readonly string _accessToken;

        public BackupRestoreGraphClient(string tenantId, string applicationId, string applicationSecret, IHttpClientFactory httpClientFactory)
        {
            // Constructors cannot await, so the async token request runs on the thread pool and
            // the constructor blocks on Result. An exception from the request surfaces wrapped in
            // an AggregateException. A null reply, or one without access_token, becomes the
            // InvalidOperationException below.
            var token = System.Threading.Tasks.Task.Run(async () =>
                await Authenticators.OAuth2Utils.GetAccessTokenForApp(
                    tenantId, GraphDefaultScope, applicationId, applicationSecret, httpClientFactory))
                .Result?["access_token"]?.ToString()
                ?? throw new InvalidOperationException("Failed to obtain access token for Microsoft Graph.");

            // Both fields receive the same string, so decoded claims always describe the token
            // that the requests carry.
            _accessToken = token;
            _restApiClient = new RestApiCalls(token, httpClientFactory, false);
        }

        /// <summary>
        /// Creates a client that uses an existing delegated access token (BackupRestore-Control.ReadWrite.All).
        /// </summary>
        public BackupRestoreGraphClient(string accessToken, IHttpClientFactory httpClientFactory)
        {
            // The token is stored as given and not checked here; a null or malformed token makes
            // claim decoding return no roles and a null application id.
            _accessToken = accessToken;
            _restApiClient = new RestApiCalls(accessToken, httpClientFactory, false);
        }

        /// <summary>
        /// Exchanges an authorization code for a delegated access token scoped to
        /// BackupRestore-Control.ReadWrite.All and creates a client for it.
        /// </summary>
        public static async System.Threading.Tasks.Task<BackupRestoreGraphClient> CreateWithAuthCodeAsync(
            string tenantId, string clientId, string clientSecret, string authCode, string redirectUri, IHttpClientFactory httpClientFactory)
        {
            // offline_access is requested together with the backup scope, but only access_token is
            // read from the reply below, so any refresh token in that reply is not kept.
            const string delegatedScope = "https://graph.microsoft.com/BackupRestore-Control.ReadWrite.All offline_access";
            // A static factory can be async, so the code-for-token exchange is awaited here
            // instead of blocking. A null reply or a missing access_token throws before any client
            // is created.
            var token = (await Authenticators.OAuth2Utils.GetAccessTokenByAuthCodeV2(
                    tenantId, redirectUri, authCode, clientId, clientSecret, delegatedScope, httpClientFactory))
                ?["access_token"]?.ToString()
                ?? throw new InvalidOperationException("Failed to obtain delegated access token.");

            // Delegates to the token constructor, so a client made this way behaves exactly like
            // one built from a token supplied by the caller.
            return new BackupRestoreGraphClient(token, httpClientFactory);
        }

        /// <summary>Request headers asking Graph to return evolvable enum members.</summary>
        private static readonly Dictionary<string, string> PreferUnknownEnumMembers = new Dictionary<string, string>
        {
            ["Prefer"] = "include-unknown-enum-members"
        };

        #region Service status

        /// <summary>Gets the status of the Backup and Restore Service for the tenant.</summary>
        public async System.Threading.Tasks.Task<JObject> GetBackupRestoreRootAsync()
        {
            // The trailing slash addresses the backupRestore root resource itself, and the reply
            // is returned as an unmapped JObject.
            return await _restApiClient.GetAsync<JObject>($"{GraphUrl}/solutions/backupRestore/");
        }

        /// <summary>Lists all Microsoft 365 backup service apps registered for the tenant.</summary>
        public async System.Threading.Tasks.Task<JArray> GetServiceAppsAsync()
        {
            // Reads a single page: unlike the list methods further down, this method follows no
            // nextLink.
            var response = await _restApiClient.GetAsync<JObject>(ServiceAppsUrl);
            // A missing value property, or one that is not an array, yields null rather than an
            // empty array.
            return response?["value"] as JArray;
        }

        /// <summary>Registers a new backup service app.</summary>
        public async System.Threading.Tasks.Task<JObject> RegisterServiceAppAsync()
        {
            // The body is an empty JSON object, so all properties of the new app come back only in
            // the reply.
            return await _restApiClient.PostAsync<JObject>(ServiceAppsUrl, new JObject());
        }

        /// <summary>Activates a registered service app.</summary>
        /// <param name="effectiveDateTimeUtc">Date and time (UTC) the service app takes effect.</param>
        public async System.Threading.Tasks.Task<JObject> ActivateServiceAppAsync(string serviceAppId, DateTime effectiveDateTimeUtc)
        {
            // serviceAppId is inserted into the path as it is, without escaping.
            var url = $"{GraphUrl}/solutions/backupRestore/serviceApps/{serviceAppId}/activate";
            // ToString("o") writes the round-trip ISO 8601 form. The value is not converted, so a
            // Local DateTime is sent with its own offset and an Unspecified one with no offset at
            // all, not as UTC.
            var body = new JObject
            {
                ["effectiveDateTime"] = effectiveDateTimeUtc.ToString("o")
            };
            return await _restApiClient.PostAsync<JObject>(url, body);
        }

        /// <summary>Deactivates a service app.</summary>
        public async System.Threading.Tasks.Task<JObject> DeactivateServiceAppAsync(string serviceAppId)
        {
            // Deactivation takes no parameters, so an empty object is posted as the body.
            return await _restApiClient.PostAsync<JObject>(
                $"{GraphUrl}/solutions/backupRestore/serviceApps/{serviceAppId}/deactivate", new JObject());
        }

        /// <summary>Deletes a service app.</summary>
        public async System.Threading.Tasks.Task DeleteServiceAppAsync(string serviceAppId)
        {
            await _restApiClient.DeleteAsync($"{GraphUrl}/solutions/backupRestore/serviceApps/{serviceAppId}");
        }

        /// <summary>Gets the tenant's backup e-mail notification settings.</summary>
        public async System.Threading.Tasks.Task<JObject> GetEmailNotificationsSettingAsync()
        {
            // Uses the same URL as the update below and returns the settings object unmapped.
            return await _restApiClient.GetAsync<JObject>(EmailNotificationsSettingUrl);
        }

        /// <summary>Updates the tenant's backup e-mail notification settings.</summary>
        public async System.Threading.Tasks.Task<JObject> UpdateEmailNotificationsSettingAsync(JObject body)
        {
            // The caller's object is sent unchanged as a PATCH body; under PATCH semantics,
            // properties the body leaves out are not changed.
            return await _restApiClient.PatchAsync<JObject>(EmailNotificationsSettingUrl, body);
        }

        /// <summary>Enables the Backup and Restore Service for the tenant.</summary>
        public async System.Threading.Tasks.Task<JObject> EnableBackupServiceAsync(string appOwnerTenantId)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/enable";
            var body = new JObject
            {
                ["appOwnerTenantId"] = appOwnerTenantId
            };
            // The owner tenant id is the only body property, sent as appOwnerTenantId.
            return await _restApiClient.PostAsync<JObject>(url, body);
        }

        #endregion
        #region Protection units

        /// <summary>
        /// The available type casts of the protectionUnits collection, keyed by unit type.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> ProtectionUnitTypeCasts = new Dictionary<string, string>
        {
            { "Mailbox", "microsoft.graph.mailboxProtectionUnit" },
            { "Drive", "microsoft.graph.driveProtectionUnit" },
            { "Site", "microsoft.graph.siteProtectionUnit" }
        };

        /// <summary>Counts all protection units of every type by status and by unit type.</summary>
        public async System.Threading.Tasks.Task<ProtectionUnitStatusSummary> GetProtectionUnitStatusSummaryAsync()
        {
            var summary = new ProtectionUnitStatusSummary();
            // Each of the three type casts is listed in full, one after the other, so building a
            // summary takes at least three sequential requests plus any extra pages.
            foreach (var typeCast in ProtectionUnitTypeCasts)
            {
                var units = await GetProtectionUnitsAsync(typeCast.Value);
                if (units == null)
                {
                    continue;
                }

                // TotalUnits accumulates across the type casts. CountsByUnitType stores each
                // type's count under its short key, for example Mailbox.
                summary.TotalUnits += units.Count;
                summary.CountsByUnitType[typeCast.Key] = units.Count;
                foreach (var unit in units)
                {
                    // Units whose status is null or empty are counted together under the literal
                    // key <null>, so the status buckets still add up to TotalUnits; statuses
                    // protected, protected and empty give protected=2 and <null>=1.
                    var status = string.IsNullOrEmpty(unit.Status) ? "<null>" : unit.Status;
                    // TryGetValue leaves count at 0 for a status not seen before, so the same two
                    // lines both create a bucket and increment it.
                    summary.CountsByStatus.TryGetValue(status, out var count);
                    summary.CountsByStatus[status] = count + 1;
                }
            }
            return summary;
        }

        /// <summary>Lists all protection units of one type cast, following @odata.nextLink.</summary>
        public async System.Threading.Tasks.Task<List<ProtectionUnitItem>> GetProtectionUnitsAsync(string typeCast)
        {
            // typeCast is appended as an OData cast segment, for example
            // microsoft.graph.mailboxProtectionUnit, which narrows the protectionUnits collection
            // to that one unit type.
            var url = $"{GraphUrl}/solutions/backupRestore/protectionUnits/{typeCast}";
            var items = new List<ProtectionUnitItem>();
            // The loop ends when a page has no nextLink or the response itself is null; each
            // nextLink is used as the next absolute URL, unchanged.
            while (!string.IsNullOrEmpty(url))
            {
                var response = await _restApiClient.GetAsync<ProtectionUnitResponse>(url);
                // A page without a value array adds nothing, but paging still continues from its
                // nextLink.
                if (response?.Items != null)
                {
                    items.AddRange(response.Items);
                }
                url = response?.NextLink;
            }
            return items;
        }

        /// <summary>
        /// Resolves user directory objects by id through /directoryObjects/getByIds, 1000 ids per
        /// request. A failed request leaves its ids unresolved.
        /// </summary>
        public async System.Threading.Tasks.Task<Dictionary<string, GraphUserInfo>> ResolveUsersAsync(IEnumerable<string> directoryObjectIds)
        {
            // Keys compare without regard to case, so callers can look up an id in any casing.
            var result = new Dictionary<string, GraphUserInfo>(StringComparer.OrdinalIgnoreCase);
            if (directoryObjectIds == null)
            {
                return result;
            }

            var distinctIds = new List<string>();
            // Blank ids are dropped, and ids that differ only in case collapse to the first
            // spelling seen, so each id is requested once.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var id in directoryObjectIds)
            {
                if (!string.IsNullOrEmpty(id) && seen.Add(id))
                {
                    distinctIds.Add(id);
                }
            }
            if (distinctIds.Count == 0)
            {
                return result;
            }

            // Ids are sent in slices of at most 1000. For 2500 ids the offsets are 0, 1000 and
            // 2000, and the last slice holds 500.
            for (int offset = 0; offset < distinctIds.Count; offset += 1000)
            {
                var batch = distinctIds.GetRange(offset, Math.Min(1000, distinctIds.Count - offset));
                var ids = new JArray();
                foreach (var id in batch)
                {
                    ids.Add(id);
                }
                // The types filter limits matches to user objects, so the id of a group or another
                // object type simply produces no entry.
                var body = new JObject
                {
                    ["ids"] = ids,
                    ["types"] = new JArray { "user" }
                };

                try
                {
                    var response = await _restApiClient.PostAsync<JObject>($"{GraphUrl}/directoryObjects/getByIds", body);
                    // A reply without a value array skips to the next slice; continue inside the
                    // try block still advances the for loop.
                    if (!(response?["value"] is JArray values))
                    {
                        continue;
                    }
                    foreach (var value in values)
                    {
                        var user = value.ToObject<GraphUserInfo>();
                        // Entries without an id are ignored. Results are keyed by the id Graph
                        // returns, not by the caller's spelling, and the case-insensitive
                        // dictionary still matches the two.
                        if (user != null && !string.IsNullOrEmpty(user.Id))
                        {
                            result[user.Id] = user;
                        }
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves sites by id through the $batch endpoint. Each site is keyed by the requested id
        /// and, when different, by the id Graph returns. A failed batch leaves its ids unresolved.
        /// </summary>
        public async System.Threading.Tasks.Task<Dictionary<string, GraphSiteInfo>> ResolveSitesAsync(IEnumerable<string> siteIds)
        {
            // Keys are case-insensitive, as for users. A site can be stored under two keys, so the
            // entry count can exceed the number of distinct sites.
            var result = new Dictionary<string, GraphSiteInfo>(StringComparer.OrdinalIgnoreCase);
            if (siteIds == null)
            {
                return result;
            }

            var distinctIds = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var id in siteIds)
            {
                if (!string.IsNullOrEmpty(id) && seen.Add(id))
                {
                    distinctIds.Add(id);
                }
            }
            if (distinctIds.Count == 0)
            {
                return result;
            }

            // Sites are fetched 20 at a time, the value of
            // MaxProtectionUnitsPerRestorePointSearch; 45 ids give $batch requests of 20, 20 and 5
            // sub-requests.
            for (int offset = 0; offset < distinctIds.Count; offset += MaxProtectionUnitsPerRestorePointSearch)
            {
                var batch = distinctIds.GetRange(offset, Math.Min(MaxProtectionUnitsPerRestorePointSearch, distinctIds.Count - offset));
                var requests = new JArray();
                for (int i = 0; i < batch.Count; i++)
                {
                    // Each sub-request id is its index within the batch as a string, from "0" to
                    // "19". The replies are matched back by that index, because $batch replies
                    // need not come in request order. The site id is appended to the path
                    // unescaped, and $select limits the body to the four fields that GraphSiteInfo
                    // maps.
                    requests.Add(new JObject
                    {
                        ["id"] = i.ToString(),
                        ["method"] = "GET",
                        ["url"] = "/sites/" + batch[i] + "?$select=id,displayName,name,webUrl"
                    });
                }

                try
                {
                    var response = await _restApiClient.PostAsync<JObject>($"{GraphUrl}/$batch", new JObject { ["requests"] = requests });
                    if (!(response?["responses"] is JArray responses))
                    {
                        continue;
                    }
                    foreach (var item in responses)
                    {
                        // Only sub-replies whose index falls inside the batch and whose status is
                        // 2xx are used. A missing id becomes -1 and a missing status becomes 0, so
                        // both are skipped.
                        var index = ((int?)item["id"]).GetValueOrDefault(-1);
                        var status = ((int?)item["status"]).GetValueOrDefault();
                        if (index < 0 || index >= batch.Count || status < 200 || status >= 300)
                        {
                            continue;
                        }

                        var siteBody = item["body"];
                        if (siteBody == null)
                        {
                            continue;
                        }

                        var site = siteBody.ToObject<GraphSiteInfo>();
                        if (site == null)
                        {
                            continue;
                        }

                        // The requested id is always stored and overwrites any earlier entry.
                        // Graph's own id is added only when it is not already a key, so it never
                        // displaces a requested id. Requesting A and getting back a site whose id
                        // is B makes result[A] and result[B] the same object.
                        result[batch[index]] = site;
                        if (!string.IsNullOrEmpty(site.Id) && !result.ContainsKey(site.Id))
                        {
                            result[site.Id] = site;
                        }
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>Status counts derived from a protection unit listing.</summary>
        public class ProtectionUnitStatusSummary
        {
            /// <summary>
            /// Sum of the per-type counts; it equals the sum of CountsByStatus, because every unit
            /// lands in exactly one status bucket.
            /// </summary>
            public int TotalUnits { get; set; }
            /// <summary>
            /// Keys are the raw status strings from Graph plus &lt;null&gt;. The dictionary uses
            /// the default comparer, which is case-sensitive, so statuses that differ only in case
            /// get separate buckets.
            /// </summary>
            public Dictionary<string, int> CountsByStatus { get; } = new Dictionary<string, int>();
            /// <summary>
            /// Keyed by the short names from ProtectionUnitTypeCasts.
            /// </summary>
            public Dictionary<string, int> CountsByUnitType { get; } = new Dictionary<string, int>();
        }

        /// <summary>Directory object resolved through the directory object by-ids endpoint.</summary>
        public class GraphUserInfo
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("userPrincipalName")]
            public string UserPrincipalName { get; set; }
            [Newtonsoft.Json.JsonProperty("displayName")]
            public string DisplayName { get; set; }
            [Newtonsoft.Json.JsonProperty("mail")]
            public string Mail { get; set; }
        }

        /// <summary>A site resolved through the v1.0 $batch endpoint.</summary>
        public class GraphSiteInfo
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("displayName")]
            public string DisplayName { get; set; }
            [Newtonsoft.Json.JsonProperty("name")]
            public string Name { get; set; }
            [Newtonsoft.Json.JsonProperty("webUrl")]
            public string WebUrl { get; set; }
        }

        /// <summary>
        /// One page of a protection unit listing; NextLink is null on the last page, which ends the
        /// paging loops.
        /// </summary>
        public class ProtectionUnitResponse
        {
            [Newtonsoft.Json.JsonProperty("value")]
            public ProtectionUnitItem[] Items { get; set; }
            [Newtonsoft.Json.JsonProperty("@odata.nextLink")]
            public string NextLink { get; set; }
        }

        /// <summary>A protection unit of any workload.</summary>
        public class ProtectionUnitItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("status")]
            public string Status { get; set; }
            [Newtonsoft.Json.JsonProperty("createdDateTime")]
            public DateTime? CreatedDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("lastModifiedDateTime")]
            public DateTime? LastModifiedDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("error")]
            public ProtectionUnitError Error { get; set; }
            [Newtonsoft.Json.JsonProperty("policyId")]
            public string PolicyId { get; set; }
            [Newtonsoft.Json.JsonProperty("protectionSources")]
            public string ProtectionSources { get; set; }
            [Newtonsoft.Json.JsonProperty("directoryObjectId")]
            public string DirectoryObjectId { get; set; }
            [Newtonsoft.Json.JsonProperty("displayName")]
            public string DisplayName { get; set; }
            [Newtonsoft.Json.JsonProperty("email")]
            public string Email { get; set; }
            [Newtonsoft.Json.JsonProperty("siteId")]
            public string SiteId { get; set; }
            [Newtonsoft.Json.JsonProperty("siteName")]
            public string SiteName { get; set; }
            [Newtonsoft.Json.JsonProperty("siteWebUrl")]
            public string SiteWebUrl { get; set; }
        }

        /// <summary>Graph error payload (code/message).</summary>
        public class ProtectionUnitError
        {
            [Newtonsoft.Json.JsonProperty("code")]
            public string Code { get; set; }
            [Newtonsoft.Json.JsonProperty("message")]
            public string Message { get; set; }
        }
        #endregion

        #region Restore point search

        /// <summary>Searches the restore points of the last 30 days, preferring the latest.</summary>
        public async System.Threading.Tasks.Task<RestorePointSearchResult> SearchRestorePointsAsync(IEnumerable<string> protectionUnitIds)
        {
            // The window is the 30 days ending at the current UTC instant. The instant is read
            // once, so the start and the end share the same reference point.
            var now = DateTime.UtcNow;
            return await SearchRestorePointsAsync(protectionUnitIds, now.AddDays(-30), now, "latest");
        }

        /// <summary>
        /// Searches restore points for any number of protection units, in batches of
        /// <see cref="MaxProtectionUnitsPerRestorePointSearch"/>, and merges the results.
        /// </summary>
        public async System.Threading.Tasks.Task<RestorePointSearchResult> SearchRestorePointsAsync(
            IEnumerable<string> protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference)
        {
            // Distinct trims the ids and drops blank ones before batching, so the ids sent and the
            // ids later checked for accounting are the same strings.
            var ids = Distinct(protectionUnitIds).ToList();
            var results = new List<RestorePointSearchResultItem>();
            var noResults = new List<string>();
            // Batches run one after another and all append into the same two lists, so the merged
            // results follow batch order.
            foreach (var batch in Batch(ids, MaxProtectionUnitsPerRestorePointSearch))
            {
                await SearchBatchAccountingForEveryUnitAsync(batch, startDateTime, endDateTime, preference, results, noResults);
            }

            // SearchResponseId is not carried into the merged result and stays null, because each
            // batch reply has its own id.
            return new RestorePointSearchResult
            {
                SearchResults = results.ToArray(),
                NoResultProtectionUnitIds = noResults.ToArray()
            };
        }

        /// <summary>Searches the artifacts of one protection unit's restore points with a query expression.</summary>
        public async System.Threading.Tasks.Task<RestorePointSearchResult> SearchRestorePointArtifactsAsync(
            string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string preference, string artifactQueryExpression)
        {
            // Sends exactly one unit with no batching or retry and returns the raw reply, so its
            // SearchResponseId is kept and can be passed to CreateGranularRestoreSessionAsync.
            return await PostRestorePointSearchAsync(new List<string> { protectionUnitId }, startDateTime, endDateTime, preference, artifactQueryExpression);
        }

        /// <summary>
        /// Searches one batch; units that appear neither in the results nor in the no-result list
        /// are searched again in smaller batches, unless the whole batch went unanswered.
        /// </summary>
        private async System.Threading.Tasks.Task SearchBatchAccountingForEveryUnitAsync(
            IReadOnlyList<string> batch, DateTime startDateTime, DateTime endDateTime, string preference,
            List<RestorePointSearchResultItem> hits, List<string> noResults)
        {
            // No artifact query is sent here: this path only asks which units have restore points
            // in the window.
            var response = await PostRestorePointSearchAsync(batch, startDateTime, endDateTime, preference, null);
            // An id counts as accounted for when it appears as a hit's resolved unit id or in the
            // no-result list; the match ignores case.
            var accounted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            if (response?.SearchResults != null)
            {
                hits.AddRange(response.SearchResults);
                foreach (var hit in response.SearchResults)
                {
                    var unitId = hit?.ResolvedProtectionUnitId;
                    if (!string.IsNullOrEmpty(unitId))
                    {
                        accounted.Add(unitId);
                    }
                }
            }

            if (response?.NoResultProtectionUnitIds != null)
            {
                noResults.AddRange(response.NoResultProtectionUnitIds);
                foreach (var unitId in response.NoResultProtectionUnitIds)
                {
                    accounted.Add(unitId);
                }
            }

            // Units that appear in neither list are the ones the reply said nothing about.
            var missing = batch.Where(id => !accounted.Contains(id)).ToList();
            // Stopping when every unit is missing is what ends the recursion. A retry batch that
            // gets no answer at all is dropped, not split again, and its units end up in neither
            // output list.
            if (missing.Count == 0 || missing.Count == batch.Count)
            {
                return;
            }

            // Missing units are retried in groups of up to five. In a 20-unit batch where 12 are
            // answered, the 8 missing go out as groups of 5 and 3. Each retry batch is strictly
            // smaller than its parent, so the recursion always ends.
            foreach (var retry in Batch(missing, Math.Max(1, Math.Min(5, missing.Count))))
            {
                await SearchBatchAccountingForEveryUnitAsync(retry, startDateTime, endDateTime, preference, hits, noResults);
            }
        }

        private async System.Threading.Tasks.Task<RestorePointSearchResult> PostRestorePointSearchAsync(
            IReadOnlyList<string> protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference, string artifactQueryExpression)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/restorePoints/search";
            var ids = new JArray();
            foreach (var id in protectionUnitIds)
            {
                ids.Add(id);
            }

            // Both bounds pass through ToUniversalTime, so an Unspecified DateTime is treated as
            // local time before it is written in ISO 8601 form. A blank preference falls back to
            // latest.
            var body = new JObject
            {
                ["protectionTimePeriod"] = new JObject
                {
                    ["startDateTime"] = startDateTime.ToUniversalTime().ToString("o"),
                    ["endDateTime"] = endDateTime.ToUniversalTime().ToString("o")
                },
                ["protectionUnitIds"] = ids,
                ["restorePointPreference"] = string.IsNullOrWhiteSpace(preference) ? "latest" : preference
            };
            // The artifactQuery object is added only for a non-blank expression, so plain batch
            // searches never carry it.
            if (!string.IsNullOrWhiteSpace(artifactQueryExpression))
            {
                body["artifactQuery"] = new JObject
                {
                    ["queryExpression"] = artifactQueryExpression
                };
            }

            // The reply is deserialized directly into RestorePointSearchResult.
            return await _restApiClient.PostAsync<RestorePointSearchResult>(url, body);
        }

        /// <summary>Restore point availability for a set of protection units.</summary>
        public class RestorePointSearchResult
        {
            /// <summary>
            /// Identifies one search reply; CreateGranularRestoreSessionAsync needs it to restore
            /// the hits of an artifact search.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("searchResponseId")]
            public string SearchResponseId { get; set; }
            [Newtonsoft.Json.JsonProperty("searchResults")]
            public RestorePointSearchResultItem[] SearchResults { get; set; }
            [Newtonsoft.Json.JsonProperty("noResultProtectionUnitIds")]
            public string[] NoResultProtectionUnitIds { get; set; }
        }

        public class RestorePointSearchResultItem
        {
            [Newtonsoft.Json.JsonProperty("protectionUnitId")]
            public string ProtectionUnitId { get; set; }
            [Newtonsoft.Json.JsonProperty("artifactHitCount")]
            public int? ArtifactHitCount { get; set; }
            /// <summary>
            /// A result can name its unit at the top level or under restorePoint.protectionUnit.
            /// ResolvedProtectionUnitId prefers the top-level id and falls back to the nested one,
            /// and is null when both are missing.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("restorePoint")]
            public RestorePointItem RestorePoint { get; set; }
            /// <summary>The protection unit this result is for, resolved from either location in the payload.</summary>
            [Newtonsoft.Json.JsonIgnore]
            public string ResolvedProtectionUnitId => string.IsNullOrEmpty(this.ProtectionUnitId) ? this.RestorePoint?.ProtectionUnit?.Id : this.ProtectionUnitId;
        }

        public class RestorePointItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("protectionDateTime")]
            public DateTime? ProtectionDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("expirationDateTime")]
            public DateTime? ExpirationDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("tags")]
            public string Tags { get; set; }
            [Newtonsoft.Json.JsonProperty("protectionUnit")]
            public RestorePointProtectionUnit ProtectionUnit { get; set; }
        }

        public class RestorePointProtectionUnit
        {
            [Newtonsoft.Json.JsonProperty("@odata.type")]
            public string ODataType { get; set; }
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("policyId")]
            public string PolicyId { get; set; }
        }
        #endregion

        /// <summary>The Exchange, OneDrive for Business and SharePoint backup workloads.</summary>
        public static readonly IReadOnlyList<BackupWorkload> Workloads = new[]
        {
            new BackupWorkload("Exchange", "exchangeProtectionPolicies", "mailboxProtectionUnits", "mailboxInclusionRules",
                "directoryObjectId", "mailboxExpression", "mailboxProtectionUnitsBulkAdditionJobs", "directoryObjectIds",
                "exchangeRestoreSessions", "mailboxRestoreArtifacts"),
            new BackupWorkload("OneDriveForBusiness", "oneDriveForBusinessProtectionPolicies", "driveProtectionUnits", "driveInclusionRules",
                "directoryObjectId", "driveExpression", "driveProtectionUnitsBulkAdditionJobs", "directoryObjectIds",
                "oneDriveForBusinessRestoreSessions", "driveRestoreArtifacts"),
            new BackupWorkload("SharePoint", "sharePointProtectionPolicies", "siteProtectionUnits", "siteInclusionRules",
                "siteId", "siteExpression", "siteProtectionUnitsBulkAdditionJobs", "siteIds",
                "sharePointRestoreSessions", "siteRestoreArtifacts")
        };

        /// <summary>
        /// Describes a Graph backup workload: the policy, unit, rule, bulk addition job,
        /// restore session, and restore artifact collections and their write property names.
        /// </summary>
        public sealed class BackupWorkload
        {
            /// <summary>
            /// Every argument is a string, so swapping two of them still compiles; each entry in
            /// Workloads depends on this exact parameter order.
            /// </summary>
            public BackupWorkload(
                string name,
                string policyCollection,
                string unitCollection,
                string ruleCollection,
                string unitIdentifierProperty,
                string ruleExpressionProperty,
                string bulkAdditionJobCollection,
                string bulkIdentifierProperty,
                string restoreSessionCollection,
                string restoreArtifactProperty)
            {
                this.Name = name;
                this.PolicyCollection = policyCollection;
                this.UnitCollection = unitCollection;
                this.RuleCollection = ruleCollection;
                this.UnitIdentifierProperty = unitIdentifierProperty;
                this.RuleExpressionProperty = ruleExpressionProperty;
                this.BulkAdditionJobCollection = bulkAdditionJobCollection;
                this.BulkIdentifierProperty = bulkIdentifierProperty;
                this.RestoreSessionCollection = restoreSessionCollection;
                this.RestoreArtifactProperty = restoreArtifactProperty;
            }

            /// <summary>Human readable workload name.</summary>
            public string Name { get; }
            /// <summary>Policy collection under /solutions/backupRestore.</summary>
            public string PolicyCollection { get; }
            /// <summary>Unit collection under a policy.</summary>
            public string UnitCollection { get; }
            /// <summary>Inclusion rule collection under a policy.</summary>
            public string RuleCollection { get; }
            /// <summary>Resource identifier property on a protection unit (directoryObjectId, siteId).</summary>
            public string UnitIdentifierProperty { get; }
            /// <summary>Expression property on an inclusion rule (mailboxExpression, driveExpression, siteExpression).</summary>
            public string RuleExpressionProperty { get; }
            /// <summary>Bulk addition job collection under a policy.</summary>
            public string BulkAdditionJobCollection { get; }
            /// <summary>Resource identifier collection on a bulk addition job (directoryObjectIds, siteIds).</summary>
            public string BulkIdentifierProperty { get; }
            /// <summary>Restore session collection under /solutions/backupRestore.</summary>
            public string RestoreSessionCollection { get; }
            /// <summary>Restore artifact collection on a restore session (mailboxRestoreArtifacts...).</summary>
            public string RestoreArtifactProperty { get; }
        }

        #region Protection policies

        /// <summary>Activates a protection policy.</summary>
        public async System.Threading.Tasks.Task<JObject> ActivateProtectionPolicyAsync(string policyId)
        {
            // Uses the generic protectionPolicies path rather than a workload collection, so one
            // method serves policies of any workload.
            var url = $"{GraphUrl}/solutions/backupRestore/protectionPolicies/{policyId}/activate";
            return await _restApiClient.PostAsync<JObject>(url, new JObject());
        }

        /// <summary>Deactivates a protection policy.</summary>
        public async System.Threading.Tasks.Task<JObject> DeactivateProtectionPolicyAsync(string policyId)
        {
            // Same generic path as activation, with an empty object as the body.
            var url = $"{GraphUrl}/solutions/backupRestore/protectionPolicies/{policyId}/deactivate";
            return await _restApiClient.PostAsync<JObject>(url, new JObject());
        }

        /// <summary>Lists all protection policies of a workload.</summary>
        public async System.Threading.Tasks.Task<List<ProtectionPolicyItem>> GetProtectionPoliciesAsync(BackupWorkload workload)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}";
            var policies = new List<ProtectionPolicyItem>();
            while (!string.IsNullOrEmpty(url))
            {
                // The Prefer header asks Graph to return newer enum members as they are, so a
                // status may hold a value the client has not seen before.
                var response = await _restApiClient.GetAsync<ProtectionPolicyResponse>(url, PreferUnknownEnumMembers);
                if (response?.Items != null)
                {
                    foreach (var policy in response.Items)
                    {
                        // Each policy is tagged with the name of the workload it was listed from,
                        // which lets callers pick the matching BackupWorkload for later calls.
                        policy.Workload = workload.Name;
                        policies.Add(policy);
                    }
                }
                url = response?.NextLink;
            }
            return policies;
        }

        /// <summary>Lists the protection policies of every workload.</summary>
        public async System.Threading.Tasks.Task<List<ProtectionPolicyItem>> GetAllProtectionPoliciesAsync()
        {
            var all = new List<ProtectionPolicyItem>();
            // Workloads are queried one after another in list order, Exchange, OneDrive for
            // Business, then SharePoint, so the combined list groups policies in that order.
            foreach (var workload in Workloads)
            {
                all.AddRange(await GetProtectionPoliciesAsync(workload));
            }
            return all;
        }

        /// <summary>Lists the protection units of a policy.</summary>
        public async System.Threading.Tasks.Task<List<ProtectionUnitItem>> GetPolicyProtectionUnitsAsync(BackupWorkload workload, string policyId)
        {
            // The unit collection sits under the policy, for example
            // exchangeProtectionPolicies/{policyId}/mailboxProtectionUnits.
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}/{workload.UnitCollection}";
            var units = new List<ProtectionUnitItem>();
            while (!string.IsNullOrEmpty(url))
            {
                var response = await _restApiClient.GetAsync<ProtectionUnitResponse>(url, PreferUnknownEnumMembers);
                if (response?.Items != null)
                {
                    units.AddRange(response.Items);
                }
                url = response?.NextLink;
            }
            return units;
        }

        /// <summary>Creates a protection policy with the given resources as protection units.</summary>
        public async System.Threading.Tasks.Task<ProtectionPolicyItem> CreateProtectionPolicyAsync(BackupWorkload workload, string displayName, IEnumerable<string> resourceIds)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}";
            var units = new JArray();
            // Each distinct resource id becomes an object keyed by the workload's identifier
            // property, for example {"siteId": id} for SharePoint. All units go into this single
            // create request, without the 50-entry chunking used for updates.
            foreach (var resourceId in Distinct(resourceIds))
            {
                units.Add(new JObject { [workload.UnitIdentifierProperty] = resourceId });
            }

            var body = new JObject
            {
                ["displayName"] = displayName,
                [workload.UnitCollection] = units
            };
            // A null reply gives a null policy. Otherwise Workload is set here, because the JSON
            // mapping ignores it.
            var policy = (await _restApiClient.PostAsync<JObject>(url, body))?.ToObject<ProtectionPolicyItem>();
            if (policy != null)
            {
                policy.Workload = workload.Name;
            }
            return policy;
        }

        /// <summary>Renames a protection policy without changing its units.</summary>
        public async System.Threading.Tasks.Task<ProtectionPolicyItem> RenameProtectionPolicyAsync(BackupWorkload workload, string policyId, string displayName)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}";
            // The new name is sent with an empty @delta array under the unit collection, so the
            // PATCH names no unit additions or removals.
            var body = new JObject
            {
                ["displayName"] = displayName,
                [workload.UnitCollection + "@delta"] = new JArray()
            };
            return await _restApiClient.PatchAsync<ProtectionPolicyItem>(url, body);
        }

        /// <summary>Deletes a protection policy.</summary>
        public async System.Threading.Tasks.Task DeleteProtectionPolicyAsync(BackupWorkload workload, string policyId)
        {
            await _restApiClient.DeleteAsync($"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}");
        }

        /// <summary>
        /// One page of a protection policy listing.
        /// </summary>
        public class ProtectionPolicyResponse
        {
            [Newtonsoft.Json.JsonProperty("value")]
            public ProtectionPolicyItem[] Items { get; set; }
            [Newtonsoft.Json.JsonProperty("@odata.nextLink")]
            public string NextLink { get; set; }
        }

        /// <summary>A protection policy of any workload.</summary>
        public class ProtectionPolicyItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("displayName")]
            public string DisplayName { get; set; }
            [Newtonsoft.Json.JsonProperty("status")]
            public string Status { get; set; }
            [Newtonsoft.Json.JsonProperty("createdDateTime")]
            public DateTime? CreatedDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("lastModifiedDateTime")]
            public DateTime? LastModifiedDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("createdBy")]
            public IdentitySetItem CreatedBy { get; set; }
            [Newtonsoft.Json.JsonProperty("lastModifiedBy")]
            public IdentitySetItem LastModifiedBy { get; set; }
            [Newtonsoft.Json.JsonProperty("retentionSettings")]
            public RetentionSettingItem[] RetentionSettings { get; set; }

            /// <summary>The workload the policy was retrieved from; set by the client, not by Graph.</summary>
            [Newtonsoft.Json.JsonIgnore]
            public string Workload { get; set; }
        }

        /// <summary>One retention entry of a protection policy.</summary>
        public class RetentionSettingItem
        {
            [Newtonsoft.Json.JsonProperty("interval")]
            public string Interval { get; set; }
            [Newtonsoft.Json.JsonProperty("period")]
            public string Period { get; set; }
        }

        /// <summary>The Graph identitySet resource.</summary>
        public class IdentitySetItem
        {
            [Newtonsoft.Json.JsonProperty("application")]
            public IdentityItem Application { get; set; }
            [Newtonsoft.Json.JsonProperty("user")]
            public IdentityItem User { get; set; }
        }

        public class IdentityItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("displayName")]
            public string DisplayName { get; set; }
            [Newtonsoft.Json.JsonProperty("email")]
            public string Email { get; set; }
        }
        #endregion

        #region Inclusion rules

        /// <summary>Lists the inclusion rules of a policy.</summary>
        public async System.Threading.Tasks.Task<List<ProtectionRuleItem>> GetPolicyInclusionRulesAsync(BackupWorkload workload, string policyId)
        {
            // Rules are listed with the same nextLink paging loop and Prefer header as the units.
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}/{workload.RuleCollection}";
            var rules = new List<ProtectionRuleItem>();
            while (!string.IsNullOrEmpty(url))
            {
                var response = await _restApiClient.GetAsync<ProtectionRuleResponse>(url, PreferUnknownEnumMembers);
                if (response?.Items != null)
                {
                    rules.AddRange(response.Items);
                }
                url = response?.NextLink;
            }
            return rules;
        }

        /// <summary>
        /// Adds and removes protection units of a policy with @delta requests of at most
        /// <see cref="MaxProtectionUnitsPerRequest"/> entries each.
        /// </summary>
        public async System.Threading.Tasks.Task<List<ProtectionUnitChangeResult>> UpdatePolicyProtectionUnitsAsync(
            BackupWorkload workload, string policyId, IEnumerable<string> addResourceIds, IEnumerable<string> removeUnitIds)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}";
            var results = new List<ProtectionUnitChangeResult>();

            // Additions are keyed by the workload's resource identifier, such as
            // directoryObjectId. Removals instead carry the protection unit id with an @removed
            // annotation, so the two inputs take different kinds of ids.
            var additions = Distinct(addResourceIds)
                .Select(id => new JObject { [workload.UnitIdentifierProperty] = id })
                .ToList();
            var removals = Distinct(removeUnitIds)
                .Select(id => new JObject
                {
                    ["@removed"] = new JObject { ["reason"] = "changed" },
                    ["id"] = id
                })
                .ToList();

            // Additions come first and removals after, and the combined list is cut into chunks of
            // 50. With 60 additions and 30 removals, the first PATCH holds 50 additions and the
            // second holds 10 additions and 30 removals.
            var changes = new List<JObject>();
            changes.AddRange(additions);
            changes.AddRange(removals);

            // When both inputs are empty there are no chunks, so no request is sent and an empty
            // list is returned.
            foreach (var batch in Batch(changes, MaxProtectionUnitsPerRequest))
            {
                var body = new JObject
                {
                    [workload.UnitCollection + "@delta"] = new JArray(batch.Cast<object>().ToArray())
                };
                // Chunks are sent one after another, each as its own PATCH, and the per-entry
                // results of each reply are appended in order.
                var response = await _restApiClient.PatchAsync<JObject>(url, body);
                results.AddRange(ReadUnitChangeResults(workload, response));
            }
            return results;
        }

        /// <summary>Starts a bulk addition job that adds the given resources to a policy.</summary>
        public async System.Threading.Tasks.Task<BulkAdditionJobItem> CreateProtectionUnitsBulkAdditionJobAsync(
            BackupWorkload workload, string policyId, string displayName, IEnumerable<string> resourceIds)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}/{workload.BulkAdditionJobCollection}";
            var ids = new JArray();
            // All ids go into one request with no cap applied here. The array property is
            // directoryObjectIds or siteIds, depending on the workload.
            foreach (var resourceId in Distinct(resourceIds))
            {
                ids.Add(resourceId);
            }

            var body = new JObject
            {
                ["displayName"] = displayName,
                [workload.BulkIdentifierProperty] = ids
            };
            return (await _restApiClient.PostAsync<JObject>(url, body))?.ToObject<BulkAdditionJobItem>();
        }

        /// <summary>Gets a bulk addition job of a policy.</summary>
        public async System.Threading.Tasks.Task<BulkAdditionJobItem> GetBulkAdditionJobAsync(BackupWorkload workload, string policyId, string jobId)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}/{workload.BulkAdditionJobCollection}/{jobId}";
            // The Prefer header lets the status carry enum values newer than the client knows, and
            // IsFinished treats any such value as not finished.
            return (await _restApiClient.GetAsync<JObject>(url, PreferUnknownEnumMembers))?.ToObject<BulkAdditionJobItem>();
        }

        /// <summary>Creates an inclusion rule on a policy.</summary>
        public async System.Threading.Tasks.Task<ProtectionRuleItem> CreateInclusionRuleAsync(BackupWorkload workload, string policyId, string expression)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}/{workload.RuleCollection}";
            // The body has one property named by the workload, for example {"driveExpression":
            // expression}.
            var body = new JObject { [workload.RuleExpressionProperty] = expression };
            return (await _restApiClient.PostAsync<JObject>(url, body))?.ToObject<ProtectionRuleItem>();
        }

        /// <summary>Changes the expression of an inclusion rule.</summary>
        public async System.Threading.Tasks.Task<ProtectionRuleItem> UpdateInclusionRuleAsync(BackupWorkload workload, string policyId, string ruleId, string expression)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}/{workload.RuleCollection}/{ruleId}";
            var body = new JObject { [workload.RuleExpressionProperty] = expression };
            // Only the expression property is sent, so the PATCH leaves the rule's other
            // properties as they are.
            return (await _restApiClient.PatchAsync<JObject>(url, body))?.ToObject<ProtectionRuleItem>();
        }

        /// <summary>Deletes an inclusion rule.</summary>
        public async System.Threading.Tasks.Task DeleteInclusionRuleAsync(BackupWorkload workload, string policyId, string ruleId)
        {
            // A plain DELETE of the rule. DeleteInclusionRuleAndUnprotectAsync below is the call
            // that also removes the units the rule protected.
            await _restApiClient.DeleteAsync($"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}/{workload.RuleCollection}/{ruleId}");
        }

        /// <summary>Deletes an inclusion rule and removes the units it protected.</summary>
        public async System.Threading.Tasks.Task<JObject> DeleteInclusionRuleAndUnprotectAsync(BackupWorkload workload, string policyId, string ruleId)
        {
            // deleteAndUnprotect is a bound action, so it is a POST with an empty body rather than
            // a DELETE.
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.PolicyCollection}/{policyId}/{workload.RuleCollection}/{ruleId}/deleteAndUnprotect";
            return await _restApiClient.PostAsync<JObject>(url, new JObject());
        }

        private static List<ProtectionUnitChangeResult> ReadUnitChangeResults(BackupWorkload workload, JObject response)
        {
            var results = new List<ProtectionUnitChangeResult>();
            // The reply is expected to echo the @delta array under the same property name. Without
            // that array, no results are reported for the chunk.
            if (!(response?[workload.UnitCollection + "@delta"] is JArray delta))
            {
                return results;
            }

            // Entries that are not objects are skipped; every remaining entry becomes one result,
            // whether it succeeded or failed.
            foreach (var entry in delta.OfType<JObject>())
            {
                var result = new ProtectionUnitChangeResult
                {
                    UnitId = entry["id"]?.ToString(),
                    ResourceId = entry[workload.UnitIdentifierProperty]?.ToString(),
                    Status = entry["status"]?.ToString()
                };

                // The @Core.DataModificationException annotation marks a failed entry. Its
                // failedOperation and info.code fill the fields that make Succeeded false.
                if (entry["@Core.DataModificationException"] is JObject exception)
                {
                    result.FailedOperation = exception["failedOperation"]?.ToString();
                    result.ResponseCode = exception["responseCode"]?.Value<int?>();
                    result.ErrorCode = exception["info"]?["code"]?.ToString();
                    result.ErrorMessage = exception["info"]?["message"]?.ToString();
                }
                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// Trims each value, drops null or whitespace ones and removes exact duplicates. The
        /// comparison is case-sensitive, so " A" and "A" collapse but "a" and "A" do not. Null
        /// input gives an empty sequence, and nothing runs until the result is enumerated.
        /// </summary>
        private static IEnumerable<string> Distinct(IEnumerable<string> values)
        {
            return (values ?? Enumerable.Empty<string>())
                .Where(v => !string.IsNullOrWhiteSpace(v))
                .Select(v => v.Trim())
                .Distinct();
        }

        /// <summary>
        /// Yields consecutive lists of at most size items, with a shorter last list: 120 items with
        /// size 50 give 50, 50 and 20. An empty source yields nothing. size must be positive,
        /// because zero would never advance the index.
        /// </summary>
        private static IEnumerable<List<T>> Batch<T>(IReadOnlyList<T> source, int size)
        {
            for (int i = 0; i < source.Count; i += size)
            {
                // ToList copies each chunk into its own list, so callers can keep or change it
                // without touching the source.
                yield return source.Skip(i).Take(size).ToList();
            }
        }

        /// <summary>
        /// A rule's expression is the type-specific property (mailboxExpression, driveExpression,
        /// siteExpression).
        /// </summary>
        public class ProtectionRuleResponse
        {
            /// <summary>
            /// One page of an inclusion rule listing, paged through NextLink like the unit and
            /// policy pages.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("value")]
            public ProtectionRuleItem[] Items { get; set; }
            [Newtonsoft.Json.JsonProperty("@odata.nextLink")]
            public string NextLink { get; set; }
        }

        public class ProtectionRuleItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("displayName")]
            public string DisplayName { get; set; }
            [Newtonsoft.Json.JsonProperty("mailboxExpression")]
            public string MailboxExpression { get; set; }
            [Newtonsoft.Json.JsonProperty("driveExpression")]
            public string DriveExpression { get; set; }
            /// <summary>
            /// Expression returns the first non-empty value of these three, checked in the order
            /// mailbox, drive, site. When all three are empty it returns the site value, which may
            /// be null.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("siteExpression")]
            public string SiteExpression { get; set; }

            /// <summary>The expression regardless of workload.</summary>
            [Newtonsoft.Json.JsonIgnore]
            public string Expression => string.IsNullOrEmpty(this.MailboxExpression) ? (string.IsNullOrEmpty(this.DriveExpression) ? this.SiteExpression : this.DriveExpression) : this.MailboxExpression;
            [Newtonsoft.Json.JsonProperty("status")]
            public string Status { get; set; }
            [Newtonsoft.Json.JsonProperty("isAutoApplyEnabled")]
            public bool? IsAutoApplyEnabled { get; set; }
            [Newtonsoft.Json.JsonProperty("error")]
            public ProtectionUnitError Error { get; set; }
        }

        /// <summary>Outcome of a protection unit change within a @delta request.</summary>
        public class ProtectionUnitChangeResult
        {
            public string UnitId { get; set; }
            public string ResourceId { get; set; }
            public string Status { get; set; }
            public string FailedOperation { get; set; }
            public int? ResponseCode { get; set; }
            public string ErrorCode { get; set; }
            public string ErrorMessage { get; set; }

            /// <summary>
            /// An entry counts as succeeded when it has neither a failed operation nor an error
            /// code; ResponseCode and ErrorMessage do not affect the result.
            /// </summary>
            public bool Succeeded => string.IsNullOrEmpty(this.FailedOperation) && string.IsNullOrEmpty(this.ErrorCode);

            /// <summary>
            /// Labels the entry by resource id, or by unit id when the resource id is null. A
            /// failure shows the operation, the response code, the error code and the message in
            /// that order.
            /// </summary>
            public override string ToString() =>
                this.Succeeded ? ((this.ResourceId ?? this.UnitId) + ": " + this.Status)
                    : $"{this.ResourceId ?? this.UnitId}: {this.FailedOperation} failed " +
                      $"({this.ResponseCode} {this.ErrorCode}) {this.ErrorMessage}";
        }

        /// <summary>A bulk addition job. It is finished once its status is completed or completedWithErrors.</summary>
        public class BulkAdditionJobItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("displayName")]
            public string DisplayName { get; set; }
            [Newtonsoft.Json.JsonProperty("status")]
            public string Status { get; set; }
            [Newtonsoft.Json.JsonProperty("createdDateTime")]
            public DateTime? CreatedDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("lastModifiedDateTime")]
            public DateTime? LastModifiedDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("error")]
            public ProtectionUnitError Error { get; set; }

            /// <summary>
            /// The comparison ignores case; any other value, including null or a status added
            /// later, counts as not finished.
            /// </summary>
            public bool IsFinished =>
                string.Equals(this.Status, "completed", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(this.Status, "completedWithErrors", StringComparison.OrdinalIgnoreCase);

            public override string ToString() => $"{this.DisplayName} ({this.Id}) [{this.Status}]";
        }
        #endregion

        #region Token claims

        /// <summary>The application roles in the client's access token.</summary>
        public IReadOnlyList<string> GetTokenRoles()
        {
            // A missing roles claim, or a token that cannot be decoded, gives an empty list rather
            // than null.
            if (DecodeJwtPayload(_accessToken)?["roles"] is JArray roles)
            {
                // Null and empty entries in the claim array are filtered out.
                return roles.Select(r => r?.ToString()).Where(r => !string.IsNullOrEmpty(r)).ToList();
            }
            return new List<string>();
        }

        /// <summary>The application id (appid claim) in the client's access token.</summary>
        public string GetTokenApplicationId()
        {
            // Returns null when the token cannot be decoded or has no appid claim.
            return DecodeJwtPayload(_accessToken)?["appid"]?.ToString();
        }

        private static JObject DecodeJwtPayload(string jwt)
        {
            if (string.IsNullOrEmpty(jwt))
            {
                return null;
            }

            // A JWT has the form header.payload.signature. Only the second part is read here, and
            // the signature is neither decoded nor checked.
            var parts = jwt.Split('.', StringSplitOptions.None);
            if (parts.Length < 2)
            {
                return null;
            }

            // Base64url uses - and _ and leaves out padding, so those two characters are mapped
            // back to + and / before standard Base64 decoding.
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            // Padding is restored from the length. Ten characters leave remainder 2 and get ==,
            // eleven leave 3 and get =, and a multiple of 4 needs none. Remainder 1 is not valid
            // Base64 and fails in the decode below.
            switch (payload.Length % 4)
            {
                case 2:
                    payload += "==";
                    break;
                case 3:
                    payload += "=";
                    break;
            }

            try
            {
                // Invalid Base64, or decoded text that is not a JSON object, returns null instead
                // of throwing.
                return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region License capability evidence

        /// <summary>Lists every service plan of every SKU the tenant subscribes to.</summary>
        public async System.Threading.Tasks.Task<List<SubscribedServicePlan>> GetSubscribedServicePlansAsync()
        {
            var url = $"{GraphUrl}/subscribedSkus";
            var result = new List<SubscribedServicePlan>();
            while (!string.IsNullOrEmpty(url))
            {
                var response = await _restApiClient.GetAsync<JObject>(url);
                // A page without value counts as empty, and a SKU without servicePlans adds no
                // rows.
                foreach (var sku in response?["value"] as JArray ?? new JArray())
                {
                    var skuPartNumber = sku["skuPartNumber"]?.ToString();
                    // prepaidUnits.enabled defaults to 0 when absent. The three SKU fields are
                    // copied onto every plan row of that SKU.
                    var enabledUnits = ((int?)sku["prepaidUnits"]?["enabled"]).GetValueOrDefault();
                    var capabilityStatus = sku["capabilityStatus"]?.ToString();
                    // Each service plan gives one row, so a SKU with 12 plans yields 12 rows that
                    // share its part number, unit count and capability status.
                    foreach (var plan in sku["servicePlans"] as JArray ?? new JArray())
                    {
                        result.Add(new SubscribedServicePlan
                        {
                            SkuPartNumber = skuPartNumber,
                            SkuEnabledUnits = enabledUnits,
                            SkuCapabilityStatus = capabilityStatus,
                            ServicePlanName = plan["servicePlanName"]?.ToString(),
                            ProvisioningStatus = plan["provisioningStatus"]?.ToString()
                        });
                    }
                }
                // Paging uses the raw @odata.nextLink string and stops when it is absent or the
                // reply is null.
                url = response?["@odata.nextLink"]?.ToString();
            }
            return result;
        }

        /// <summary>
        /// A service plan row from GET <c>/subscribedSkus</c>; see
        /// <see cref="GetSubscribedServicePlansAsync"/>.
        /// </summary>
        public class SubscribedServicePlan
        {
            public string SkuPartNumber { get; set; }
            /// <summary>
            /// Enabled prepaid units of the parent SKU, repeated on each of its plan rows; 0 when
            /// the SKU reports none.
            /// </summary>
            public int SkuEnabledUnits { get; set; }
            public string SkuCapabilityStatus { get; set; }
            public string ServicePlanName { get; set; }
            public string ProvisioningStatus { get; set; }
        }
        #endregion

        #region Restore sessions

        /// <summary>Creates a restore session for the given restore points.</summary>
        public async System.Threading.Tasks.Task<RestoreSessionItem> CreateRestoreSessionAsync(BackupWorkload workload, IEnumerable<string> restorePointIds, string destinationType)
        {
            // The session is created under the workload's own collection, for example
            // sharePointRestoreSessions.
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.RestoreSessionCollection}";
            var artifacts = new JArray();
            // Each distinct restore point becomes one artifact, and all artifacts share the one
            // destinationType. An empty input still posts an empty artifact array.
            foreach (var restorePointId in Distinct(restorePointIds))
            {
                artifacts.Add(new JObject
                {
                    ["restorePoint"] = new JObject { ["id"] = restorePointId },
                    ["destinationType"] = destinationType
                });
            }

            var body = new JObject { [workload.RestoreArtifactProperty] = artifacts };
            var response = await _restApiClient.PostAsync<JObject>(url, body);
            // The reply is mapped with the known workload, so Workload and the inline artifacts
            // are read by that workload's property names.
            return MapRestoreSession(workload, response);
        }

        /// <summary>Creates an Exchange restore session for the items found by a restore point artifact search.</summary>
        public async System.Threading.Tasks.Task<RestoreSessionItem> CreateGranularRestoreSessionAsync(BackupWorkload workload, string restorePointId, string destinationType, string searchResponseId)
        {
            // The check runs before any request, so a non-Exchange workload throws
            // ArgumentException without contacting Graph; the name comparison ignores case.
            if (!string.Equals(workload.Name, "Exchange", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Granular restore artifacts are only available for Exchange in Graph v1.0.", nameof(workload));
            }

            var url = $"{GraphUrl}/solutions/backupRestore/{workload.RestoreSessionCollection}";
            // @odata.type is set explicitly, and the single artifact goes under
            // granularMailboxRestoreArtifacts instead of the workload's RestoreArtifactProperty.
            // searchResponseId ties the artifact to the hits of an earlier artifact search.
            var body = new JObject
            {
                ["@odata.type"] = "#microsoft.graph.exchangeRestoreSession",
                ["granularMailboxRestoreArtifacts"] = new JArray(new JObject
                {
                    ["restorePoint"] = new JObject { ["id"] = restorePointId },
                    ["destinationType"] = destinationType,
                    ["searchResponseId"] = searchResponseId
                })
            };
            var response = await _restApiClient.PostAsync<JObject>(url, body);
            return MapRestoreSession(workload, response);
        }

        /// <summary>Activates a restore session.</summary>
        public async System.Threading.Tasks.Task<JObject> ActivateRestoreSessionAsync(string restoreSessionId)
        {
            // Uses the generic restoreSessions path, so one method activates sessions of any
            // workload.
            var url = $"{GraphUrl}/solutions/backupRestore/restoreSessions/{restoreSessionId}/activate";
            return await _restApiClient.PostAsync<JObject>(url, new JObject());
        }

        /// <summary>Gets a restore session of a workload together with its artifacts.</summary>
        public async System.Threading.Tasks.Task<RestoreSessionItem> GetRestoreSessionAsync(BackupWorkload workload, string restoreSessionId)
        {
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.RestoreSessionCollection}/{restoreSessionId}";
            // The session comes from this request, and its artifacts come from a second, paged
            // listing.
            var response = await _restApiClient.GetAsync<JObject>(url, PreferUnknownEnumMembers);
            var session = MapRestoreSession(workload, response);
            // A null or unmappable reply returns null before any artifact request is made.
            if (session == null)
            {
                return null;
            }

            // Replaces any artifacts that MapRestoreSession read inline with the complete paged
            // list from the artifact collection.
            session.Artifacts = await GetRestoreSessionArtifactsAsync(workload, restoreSessionId);
            return session;
        }

        /// <summary>Lists all restore artifacts of a restore session.</summary>
        public async System.Threading.Tasks.Task<List<RestoreArtifactItem>> GetRestoreSessionArtifactsAsync(BackupWorkload workload, string restoreSessionId)
        {
            // Artifacts are listed as a collection under the session, at the workload's artifact
            // property name.
            var url = $"{GraphUrl}/solutions/backupRestore/{workload.RestoreSessionCollection}/{restoreSessionId}/{workload.RestoreArtifactProperty}";
            var artifacts = new List<RestoreArtifactItem>();
            while (!string.IsNullOrEmpty(url))
            {
                var response = await _restApiClient.GetAsync<JObject>(url, PreferUnknownEnumMembers);
                if (response?["value"] is JArray values)
                {
                    // Entries that are not objects, and entries that deserialize to null, are
                    // dropped.
                    artifacts.AddRange(values.OfType<JObject>()
                        .Select(a => a.ToObject<RestoreArtifactItem>())
                        .Where(a => a != null));
                }
                url = response?["@odata.nextLink"]?.ToString();
            }
            return artifacts;
        }

        /// <summary>Lists the restore sessions of all workloads.</summary>
        public async System.Threading.Tasks.Task<List<RestoreSessionItem>> GetRestoreSessionsAsync()
        {
            // The generic collection covers all workloads, so each session's workload has to be
            // inferred from its own payload.
            var url = $"{GraphUrl}/solutions/backupRestore/restoreSessions";
            var sessions = new List<RestoreSessionItem>();
            while (!string.IsNullOrEmpty(url))
            {
                var response = await _restApiClient.GetAsync<JObject>(url, PreferUnknownEnumMembers);
                if (response?["value"] is JArray values)
                {
                    foreach (var value in values.OfType<JObject>())
                    {
                        // Passing no workload makes MapRestoreSession infer it from @odata.type
                        // and look for the artifact array under each workload's property name.
                        var session = MapRestoreSession(null, value);
                        if (session != null)
                        {
                            sessions.Add(session);
                        }
                    }
                }
                url = response?["@odata.nextLink"]?.ToString();
            }
            return sessions;
        }

        private static RestoreSessionItem MapRestoreSession(BackupWorkload workload, JObject response)
        {
            if (response == null)
            {
                return null;
            }

            // Newtonsoft maps the JSON properties; Workload and Artifacts are marked JsonIgnore
            // and are filled in afterwards.
            var session = response.ToObject<RestoreSessionItem>();
            if (session == null)
            {
                return null;
            }

            // With a known workload, its name is used directly. Otherwise the @odata.type decides,
            // and an unrecognized type leaves Workload null.
            session.Workload = workload != null ? workload.Name : ResolveWorkloadFromODataType(response["@odata.type"]?.ToString());
            // Without a workload, the code uses the first of mailboxRestoreArtifacts,
            // driveRestoreArtifacts and siteRestoreArtifacts that is an array in the reply. If
            // none is, artifactProperty is null.
            var artifactProperty = workload != null
                ? workload.RestoreArtifactProperty
                : Workloads.Select(w => w.RestoreArtifactProperty).FirstOrDefault(p => response[p] is JArray);

            // Artifacts keeps its empty default unless the array is present, so a mapped session
            // never has null Artifacts.
            if (!string.IsNullOrEmpty(artifactProperty) && response[artifactProperty] is JArray artifacts)
            {
                session.Artifacts = artifacts.OfType<JObject>()
                    .Select(a => a.ToObject<RestoreArtifactItem>())
                    .Where(a => a != null)
                    .ToList();
            }
            return session;
        }

        /// <summary>
        /// Looks for substrings without regard to case, in the order exchange, oneDrive,
        /// sharePoint, and the first match wins; #microsoft.graph.exchangeRestoreSession maps to
        /// Exchange.
        /// </summary>
        private static string ResolveWorkloadFromODataType(string odataType)
        {
            if (string.IsNullOrEmpty(odataType))
            {
                return null;
            }
            if (odataType.IndexOf("exchange", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return "Exchange";
            }
            if (odataType.IndexOf("oneDrive", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return "OneDriveForBusiness";
            }
            if (odataType.IndexOf("sharePoint", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return "SharePoint";
            }
            // Any other type leaves the workload unknown.
            return null;
        }
        #endregion

        /// <summary>A Graph restore session of any workload, with its restore artifacts.</summary>
        public class RestoreSessionItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("status")]
            public string Status { get; set; }
            [Newtonsoft.Json.JsonProperty("restoreJobType")]
            public string RestoreJobType { get; set; }
            [Newtonsoft.Json.JsonProperty("createdDateTime")]
            public DateTime? CreatedDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("lastModifiedDateTime")]
            public DateTime? LastModifiedDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("completionDateTime")]
            public DateTime? CompletionDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("createdBy")]
            public IdentitySetItem CreatedBy { get; set; }
            [Newtonsoft.Json.JsonProperty("restoreSessionArtifactCount")]
            public RestoreSessionArtifactCountItem ArtifactCount { get; set; }
            [Newtonsoft.Json.JsonProperty("error")]
            public ProtectionUnitError Error { get; set; }

            /// <summary>The workload of the session; set by the client, from the request or the @odata.type.</summary>
            [Newtonsoft.Json.JsonIgnore]
            public string Workload { get; set; }
            /// <summary>Artifacts of the session; populated by the client.</summary>
            [Newtonsoft.Json.JsonIgnore]
            public List<RestoreArtifactItem> Artifacts { get; set; } = new List<RestoreArtifactItem>();

            /// <summary>
            /// The comparison ignores case; a null status is not draft.
            /// </summary>
            public bool IsDraft => string.Equals(this.Status, "draft", StringComparison.OrdinalIgnoreCase);

            /// <summary>
            /// ArtifactCount is printed through its own ToString, and contributes nothing when it
            /// is null.
            /// </summary>
            public override string ToString() => $"{this.Workload} restore {this.Id} [{this.Status}] {this.ArtifactCount}";
        }

        /// <summary>
        /// Counts of a session's artifacts by state. The properties are non-nullable ints, so a
        /// count missing from the JSON reads as 0.
        /// </summary>
        public class RestoreSessionArtifactCountItem
        {
            [Newtonsoft.Json.JsonProperty("total")]
            public int Total { get; set; }
            [Newtonsoft.Json.JsonProperty("completed")]
            public int Completed { get; set; }
            [Newtonsoft.Json.JsonProperty("inProgress")]
            public int InProgress { get; set; }
            [Newtonsoft.Json.JsonProperty("failed")]
            public int Failed { get; set; }

            public override string ToString() => $"total={this.Total} completed={this.Completed} inProgress={this.InProgress} failed={this.Failed}";
        }

        /// <summary>
        /// A restore artifact; the restoredSite properties are set on site artifacts.
        /// </summary>
        public class RestoreArtifactItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("status")]
            public string Status { get; set; }
            [Newtonsoft.Json.JsonProperty("destinationType")]
            public string DestinationType { get; set; }
            [Newtonsoft.Json.JsonProperty("startDateTime")]
            public DateTime? StartDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("completionDateTime")]
            public DateTime? CompletionDateTime { get; set; }
            [Newtonsoft.Json.JsonProperty("restorePoint")]
            public RestorePointItem RestorePoint { get; set; }
            [Newtonsoft.Json.JsonProperty("restoredSiteWebUrl")]
            public string RestoredSiteWebUrl { get; set; }
            [Newtonsoft.Json.JsonProperty("restoredSiteId")]
            public string RestoredSiteId { get; set; }
            [Newtonsoft.Json.JsonProperty("restoredSiteName")]
            public string RestoredSiteName { get; set; }
            [Newtonsoft.Json.JsonProperty("restoredFolderId")]
            public string RestoredFolderId { get; set; }
            [Newtonsoft.Json.JsonProperty("error")]
            public ProtectionUnitError Error { get; set; }

            /// <summary>
            /// Both checks ignore case and are false for any other status, so an artifact with a
            /// different status is neither succeeded nor failed.
            /// </summary>
            public bool Succeeded => string.Equals(this.Status, "succeeded", StringComparison.OrdinalIgnoreCase);
            public bool Failed => string.Equals(this.Status, "failed", StringComparison.OrdinalIgnoreCase);

            /// <summary>
            /// The error part is appended only when an error object is present.
            /// </summary>
            public override string ToString() =>
                $"{this.Id} [{this.Status}] -> {this.DestinationType}" +
                (this.Error != null ? $" error={this.Error.Code}: {this.Error.Message}" : string.Empty);
        }

        /// <summary>Lists all SharePoint sites found by a wildcard site search.</summary>
        public async System.Threading.Tasks.Task<List<SiteItem>> SearchSitesAsync()
        {
            // Sends the wildcard search term and follows nextLink until no page remains, like the
            // other listings.
            var url = $"{GraphUrl}/sites?search=*";
            var sites = new List<SiteItem>();
            while (!string.IsNullOrEmpty(url))
            {
                var response = await _restApiClient.GetAsync<SiteSearchResponse>(url);
                if (response?.Items != null)
                {
                    sites.AddRange(response.Items);
                }
                url = response?.NextLink;
            }
            return sites;
        }

        /// <summary>Graph site list response.</summary>
        public class SiteSearchResponse
        {
            /// <summary>
            /// One page of site search results; NextLink ends the paging loop when absent.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("value")]
            public SiteItem[] Items { get; set; }
            [Newtonsoft.Json.JsonProperty("@odata.nextLink")]
            public string NextLink { get; set; }
        }

        /// <summary>SharePoint site info.</summary>
        public class SiteItem
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }
            [Newtonsoft.Json.JsonProperty("displayName")]
            public string DisplayName { get; set; }
            [Newtonsoft.Json.JsonProperty("name")]
            public string Name { get; set; }
            [Newtonsoft.Json.JsonProperty("webUrl")]
            public string WebUrl { get; set; }
        }
    }
}
