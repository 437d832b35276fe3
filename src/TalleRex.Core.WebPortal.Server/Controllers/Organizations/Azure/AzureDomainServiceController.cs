/*
 * Handles Azure domain services for an organization over HTTP: loading the form model, listing
 * virtual networks, creating and removing the service, and cancelling a pending create or remove.
 * Every action except the virtual network lookup hands its work to AzureDomainServiceService and
 * returns whatever model that service produces. The virtual network lookup calls the
 * MicrosoftOnline proxy directly and converts each network with WebMapper.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure;

[Route("api/Organizations/Azure/[controller]/[action]")]
[ApiController]
[Authorize]
public class AzureDomainServiceController(
    IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser,
    AzureDomainServiceService azureDomainServiceService)
    : ControllerBaseExt(proxies, authorizedUser), IAzureDomainServiceController
{
    /// <summary>
    /// Owns the domain service logic for every action except the virtual network list.
    /// </summary>
    private readonly AzureDomainServiceService _azureDomainServiceService = azureDomainServiceService;

    [HttpPost]
    public async Task<AzureDomainServiceModel> BindAzureDomainServiceControls(AzureDomainServiceModel model, int orgItemId)
    {
        // A null posted model is replaced by a fresh empty one, so the service always gets a model
        // to fill.
        var result = await _azureDomainServiceService.BindAzureDomainServiceControls(orgItemId, model ?? new AzureDomainServiceModel(), true);
        return result;
    }

    [HttpPost]
    public async Task<AzureVirtualNetworkUi[]> GetAzureVirtualNetworks(int orgItemId, string resourceGroupName)
    {
        // The resource group name is passed through unchanged, with no check for null or empty
        // here.
        var result = await Proxies.MicrosoftOnline.GetAzureVirtualNetworksAsync(orgItemId, resourceGroupName);
        return result.ToArray(WebMapper.ToAzureVirtualNetworkUi);
    }

    [HttpPost]
    public async Task<AzureDomainServiceModel> CreateDomainService(int orgItemId, AzureDomainServiceModel model)
    {
        // The returned model comes from the service, not the posted model, so the client should
        // use the response to update its view.
        var result = await _azureDomainServiceService.CreateDomainService(orgItemId, model);
        return result;
    }

    [HttpPost]
    public async Task<AzureDomainServiceModel> RemoveDomainService(int orgItemId, AzureDomainServiceModel model)
    {
        var result = await _azureDomainServiceService.RemoveDomainService(orgItemId, model);
        return result;
    }
    /// <summary>
    /// The cancel actions take the same model shape as create and remove and return the service's
    /// updated model.
    /// </summary>
    [HttpPost]
    public async Task<AzureDomainServiceModel> CancelPendingCreateDomainService(int orgItemId, AzureDomainServiceModel model)
    {
        var result = await _azureDomainServiceService.CancelPendingCreateDomainService(orgItemId, model);
        return result;
    }

    [HttpPost]
    public async Task<AzureDomainServiceModel> CancelPendingRemoveDomainService(int orgItemId, AzureDomainServiceModel model)
    {
        var result = await _azureDomainServiceService.CancelPendingRemoveDomainService(orgItemId, model);
        return result;
    }
}
