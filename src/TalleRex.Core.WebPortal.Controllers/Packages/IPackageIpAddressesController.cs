namespace TalleRex.Core.WebPortal.Controllers.Packages
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Packages.IpAddress;
    using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's PackageIpAddressesController, called by the client through its proxy.
    /// </summary>
    public interface IPackageIpAddressesController
    {
        Task<PackageIPAddressUi[]> GetPackageUnassignedIPAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool);

        Task<PackageIPAddressUi[]> GetPackageIPAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool, Boolean recursive);

        Task DeallocatePackageIPAddresses(Int32 packageId, Int32[]? ipAddressIds);

        Task<IpAddressDdlModelUi[]> GetUnallocatedIpAddresses(Int32 packageId, String? resourceGroup, IPAddressPoolUi ipAddressPool);

        Task<IpAddressDdlModelUi[]> GetPackageUnallocatedIpAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool);

        Task<QuotaStatsUi> GetUnallocatedIpAddressesStats(Int32 packageId, String? resourceGroup);

        Task AllocateWebsiteIpAddresses(AllocateWebsiteIpAddressesUi? model);
    }
}
