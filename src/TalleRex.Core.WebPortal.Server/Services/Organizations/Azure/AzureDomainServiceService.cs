/*
 * Serves an organization's Azure AD Domain Services page: it fills the page model with pending
 * state, choice lists and control visibility, and it starts or cancels create and remove tasks.
 * Each action reads the organization's O365 settings, checks or changes the pending create or
 * remove flag, saves the settings through the organization proxy, then rebinds the model with
 * BindAzureDomainServiceControls. The pending flags block a second task of the same kind. Resource
 * group list values are encoded as "location:name", which CreateDomainService decodes.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Azure
{
    public class AzureDomainServiceService : IScopedService
    {
        private readonly IProxyProvider _proxies;
        private readonly CacheService _cacheService;
        private readonly IStringLocalizer<AzureDomainServiceService> _localize;

        public AzureDomainServiceService(IProxyProvider proxies, CacheService cacheService, IStringLocalizer<AzureDomainServiceService> localize)
        {
            _proxies = proxies;
            _cacheService = cacheService;
            _localize = localize;
        }

        /// <summary>
        /// Sets the pending flags from the settings and shows the controls only when neither create
        /// nor remove is pending. Choice lists are loaded only when withFieldsBind is true. If a
        /// domain service already exists, the lists hold just its location and domain, the inputs
        /// are locked and removal is offered. Otherwise all locations and the verified Azure DS
        /// domains are offered for creation. The same model instance is changed and returned.
        /// </summary>
        public async Task<AzureDomainServiceModel> BindAzureDomainServiceControls(int orgItemId, AzureDomainServiceModel model, bool withFieldsBind)
        {
			// The settings are cached per organization for five seconds, so repeated binds
			// within a request burst make one proxy call, but pending flags written elsewhere
			// may show up to that late. A full bind with fields reads them fresh.
			OrganizationO365Settings settings = withFieldsBind
				? await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId)
				: await _cacheService.GetOrCreateAsync(
					$"OrganizationO365Settings_{orgItemId}",
					async () => await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId),
					new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(5) }
				);

            model.DomainServicePendingVisible = settings.OrganizationAzureSettings?.DomainServiceCreatePending ?? false;
            model.DomainServiceRemovePendingVisible = settings.OrganizationAzureSettings?.DomainServiceRemovePending ?? false;
            model.DomainServiceControlsVisible = model != null && !model.DomainServicePendingVisible && !model.DomainServiceRemovePendingVisible;

            if (model?.DomainServiceControlsVisible == true)
            {
                if (withFieldsBind)
                {
                    // Init New Resource Group ID
                    var organization = await _proxies.Organizations.GetOrganizationAsync(orgItemId);
                    // The suggested name for a new resource group is the organization ID with a
                    // fixed suffix; it is used only when the new-group entry is chosen.
                    model.ResourceGroupNameNew = organization.OrganizationId + "AaddsRg";
                    // ResourceGroupDataSource
                    var getGroups = await _proxies.MicrosoftOnline.GetAzureResourceGroupsAsync(orgItemId);
                    var resourceGroups = getGroups.ToList();
                    // Add NEW if need 
                    resourceGroups.Add(new AzureResourceGroup
                    {
                        LocationName = "-EMPTY-",
                        Name = _localize["CreateNewResourceGroup"]
                    });
                    // Each value has the form "location:name", for example "westeurope:Rg1", while
                    // the text shows only the name.
                    model.ResourceGroupDataSource = resourceGroups.Select(rg => new ListItem
                    {
                        Value = $"{rg.LocationName}:{rg.Name}",
                        Text = rg.Name,
                    }).ToArray();
                    // Set first as default 
                    model.ResourceGroupName = model.ResourceGroupDataSource.FirstOrDefault()?.Value;
                    // Check if Domain Service exists
                    var domainService = await _proxies.MicrosoftOnline.GetAzureADDomainServiceAsync(orgItemId);
                    if (domainService != null)
                    {
                        // Azure Location
                        var domainServiceLocations = new List<ListItem>
                        {
                            new()
                            {
                                Value = domainService.Location,
                                Text = domainService.LocationDisplayname
                            }
                        };
                        // Clear empties the old list in place before the property is replaced, so
                        // any other reference to that list also sees it empty.
                        model.AzureLocationDataSource?.Clear();
                        model.AzureLocationDataSource = domainServiceLocations;
                        model.AzureLocation = domainServiceLocations.FirstOrDefault()?.Value;
                        // Managed Domain 
                        var userDomains = new List<ListItem>
                        {
                            new()
                            {
                                Value = domainService.Name,
                                Text = domainService.Name
                            }
                        };
                        model.ManagedDomainDataSource?.Clear();
                        model.ManagedDomainDataSource = userDomains;
                        model.ManagedDomain = userDomains.FirstOrDefault()?.Value;
                        // Find and set Resource Group 
                        var domainServiceResourceGroup = model.ResourceGroupDataSource
                            .FirstOrDefault(item => item.Value == $"{domainService.Location}:{domainService.GroupName}");
                        // The existing service's group is matched in the same "location:name"
                        // format; if no list item matches, the first item chosen above stays
                        // selected.
                        if (domainServiceResourceGroup != null)
                        {
                            model.ResourceGroupName = domainServiceResourceGroup.Value;
                        }
                        // Set visibility settings
                        model.AzureLocationEnabled = false;
                        model.ManagedDomainEnabled = false;
                        model.CreateDomainServiceVisible = false;
                        // With a service present, only removal is offered, together with the
                        // option to also remove its virtual network and resource group.
                        model.RemoveDomainServiceVisible = model.RemoveVirtualNetworkAndResourceGroupVisible = true;
                        model.ResourceGroupEnabled = false;
                        model.VirtualNetworkPanelVisible = false;
                        model.VirtualNetworkVisible = false;
                    }
                    else
                    {
                        // Azure Location
                        var getLocations = await _proxies.MicrosoftOnline.GetAzureDomainServiceLocationsAsync(orgItemId);
                        var domainServiceLocations = getLocations.Select(location => new ListItem
                        {
                            Value = location.Location,
                            Text = location.Displayname
                        }).ToList();
                        model.AzureLocationDataSource?.Clear();
                        model.AzureLocationDataSource = domainServiceLocations;
                        // With no locations returned, the selection becomes null.
                        model.AzureLocation = domainServiceLocations?.FirstOrDefault()?.Value;
                        // Managed Domains
						var getDomains = await _proxies.Organizations.GetOrganizationDomainsAsync(orgItemId);
						// Only verified domains of the AzureDs type can become the managed domain;
						// if none qualify, the list is empty and ManagedDomain becomes null.
						var userDomains = getDomains.Where(domain => domain.MosDomainType == MosDomainTypes.AzureDs && domain.MosIsVerified)
							.Select(domain => new ListItem
							{
								Value = domain.DomainName,
								Text = domain.DomainName
							}).ToList();
						model.ManagedDomainDataSource?.Clear();
                        model.ManagedDomainDataSource = userDomains;
                        model.ManagedDomain = userDomains?.FirstOrDefault()?.Value;
                        // Set visibility settings
                        model.AzureLocationEnabled = true;
                        model.ManagedDomainEnabled = true;
                        model.CreateDomainServiceVisible = true;
                        model.RemoveDomainServiceVisible = model.RemoveVirtualNetworkAndResourceGroupVisible = false;
                        model.ResourceGroupEnabled = true;
                        model.VirtualNetworkPanelVisible = true;
                        model.VirtualNetworkVisible = true;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Starts creation unless a create is already pending, in which case it throws ApiException
        /// with the ProcessAlreadyRunning text. A nonnegative result code marks the create as
        /// pending and saves the settings, while a negative code is turned into an exception and
        /// nothing is saved. The final bind without fields updates only the pending and visibility
        /// flags, leaving the submitted field values in the model.
        /// </summary>
        public async Task<AzureDomainServiceModel> CreateDomainService(int orgItemId, AzureDomainServiceModel model)
        {
            // Check if Already Started 
            var organizationO365Settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            // The resource group argument decodes the list value: a value starting with "-EMPTY-"
            // selects ResourceGroupNameNew, otherwise the text after the last colon is used, so
            // "westeurope:Rg1" gives "Rg1". The network and subnet arguments likewise switch to
            // the new names when the localized new-item text is selected.
            if (!organizationO365Settings.OrganizationAzureSettings.DomainServiceCreatePending)
            {
                // Start Create Task	
                var resultCode = await _proxies.MicrosoftOnline.RunAzureADDomainServiceCreateTaskAsync(orgItemId, 
                    model.AzureLocation, 
                    model.ManagedDomain,
                    model.ResourceGroupName.StartsWith("-EMPTY-") ? 
                        model.ResourceGroupNameNew : 
                        model.ResourceGroupName.Split(':').Last(),
                    model.VirtualNetwork == _localize["NewVirtualNetwork"] ? model.VirtualNetworkNameNew : model.VirtualNetwork,
                    model.VirtualNetworkAddressSpace,
                    model.Subnet != _localize["NewSubnet"] ? model.Subnet : model.SubnetNameNew,
                    model.DomainServiceSubnetAddressRange,
                    model.WorkloadSubnetAddressRange
                );
                // Check Result 
                if (resultCode >= 0)
                {
                    // Setting the flag after a successful start is what makes a repeated request
                    // fail and hides the controls on the next bind.
                    organizationO365Settings.OrganizationAzureSettings.DomainServiceCreatePending = true;
                    await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, organizationO365Settings);
                }
                else
                {
                    throw ApiExceptionHelper.CreateApiException(resultCode);
                }
            }
            else
            {
                throw new ApiException(_localize["ProcessAlreadyRunning"]);
            }

            await BindAzureDomainServiceControls(orgItemId, model, false);

            return model;
        }

        /// <summary>
        /// Mirrors CreateDomainService for removal, guarded by the remove pending flag; the managed
        /// domain and the RemoveVirtualNetworkAndResourceGroup choice are passed to the remove
        /// task.
        /// </summary>
        public async Task<AzureDomainServiceModel> RemoveDomainService(int orgItemId, AzureDomainServiceModel model)
        {
            // Check if Already Started 
            var organizationO365Settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            if (!organizationO365Settings.OrganizationAzureSettings.DomainServiceRemovePending)
            {
                // Start Remove Task	
                var resultCode = await _proxies.MicrosoftOnline.RunAzureADDomainServiceRemoveTaskAsync(orgItemId, 
                    model.ManagedDomain, 
                    model.RemoveVirtualNetworkAndResourceGroup
                );
                // Check Result 
                if (resultCode >= 0)
                {
                    organizationO365Settings.OrganizationAzureSettings.DomainServiceRemovePending = true;
                    await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, organizationO365Settings);
                }
                else
                {
                    throw ApiExceptionHelper.CreateApiException(resultCode);
                }
            }
            else
            {
                throw new ApiException(_localize["ProcessAlreadyRunning"]);
            }

            await BindAzureDomainServiceControls(orgItemId, model, false);

            return model;
        }

        /// <summary>
        /// Only clears the stored create flag and saves it; no other call is made about a task
        /// already started. Binding with fields reads the settings fresh, so the cleared flag and
        /// the choice lists show at once.
        /// </summary>
        public async Task<AzureDomainServiceModel> CancelPendingCreateDomainService(int orgItemId, AzureDomainServiceModel model)
        {
            var organizationO365Settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            organizationO365Settings.OrganizationAzureSettings.DomainServiceCreatePending = false;
            await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, organizationO365Settings);

            await BindAzureDomainServiceControls(orgItemId, model, true);

            return model;
        }

        /// <summary>
        /// Same as CancelPendingCreateDomainService, but for the remove flag.
        /// </summary>
        public async Task<AzureDomainServiceModel> CancelPendingRemoveDomainService(int orgItemId, AzureDomainServiceModel model)
        {
            var organizationO365Settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            organizationO365Settings.OrganizationAzureSettings.DomainServiceRemovePending = false;
            await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, organizationO365Settings);

            await BindAzureDomainServiceControls(orgItemId, model, true);

            return model;
        }
    }
}
