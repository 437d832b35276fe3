using System;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Reads subscription-level management events from the Azure Monitor activity log.
    /// </summary>
    public class AzureRestApiClientActivityLog : AzureRestApiClientBase
    {
        private const string ApiVersionActivityLog = "2015-04-01"; // Standard Azure Monitor Activity Log version

        public AzureRestApiClientActivityLog(string                tenantId,
                                             string                subscriptionId,
                                             string                tenantApplicationId,
                                             string                tenantApplicationSecret,
                                             System.Net.Http.IHttpClientFactory httpClientFactory)
            : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }


        /// <summary>
        /// Both bounds are inclusive and are formatted with a trailing Z, so callers must pass UTC
        /// values.
        /// </summary>
        public AzureActivityLogEvent[] GetActivityLog(DateTime fromUtc,
                                                      DateTime toUtc)
        {
            var requiredHeaders = GetRequiredHeaders();

            // OData filter over eventTimestamp as required by the Azure Monitor REST API
            var odataFilter = string.Create(System.Globalization.CultureInfo.InvariantCulture, $"eventTimestamp ge '{fromUtc:yyyy-MM-ddTHH:mm:ssZ}' and eventTimestamp le '{toUtc:yyyy-MM-ddTHH:mm:ssZ}'");
            // Limits the returned fields to those the event type reads, which keeps responses
            // small.
            var odataSelect = "eventTimestamp,caller,level,resourceGroupName,resourceId,correlationId,operationName,status,subStatus,resourceType,eventName,category";

            var uri = $"/subscriptions/{SubscriptionId}/providers/microsoft.insights/eventtypes/management/values" + $"?api-version={ApiVersionActivityLog}&$filter={System.Uri.EscapeDataString(odataFilter)}&$select={System.Uri.EscapeDataString(odataSelect)}";

            // Only the first page of results is read; a null response gives null instead of an
            // empty array.
            return Task.Run(async () => { return await RequestManager.Get<AzureActivityLogEvents>(uri, "application/json", requiredHeaders); }).Result?.Items;
        }
    }
}
