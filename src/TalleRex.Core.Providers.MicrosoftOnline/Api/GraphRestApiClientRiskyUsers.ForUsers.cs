using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Risk reads for a given set of users that hand back an error model instead of throwing, so the
/// provider can retry a chunk of ids or report the failed request.
/// </summary>
public partial class GraphRestApiClientRiskyUsers
{
    /// <summary>
    /// A client for a Graph access token already issued, with the same 300-second read window.
    /// </summary>
    public GraphRestApiClientRiskyUsers(string accessToken, IHttpClientFactory httpClientFactory) : base(accessToken, httpClientFactory)
    {
        RestApiClientLongTimeout.Timepout = IdentityProtectionReadTimeout;
    }

    /// <summary>
    /// The risky-user records of these users. Only the first page (500 items) is read unless
    /// <paramref name="readAllPages"/> is set.
    /// </summary>
    public GraphRiskyUsersModel GetRiskyUsersByIds(IEnumerable<string> userIds, bool readAllPages)
    {
        var ids = userIds?.ToArray() ?? [];
        string filter = ids.Length == 0 ? string.Empty : $"?$filter={string.Join(" or ", ids.Select(userId => $"Id eq '{userId}'"))}";
        string separator = string.IsNullOrEmpty(filter) ? "?" : "&";
        var result = new GraphRiskyUsersModel();
        ReadPages<GraphRiskyUsers, GraphRiskyUsersItem>($"{GraphUrl}/identityProtection/riskyUsers{filter}{separator}$top={MaxGraphPageSize}",
            readAllPages, result, result.Items, page => page.Items, page => page.NextLink);
        return result;
    }

    /// <summary>
    /// The risk detections of these users matching the filters, every page read (the same request
    /// as <see cref="GetRiskDetections"/>, whose URL length <see cref="GetUserIdsComparesCountInUrl"/> budgets).
    /// </summary>
    public RiskDetectionsGraphModel GetRiskyDetectionsForUsers(int? startWithinLastXDays, string[] riskDetails, string[] riskEventTypes, string[] riskLevels, string[] riskStates, IEnumerable<string> userIds)
    {
        var url = GetRiskDetectionsUrl(startWithinLastXDays, userIds?.ToArray(), riskDetails, riskEventTypes, riskLevels, riskStates);
        var result = new RiskDetectionsGraphModel();
        ReadPages<GraphRiskDetections, GraphRiskDetectionsItem>(url, true, result, result.Items, page => page.Items, page => page.NextLink);
        return result;
    }

    /// <summary>
    /// The risky sign-ins of these users in the given states (all five when none), every page read.
    /// </summary>
    public RiskySignInsGraphModel GetRiskySignIns(int? startWithinLastXDays, RiskySignInRiskState[] riskStates, IEnumerable<string> userIds)
    {
        var ids = userIds?.ToArray() ?? [];
        var startWithinLastXDaysStatement = (startWithinLastXDays is not null) ? "createdDateTime ge " + GraphRestApiParsingHelper.BuildDateTimeFilterParameter(startWithinLastXDays.Value, "yyyy-MM-ddTHH:mm:ssZ") + " and " : string.Empty;
        var riskStatesStatement = (riskStates is null || riskStates.Length == 0) ? "(riskState eq 'atRisk' or riskState eq 'confirmedCompromised' or riskState eq 'confirmedSafe' or riskState eq 'dismissed' or riskState eq 'remediated')" : $"({string.Join(" or ", riskStates.Select(state => $"riskState eq '{state}'"))})";
        var usersStatement = ids.Length == 0 ? string.Empty : $" and ({string.Join(" or ", ids.Select(userId => $"userId eq '{userId}'"))})";
        var result = new RiskySignInsGraphModel();
        ReadPages<GraphRiskySignIns, GraphRiskySignInsItem>($"{GraphUrl}/auditLogs/signIns?$filter=({startWithinLastXDaysStatement}{riskStatesStatement}{usersStatement})&$top={MaxGraphPageSize}",
            true, result, result.Items, page => page.Items, page => page.NextLink);
        return result;
    }

    /// <summary>
    /// Whether each of these users may sign in; users Graph does not return are left out.
    /// </summary>
    public UserAccountEnabled[] GetUsersAccountEnabled(string[] userIds)
    {
        if (userIds == null || userIds.Length == 0)
            return [];

        var url = $"{GraphUrl}/users?$filter=id in ({string.Join(",", userIds.Select(id => $"'{id?.Replace("'", "''")}'"))})&$select=id,accountEnabled,displayName,userPrincipalName&$top={userIds.Length}";
        var response = RestApiClient.GetAsync<Entities.GraphRestApi.UsersResponse>(url).Result;
        return response?.Users?.Select(u => new UserAccountEnabled { Id = u.Id, AccountEnabled = u.AccountEnabled, DisplayName = u.DisplayName, UserPrincipalName = u.UserPrincipalName }).ToArray() ?? [];
    }

    /// <summary>
    /// Reads a page and, while <paramref name="readAllPages"/> is set, the pages its next links name,
    /// adding their items to <paramref name="items"/>. A failed page stops the read and its error
    /// (status, body, headers, URL) goes into <paramref name="result"/>.
    /// </summary>
    private void ReadPages<TPage, TItem>(string requestUri, bool readAllPages, RestApiErrorModel result, List<TItem> items,
        Func<TPage, TItem[]> pageItems, Func<TPage, string> nextLink) where TPage : RestApiErrorModel, new()
    {
        result.Url = requestUri;
        var url = requestUri;
        while (!string.IsNullOrEmpty(url))
        {
            var page = RestApiClientLongTimeout.GetAsyncWithErrorContent<TPage>(url).Result;
            if (page == null)
                return;
            if (page.HasErrors)
            {
                result.HasErrors = true;
                result.Url = page.Url ?? url;
                result.ErrorStatusCode = page.ErrorStatusCode;
                result.ErrorResponseContent = page.ErrorResponseContent;
                result.ErrorHeaders = page.ErrorHeaders;
                return;
            }

            items.AddRange(pageItems(page) ?? []);
            url = readAllPages ? nextLink(page) : null;
        }
    }
}
