/*
 * Builds OData query URLs for the Microsoft Graph Identity Protection endpoints (riskyUsers and
 * riskDetections) and for sign-in audit logs, and sends each one through the long-timeout REST
 * client. The synchronous methods block on the task. Risk-detection URLs are built in two stages.
 * GetRequestBaseUri adds an optional date clause and risk filters that all begin with " and", then
 * GetRiskDetectionsUrl adds the user-id clauses and OpenFilter turns the first " and (" into
 * "?$filter=" when no date clause has opened the query. GetUserIdsComparesCountInUrl measures the
 * same base URI to estimate how many user-id comparisons still fit under a length budget.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public partial class GraphRestApiClientRiskyUsers : GraphRestApiClientBase
{
    /// <summary>
    /// Sent as $top on each list query in this class: risky users, risk detections and risky
    /// sign-ins.
    /// </summary>
    private const int MaxGraphPageSize = 500;

    // Identity Protection (riskyUsers / riskDetections) is routinely the slowest
    // Graph endpoint and can exceed the base 60s timeout on larger tenants.
    private static readonly TimeSpan IdentityProtectionReadTimeout = TimeSpan.FromSeconds(300);

    #region GraphRestApiClientRiskyUsers

    public GraphRestApiClientRiskyUsers(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
        // Set in the constructor, before any request, so every call in this class gets the 300
        // second limit, since all of them go through RestApiClientLongTimeout.
        RestApiClientLongTimeout.Timepout = IdentityProtectionReadTimeout;
    }

    #endregion GraphRestApiClientRiskyUsers

    #region RiskyUsers

    public GraphRiskyUsers GetRiskyUserInfo(string[] userIds)
    {
        // Null or empty ids give no filter at all. Ids ["a","b"] give "?$filter=Id eq 'a' or Id eq
        // 'b'".
        string filter = (userIds == null || userIds.Length == 0) ? string.Empty : $"?$filter={string.Join(" or ", userIds.Select((string userId) => $"Id eq '{userId}'"))}";
        // Chooses whether $top opens the query string or follows the filter: no ids give
        // ".../riskyUsers?$top=500".
        string separator = string.IsNullOrEmpty(filter) ? "?" : "&";
        string requestUri = $"{GraphUrl}/identityProtection/riskyUsers{filter}{separator}$top={MaxGraphPageSize}";
        return RestApiClientLongTimeout.GetAsyncWithErrorContent<GraphRiskyUsers>(requestUri).Result;
    }

    #endregion RiskyUsers

    #region RiskDetections

    public GraphRiskDetections GetRiskDetections(int? startWithinLastXDays,string[] userIds, string[] riskDetails, string[] riskEventTypes, string[] riskLevels, string[] riskStates)
    {
        // Blocking on Result means a failed request is rethrown wrapped in an AggregateException.
        return RestApiClientLongTimeout.GetAsyncWithErrorContent<GraphRiskDetections>(GetRiskDetectionsUrl(startWithinLastXDays, userIds, riskDetails, riskEventTypes, riskLevels, riskStates)).Result;
    }

    /// <summary>
    /// Trace with no start day, riskLevels ["high"] and userIds ["u1"]: the base URI is
    /// ".../riskDetections and (riskLevel eq 'high')". Adding users gives "... and (userId eq
    /// 'u1')". OpenFilter then makes it ".../riskDetections?$filter=(riskLevel eq 'high') and
    /// (userId eq 'u1')", and "&amp;$top=500" is appended.
    /// </summary>
    private string GetRiskDetectionsUrl(int? startWithinLastXDays, string[] userIds, string[] riskDetails, string[] riskEventTypes, string[] riskLevels, string[] riskStates)
    {
        var requestBaseUri = GetRequestBaseUri(startWithinLastXDays,riskDetails, riskEventTypes, riskLevels, riskStates);

        // Appended with " and"; OpenFilter opens $filter with it when no date clause did.
        var userIdFilter = (userIds == null || userIds.Length == 0) ? string.Empty : $" and ({string.Join(" or ", userIds.Select(userId => $"userId eq '{userId}'"))})";
        var baseUrl = OpenFilter(requestBaseUri + userIdFilter);
        // Without any filter the URL has no '?', so $top starts the query string.
        return baseUrl + (baseUrl.Contains('?') ? "&" : "?") + $"$top={MaxGraphPageSize}";
    }
    /// <summary>
    /// Uses the same base URI that GetRiskDetectionsUrl would build, without the user clauses, so
    /// callers can split a long user-id list into batches of this size.
    /// </summary>
    public int GetUserIdsComparesCountInUrl(int? startWithinLastXDays, string[] riskDetails, string[] riskEventTypes, string[] riskLevels, string[] riskStates)
    {
        var requestBaseUri = GetRequestBaseUri(startWithinLastXDays, riskDetails, riskEventTypes, riskLevels, riskStates);

        // request limit is 2048, can crash if it comes closer to it (under 2048)
        const int requestMaxLength = 1500;
        
        // each userId equal is about 53 char long
        var maxLength = requestMaxLength - requestBaseUri.Length;
        const int idQueryLength = 53; // (userId eq '00000000-0000-0000-0000-000000000000') or 

        // Example: a 300-character base leaves 1200 characters, and 1200 / 53 gives 22 ids. If the
        // base is already longer than 1500, the division is zero or negative, and Math.Max still
        // returns at least 1.
        return Math.Max(maxLength / idQueryLength,1);

    }

    /// <summary>
    /// Without a date clause no $filter is open, so the first " and (" clause opens it instead.
    /// </summary>
    private static string OpenFilter(string url)
    {
        // The URL is returned unchanged when a date clause has already added '?', or when there is
        // no " and (" because no filter was given.
        var firstClause = url.IndexOf(" and (", StringComparison.Ordinal);
        // Cutting at the match and skipping the five characters of " and " keeps the opening
        // parenthesis of the first clause right after "?$filter=".
        return url.Contains('?') || firstClause < 0 ? url : url.Substring(0, firstClause) + "?$filter=" + url.Substring(firstClause + " and ".Length);
    }

    /// <summary>
    /// The risk filters start with " and" and rely on the date clause having opened $filter.
    /// Without a start day, any of these filters yields a query with no '?', which OpenFilter mends.
    /// </summary>
    private string GetRequestBaseUri(int? startWithinLastXDays, string[] riskDetails, string[] riskEventTypes, string[] riskLevels, string[] riskStates)
    {
        // This is a fixed absolute URL, so the length measured in GetUserIdsComparesCountInUrl
        // matches the URL that GetRiskDetectionsUrl sends.
        string baseUrl = "https://graph.microsoft.com/v1.0/identityProtection/riskDetections";
        // Only this date clause adds the '?'. Every later clause relies on it or on OpenFilter.
        if (startWithinLastXDays != null)
            baseUrl += "?$filter=detectedDateTime ge " + GraphRestApiParsingHelper.BuildDateTimeFilterParameter(startWithinLastXDays.Value, "yyyy-MM-ddTHH:mm:ssZ");

        // For each of the four lists, values inside one list are joined with " or ", and the lists
        // themselves are joined with " and ". A null or empty list adds nothing.
        var requestRiskDetails = (riskDetails == null || riskDetails.Length == 0) ? string.Empty : $" and ({string.Join(" or ", riskDetails.Select(riskDetail => $"riskDetail eq '{riskDetail}'"))})";
        var requestEventTypes = (riskEventTypes == null || riskEventTypes.Length == 0) ? string.Empty : $" and ({string.Join(" or ", riskEventTypes.Select(riskEventType => $"riskEventType eq '{riskEventType}'"))})";
        var requestLevels = (riskLevels == null || riskLevels.Length == 0) ? string.Empty : $" and ({string.Join(" or ", riskLevels.Select(riskLevel => $"riskLevel eq '{riskLevel}'"))})";
        var requestStates = (riskStates == null || riskStates.Length == 0) ? string.Empty : $" and ({string.Join(" or ", riskStates.Select(riskState => $"riskState eq '{riskState}'"))})";

        var result = $"{baseUrl}{requestRiskDetails}{requestEventTypes}{requestLevels}{requestStates}";
        return result;
    }

    #endregion RiskDetections

    #region RiskySignIns

    public GraphRiskySignIns GetRiskySignIns(int? startWithinLastXDays, RiskySignInRiskState[] riskStates, string[] userIds)
    {
        var startWithinLastXDaysStatement = (startWithinLastXDays is not null) ? "createdDateTime ge " + GraphRestApiParsingHelper.BuildDateTimeFilterParameter(startWithinLastXDays.Value, "yyyy-MM-ddTHH:mm:ssZ") + " and " : string.Empty;
        // With no states given, all five risk states are listed, so the filter is never empty, and
        // the date clause's trailing " and " always has a clause after it. Enum values appear by
        // their member names.
        var riskStatesStatement = (riskStates is null || riskStates.Length == 0) ? "(riskState eq 'atRisk' or riskState eq 'confirmedCompromised' or riskState eq 'confirmedSafe' or riskState eq 'dismissed' or riskState eq 'remediated')" : $"({string.Join(" or ", riskStates.Select(state => $"riskState eq '{state}'"))})";
        // Begins with " and" because it always follows the risk-state clause inside the outer
        // parentheses.
        var usersStatement = (userIds is null || userIds.Length == 0) ? string.Empty : $" and ({string.Join(" or ", userIds.Select(userId => $"userId eq '{userId}'"))})";

        // Example with 7 days, no states and no users: "$filter=(createdDateTime ge <date> and
        // (riskState eq 'atRisk' or ...))&$top=500".
        var url = $"{GraphUrl}/auditLogs/signIns?$filter=({startWithinLastXDaysStatement}{riskStatesStatement}{usersStatement})&$top={MaxGraphPageSize}";

        // The request runs on the thread pool and Wait blocks until it finishes. A failure
        // surfaces as an AggregateException.
        var task = Task.Run(async () => { var result = await RestApiClientLongTimeout.GetAsyncWithErrorContent<GraphRiskySignIns>(url); return result; });
        task.Wait();

        return task.Result;
    }
    
    public async Task<GraphRiskySignInsItem> GetRiskySignIn(string id)
    {
        // Queries the beta Graph endpoint, limits the lookup to the last 180 days and asks for a
        // single item. FirstOrDefault returns null when nothing matches.
        var result = await RestApiClientLongTimeout.GetAsync<GraphRiskySignIns>($"{GraphBetaUrl}/auditLogs/signIns?$filter=(Id eq '{id.ToLower()}' and createdDateTime ge {GraphRestApiParsingHelper.BuildDateTimeFilterParameter(180, "yyyy-MM-ddTHH:mm:ssZ")})&$top=1");
        return result.Items.FirstOrDefault();
    }

    public async Task<GraphRiskDetectionsItem> GetRiskyDetection(string id)
    {
        // Works the same way as GetRiskySignIn, but filters risk detections on detectedDateTime
        // within the last 180 days.
        var result = await RestApiClientLongTimeout.GetAsync<GraphRiskDetections>($"{GraphBetaUrl}/identityProtection/riskDetections?$filter=(Id eq '{id.ToLower()}' and detectedDateTime ge {GraphRestApiParsingHelper.BuildDateTimeFilterParameter(180, "yyyy-MM-ddTHH:mm:ssZ")})&$top=1");
        return result.Items.FirstOrDefault();
    }

    #endregion RiskySignIns

}
