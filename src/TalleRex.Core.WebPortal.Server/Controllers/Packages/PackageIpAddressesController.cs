/*
 * Serves POST endpoints for a hosting package's IP addresses: listing addresses by pool, listing
 * addresses offered for allocation, reporting quota headroom, and allocating or deallocating
 * addresses. Listing, allocation and deallocation go through the server proxy inherited from
 * ControllerBaseExt, and proxy results are mapped to UI DTOs with WebMapper. Dropdown lists come
 * from IpAddressService. Quota figures come from the package context cached by
 * PackageContextService. An empty deallocation list or a failed allocation reaches the client as
 * an ApiException.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.IpAddress;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Packages;

[Authorize]
[ApiController]
[Route("api/Packages/[controller]/[action]")]
public class PackageIpAddressesController : ControllerBaseExt, IPackageIpAddressesController
{
    private readonly PackageContextService _packageContextService;
    private readonly IpAddressService _ipAddressService;

    public PackageIpAddressesController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        PackageContextService packageContextService,
        IpAddressService ipAddressService)
        : base(proxies, authorizedUser)
    {
        _packageContextService = packageContextService;
        _ipAddressService = ipAddressService;
    }

    [HttpPost]
    public async Task<PackageIPAddressUi[]> GetPackageUnassignedIPAddresses(int packageId, int orgItemId, IPAddressPoolUi ipAddressPool)
    {
        var result = await Proxies.Servers.GetPackageUnassignedIPAddressesAsync(packageId, orgItemId, ipAddressPool);

        // Each proxy item is converted with WebMapper.ToPackageIPAddressUi into the array returned
        // to the client.
        return result.ToArray(WebMapper.ToPackageIPAddressUi);
    }

    [HttpPost]
    public async Task<PackageIPAddressUi[]> GetPackageIPAddresses(int packageId, int orgItemId, IPAddressPoolUi ipAddressPool, bool recursive)
    {
        // Three empty strings, 0 and int.MaxValue are passed as fixed arguments. Only the Items of
        // the returned result are mapped, so any other data in that result is dropped.
        var allocatedIpAddressesResult = await Proxies.Servers.GetPackageIPAddressesAsync(
            packageId, orgItemId, ipAddressPool, string.Empty, string.Empty, string.Empty, 0, int.MaxValue, recursive);

        var result = allocatedIpAddressesResult.Items.ToArray(WebMapper.ToPackageIPAddressUi);

        return result;
    }

    [HttpPost]
    public async Task DeallocatePackageIPAddresses(int packageId, int[] ipAddressIds)
    {
        // An empty id array is rejected with a localized warning before any server call is made. A
        // null array makes Any() throw an ArgumentNullException instead.
        if (!ipAddressIds.Any())
        {
            throw new ApiException(LocalizationHelper.Localize<PackageIpAddressesController>(this, "Warning.IP_EDIT_LIST_EMPTY_ERROR"));
        }

        await Proxies.Servers.DeallocatePackageIPAddressesAsync(packageId, ipAddressIds);
    }

    [HttpPost]
    public async Task<IpAddressDdlModelUi[]> GetUnallocatedIpAddresses(int packageId, string resourceGroup, IPAddressPoolUi ipAddressPool)
    {
        // The service builds the dropdown entries from the package, pool and resource group; they
        // are only copied into an array here.
        var result = await _ipAddressService.GetIPAddressesForAllocateDdl(packageId, ipAddressPool, resourceGroup);

        return result.ToArray();
    }

    [HttpPost]
    public async Task<IpAddressDdlModelUi[]> GetPackageUnallocatedIpAddresses(int packageId, int orgItemId, IPAddressPoolUi ipAddressPool)
    {
        var result = await _ipAddressService.GetPackageIpAddressesForAllocateDdl(packageId, orgItemId, ipAddressPool);

        return result.ToArray();
    }

    [HttpPost]
    public async Task<QuotaStatsUi> GetUnallocatedIpAddressesStats(int packageId, string resourceGroup)
    {
        // The quota checked depends on the resource group. "VPS" in any letter case uses the VPS
        // external IP quota, and every other value, including null, uses the web IP quota.
        var quotaName = "Web.IPAddresses";

        if (String.Compare(resourceGroup, "VPS", StringComparison.OrdinalIgnoreCase) == 0)
        {
            quotaName = "VPS2016.ExternalIPAddressesNumber";
        }

        // QuotaAvailable stays -1 when the package context lacks the quota or its allocated value
        // is -1. For example, allocated 10 and used 3 gives 7 available, while allocated -1 leaves
        // QuotaAvailable at -1.
        var result = new QuotaStatsUi() { QuotaAvailable = -1 };

        var pkgContext = await _packageContextService.GetCachedPackageContext(packageId);

        if (pkgContext.Quotas.ContainsKey(quotaName))
        {
            result.QuotaValue = pkgContext.Quotas[quotaName].QuotaAllocatedValue;
            result.QuotaUsedValue = pkgContext.Quotas[quotaName].QuotaUsedValue;

            if (result.QuotaValue != -1)
            {
                result.QuotaAvailable = result.QuotaValue - result.QuotaUsedValue;
            }
        }
        return result;
    }

    [HttpPost]
    public async Task AllocateWebsiteIpAddresses(AllocateWebsiteIpAddressesUi model)
    {
        // A fixed 0 is passed where the other calls take an org item id. Random mode is sent as a
        // boolean. Selected ids that fail Int32.TryParse are sent as 0 rather than rejected, so
        // "abc" becomes 0.
        var result = await Proxies.Servers.AllocatePackageIPAddressesAsync(model.PackageId,
             0,
             model.ResourceGroup,
            model.Pool,
            model.AllocateMethod == IpAddressAllocateMethodUi.Random,
            model.AmountOfRandomAddresses,
            model.SelectedAddressIds.Select(x => Int32.TryParse(x, out var res) ? res : 0).ToArray());

        // A result that is not successful is turned into an ApiException, so the client sees the
        // server's error instead of an empty success.
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }


}
