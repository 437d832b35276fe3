/*
 * Exposes Azure Key Vault, App Service, role assignment, security policy and Azure AD Domain
 * Services operations for an organization, driven by its OrganizationO365Settings. Each public
 * method gets a REST client for the area it needs, makes one or a few calls on it, and logs
 * failures before rethrowing them. Each client is built from the subscription and tenant ids that
 * GetClientParameters reads from the settings, plus the tenant application credentials and
 * HttpClientFactory. Security policy calls run inside RunWithProcessException, which turns
 * failures into BusinessErrorException. Domain service methods first call CheckSettingCorrectness,
 * and creating a service depends on a fixed order of setup steps.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Base.Log;
using TalleRex.Base.Extensions;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using System.Runtime.ExceptionServices;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using Microsoft.Graph.Models.ODataErrors;
using AzureAppServiceBackupItem = TalleRex.Providers.Base.MicrosoftOnlineServices.Web.AzureAppServiceBackupItem;
using AzureAppServiceCertificateItem = TalleRex.Providers.Base.MicrosoftOnlineServices.Web.AzureAppServiceCertificateItem;
using AzureAppServiceItem = TalleRex.Providers.Base.MicrosoftOnlineServices.Web.AzureAppServiceItem;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService,
        TalleRex.Providers.Base.MicrosoftOnlineServices.IMicrosoftOnlineServices, 
        TalleRex.Providers.Base.SharePointOnlineServices.ISharePointOnlineService, 
        TalleRex.Providers.Base.ExchangeOnlineServices.IExchangeOnlineServer,
        TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.ITeamsService
    {
        #region Key Vault

        /// <summary>
        /// Lists the key vaults that the settings give access to, using a new client on each call.
        /// </summary>
        public AzureKeyVaultItem[] GetKeyVaults(OrganizationO365Settings o365Settings)
        {
            try
            {
                var azureRestApiClient = GetAzureRestApiClientKeyVault(o365Settings);

                return azureRestApiClient.GetKeyVaults();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetKeyVaults), ex);
                // Rethrows the first inner exception with its original stack trace, so callers see
                // the real failure rather than the AggregateException wrapper; if there is no
                // inner exception, the aggregate itself is rethrown. An exception thrown here is
                // not caught by the catch (Exception) clause below, so it is logged only once.
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();

                // Never runs, because Throw() does not return, but the compiler's flow analysis
                // does not know that and needs this line so the method does not end without a
                // return value.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged and rethrown unchanged, keeping its type and stack
                // trace.
                Log.WriteError(nameof(GetKeyVaults), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns secret metadata for one vault, found by resource group and vault name. It uses
        /// the same unwrap-and-rethrow handling as GetKeyVaults.
        /// </summary>
        public AzureKeyVaultObjectItem[] GetKeyVaultSecretsMetadata(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            try
            {
                var azureRestApiClient = GetAzureRestApiClientKeyVault(o365Settings);

                return azureRestApiClient.GetVaultSecretsMetadata(resourceGroupName, vaultName);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetKeyVaultSecretsMetadata), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();

                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetKeyVaultSecretsMetadata), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns key metadata for one vault, found by resource group and vault name, with the
        /// same error handling as the secrets variant.
        /// </summary>
        public AzureKeyVaultObjectItem[] GetKeyVaultKeysMetadata(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            try
            {
                var azureRestApiClient = GetAzureRestApiClientKeyVault(o365Settings);

                return azureRestApiClient.GetVaultKeysMetadata(resourceGroupName, vaultName);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetKeyVaultKeysMetadata), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();

                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetKeyVaultKeysMetadata), ex);
                throw;
            }
        }
        #endregion

        #region App Service

        /// <summary>
        /// Reads the subscription and tenant ids from the settings and joins them with the tenant
        /// application credentials. It returns a new App Service client on each call, so no client
        /// state is shared between requests.
        /// </summary>
        private AzureRestApiClientWeb GetAzureRestApiClientWeb(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var azureSubscriptionId, out var azureTenantId);
            return new(azureSubscriptionId, azureTenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        /// <summary>
        /// Lists App Service certificates. An AggregateException is unwrapped to its inner
        /// exception before rethrowing.
        /// </summary>
        public AzureAppServiceCertificateItem[] GetAppServiceCertificates(OrganizationO365Settings o365Settings)
        {
            try
            {
                var azureRestApiClient = GetAzureRestApiClientWeb(o365Settings);

                return azureRestApiClient.GetAppServiceCertificates();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetAppServiceCertificates), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();

                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetAppServiceCertificates), ex);
                throw;
            }
        }

        /// <summary>
        /// Lists App Service sites, using the same unwrap-and-rethrow handling.
        /// </summary>
        public AzureAppServiceItem[] GetAppServices(OrganizationO365Settings o365Settings)
        {
            try
            {
                var azureRestApiClient = GetAzureRestApiClientWeb(o365Settings);

                return azureRestApiClient.GetAppServices();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetAppServices), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();

                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetAppServices), ex);
                throw;
            }
        }

        /// <summary>
        /// Lists the backups of one site, found by resource group and site name.
        /// </summary>
        public AzureAppServiceBackupItem[] GetAppServiceBackups(OrganizationO365Settings o365Settings, string resourceGroupName, string siteName)
        {
            try
            {
                var azureRestApiClient = GetAzureRestApiClientWeb(o365Settings);

                return azureRestApiClient.GetAppServiceBackups(resourceGroupName, siteName);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetAppServiceBackups), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();

                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetAppServiceBackups), ex);
                throw;
            }
        }

        #endregion

        #region RBAC

        /// <summary>
        /// Finds the application's service principal by TalleRexApplicationName and returns true
        /// only if one of its role assignments has a role name matching the role argument under
        /// EqualsCI. No assignments gives false. Nothing here handles exceptions, so any client
        /// error reaches the caller as is.
        /// </summary>
        public bool IsAssignApiAppWithRoleToSubscription(OrganizationO365Settings orgSettings, string role)
        {
            var authorizationClient = GetAuthorizationClient(orgSettings);
            // If no service principal is found, the null-conditional operator leaves the object id
            // null, and that null is passed on to GetRoleAsignments.
            var principadObjectId = GetGraphApiClient(orgSettings).GetServicePrincipalByName(TalleRexApplicationName)?.ObjectId;

            var assignments = authorizationClient.GetRoleAsignments(principadObjectId);

            return assignments.Any(p => p.Properties.RoleName.EqualsCI(role));
        }

        #endregion

        #region Security Policy
        /// <summary>
        /// Reads the security policy for the given subscription. The Microsoft.Security provider is
        /// registered first, if it is not already, so the read can run on a subscription that has
        /// never used it. All failures are converted by RunWithProcessException.
        /// </summary>
        public SecurityPolicy GetSecurityPolicy(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            return RunWithProcessException(() =>
            {
                var client = GetClientSecurityPolicy(o365Settings, subscriptionId);
                client.RegisterResourceProviderIfNotExists("Microsoft.Security");

                return client.GetSecurityPolicy();
            });
        }
        #endregion

        #region Static members
        /// <summary>
        /// Runs the function and turns its failures into BusinessErrorException. An
        /// HttpRequestExceptionExt becomes an error with its message and the code "StatusCode". An
        /// AggregateException is logged and becomes an error carrying only its own message.
        /// ODataError, caught directly or as the InnerException of another exception, is converted
        /// by the helper. Any other exception is logged and rethrown unchanged. The specific catch
        /// clauses must stay ahead of catch (Exception), or they would never be reached.
        /// </summary>
        public static T RunWithProcessException<T>(Func<T> function)
        {
            ArgumentNullException.ThrowIfNull(function);

            try
            {
                return function.Invoke();
            }
            catch (HttpRequestExceptionExt rx)
            {
                throw new BusinessErrorException(new BusinessError()
                {
                    Message = rx.Message ?? "",
                    Code = "StatusCode",
                });
            }
            catch (AggregateException ae)
            {
                Log.WriteError(ae);
                throw new BusinessErrorException(new BusinessError()
                {
                    Message = ae.Message ?? "",
                });
            }
            catch (ODataError ox)
            {
                // A direct ODataError is converted without being logged, unlike the branches that
                // follow.
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ox);
            }
            catch (Exception x)
            {
                Log.WriteError(x);
                if (x.InnerException is ODataError oe)
                {
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(oe);
                }

                throw;
            }
        }

        /// <summary>
        /// The void overload differs from the generic one. It has no HttpRequestExceptionExt or
        /// AggregateException clause, and it never rethrows the original exception: every failure
        /// that is not OData-related becomes a BusinessErrorException with just the exception's
        /// message. Callers therefore lose the original exception type.
        /// </summary>
        public static void RunWithProcessException(Action function)
        {
            if (function == null)
            {
                throw new ArgumentNullException(nameof(function));
            }

            try
            {
                function.Invoke();
            }
            catch (ODataError ox)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ox);
            }
            catch (Exception x)
            {
                Log.WriteError(x);
                if (x.InnerException is ODataError oe)
                {
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(oe);
                }

                throw new BusinessErrorException(new BusinessError()
                {
                    Message = x.Message ?? "",
                });
            }
        }
        #endregion

        /// <summary>
        /// Passes null as the subscription id, so the client falls back to the tenant id (see
        /// GetClientSecurityPolicy). It registers Microsoft.Security before the update, in the same
        /// way GetSecurityPolicy does.
        /// </summary>
        public void UpdateSubscriptionSecurityPolicy(OrganizationO365Settings orgSettings, SecurityPolicy securityPolicy)
        {
            RunWithProcessException(() =>
            {
                var client = GetClientSecurityPolicy(orgSettings, null);
                client.RegisterResourceProviderIfNotExists("Microsoft.Security");

                client.UpdateSecurityPolicy(securityPolicy);
            });
        }

        /// <summary>
        /// The second constructor argument is the explicit subscriptionId when one is given,
        /// otherwise azureTenantId. For example, UpdateSubscriptionSecurityPolicy passes null, so
        /// the tenant id read from the settings is used.
        /// </summary>
        private AzureRestApiClientSecurityPolicy GetClientSecurityPolicy(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            GetClientParameters(o365Settings, out var azureSubscriptionId, out var azureTenantId);
            return new AzureRestApiClientSecurityPolicy(azureSubscriptionId, subscriptionId ?? azureTenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        #region Azure AD Domain Services

        /// <summary>
        /// Builds a new Domain Services client from the settings' subscription and tenant ids and
        /// the tenant application credentials.
        /// </summary>
        private AzureRestApiClientDomainServices GetClientDomainServices(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var azureSubscriptionId, out var azureTenantId);
            return new AzureRestApiClientDomainServices(azureSubscriptionId, azureTenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        /// <summary>
        /// Provisions a managed domain in a fixed order. It validates the settings, ensures the
        /// Domain Services service principal exists and that the administrator group contains the
        /// settings' user, and registers the Domain Services and Microsoft.Network providers. It
        /// creates the resource group if it is missing, then creates the service with its virtual
        /// network and two subnets. If a step fails, the exception is logged and rethrown, and the
        /// steps already done are left in place.
        /// </summary>
        public virtual void CreateAzureADDomainService(
            OrganizationO365Settings o365Settings,
            string azureLocation,
            string managedDomain,

            string resourceGroupName,
            string virtualNetworkName,
            string virtualNetworkAddressSpace,

            string domainServiceSubnetName,
            string workloadSubnetName,

            string domainServiceSubnetAddressRange,
            string workloadSubnetAddressRange
            )
        {
            Log.WriteStart(nameof(CreateAzureADDomainService));

            try
            {
                CheckSettingCorrectness(o365Settings);
                AzureRestApiClientDomainServices azureClient = GetClientDomainServices(o365Settings);

                var graphClient = GetGraphApiClient(o365Settings);
                CreateServicePrincipalIfNeed(graphClient);
                CreateAdministrationGroupIfNeed(graphClient, o365Settings.Username);

                azureClient.RegisterResourceProviderIfNotExists(DomainServiceProviderNameSpace);
                azureClient.RegisterResourceProviderIfNotExists("Microsoft.Network");

                //create resource group if need
                if (!azureClient.CheckResourceGroupExistence(resourceGroupName))
                {
                    azureClient.CreateResourceGroup(resourceGroupName, azureLocation);
                }

                // managedDomain is passed twice, once for each of the first two domain arguments.
                azureClient.CreateDomainService(
                    resourceGroupName,
                    managedDomain,
                    managedDomain,
                    azureLocation,
                    virtualNetworkName,
                    virtualNetworkAddressSpace,
                    domainServiceSubnetAddressRange,
                    workloadSubnetAddressRange,
                    domainServiceSubnetName,
                    workloadSubnetName
                    );

            }
            catch (Exception x)
            {
                Log.WriteError(x);
                throw;
            }
        }

        /// <summary>
        /// Throws a plain Exception when the settings have no tenant id or no Azure subscription
        /// settings. A null o365Settings fails on the first property access instead.
        /// </summary>
        private static void CheckSettingCorrectness(OrganizationO365Settings o365Settings)
        {
            if (!o365Settings.TenantId.HasValue)
            {
                throw new Exception("Tenant is not configured for Organization");
            }

            if (o365Settings.OrganizationAzureSettings == null)
            {
                throw new Exception("Azure subscription is not exists");
            }
        }

        /// <summary>
        /// The principal returned by GetOrCreateServicePrincipal is discarded; the call is made
        /// only for its create-if-missing effect.
        /// </summary>
        private void CreateServicePrincipalIfNeed(IGraphApiClient graphClient)
        {
            GetOrCreateServicePrincipal(graphClient, DomainServicesAppId);
        }

        /// <summary>
        /// Creates the administrator group if it does not exist, then adds the admin user if they
        /// are not already a member. User principal names are compared ordinally, ignoring case.
        /// </summary>
        private void CreateAdministrationGroupIfNeed(IGraphApiClient graphClient, string adminUsername)
        {
            var group = graphClient.GetGroup(AdministratorGroup);
            if (group == null)
            {
                graphClient.CreateGroup(AdministratorGroup, AdministratorGroupDescription, AdministratorGroupMailNikname, false, true);
            }

            // The group is read again so AddUserToGroup gets a group object even when the group
            // was only just created and the first lookup returned null.
            group = graphClient.GetGroup(AdministratorGroup);
            var administratorUser = graphClient.GetGroupUsers(AdministratorGroup).Any(user => user.UserPrincipalName.Equals(adminUsername, StringComparison.OrdinalIgnoreCase));
            if (!administratorUser)
            {
                graphClient.AddUserToGroup(group, adminUsername);
            }
        }

        /// <summary>
        /// Returns only the first Domain Services resource, or null when none exists. The resource
        /// group name is taken from the resource id. For example,
        /// "/subscriptions/s/resourceGroups/rg1/providers/..." splits into "", "subscriptions",
        /// "s", "resourceGroups", "rg1", and index 4 gives "rg1". The validation and client
        /// creation run outside the try, so their exceptions are not logged here.
        /// </summary>
        public virtual TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureResource GetAzureADDomainService(OrganizationO365Settings o365Settings)
        {
            CheckSettingCorrectness(o365Settings);
            AzureRestApiClientDomainServices azureClient = GetClientDomainServices(o365Settings);

            try
            {
                GenericResource[] resources = azureClient.GetResources("resourceType eq 'Microsoft.AAD/DomainServices'");

                if (!resources.Any())
                {
                    return null;
                }

                GenericResource aadResource = resources[0];

                var result = new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureResource
                {
                    Name = aadResource.Name,
                    Location = aadResource.Location,
                    GroupName = aadResource.Id.Split('/')[4]
                };

                AzureLocation[] locations = azureClient.GetAzureLocations();
                // LocationDisplayname stays null when no Azure location has a matching Name.
                result.LocationDisplayname = locations.FirstOrDefault(location => location.Name == result.Location)?.DisplayName;

                return result;
            }
            catch (Exception x)
            {
                Log.WriteError(x);
                throw;
            }
        }

        /// <summary>
        /// Deletes the first domain service and returns quietly if there is none. When
        /// removeVirtualNetworkAndResourceGroup is true, it also deletes the service's virtual
        /// network, but only if no network interface still uses one of that network's subnets. It
        /// then deletes the resource group once the group holds no resources.
        /// </summary>
        public void RemoveAzureADDomainService(OrganizationO365Settings o365Settings, bool removeVirtualNetworkAndResourceGroup)
        {
            CheckSettingCorrectness(o365Settings);
            AzureRestApiClientDomainServices azureClient = GetClientDomainServices(o365Settings);

            try
            {
                DomainService[] domainServices = azureClient.GetDomainServices();

                if (!domainServices.Any())
                {
                    return;
                }

                DomainService domainService = domainServices.First();

                azureClient.DeleteResourceById(domainService.Id);

                if (removeVirtualNetworkAndResourceGroup)
                {
                    // The virtual network is chosen by matching one of its subnet ids to the
                    // domain service's SubnetId; if nothing matches, no network is deleted.
                    VirtualNetwork[] vNets = azureClient.GetVirtualNetworks(domainService.ResourceGroup);

                    VirtualNetwork domainServiceVn = vNets.FirstOrDefault(network =>
                        network.Properties.Subnets.Any(subnet =>
                            subnet.Id == domainService.Properties.SubnetId));

                    if (domainServiceVn != null)
                    {
                        // Network interfaces are fetched with no resource group filter, so an
                        // interface in any group that uses one of this network's subnets keeps the
                        // network from being deleted.
                        var networkInterfaces = azureClient.GetNetworkInterfaces();

                        var nInterface = networkInterfaces
                            .FirstOrDefault(networkInterface =>
                                networkInterface.Properties.IpConfigurations.Any(configurations =>
                                    domainServiceVn.Properties.Subnets.Any(subnet =>
                                        subnet.Id == configurations.Properties.Subnet.Id)));

                        if (nInterface == null)
                        {
                            azureClient.DeleteResourceById(domainServiceVn.Id);
                        }
                    }

                    // Checks up to four times (seconds 0 to 3), sleeping
                    // AzureAdPropagationRetryDelayMs after each check that finds resources,
                    // because deleted resources may still be listed for a while. If the group is
                    // still not empty after the fourth check, it is left in place with no error.
                    for (int seconds = 0; seconds <= 3; seconds++)
                    {
                        bool noExistedResources = !azureClient
                            .GetResourcesOfResourceGroup(domainService.ResourceGroup)
                            .Any();

                        if (noExistedResources)
                        {
                            azureClient.DeleteResourceGroup(domainService.ResourceGroup);

                            // The logged attempts value is the zero-based index of the check that
                            // found the group empty.
                            Log.WriteInfo(@$"Delete Resource Group '{domainService.ResourceGroup}', attempts={seconds}");

                            break;
                        }

                        Thread.Sleep(AzureAdPropagationRetryDelayMs);
                    }
                }
            }
            catch (Exception x)
            {
                Log.WriteError(x);
                throw;
            }
        }

        /// <summary>
        /// Returns the locations where the Domain Services resource type is offered.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureLocation[] GetAzureDomainServiceLocations(OrganizationO365Settings o365Settings)
        {
            return GetAzureLocationsForResourceType(o365Settings, DomainServiceProviderNameSpace, DomainServiceType);
        }

        /// <summary>
        /// Lists the locations where the given provider offers the given resource type, mapping
        /// Name to Location and DisplayName to Displayname. A null result from the client becomes
        /// an empty array.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureLocation[] GetAzureLocationsForResourceType(OrganizationO365Settings o365Settings, string providerNameSpace, string resourceTypeName)
        {
            try
            {
                CheckSettingCorrectness(o365Settings);
                AzureRestApiClientDomainServices azureClient = GetClientDomainServices(o365Settings);

                var locations = azureClient.GetAzureLocationsForResourceType(providerNameSpace, resourceTypeName);

                if (locations == null)
                {
                    return new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureLocation[0];
                }

                return locations.Select(location =>
                   new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureLocation
                   {
                       Location = location.Name,
                       Displayname = location.DisplayName
                   })
                   .ToArray();
            }
            catch (Exception x)
            {
                Log.WriteError(x);
                throw;
            }
        }

        /// <summary>
        /// Lists the subscription's resource groups with their names and locations. Validation runs
        /// inside the try, so settings errors are logged here before being rethrown.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureResourceGroup[] GetAzureResourceGroups(OrganizationO365Settings o365Settings)
        {
            try
            {
                CheckSettingCorrectness(o365Settings);
                AzureRestApiClientDomainServices azureClient = GetClientDomainServices(o365Settings);

                var groups = azureClient.GetResourceGroups();

                return groups.Select(resourceGroup =>

                   new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureResourceGroup
                   {
                       Name = resourceGroup.Name,
                       LocationName = resourceGroup.Location
                   })
                   .ToArray();
            }
            catch (Exception x)
            {
                Log.WriteError(x);
                throw;
            }
        }
        #endregion
    }
}
