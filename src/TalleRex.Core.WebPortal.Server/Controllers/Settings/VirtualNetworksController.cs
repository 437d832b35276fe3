/*
 * Serves the portal's virtual network settings through authenticated POST actions. These list,
 * read, create, update, delete, allocate, deallocate and import networks, list private IP
 * addresses and check a quota. Most actions forward their arguments to the inherited
 * VirtualizationServer proxy and map the results into UI DTOs with WebMapper. Paging differs
 * between lists: the extended network list fetches everything and pages in memory, while private
 * IP addresses are paged by the server. The quota check reads a package context through the
 * injected PackageContextService instead of the proxy.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    [Authorize]
    public class VirtualNetworksController : ControllerBaseExt, IVirtualNetworksController
    {
        /// <summary>
        /// Supplies the cached package contexts, used only by the quota check.
        /// </summary>
        private readonly PackageContextService _packageContextService;

        public VirtualNetworksController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PackageContextService packageContextService)
            : base(proxies, authorizedUser)
        {
            _packageContextService = packageContextService;
        }

        /// <summary>
        /// With a start row of 20 and a PageSize of 10, the response holds items 20 to 29 of the
        /// full list. A start row past the end yields empty Data while Total stays the full count.
        /// </summary>
        [HttpPost]
        public async Task<TablePagedDataUi<VirtualNetworkExtendedUi>> GetVirtualNetworksExtended(VirtualNetworksTablePagedFilter filter)
        {
            // Every matching network is read, so Total is the full count; the filter column, value
            // and ordering pass through to the server unchanged, and only the filter's page is mapped.
            var networks = await Proxies.VirtualizationServer.GetVirtualNetworksExtendedAsync(
                filter.PackageId,
                filter.FilterColumn,
                filter.FilterValue,
                filter.OrderBy,
                0,
                int.MaxValue);

            // The page is mapped element by element, so the returned data keeps the server's order.
            return new TablePagedDataUi<VirtualNetworkExtendedUi>
            {
                Data = Mapper.WebMapper.ToArray(networks.Skip(TablePagedFilterHelper.StartRow(filter)).Take(filter.PageSize), Mapper.WebMapper.ToVirtualNetworkExtendedUi),
                Total = networks.Length
            };
        }

        [HttpPost]
        public async Task DeleteVirtualNetwork(int id)
        {
            await Proxies.VirtualizationServer.DeleteVirtualNetworkAsync(id);
        }

        [HttpPost]
        public async Task DeallocateVirtualNetwork(int id, int packageId)
        {
            // Deallocation names the package the network is released from, while deletion takes
            // only the network id.
            await Proxies.VirtualizationServer.DeallocateVirtualNetworkAsync(id, packageId);
        }

        [HttpPost]
        public async Task<VirtualNetworkUi> GetVirtualNetwork(int id)
        {
            var network = WebMapper.ToVirtualNetworkUi(await Proxies.VirtualizationServer.GetVirtualNetworkAsync(id));
            // The mapper's IsAddressEditable value is overwritten, so only accounts for which the
            // inherited IsAdminAccountAsync returns true receive true.
            network.IsAddressEditable = await IsAdminAccountAsync();
            return network;
        }

        [HttpPost]
        public async Task CreateOrUpdateVirtualNetwork(VirtualNetworkUi model)
        {
            // One proxy call covers both creation and update; the controller passes the mapped
            // model without checking which case applies.
            await Proxies.VirtualizationServer.CreateOrUpdateVirtualNetworkAsync(WebMapper.ToVirtualNetwork(model));
        }

        [HttpPost]
        public async Task<bool> IsNumberOfVirtualNetworksEnabled(int packageId)
        {
            var context = await _packageContextService.GetCachedPackageContext(packageId);

            // Returns the helper's verdict for the quota named VPS2016.NumberOfVirtualNetworks in
            // this package's context.
            return PackageContextHelper.IsQuotaEnabled(context, "VPS2016.NumberOfVirtualNetworks");
        }

        [HttpPost]
        public async Task<ServiceVirtualNetworkSubnetsUi[]> GetAvailableForImportVirtualNetworkSubnets()
        {
            var testResults = await Proxies.VirtualizationServer.GetAvailableForImportVirtualNetworkSubnetsAsync();

            return Mapper.WebMapper.ToArray(testResults, Mapper.WebMapper.ToServiceVirtualNetworkSubnetsUi);
        }

        [HttpPost]
        public async Task<UserInfoUi[]> GetUsersForImportNetwork(int serviceId)
        {
            var userInfos = await Proxies.VirtualizationServer.GetUsersForImportNetworkAsync(serviceId);

            return Mapper.WebMapper.ToArray(userInfos, Mapper.WebMapper.ToUserInfoUi);
        }

        [HttpPost]
        public async Task<PackageInfoUi[]> GetPackagesForImportNetwork(int serviceId, int userId)
        {
            // Packages are narrowed by both service and user, matching the UserId and PackageId
            // that ImportVirtualNetwork later forwards.
            var packageInfos = await Proxies.VirtualizationServer.GetPackagesForImportNetworkAsync(serviceId, userId);

            return Mapper.WebMapper.ToArray(packageInfos, Mapper.WebMapper.ToPackageInfoUi);
        }

        [HttpPost]
        public async Task ImportVirtualNetwork(VirtualNetworkImportModel model)
        {
            // A model without Subnets finishes with no proxy call and no error, so the client sees
            // success. The subnet entry supplies both the service id and the network name.
            if (model.Subnets is not null)
            {
                await Proxies.VirtualizationServer.ImportVirtualNetworkAsync(model.Subnets.ServiceId, model.Subnets.Name, model.UserId, model.PackageId);
            }
        }

        [HttpPost]
        public async Task<VirtualNetworkUi[]> GetVirtualNetworks(int packageId)
        {
            // Returns all of the package's networks, with no paging or filtering.
            var networks = await Proxies.VirtualizationServer.GetVirtualNetworksAsync(packageId);

            return WebMapper.ToArray(networks, WebMapper.ToVirtualNetworkUi);
        }

        [HttpPost]
        public async Task AllocateVirtualNetwork(int packageId, VirtualNetworkAllocationModel model)
        {
            // A null model throws ArgumentNullException before the proxy is reached. Only
            // NetworkId is read from the model, and packageId arrives as a separate parameter.
            ArgumentNullException.ThrowIfNull(model);

            await Proxies.VirtualizationServer.AllocateVirtualNetworkAsync(model.NetworkId, packageId);
        }

        [HttpPost]
        public async Task<TablePagedDataUi<PrivateIpAddressUi>> GetPackagePrivateIPAddresses(VdcPrivateNetworkFilter filter)
        {
            ArgumentNullException.ThrowIfNull(filter);

            // Unlike the extended network list, paging happens on the server. The start row and
            // page size are sent, and Total comes from the server's Count, not from the number of
            // returned items.
            var addressesPaged = await Proxies.VirtualizationServer.GetPackagePrivateIPAddressesPagedAsync(
                filter.PackageId,
                filter.FilterColumn,
                filter.FilterValue,
                filter.OrderBy,
                TablePagedFilterHelper.StartRow(filter),
                filter.PageSize);

            return new TablePagedDataUi<PrivateIpAddressUi>
            {
                Data = WebMapper.ToArray(addressesPaged.Items, WebMapper.ToPrivateIpAddressUi),
                Total = addressesPaged.Count
            };
        }
    }
}
