/*
 * Provisions a Microsoft.AAD domain service together with the virtual network it sits in, and
 * lists the domain services in the subscription. CreateDomainService saves its network arguments
 * into instance fields and refuses to continue if any domain service already exists. It then
 * builds the network and subnets through the private helper that reads those fields, sends the
 * PUT, waits on the returned operation and reads the created resource back. Because the fields are
 * shared, the helper sees correct values only after CreateDomainService has set them, and
 * concurrent calls on one instance would overwrite each other's settings.
 */
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientDomainServices : AzureRestApiClientBase
    {
        private const string MicrosoftAADProviderNameSpace = "Microsoft.AAD";
        private const string DomainServicesResourceType = "DomainServices";

        /// <summary>
        /// Set by CreateDomainService and read by the private CreateOrUpdateVirtualNetwork. They
        /// hold the values of the most recent create call only.
        /// </summary>
        private string _domainServicesSubnetName;
        private string _domainServiceSubnetAddressPrefix;
        private string _networkAddressPrefix;
        private string _workloadsSubnetName;
        private string _workloadSubnetAddressPrefix;

        public AzureRestApiClientDomainServices(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, System.Net.Http.IHttpClientFactory httpClientFactory)
          : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        public Entities.AzureRestApi.DomainService CreateDomainService(
          string resourceGroupName, 
          string name, 
          string domainName, 
          string locationName, 
          string virtualNetworkName, 
          string networkAddressPrefix, 
          string domainServiceSubnetAddressPrefix, 
          string workloadSubnetAddressPrefix, 
          string domainServicesSubnetName = "DomainServices", 
          string workloadsSubnetName = "Workloads")
        {
            
            _networkAddressPrefix = networkAddressPrefix;
            _workloadSubnetAddressPrefix = workloadSubnetAddressPrefix;
            _domainServiceSubnetAddressPrefix = domainServiceSubnetAddressPrefix;
            _domainServicesSubnetName = domainServicesSubnetName;
            _workloadsSubnetName = workloadsSubnetName;

            // The filter matches every domain service in the subscription, whatever its resource
            // group or name. Even one existing instance stops the call before any network change
            // is made.
            if (GetResources("resourceType eq 'Microsoft.AAD/DomainServices'").Any())
            {
                throw new System.ApplicationException("Domain Service alredy exists in Azure Subscription.");
            }

            CreateOrUpdateVirtualNetwork(resourceGroupName, locationName, virtualNetworkName);

            Entities.AzureRestApi.DomainService newDomainService = new()
            {
                LocationName = locationName,
                Properties = new Entities.AzureRestApi.DomainServiceProperties()
                {
                    DomainName = domainName,
                    SubnetId = $"/subscriptions/{SubscriptionId}/" + $"resourceGroups/{resourceGroupName}/" + 
                        $"providers/{MicrosoftNetworkProviderNameSpace}/{VirtualnetworksResourceType}/{virtualNetworkName}/" +
                        $"subnets/{_domainServicesSubnetName}"
                }
            };

            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> task = System.Threading.Tasks.Task.Run(async () =>
            {
                return await RequestManager.Put($"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" + 
                    $"providers/{MicrosoftAADProviderNameSpace}/{DomainServicesResourceType}/{name}?api-version={ApiVersion}", "application/json", requiredHeaders, newDomainService);
            });

            // Blocks until the PUT response is available, then passes it to WaitOperationFinish
            // with 60000, so the resource is read back only after that wait returns.
            WaitOperationFinish(task.Result, 60000);

            return GetResource<Entities.AzureRestApi.DomainService>(resourceGroupName, MicrosoftAADProviderNameSpace, DomainServicesResourceType, name);
        }

        public Entities.AzureRestApi.DomainService[] GetDomainServices()
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<Entities.AzureRestApi.DomainServiceResult> task = System.Threading.Tasks.Task.Run(async () =>
            {
                return await RequestManager.Get<Entities.AzureRestApi.DomainServiceResult>($"subscriptions/{SubscriptionId}/" + $"providers/{MicrosoftAADProviderNameSpace}/{DomainServicesResourceType}?api-version={ApiVersion}", "application/json", requiredHeaders);
            });
            // The list is taken at subscription scope, so domain services from every resource
            // group are returned.
            return task.Result.DomainServices;
        }

        private void CreateOrUpdateVirtualNetwork(string resourceGroupName, string locationName, string virtualNetworkName)
        {
            System.Collections.Generic.List<TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Subnet> subnets = new() {
                new Entities.AzureRestApi.Subnet()
                {
                    Name = _domainServicesSubnetName,
                    Properties = new Entities.AzureRestApi.SubnetProperties()
                    {
                        AddressPrefix = _domainServiceSubnetAddressPrefix
                    }
                }
            };

            if (_domainServiceSubnetAddressPrefix != _workloadSubnetAddressPrefix)
            {
                subnets.Add(new Entities.AzureRestApi.Subnet()
                {
                    Name = _workloadsSubnetName,
                    Properties = new Entities.AzureRestApi.SubnetProperties()
                    {
                        AddressPrefix = _workloadSubnetAddressPrefix
                    }
                });
            }

            // Passes the network name before the location, which differs from the order of this
            // overload's own parameters. The address space comes from the stored network prefix.
            CreateOrUpdateVirtualNetwork(resourceGroupName, virtualNetworkName, locationName, _networkAddressPrefix, subnets.ToArray());
        }
    }
}
