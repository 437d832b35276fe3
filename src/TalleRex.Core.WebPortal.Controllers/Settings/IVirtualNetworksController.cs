namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
    using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;

    /// <summary>
    /// Actions of the WebPortal server's VirtualNetworksController, called by the client through its proxy.
    /// </summary>
    public interface IVirtualNetworksController
    {
        Task<TablePagedDataUi<VirtualNetworkExtendedUi>> GetVirtualNetworksExtended(VirtualNetworksTablePagedFilter filter);

        Task DeleteVirtualNetwork(int id);

        Task DeallocateVirtualNetwork(int id, int packageId);

        Task<VirtualNetworkUi> GetVirtualNetwork(int id);

        Task CreateOrUpdateVirtualNetwork(VirtualNetworkUi model);

        Task<bool> IsNumberOfVirtualNetworksEnabled(int packageId);

        Task<ServiceVirtualNetworkSubnetsUi[]> GetAvailableForImportVirtualNetworkSubnets();

        Task<UserInfoUi[]> GetUsersForImportNetwork(int serviceId);

        Task<PackageInfoUi[]> GetPackagesForImportNetwork(int serviceId, int userId);

        Task ImportVirtualNetwork(VirtualNetworkImportModel model);

        Task<VirtualNetworkUi[]> GetVirtualNetworks(int packageId);

        Task AllocateVirtualNetwork(int packageId, VirtualNetworkAllocationModel model);

        Task<TablePagedDataUi<PrivateIpAddressUi>> GetPackagePrivateIPAddresses(VdcPrivateNetworkFilter filter);
    }
}
