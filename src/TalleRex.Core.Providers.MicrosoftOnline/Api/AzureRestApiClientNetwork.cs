/*
 * Reads network resources of one Azure subscription from the Resource Manager REST API, blocking
 * on each asynchronous GET made through the inherited RequestManager. Most methods make one
 * subscription-wide request and unwrap the list wrapper's Items array. VPN gateways are collected
 * per resource group: the method first calls GetResourceGroups, then makes one request per group
 * and concatenates the results. All requests share one api-version constant and headers taken from
 * GetRequiredHeaders once at the start of each method.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// The constructor only forwards tenant, subscription and application credentials to the base
    /// class. The base class supplies SubscriptionId, RequestManager and GetRequiredHeaders, which
    /// every method below uses.
    /// </summary>
    public class AzureRestApiClientNetwork : AzureRestApiClientBase
    {
        /// <summary>
        /// All five requests in this class send this api-version, so changing it affects every
        /// method here.
        /// </summary>
        private const string ApiVersionNetwork = "2023-09-01";

        public AzureRestApiClientNetwork(
            string tenantId,
            string subscriptionId,
            string tenantApplicationId,
            string tenantApplicationSecret,
            System.Net.Http.IHttpClientFactory httpClientFactory
        ) : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        { }

        /// <summary>
        /// Task.Run plus .Result blocks the calling thread until the GET completes. Any failure is
        /// rethrown wrapped in an AggregateException.
        /// </summary>
        public AzureNetworkSecurityGroupItem[]? GetNetworkSecurityGroups()
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureNetworkSecurityGroups? azureNetworkSecurityGroups = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureNetworkSecurityGroups>(
                            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Network/networkSecurityGroups?api-version={ApiVersionNetwork}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            // The null-conditional yields null, not an empty array, when the response or its Items
            // is null, so callers must check for null.
            return azureNetworkSecurityGroups?.Items;
        }

        /// <summary>
        /// Same blocking pattern as GetNetworkSecurityGroups, listing every public IP address in
        /// the subscription in one request.
        /// </summary>
        public AzurePublicIpAddressItem[]? GetPublicIpAddresses()
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzurePublicIpAddresses? azurePublicIpAddresses = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzurePublicIpAddresses>(
                            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Network/publicIPAddresses?api-version={ApiVersionNetwork}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return azurePublicIpAddresses?.Items;
        }

        /// <summary>
        /// Same single-request pattern, listing the subscription's application gateways.
        /// </summary>
        public AzureApplicationGatewayItem[]? GetApplicationGateways()
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureApplicationGateways? azureApplicationGateways = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureApplicationGateways>(
                            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Network/applicationGateways?api-version={ApiVersionNetwork}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return azureApplicationGateways?.Items;
        }

        /// <summary>
        /// Same single-request pattern, listing the subscription's bastion hosts.
        /// </summary>
        public AzureBastionHostItem[]? GetBastionHosts()
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureBastionHosts? azureBastionHosts = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureBastionHosts>(
                            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Network/bastionHosts?api-version={ApiVersionNetwork}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return azureBastionHosts?.Items;
        }

        /// <summary>
        /// Unlike its siblings, this method never returns null. It returns an empty array when
        /// GetResourceGroups yields null; otherwise it returns the gateways of every group whose
        /// request succeeded, in group order. For example, with three groups where the second
        /// request throws, the result holds the first and third groups' gateways.
        /// </summary>
        public AzureVpnGatewayItem[]? GetVpnGateways()
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            System.Collections.Generic.List<AzureVpnGatewayItem> allGateways = new();
            // Virtual network gateways are requested per resource group, so the group list must be
            // read first.
            Entities.AzureRestApi.ResourceGroup[]? resourceGroups = GetResourceGroups();
            if (resourceGroups == null)
            {
                return allGateways.ToArray();
            }

            foreach (Entities.AzureRestApi.ResourceGroup rg in resourceGroups)
            {
                // Null entries and groups without a name are skipped because the name is spliced
                // into the request path.
                if (string.IsNullOrEmpty(rg?.Name))
                {
                    continue;
                }

                // A failure for one group, including the AggregateException from .Result, is
                // caught so the remaining groups are still queried.
                try
                {
                    AzureVpnGateways? response = System.Threading.Tasks.Task.Run(
                            async () =>
                                await RequestManager.Get<AzureVpnGateways>(
                                    $"/subscriptions/{SubscriptionId}/resourceGroups/{rg.Name}/providers/Microsoft.Network/virtualNetworkGateways?api-version={ApiVersionNetwork}",
                                    "application/json",
                                    requiredHeaders
                                )
                        )
                        .Result;

                    // A group with no gateways, or with a null response, adds nothing and the loop
                    // continues.
                    if (response?.Items != null)
                    {
                        allGateways.AddRange(response.Items);
                    }
                }
                catch
                {
                    // Skip resource groups whose gateways cannot be read
                }
            }

            return allGateways.ToArray();
        }
    }
}
