/*
 * Lists the Azure DNS zones in the subscription and all record sets of one zone. Each call blocks
 * on a Task.Run wrapper around RequestManager.Get and returns null when the response deserializes
 * to null.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientDns : AzureRestApiClientBase
    {
        private const string ApiVersionDns = "2018-05-01";

        public AzureRestApiClientDns(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, System.Net.Http.IHttpClientFactory httpClientFactory)
          : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        public AzureDnsZoneItem[] GetDnsZones()
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<AzureDnsZones> task = System.Threading.Tasks.Task.Run(async () =>
            {
                // The list is taken at subscription scope, so zones from every resource group are
                // returned. The version is written into the URL as a literal, with the same value
                // as ApiVersionDns.
                return await RequestManager.Get<TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureDnsZones>("/subscriptions/" + SubscriptionId + "/providers/Microsoft.Network/dnszones?api-version=2018-05-01", "application/json", requiredHeaders);
            });

            return task.Result?.Items;
        }

        public AzureDnsRecordSetItem[] GetDnsZoneRecordSets(string resourceGroupName, string zoneName)
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<AzureDnsRecordSets> task = System.Threading.Tasks.Task.Run(async () =>
            {
                // The all segment asks for record sets of every type in the zone, so one call
                // returns A, CNAME, MX and other records together.
                return await RequestManager.Get<TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureDnsRecordSets>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Network/dnsZones/{zoneName}/all?api-version={ApiVersionDns}", "application/json", requiredHeaders);
            });

            return task.Result?.Items;
        }
    }
}
