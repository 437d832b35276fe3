/*
 * Reads and updates security alerts on the Graph alerts_v2 endpoint. GraphSecurityAlertsV2Mapper
 * translates caller vendor and status values into v2 filter terms, and translates v2 responses
 * back into legacy types. GetSecurityAlerts follows nextLink until it is blank and gathers every
 * item into the first page before mapping it. UpdateStatus sends at most one PATCH for the status
 * fields, then one POST per non-blank comment. Every call blocks the caller through Task.Run with
 * Result or Wait.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// SecurityAlerts via Microsoft Graph v1.0/security/alerts_v2 (alerts_v2 schema).
/// Paged results are aggregated into a single legacy shape for backwards compatibility.
/// </summary>
public class GraphRestApiClientSecurityAlerts : GraphRestApiClientBase
{
    private const string AlertsV2Url = "https://graph.microsoft.com/v1.0/security/alerts_v2";

    #region GraphRestApiClientSecurityAlerts

    public GraphRestApiClientSecurityAlerts(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    #endregion GraphRestApiClientSecurityAlerts

    #region SecurityAlerts

    public GraphSecurityAlerts GetSecurityAlerts(int? startWithinLastXDays, string vendorProvider, string status)
    {
        string serviceSource = GraphSecurityAlertsV2Mapper.ToServiceSource(vendorProvider);
        string serverSideStatus = GraphSecurityAlertsV2Mapper.ToV2Status(status);

        string startFilterParameter = (startWithinLastXDays != null)
            ? GraphRestApiParsingHelper.BuildDateTimeFilterParameter(startWithinLastXDays.Value, "yyyy-MM-ddTHH:mm:ssZ")
            : null;

        // A null start parameter leaves the date term to the mapper. An empty filter sends the
        // bare endpoint URL with no query string.
        string filter = GraphSecurityAlertsV2Mapper.BuildFilter(startFilterParameter, serviceSource, serverSideStatus);

        string url = string.IsNullOrEmpty(filter)
            ? AlertsV2Url
            : $"{AlertsV2Url}?$filter={filter}";

        var firstPage = Task.Run(async () =>
            await RestApiClient.GetAsyncWithErrorContent<GraphSecurityAlertsV2>(url)
        ).Result;

        // A null or failed first page is handed straight to the mapper, and no further pages are
        // requested.
        if (firstPage == null || firstPage.HasErrors)
            return GraphSecurityAlertsV2Mapper.ToLegacyPage(firstPage);

        var aggregated = new List<GraphSecurityAlertV2Item>();
        if (firstPage.Items != null && firstPage.Items.Length > 0)
            aggregated.AddRange(firstPage.Items);

        // Each nextLink is a complete URL returned by Graph, so it is requested as-is without
        // adding the filter again.
        string nextLink = firstPage.NextLink;
        while (!string.IsNullOrWhiteSpace(nextLink))
        {
            var nextPage = Task.Run(async () =>
                await RestApiClient.GetAsyncWithErrorContent<GraphSecurityAlertsV2>(nextLink)
            ).Result;

            // A null page ends paging and keeps the items gathered so far.
            if (nextPage == null)
                break;

            // An error on a later page discards the items already gathered and returns that error
            // page instead.
            if (nextPage.HasErrors)
                return GraphSecurityAlertsV2Mapper.ToLegacyPage(nextPage);

            if (nextPage.Items != null && nextPage.Items.Length > 0)
                aggregated.AddRange(nextPage.Items);

            nextLink = nextPage.NextLink;
        }

        // The first page carries all gathered items, and its NextLink is cleared so the legacy
        // result does not point to further pages.
        firstPage.Items = aggregated.ToArray();
        firstPage.NextLink = null;
        return GraphSecurityAlertsV2Mapper.ToLegacyPage(firstPage);
    }

    public GraphSecurityAlertsItem GetSecurityAlertById(string alertId)
    {
        string url = $"{AlertsV2Url}/{alertId}";
        var result = Task.Run(async () =>
            await RestApiClient.GetAsyncWithErrorContent<GraphSecurityAlertV2Item>(url)
        ).Result;
        return GraphSecurityAlertsV2Mapper.ToLegacyItem(result);
    }

    public void UpdateStatus(string alertId, GraphSecurityAlertsUpdateStatusRequest updateStatusRequest)
    {
        // A null request sends nothing.
        if (updateStatusRequest == null)
            return;

        string url = $"{AlertsV2Url}/{alertId}";
        var body = new GraphSecurityAlertV2UpdateRequest
        {
            Status = GraphSecurityAlertsV2Mapper.ToV2Status(updateStatusRequest.Status),
            Classification = updateStatusRequest.Classification,
            Determination = updateStatusRequest.Determination
        };

        // The PATCH is skipped when there is nothing to change. A request that carries only
        // comments therefore results in comment POSTs alone.
        if (body.Status != null || body.Classification != null || body.Determination != null)
        {
            string patchBody = JsonConvert.SerializeObject(body, Formatting.None, new JsonSerializerSettings
            {
                // PATCH semantics: null means "do not change".
                // This avoids accidental enum overwrite when only a comment is sent.
                NullValueHandling = NullValueHandling.Ignore
            });

            Task.Run(async () =>
                await RestApiClient.PatchAsync(url, patchBody)
            ).Wait();
        }

        if (updateStatusRequest.Comments == null)
            return;

        foreach (var comment in updateStatusRequest.Comments)
        {
            // Null or whitespace comments are skipped, not posted.
            if (string.IsNullOrWhiteSpace(comment))
                continue;

            string commentBody = JsonConvert.SerializeObject(new GraphSecurityAlertV2CommentRequest { Comment = comment });

            // Comments are posted one at a time in list order. If one POST throws, Wait rethrows
            // it and the remaining comments are not sent.
            Task.Run(async () =>
                await RestApiClient.PostAsync($"{url}/comments", commentBody)
            ).Wait();
        }
    }
    #endregion SecurityAlerts

}
