/*
 * Exposes Azure Resource Manager REST operations for one subscription as blocking methods built on
 * the inherited authenticator. Each method gets fresh header parameters from GetRequiredHeaders,
 * builds a path relative to the management endpoint, sends it through RequestManager, and blocks
 * on the task with Result or Wait. Most paths start with the SubscriptionId fixed at construction;
 * the subscription getter and disabler take their own id. Higher-level helpers compose the
 * primitives: provider registration checks state first, virtual network updates merge with the
 * existing network, and deletion by id polls the asynchronous operation until it ends.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientBase : AzureRestApiAuthenticator
    {
        #region Fields

        /// <summary>
        /// Default api-version query value for most calls; several methods hard-code other
        /// versions, so changing this one does not change them.
        /// </summary>
        protected const string ApiVersion = "2017-06-01";
        protected const string VirtualnetworksResourceType = "virtualNetworks";
        protected const string MicrosoftNetworkProviderNameSpace = "Microsoft.Network";
        /// <summary>
        /// Set once by either constructor and put into every subscription-scoped path; it is not
        /// checked for null or empty.
        /// </summary>
        protected readonly string SubscriptionId;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Passes the tenant id and the application credentials to the authenticator base and keeps
        /// the subscription id for building paths.
        /// </summary>
        public AzureRestApiClientBase(string tenantId,
                                      string subscriptionId,
                                      string tenantApplicationId,
                                      string tenantApplicationSecret,
                                      IHttpClientFactory httpClientFactory)
            : base(tenantId,
                   tenantApplicationId,
                   tenantApplicationSecret,
                   httpClientFactory)
        {
            SubscriptionId = subscriptionId;
        }

        /// <summary>
        /// Passes a refresh token to the base as well as the application credentials; the path
        /// building below is the same for both constructors.
        /// </summary>
        public AzureRestApiClientBase(string tenantId, string subscriptionId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) : base(tenantId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        {
            SubscriptionId = subscriptionId;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Lists the resource providers of the subscription. Headers are fetched before each call
        /// rather than cached here.
        /// </summary>
        public ProviderListResult GetResourceProviders()
        {
            var headerParameters = GetRequiredHeaders();
            // Task.Run runs the async request on the thread pool and Result blocks until it
            // finishes, so a failed request reaches the caller as an AggregateException.
            return Task.Run(async () => await RequestManager.Get<ProviderListResult>($"subscriptions/{SubscriptionId}" +
                                                                                      $"/providers?api-version={ApiVersion}",
                                                                                      contentTypeHeader: "application/json",
                                                                                      headerParameters)).Result;
        }

        /// <summary>
        /// Reads one provider namespace, such as the Microsoft.Network constant, with its own fixed
        /// api-version instead of ApiVersion.
        /// </summary>
        public ResourceProvider GetResourceProvider(string providerNameSpace)
        {
            var headerParameters = GetRequiredHeaders();
            return Task.Run(async () => await RequestManager.Get<ResourceProvider>($"subscriptions/{SubscriptionId}" +
                                                                                    $"/providers/{providerNameSpace}?api-version=2018-02-01",
                                                                                    contentTypeHeader: "application/json",
                                                                                    headerParameters)).Result;
        }

        /// <summary>
        /// Checks the provider first and sends a register request only when it is missing or in a
        /// state other than Registered or Registering. The result is either the provider that was
        /// read or the response to the register POST.
        /// </summary>
        public ResourceProvider RegisterResourceProviderIfNotExists(string providerNameSpace)
        {
            var provider = GetResourceProvider(providerNameSpace);
            // A provider that is already Registering is left alone, so a second call during
            // registration sends no second POST.
            if (provider == null || (provider.RegistrationState != RegistrationState.Registered &&
                                     provider.RegistrationState != RegistrationState.Registering))
            {
                var headerParameters = GetRequiredHeaders();
                try
                {
                    // The POST has an empty form body. A 403 from this call is caught and ignored,
                    // and the provider read above is returned, which may be null; any other
                    // failure propagates.
                    provider = Task.Run(async () => await RequestManager.Post<ResourceProvider>($"subscriptions/{SubscriptionId}" +
                                                                                          $"/providers/{providerNameSpace}" +
                                                                                          $"/register?api-version={ApiVersion}",
                                                                                          contentTypeHeader: "application/json",
                                                                                          headerParameters,
                                                                                          new FormUrlEncodedContent(new List<KeyValuePair<string, string>>()))).Result;
                }
                catch (Exception ex) when (IsAuthorizationFailure(ex))
                {
                }
            }
            return provider;
        }

        /// <summary>
        /// Reports whether an exception, or any exception nested inside it, is an
        /// AzureRestApiException with code 403. Example: an AggregateException holding an exception
        /// whose InnerException has Code 403 returns true through the aggregate branch and then the
        /// inner-exception recursion.
        /// </summary>
        private static bool IsAuthorizationFailure(Exception ex)
        {
            if (ex == null)
            {
                return false;
            }
            if (ex is AzureRestApiException azureRestApiException)
            {
                return azureRestApiException.Code == 403;
            }
            // Checks every exception in an aggregate, because Result wraps failures this way; one
            // 403 among them is enough.
            if (ex is AggregateException aggregateException)
            {
                return aggregateException.InnerExceptions.Any(IsAuthorizationFailure);
            }
            // Recursion ends when InnerException is null, which hits the null check at the top and
            // returns false.
            return IsAuthorizationFailure(ex.InnerException);
        }

        /// <summary>
        /// Returns the subscription's location list exactly as deserialized, with no filtering.
        /// </summary>
        public AzureLocation[] GetAzureLocations()
        {
            var headerParameters = GetRequiredHeaders();
            var locations = Task.Run(async () => await RequestManager.Get<LocationListResult>($"subscriptions/{SubscriptionId}" +
                                                                                               $"/locations?api-version={ApiVersion}",
                                                                                               contentTypeHeader: "application/json",
                                                                                               headerParameters)).Result;
            return locations.AzureLocations;
        }

        /// <summary>
        /// Returns null when the provider or the resource type is not found, and an empty array
        /// when the type exists but none of its locations match.
        /// </summary>
        public AzureLocation[] GetAzureLocationsForResourceType(string providerNameSpace, string resourceTypeName)
        {
            var provider = GetResourceProvider(providerNameSpace);
            // Resource type names are compared with ordinal equality, so a difference in case
            // gives no match.
            var resourceType = provider?.ResourceTypes.
                                         FirstOrDefault(type => type.Type == resourceTypeName);
            if (resourceType == null)
            {
                return null;
            }
            // The resource type lists locations by display name, so each subscription location is
            // kept when its DisplayName matches one of them. Example: type locations West Europe
            // and East US against subscription locations West Europe, North Europe and East US
            // give two locations.
            var locations = GetAzureLocations().
                Where(location => resourceType.Locations.Any(displayName => displayName == location.DisplayName)).
                ToArray();
            return locations;
        }

        /// <summary>
        /// Sends a HEAD request for the resource group and maps the returned status code to a
        /// boolean.
        /// </summary>
        public bool CheckResourceGroupExistence(string resourceGroupName)
        {
            var headerParameters = GetRequiredHeaders();
            var statusCode = Task.Run(async () => await RequestManager.Head($"subscriptions/{SubscriptionId}" +
                                                            $"/resourceGroups/{resourceGroupName}?api-version={ApiVersion}",
                                                            headerParameters)).Result;

            // Only 204 No Content means the group exists; any other status code returned here,
            // such as 404, gives false.
            return statusCode == HttpStatusCode.NoContent;
        }

        /// <summary>
        /// Lists all resource groups in the subscription, with the api-version written into the
        /// path rather than taken from ApiVersion.
        /// </summary>
        public ResourceGroup[] GetResourceGroups()
        {
            var headerParameters = GetRequiredHeaders();
            var groups = Task.Run(async () => await RequestManager.Get<ResourceGroupListResult>($"subscriptions/{SubscriptionId}" +
                                                                                        $"/resourcegroups?api-version=2017-06-01",
                                                                                        contentTypeHeader: "application/json",
                                                                                        headerParameters)).Result;
            return groups.ResourceGroups;
        }

        /// <summary>
        /// Lists the full resource ids of Recovery Services vaults through a resourceType filter on
        /// the subscription's resources endpoint.
        /// </summary>
        public string[] GetRecoveryServicesVaults()
        {
            try
            {
                var headerParameters = GetRequiredHeaders();
                var resources = Task.Run(async () => await RequestManager.Get<JToken>($"subscriptions/{SubscriptionId}" +
                                                                                       $"/resources?$filter=resourceType eq 'Microsoft.RecoveryServices/vaults'" +
                                                                                       $"&api-version=2020-06-01",
                                                                                       contentTypeHeader: "application/json",
                                                                                       headerParameters)).Result;
                // Each element of the response value array is reduced to its id string; a response
                // with no value property makes the indexer return null and Select throw.
                return resources["value"].Select(o => o["id"].ToString()).ToArray();
            }
            catch (AggregateException ae)
            {
                // Builds one message from every wrapped failure: a header line, then one line
                // starting with a dash per inner exception. Two inner exceptions give the header
                // plus two dashed lines.
                var error = new StringBuilder();
                error.AppendLine("One or more errors occurred:");
                foreach (var innerException in ae.InnerExceptions)
                {
                    error.Append($"- ");
                    if (innerException is WebException wexc)
                    {
                        try
                        {
                            // For a WebException the response body is read as the message. The
                            // cast and the read throw if Response is null or is not an
                            // HttpWebResponse, and that falls through to the catch below.
                            using var streamReader = new StreamReader(((HttpWebResponse)wexc.Response).
                                                                       GetResponseStream());
                            error.AppendLine(streamReader.ReadToEnd());
                        }
                        catch
                        {
                            // Falls back to the full exception text when the response body cannot
                            // be read.
                            error.AppendLine(wexc.ToString());
                        }
                    }
                    else
                    {
                        error.AppendLine(innerException.ToString());
                    }
                }
                // The plain Exception carries only the text, so callers cannot see the original
                // exception types.
                throw new Exception(error.ToString());
            }
        }

        /// <summary>
        /// Same query and error handling as the vault lookup above, filtered to SQL server
        /// resources.
        /// </summary>
        public string[] GetSqlServers()
        {
            try
            {
                var headerParameters = GetRequiredHeaders();
                var resources = Task.Run(async () => await RequestManager.Get<JToken>($"subscriptions/{SubscriptionId}" +
                                                                                       $"/resources?$filter=resourceType eq 'Microsoft.Sql/servers'" +
                                                                                       $"&api-version=2020-06-01",
                                                                                       contentTypeHeader:"application/json",
                                                                                       headerParameters)).Result;
                return resources["value"].Select(o => o["id"].ToString()).ToArray();
            }
            catch (AggregateException ae)
            {
                var error = new StringBuilder();
                error.AppendLine("One or more errors occurred:");
                foreach (var innerException in ae.InnerExceptions)
                {
                    error.Append($"- ");
                    if (innerException is WebException wexc)
                    {
                        try
                        {
                            using var streamReader = new StreamReader(((HttpWebResponse)wexc.Response).
                                                                       GetResponseStream());
                            error.AppendLine(streamReader.ReadToEnd());
                        }
                        catch
                        {
                            error.AppendLine(wexc.ToString());
                        }
                    }
                    else
                    {
                        error.AppendLine(innerException.ToString());
                    }
                }
                throw new Exception(error.ToString());
            }
        }

        /// <summary>
        /// Same query and error handling again, filtered to Data Protection backup vaults.
        /// </summary>
        public string[] GetBlobBackupVaults()
        {
            try
            {
                var headerParameters = GetRequiredHeaders();
                var resources = Task.Run(async () => await RequestManager.Get<JToken>($"subscriptions/{SubscriptionId}" +
                                                                                       $"/resources?$filter=resourceType eq 'Microsoft.DataProtection/backupvaults'" +
                                                                                       $"&api-version=2020-06-01",
                                                                                       contentTypeHeader: "application/json",
                                                                                       headerParameters)).Result;
                return resources["value"].Select(o => o["id"].ToString()).ToArray();
            }
            catch (AggregateException ae)
            {
                var error = new StringBuilder();
                error.AppendLine("One or more errors occurred:");
                foreach (var innerException in ae.InnerExceptions)
                {
                    error.Append($"- ");
                    if (innerException is WebException wexc)
                    {
                        try
                        {
                            using var streamReader = new StreamReader(((HttpWebResponse)wexc.Response).
                                                                       GetResponseStream());
                            error.AppendLine(streamReader.ReadToEnd());
                        }
                        catch
                        {
                            error.AppendLine(wexc.ToString());
                        }
                    }
                    else
                    {
                        error.AppendLine(innerException.ToString());
                    }
                }
                throw new Exception(error.ToString());
            }
        }

        /// <summary>
        /// Creates the group with a PUT whose body sets only the location; a PUT on an existing
        /// group name goes to the same path.
        /// </summary>
        public ResourceGroup CreateResourceGroup(string groupName, string locationName)
        {
            var headerParameters = GetRequiredHeaders();
            var group = Task.Run(async () => await RequestManager.Put<ResourceGroup>($"subscriptions/{SubscriptionId}" +
                                                                                      $"/resourcegroups/{groupName}?api-version={ApiVersion}",
                                                                                      contentTypeHeader: "application/json",
                                                                                      headerParameters,
                                                                                      new ResourceGroup() { Location = locationName })).Result;
            return group;
        }

        /// <summary>
        /// Sends the DELETE and blocks with Wait until the request task completes. It does not poll
        /// the long-running delete the way DeleteResourceById does.
        /// </summary>
        public void DeleteResourceGroup(string resourceGroupName)
        {
            var headerParameters = GetRequiredHeaders();
            Task.Run(async () => await RequestManager.Delete($"subscriptions/{SubscriptionId}" +
                                                                 $"/resourceGroups/{resourceGroupName}?api-version={ApiVersion}",
                                                                 headerParameters)).Wait();
        }

        /// <summary>
        /// The apiVersion default lets callers override the version for resource types that need
        /// another one.
        /// </summary>
        public bool CheckResourceExistence(string resourceGroupName,
                                           string providerNameSpace,
                                           string resourceType,
                                           string resourceName,
                                           string apiVersion = ApiVersion)
        {
            var headerParameters = GetRequiredHeaders();
            var statusCode = Task.Run(async () => await RequestManager.GetStatusCode($"subscriptions/{SubscriptionId}/" +
                                                              $"resourceGroups/{resourceGroupName}/" +
                                                              $"providers/{providerNameSpace}/{resourceType}/{resourceName}?api-version={apiVersion}",
                                                              headerParameters)).Result;
            // Any status except 404 Not Found counts as existing, so an error status such as 403
            // also returns true.
            return statusCode != HttpStatusCode.NotFound;
        }

        /// <summary>
        /// Shortcut to the overload below with ApiVersion.
        /// </summary>
        public T GetResource<T>(string resourceGroupName,
                                string providerNameSpace,
                                string resourceType,
                                string resourceName)
        {
            return GetResource<T>(resourceGroupName, providerNameSpace, resourceType, resourceName, ApiVersion);
        }

        /// <summary>
        /// Reads one resource by group, namespace, type and name and deserializes the body into T.
        /// </summary>
        public T GetResource<T>(string resourceGroupName,
                        string providerNameSpace,
                        string resourceType,
                        string resourceName,
                        string apiVersion)
        {
            var headerParameters = GetRequiredHeaders();
            var resource = Task.Run(async () => await RequestManager.Get<T>($"subscriptions/{SubscriptionId}/" +
                                                                             $"resourceGroups/{resourceGroupName}/" +
                                                                             $"providers/{providerNameSpace}/{resourceType}/{resourceName}?api-version={apiVersion}",
                                                                             contentTypeHeader: "application/json",
                                                                             headerParameters)).Result;
            return resource;
        }

        /// <summary>
        /// Creates or replaces a resource by sending the payload object as the PUT body and
        /// deserializes the response into T.
        /// </summary>
        public T PutResource<T>(string resourceGroupName,
                                string providerNameSpace,
                                string resourceType,
                                string resourceName,
                                string apiVersion,
                                object payload)
        {
            var headerParameters = GetRequiredHeaders();
            var resource = Task.Run(async () => await RequestManager.Put<T>($"subscriptions/{SubscriptionId}/" +
                                                                             $"resourceGroups/{resourceGroupName}/" +
                                                                             $"providers/{providerNameSpace}/{resourceType}/{resourceName}?api-version={apiVersion}",
                                                                             contentTypeHeader: "application/json",
                                                                             headerParameters,
                                                                             payload)).Result;
            return resource;
        }

        /// <summary>
        /// Blocks until the DELETE request completes and ignores its response, so no asynchronous
        /// operation is followed.
        /// </summary>
        public void DeleteResource(string resourceGroupName,
                                   string providerNameSpace,
                                   string resourceType,
                                   string resourceName,
                                   string apiVersion)
        {
            var headerParameters = GetRequiredHeaders();
            Task.Run(async () => await RequestManager.Delete($"subscriptions/{SubscriptionId}/" +
                                                             $"resourceGroups/{resourceGroupName}/" +
                                                             $"providers/{providerNameSpace}/{resourceType}/{resourceName}?api-version={apiVersion}",
                                                             headerParameters)).Wait();
        }

        /// <summary>
        /// resourceAddress must be a path relative to the management endpoint, for example a
        /// resource id, since only the api-version query is added.
        /// </summary>
        public JObject GetResource(string resourceAddress)
        {
            var headerParameters = GetRequiredHeaders();
            var resource = Task.Run(async () => await RequestManager.Get<JObject>($"{resourceAddress}?api-version=2017-06-01",
                                                                             contentTypeHeader: "application/json",
                                                                             headerParameters)).Result;
            return resource;
        }

        /// <summary>
        /// Deletes by full resource id and then follows the asynchronous operation header, if the
        /// response has one, until the operation ends.
        /// </summary>
        public void DeleteResourceById(string id)
        {
            var headerParameters = GetRequiredHeaders();
            var response = Task.Run(async () => await RequestManager.Delete($"{id}?api-version=2017-06-01",
                                                                             headerParameters)).Result;
            // Waits 10000 ms, that is 10 seconds, before each status poll.
            WaitOperationFinish(response, 10000);
        }

        /// <summary>
        /// The filter text goes into the query string as given, with no encoding, and this call
        /// uses its own api-version.
        /// </summary>
        public GenericResource[] GetResources(string filter)
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () => await RequestManager.Get<ResourceListResult>($"subscriptions/{SubscriptionId}" +
                                                                                            $"/resources" +
                                                                                            $"?$filter={filter}&api-version=2018-02-01",
                                                                                            contentTypeHeader: "application/json",
                                                                                            headerParameters)).Result;
            return result.Resources;
        }

        /// <summary>
        /// Lists the resources of one resource group.
        /// </summary>
        public GenericResource[] GetResourcesOfResourceGroup(string resourceGroupName)
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () => await RequestManager.Get<ResourceListResult>($"subscriptions/{SubscriptionId}/" +
                                                                                            $"resourceGroups/{resourceGroupName}/resources" +
                                                                                            $"?api-version={ApiVersion}",
                                                                                            contentTypeHeader: "application/json",
                                                                                            headerParameters)).Result;
            return result.Resources;
        }

        /// <summary>
        /// Lists the virtual networks of one resource group under the Microsoft.Network namespace.
        /// </summary>
        public VirtualNetwork[] GetVirtualNetworks(string resourceGroupName)
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () => await RequestManager.Get<VirtualNetworkListResult>($"subscriptions/{SubscriptionId}/" +
                                                                                                  $"resourceGroups/{resourceGroupName}/" +
                                                                                                  $"providers/{MicrosoftNetworkProviderNameSpace}/virtualNetworks" +
                                                                                                  $"?api-version={ApiVersion}",
                                                                                                  contentTypeHeader: "application/json",
                                                                                                  headerParameters)).Result;
            return result.VirtualNetworks;
        }

        /// <summary>
        /// Lists network interfaces across the whole subscription, not just one resource group.
        /// </summary>
        public NetworkInterface[] GetNetworkInterfaces()
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () => await RequestManager.Get<NetworkInterfaceResult>($"subscriptions/{SubscriptionId}/" +
                                                                                               $"providers/{MicrosoftNetworkProviderNameSpace}/networkInterfaces" +
                                                                                               $"?api-version={ApiVersion}",
                                                                                               contentTypeHeader: "application/json",
                                                                                               headerParameters)).Result;
            return result.NetworkInterfaces;
        }

        /// <summary>
        /// Builds the network from the arguments, but when it already exists replaces it with the
        /// fetched network and adds only the subnets whose names are new. The location and address
        /// prefix arguments are then unused, and the result is sent with one PUT.
        /// </summary>
        public VirtualNetwork CreateOrUpdateVirtualNetwork(string resourceGroupName,
                                                           string name,
                                                           string locationName,
                                                           string networkAddressPrefix,
                                                           Subnet[] subnets)
        {
            var network = new VirtualNetwork()
            {
                LocationName = locationName,
                Properties = new VirtualNetworkProperties
                {
                    AddressSpace = new AddressSpace()
                    {
                        AddressPrefixes = new[] { networkAddressPrefix }
                    },
                    Subnets = subnets
                }
            };
            // The existence check uses the default ApiVersion, like the GetResource call that
            // follows.
            if (CheckResourceExistence(resourceGroupName,
                                       MicrosoftNetworkProviderNameSpace,
                                       VirtualnetworksResourceType,
                                       name))
            {
                //Merge with existing
                network = GetResource<VirtualNetwork>(resourceGroupName,
                                               MicrosoftNetworkProviderNameSpace,
                                               VirtualnetworksResourceType,
                                               name);
                // Throws if the fetched network has null Properties or Subnets.
                var currentSubnets = network.Properties.Subnets.ToList();
                // Subnets are matched by name only. Example: existing A and B with requested B and
                // C give new subnets C, and the final list is A, B, C, with the existing B kept
                // instead of the requested one.
                var newSubnets = subnets.
                    Where(subnet => currentSubnets.All(csubnet => csubnet.Name != subnet.Name)).
                    ToList();
                // Union removes duplicates only by the Subnet type's equality; the name filter
                // above already keeps the two lists apart by name.
                network.Properties.Subnets = currentSubnets.Union(newSubnets).ToArray();
            }

            // Headers are fetched after the existence check and merge so they are current for the
            // PUT.
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () => await RequestManager.Put<VirtualNetwork>($"subscriptions/{SubscriptionId}" +
                                  $"/resourceGroups/{resourceGroupName}/" +
                                  $"providers/{MicrosoftNetworkProviderNameSpace}/{VirtualnetworksResourceType}/{name}?api-version={ApiVersion}",
                                  contentTypeHeader: "application/json",
                                  headerParameters,
                                  network)).Result;
            return result;
        }

        /// <summary>
        /// Polls the URL from the Azure-AsyncOperation response header until the status is
        /// Succeeded, Failed or Canceled. It returns at once when the header is absent and has no
        /// upper bound on the number of polls.
        /// </summary>
        public void WaitOperationFinish(HttpResponseMessage operationResponse, int repeatDelayTimeout)
        {
            // FirstOrDefault on the header sequence gives a default pair with a null Value when no
            // header matches, so the null-conditional below yields a null checkUrl.
            var asyncOperationKey = operationResponse.Headers.
                                                      FirstOrDefault(pair =>
                                                                     pair.Key == "Azure-AsyncOperation");
            // Only the first value of the header is used.
            var checkUrl = asyncOperationKey.Value?.FirstOrDefault();
            if (checkUrl != null)
            {
                // Removes the absolute endpoint prefix so the URL becomes a relative path like the
                // ones the other methods pass to RequestManager.
                checkUrl = checkUrl.Replace("https://management.azure.com/", "");
                OperationResult result;
                do
                {
                    // Sleeps before every poll, including the first, and headers are fetched again
                    // on each pass.
                    Thread.Sleep(repeatDelayTimeout);
                    var headerParameters = GetRequiredHeaders();
                    result = Task.Run(async () => await RequestManager.Get<OperationResult>(checkUrl,
                                                      contentTypeHeader: "application/json",
                                                      headerParameters)).Result;
                } while (result.Status != AsyncOperationStatus.Succeeded &&
                    result.Status != AsyncOperationStatus.Failed &&
                    result.Status != AsyncOperationStatus.Canceled);
                // Only Failed throws; Canceled ends the wait and returns normally, like Succeeded.
                if (result.Status == AsyncOperationStatus.Failed)
                {
                    throw new ApplicationException(result.Error?.Message ?? "Operation is failed");
                }
            }
        }

        /// <summary>
        /// Reads any subscription by the id given, not SubscriptionId, with its own api-version.
        /// </summary>
        public JObject GetSubscription(string subscriptionId)
        {
            var headerParameters = GetRequiredHeaders();
            var subscriptionResult = Task.Run(async () => await RequestManager.Get<JObject>($"subscriptions/{subscriptionId}" +
                                                                                            $"?api-version=2020-01-01",
                                                                                              contentTypeHeader: "application/json",
                                                                                              headerParameters)).Result;
            return subscriptionResult;
        }

        /// <summary>
        /// Posts an empty JSON object to the subscription cancel endpoint for the given id. The
        /// task's Result is read directly instead of through Task.Run, so the calling thread blocks
        /// on it where it stands.
        /// </summary>
        public JObject DisableSubscription(string subscriptionId)
        {
            var headerParameters = GetRequiredHeaders();
            var subscriptionResult = RequestManager.Post<JObject>($"subscriptions/{subscriptionId}" +
                                                                 $"/providers/Microsoft.Subscription/cancel?api-version=2020-09-01",
                                                                  contentTypeHeader: "application/json",
                                                                  headerParameters,new JObject()).Result;
            return subscriptionResult;
        }
        #endregion Methods
    }
}
