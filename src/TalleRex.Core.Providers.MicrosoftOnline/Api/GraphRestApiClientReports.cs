/*
 * Wraps Microsoft Graph report, admin, audit-log and sign-in endpoints for one tenant, using HTTP
 * clients and a beta base URL that this class uses but does not declare. The synchronous methods
 * run an async RestApiClient call inside Task.Run and block on its result, while the audit-log and
 * sign-in methods stay async. Paging comes in two shapes. Page methods return one page plus the
 * server's next link as an opaque NextPageToken for the caller to pass back. Accumulating methods
 * follow next links until none remain. Audit-log records are read through the id of a query made
 * by CreateAuditLogQuery.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientReports : GraphRestApiClientBase
    {
        /// <summary>
        /// Holds no state of its own; the tenant id, application credentials and factory all go to
        /// the base constructor.
        /// </summary>
        public GraphRestApiClientReports(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// An empty or null pageToken starts at the first page with a clamped $top, so pageSize 0
        /// becomes 1 and 5000 becomes 999; a non-empty token must be a full Graph URL.
        /// </summary>
        public AppSignInActivitiesPage GetServicePrincipalSignInActivitiesPage(int pageSize, string pageToken)
        {
            string url;
            if (!string.IsNullOrEmpty(pageToken))
            {
                // continue a previous page; only tokens on the Graph host are accepted
                if (!pageToken.StartsWith("https://graph.microsoft.com/", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("pageToken must be the NextPageToken returned by a previous page.", nameof(pageToken));
                }
                // The token is the server's complete next link, already carrying its own $top and
                // skip state, so pageSize is ignored on continued pages.
                url = pageToken;
            }
            else
            {
                // the server accepts $top only 1..999
                int top = Math.Max(1, Math.Min(pageSize, 999));
                url = $"{GraphBetaUrl}/reports/servicePrincipalSignInActivities?$top={top}";
            }
            // Task.Run moves the async call to the thread pool and .Result blocks until it
            // finishes; a failed request surfaces wrapped in an AggregateException.
            var raw = Task.Run(async () =>
            {
                return await RestApiClient.GetAsync<AppSignInActivities>(url);
            }).Result;
            // A null NextPageToken marks the last page, so callers loop until it comes back null.
            return new AppSignInActivitiesPage
            {
                // tolerate a response without a "value" array
                Items = raw?.Items ?? new AppSignInActivityItem[0],
                NextPageToken = raw?.NextLink
            };
        }
        /// <summary>
        /// Follows every page through the base GetPaginatedResults helper and returns the merged
        /// items, or null when that helper returns null; no $top is sent, so page size is left to
        /// the server.
        /// </summary>
        public AppSignInActivityItem[] GetServicePrincipalSignInActivities()
        {
            string url = "https://graph.microsoft.com/beta/reports/servicePrincipalSignInActivities";
            return this.GetPaginatedResults<AppSignInActivities, AppSignInActivityItem>(url)?.Items;
        }

        /// <summary>
        /// The period text goes verbatim inside the quoted function parameter, so the default gives
        /// getMailboxUsageDetail(period='D7').
        /// </summary>
        public string GetMailboxesUsageDetailsCsv(string period = "D7")
        {
            string url = $"https://graph.microsoft.com/v1.0/reports/getMailboxUsageDetail(period='{period}')";

            // The non-generic GetAsync returns the response body as text, which is passed through
            // unparsed.
            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync(url);
            }).Result;
        }
        /// <summary>
        /// Same request shape as the mailbox report, but the caller must supply period, since there
        /// is no default.
        /// </summary>
        public string GetSharePointSiteUsageDetailCsv(string period)
        {
            string url = $"https://graph.microsoft.com/v1.0/reports/getSharePointSiteUsageDetail(period='{period}')";

            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync(url);
            }).Result;
        }
        /// <summary>
        /// Period handling and the raw-text result match the other usage reports.
        /// </summary>
        public string GetOffice365ActiveUserDetailCsv(string period)
        {
            string url = $"https://graph.microsoft.com/v1.0/reports/getOffice365ActiveUserDetail(period='{period}')";

            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync(url);
            }).Result;
        }
        public string GetEmailActivityUserDetailCsv(string period)
        {
            string url = $"https://graph.microsoft.com/v1.0/reports/getEmailActivityUserDetail(period='{period}')";
            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync(url);
            }).Result;
        }
        public string GetTeamsUserActivityUserDetailCsv(string period)
        {
            string url = $"https://graph.microsoft.com/v1.0/reports/getTeamsUserActivityUserDetail(period='{period}')";
            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync(url);
            }).Result;
        }
        public string GetOneDriveActivityUserDetailCsv(string period)
        {
            string url = $"https://graph.microsoft.com/v1.0/reports/getOneDriveActivityUserDetail(period='{period}')";

            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync(url);
            }).Result;
        }
        public string GetSharePointActivityUserDetailCsv(string period)
        {
            string url = $"https://graph.microsoft.com/v1.0/reports/getSharePointActivityUserDetail(period='{period}')";

            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync(url);
            }).Result;
        }
        /// <summary>
        /// Returns service-level user counts rather than per-user rows, built and requested the
        /// same way as the detail reports.
        /// </summary>
        public string GetOffice365ServicesUserCountsCsv(string period)
        {
            string url = $"https://graph.microsoft.com/v1.0/reports/getOffice365ServicesUserCounts(period='{period}')";

            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync(url);
            }).Result;
        }
        /// <summary>
        /// Reads the v1.0 tenant-wide SharePoint settings and deserializes them into the settings
        /// model in one request.
        /// </summary>
        public SharePointTenantSettingsModel GetSharePointTenantSettings()
        {
            string url = "https://graph.microsoft.com/v1.0/admin/sharepoint/settings";

            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync<SharePointTenantSettingsModel>(url);
            }).Result;
        }
        /// <summary>
        /// Reads mailboxSettings as an untyped JObject and keeps only userPurpose;
        /// Value&lt;string&gt; yields null when that property is missing.
        /// </summary>
        public string GetMailboxType(string userPrincipalName)
        {
            string url = $"https://graph.microsoft.com/v1.0/users/{userPrincipalName}/mailboxSettings";

            var response = Task.Run(async () =>
            {
                return await RestApiClient.GetAsync<JObject>(url);
            }).Result;

            string userPurpose = response.Value<string>("userPurpose");
            return userPurpose;
        }
        public GraphAdminReportSettings GetAdminReportSettings()
        {
            // GET and PATCH below address the same beta reportSettings resource.
            string url = "https://graph.microsoft.com/beta/admin/reportSettings";
            return Task.Run(async () =>
            {
                return await RestApiClient.GetAsync<GraphAdminReportSettings>(url);
            }).Result;
        }
        public void UpdateAdminReportSettings(bool displayConcealedNames)
        {
            string url = "https://graph.microsoft.com/beta/admin/reportSettings";
            // The anonymous body carries only displayConcealedNames, so the PATCH sends no other
            // setting.
            var body = new { displayConcealedNames = displayConcealedNames };
            // GetAwaiter().GetResult() rethrows the original exception instead of wrapping it in
            // an AggregateException as .Result does above.
            Task.Run(async () => await RestApiClient.PatchAsync(url, body)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Returns the server's copy of the posted query, whose id the get, delete and records
        /// methods below take as queryId.
        /// </summary>
        public async Task<AuditLogQuery> CreateAuditLogQuery(AuditLogQuery auditLogQuery)
        {
            string url = "https://graph.microsoft.com/beta/security/auditLog/queries";
            return await RestApiClient.PostAsync<AuditLogQuery>(url, auditLogQuery);
        }
        /// <summary>
        /// Gathers every page of queries by following NextLink until the server stops returning
        /// one.
        /// </summary>
        public async Task<AuditLogQuery[]> GetAuditLogQueries()
        {
            var result = new List<AuditLogQuery>();
            string url = "https://graph.microsoft.com/beta/security/auditLog/queries";
            var response = await RestApiClient.GetAsync<AuditLogQueries>(url);
            result.AddRange(response.Value);
            while (response.NextLink != null)
            {
                response = await RestApiClient.GetAsync<AuditLogQueries>(response.NextLink);
                result.AddRange(response.Value);
            }
            return result.ToArray();
        }
        public async Task<AuditLogQuery> GetAuditLogQuery(string queryId)
        {
            // The id passes through AuditQueryIdSegment before entering the path, as it does in
            // every method here that takes a queryId.
            string url = $"https://graph.microsoft.com/beta/security/auditLog/queries/{GraphRequestGuards.AuditQueryIdSegment(queryId)}";
            return await RestApiClient.GetAsync<AuditLogQuery>(url);
        }
        public async Task DeleteAuditLogQuery(string queryId)
        {
            string url = $"https://graph.microsoft.com/beta/security/auditLog/queries/{GraphRequestGuards.AuditQueryIdSegment(queryId)}";
            await RestApiClient.DeleteAsync(url);
        }
        /// <summary>
        /// Mirrors the sign-in activity page method. A token counts only if IsAuditRecordsPageOf
        /// accepts it for this same queryId, so a link from another query is rejected.
        /// </summary>
        public async Task<AuditLogRecordsPage> GetAuditLogRecordsPage(string queryId, int pageSize, string pageToken)
        {
            string url;
            if (!string.IsNullOrEmpty(pageToken))
            {
                // continue only the records page of this exact query
                if (!GraphRequestGuards.IsAuditRecordsPageOf(pageToken, queryId))
                {
                    throw new ArgumentException("pageToken must be the NextPageToken returned by a previous page of this query.", nameof(pageToken));
                }
                url = pageToken;
            }
            else
            {
                // the server accepts $top only 1..999
                int top = Math.Max(1, Math.Min(pageSize, 999));
                url = $"{GraphBetaUrl}/security/auditLog/queries/{GraphRequestGuards.AuditQueryIdSegment(queryId)}/records?$top={top}";
            }
            // Runs asynchronously on RestApiClient rather than blocking, unlike the activity page
            // method.
            var raw = await RestApiClient.GetAsync<AuditLogRecords>(url);
            return new AuditLogRecordsPage
            {
                // tolerate a response without a "value" array
                Records = raw?.Value ?? new AuditLogRecord[0],
                NextPageToken = raw?.NextLink
            };
        }
        /// <summary>
        /// Reads all records of one query into a single array by following next links.
        /// </summary>
        public async Task<AuditLogRecord[]> GetAuditLogRecords(string queryId)
        {
            var result = new List<AuditLogRecord>();
            string url = $"https://graph.microsoft.com/beta/security/auditLog/queries/{GraphRequestGuards.AuditQueryIdSegment(queryId)}/records";
            var response = await RestApiClient.GetAsync<AuditLogRecords>(url);
            result.AddRange(response.Value);
            while (response.NextLink != null)
            {
                response = await RestApiClient.GetAsync<AuditLogRecords>(response.NextLink);
                result.AddRange(response.Value);
            }
            return result.ToArray();
        }

        // client apps that use legacy authentication protocols
        private static readonly string[] LegacyClientApps =
        {
            "Authenticated SMTP", "AutoDiscover", "Exchange ActiveSync", "Exchange Online PowerShell", "Exchange Web Services",
            "IMAP4", "MAPI Over HTTP", "Offline Address Book", "Outlook Anywhere (RPC over HTTP)", "Outlook Service", "POP3",
            "Reporting Web Services", "Universal Outlook", "Other clients"
        };

        // sign-in counts per user per legacy client app over the last days (1..30, default 7),
        // grouped and counted locally, most sign-ins first
        public LegacyAuthSignInSummaryItem[] GetLegacyAuthSignInSummary(int days)
        {
            // Clamps the window: 0 or -3 become 7, 45 becomes 30, and 14 stays 14.
            int d = days <= 0 ? 7 : (days > 30 ? 30 : days);
            // The cutoff is computed in UTC, so the round-trip "o" format writes it with a +00:00
            // offset.
            var sinceLocal = DateTimeOffset.UtcNow.AddDays(-d);
            string since = sinceLocal.ToString("o");
            // Produces 14 terms such as clientAppUsed eq 'Authenticated SMTP' joined by or, one
            // for each entry of LegacyClientApps.
            string appFilter = string.Join(" or ", Array.ConvertAll(LegacyClientApps, a => $"clientAppUsed eq '{a}'"));
            // The parentheses make the date condition apply to every app term; without them and
            // would bind tighter than or.
            string filter = $"createdDateTime ge {since} and ({appFilter})";
            // Keys compare case-insensitively, so the same user written with different casing
            // lands in one summary row.
            var byKey = new Dictionary<string, LegacyAuthSignInSummaryItem>(StringComparer.OrdinalIgnoreCase);
            // The whole filter is escaped once as a query value, and $select asks only for the
            // three fields the tally reads.
            string url = $"https://graph.microsoft.com/beta/auditLogs/signIns?$filter={Uri.EscapeDataString(filter)}&$select=userPrincipalName,clientAppUsed,createdDateTime";
            SignInLogs page = Task.Run(async () => await RestApiClient.GetAsync<SignInLogs>(url)).Result;
            while (page != null)
            {
                foreach (SignInLogModel r in page.Value ?? new SignInLogModel[0])
                {
                    // The pipe joins user and app, so one user on POP3 and IMAP4 yields two
                    // separate rows.
                    string key = r.UserPrincipalName + "|" + r.ClientAppUsed;
                    if (!byKey.TryGetValue(key, out LegacyAuthSignInSummaryItem item))
                    {
                        item = new LegacyAuthSignInSummaryItem { UserPrincipalName = r.UserPrincipalName, ClientAppUsed = r.ClientAppUsed };
                        byKey[key] = item;
                    }
                    item.SignInCount++;
                    // Keeps the newest timestamp seen for the row; records without a timestamp
                    // never replace one.
                    if (r.CreatedDateTime != null && (item.LastSignInDateTime == null || r.CreatedDateTime > item.LastSignInDateTime))
                        item.LastSignInDateTime = r.CreatedDateTime;
                }
                // An empty or null next link ends paging after the current page is tallied.
                if (string.IsNullOrEmpty(page.NextLink)) break;
                string next = page.NextLink;
                // The lambda captures the local next rather than page, which this same statement
                // reassigns.
                page = Task.Run(async () => await RestApiClient.GetAsync<SignInLogs>(next)).Result;
            }
            var result = new List<LegacyAuthSignInSummaryItem>(byKey.Values);
            // Sorts by descending count; List.Sort is unstable, so rows with equal counts keep no
            // fixed order.
            result.Sort((a, b) => b.SignInCount.CompareTo(a.SignInCount));
            return result.ToArray();
        }

        // sign-in history of one user: interactive sign-ins, followed by the non-interactive ones
        // when that second query succeeds; both queries page through the next links
        public async Task<List<SignInLogModel>> GetSignInLogs(string userPrincipalName, DateTimeOffset? startDateTime = null, DateTimeOffset? endDateTime = null)
        {
            // The user name goes through ODataString before being placed after eq.
            var filterParts = new List<string>
            {
                $"userPrincipalName eq {GraphRequestGuards.ODataString(userPrincipalName)}"
            };
            if (startDateTime.HasValue)
                filterParts.Add($"createdDateTime ge {startDateTime.Value:o}");
            if (endDateTime.HasValue)
                filterParts.Add($"createdDateTime le {endDateTime.Value:o}");
            string filterString = string.Join(" and ", filterParts);

            // A failure here propagates to the caller, unlike the non-interactive query below.
            var result = await FetchSignInsPaged(filterString);
            try
            {
                // Narrows the same filter with a lambda any() over signInEventTypes; these rows
                // are appended after the interactive ones, with no removal of duplicates.
                result.AddRange(await FetchSignInsPaged(filterString + " and signInEventTypes/any(t: t eq 'nonInteractiveUser')"));
            }
            catch
            {
                // a failing non-interactive query is ignored
            }

            return result;
        }

        // one page of the tenant-wide sign-in search (1..1000 items per page); further pages
        // continue from the returned NextPageToken
        public async Task<SignInLogsPage> GetTenantSignInLogsPage(TenantSignInLogQuery query, int pageSize, string pageToken)
        {
            string url;
            if (!string.IsNullOrEmpty(pageToken))
            {
                // continue a previous page: only the auditLogs/signIns path of the Graph beta endpoint
                if (!pageToken.StartsWith("https://graph.microsoft.com/beta/auditLogs/signIns?", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("pageToken must be the NextPageToken returned by a previous page of this search.", nameof(pageToken));
                }
                // The accepted token is requested unchanged, so the original filter and $top carry
                // over from the first page.
                url = pageToken;
            }
            else
            {
                // This endpoint takes up to 1000 per page: 0 becomes 1 and 2500 becomes 1000.
                int top = Math.Max(1, Math.Min(pageSize, 1000));
                // The filter text comes from the query object and is escaped as a single query
                // value.
                url = $"{GraphBetaUrl}/auditLogs/signIns?$filter={Uri.EscapeDataString(query.ToGraphFilter())}&$top={top}";
            }
            // Uses the long-timeout client, as the paged sign-in fetch does, since tenant-wide
            // searches can run slowly.
            var raw = await RestApiClientLongTimeout.GetAsync<SignInLogs>(url);
            return new SignInLogsPage
            {
                Items = raw?.Value ?? new SignInLogModel[0],
                NextPageToken = raw?.NextLink
            };
        }

        /// <summary>
        /// Accepts a null page or a missing value array at every step, adding nothing for that page
        /// and stopping once a page or its NextLink is null.
        /// </summary>
        private async Task<List<SignInLogModel>> FetchSignInsPaged(string filterString)
        {
            var result = new List<SignInLogModel>();
            string url = $"https://graph.microsoft.com/beta/auditLogs/signIns/?$filter={Uri.EscapeDataString(filterString)}";
            var page = await RestApiClientLongTimeout.GetAsync<SignInLogs>(url);
            if (page?.Value != null) result.AddRange(page.Value);
            while (page?.NextLink != null)
            {
                page = await RestApiClientLongTimeout.GetAsync<SignInLogs>(page.NextLink);
                if (page?.Value != null) result.AddRange(page.Value);
            }
            return result;
        }
    }
}
