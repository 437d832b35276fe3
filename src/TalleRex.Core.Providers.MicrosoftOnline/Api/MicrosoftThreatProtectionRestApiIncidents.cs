/*
 * Wraps the incident endpoints of the security API by building OData query URLs under
 * /api/incidents and sending them through the RestApiClient set up by the base constructor. Every
 * method blocks on its async call with .Result and returns the deserialized response. Reads go
 * through GetAsyncWithErrorContent, while AddComment and UpdateStatus send a PATCH to a single
 * incident by id with a one-field request body. Here "unresolved" means status Active or
 * InProgress.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class MicrosoftThreatProtectionRestApiIncidents : MicrosoftThreatProtectionRestApiClientBase
    {
        public MicrosoftThreatProtectionRestApiIncidents(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// With no argument, the query asks for all incidents with a count. With a value, it adds a
        /// createdTime ge filter whose timestamp is produced by BuildDateTimeFilterParameter from
        /// that day count in the given seven-fraction-digit UTC format.
        /// </summary>
        public MicrosoftThreatProtectionIncidentsJson GetIncidents(int? startWithinLastXDays = null)
        {
            var queryUrl =
                $"{MicrosoftThreatProtectionApiUrl}/api/incidents?$count=true";

            if (startWithinLastXDays != null)
            {
                var dateFilter = $"(createdTime ge {GraphRestApiParsingHelper.BuildDateTimeFilterParameter(startWithinLastXDays.Value, "yyyy-MM-ddTHH:mm:ss.fffffffZ")})";
                // The date filter is appended with & because the base URL already carries a query
                // string.
                queryUrl += $"&$filter={dateFilter}";
            }

            // Unlike the other methods, this one wraps the call in Task.Run before taking .Result,
            // so the request starts on a thread-pool thread.
            var response = Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<MicrosoftThreatProtectionIncidentsJson>(queryUrl)).Result;
            return response;
        }

        public MicrosoftThreatProtectionIncidentsCount GetUnresolvedIncidentsCount()
        {
            // Combining $count=true with $top=0 asks for the matching total without any incident
            // items, so the response maps onto the count-only type.
            var queryUrl =
                $"{MicrosoftThreatProtectionApiUrl}/api/incidents?$filter=(status eq 'Active' or status  eq 'InProgress')&$count=true&$top=0";

            var response =
                RestApiClient.GetAsyncWithErrorContent<MicrosoftThreatProtectionIncidentsCount>(queryUrl).Result;
            return response;
        }

        public MicrosoftThreatProtectionIncidentsJson GetUnresolvedIncidents()
        {
            // The filter is the same as in GetUnresolvedIncidentsCount but without $top=0, so the
            // matching incidents themselves are returned along with the count.
            var queryUrl =
                $"{MicrosoftThreatProtectionApiUrl}/api/incidents?$filter=(status eq 'Active' or status  eq 'InProgress')&$count=true";

            var response =
                RestApiClient.GetAsyncWithErrorContent<MicrosoftThreatProtectionIncidentsJson>(queryUrl).Result;
            return response;
        }

        public MicrosoftThreatProtectionIncidentsJson GetResolvedIncidents()
        {
            return RestApiClient.GetAsyncWithErrorContent<MicrosoftThreatProtectionIncidentsJson>(
                $"{MicrosoftThreatProtectionApiUrl}/api/incidents?$filter=(status eq 'resolved')&$count=true").Result;
        }

        public MicrosoftThreatProtectionIncidentsJson AddComment(long incidentId, string comment)
        {
            var queryUrl = $"{MicrosoftThreatProtectionApiUrl}/api/incidents/{incidentId}";

            // Both PATCH methods use the same single-incident URL and differ only in the request
            // body, which here carries just the Comment field.
            return RestApiClient.PatchAsync<MicrosoftThreatProtectionIncidentsJson>(queryUrl, new MicrosoftThreatProtectionIncidentsAddCommentRequest
            {
                Comment = comment
            }).Result;
        }

        public MicrosoftThreatProtectionIncidentsJson UpdateStatus(long incidentId, string status) 
        {
            var queryUrl = $"{MicrosoftThreatProtectionApiUrl}/api/incidents/{incidentId}";

            // The status string is passed through as given, with no check against the values used
            // in the query filters above.
            return RestApiClient.PatchAsync<MicrosoftThreatProtectionIncidentsJson>(queryUrl, new MicrosoftThreatProtectionIncidentsUpdateStatusRequest
            {
                Status = status
            }).Result;
        }

        /// <summary>
        /// The response is deserialized into the single-item type rather than the collection type
        /// used by the list queries.
        /// </summary>
        public MicrosoftThreatProtectionIncidentsJsonItem GetIncidentById(long incidentId)
        {
            var queryUrl = $"{MicrosoftThreatProtectionApiUrl}/api/incidents/{incidentId}";

            return RestApiClient.GetAsyncWithErrorContent<MicrosoftThreatProtectionIncidentsJsonItem>(queryUrl).Result;
        }
    }
}
