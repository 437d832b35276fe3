/*
 * Retrieves Microsoft 365 Copilot usage reports from the Graph beta reports API for a given
 * period. The per-user detail report is gathered through the base class's paginated fetch into
 * typed items. The count summary and trend reports come back as raw JSON strings. Each method
 * blocks until its request completes.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientCopilot : GraphRestApiClientBase
    {
        public GraphRestApiClientCopilot(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// Get Copilot usage report detail data returned as an array of CopilotUsageUserDetailItem items.
        /// </summary>
        /// <param name="period">One of 'D7','D30','D90','D180','ALL'.</param>
        /// <returns>Array of per user usage report data.</returns>
        public CopilotUsageUserDetailItem[]? GetCopilotUsageUserDetail(string period)
        {
            // The period is inserted into the URL unescaped. $format=application/json asks the
            // report for JSON output.
            var url = $"https://graph.microsoft.com/beta/reports/getMicrosoft365CopilotUsageUserDetail(period='{period}')?$format=application/json";
            var data = GetPaginatedResults<CopilotUsageUserDetails, CopilotUsageUserDetailItem>(url);
            // Returns null when the paginated fetch yields no data object.
            return data?.Items;
        }
        
        /// <summary>
        /// Returns the response body as-is for the caller to parse; the request blocks via Task.Run
        /// and Result.
        /// </summary>
        public string? GetCopilotUserCountSummaryJson(string period)
        {
            var url = $"https://graph.microsoft.com/beta/reports/getMicrosoft365CopilotUserCountSummary(period='{period}')?$format=application/json";
            var task = Task.Run(async () => await RestApiClient.GetAsync(url));
            var result = task.Result;

            return result;
        }

        /// <summary>
        /// Same request pattern as the summary, against the trend report function.
        /// </summary>
        public string? GetCopilotUserCountTrendJson(string period)
        {
            var url = $"https://graph.microsoft.com/beta/reports/getMicrosoft365CopilotUserCountTrend(period='{period}')?$format=application/json";
            var task = Task.Run(async () => await RestApiClient.GetAsync(url));
            var result = task.Result;

            return result;
        }

    }
}
