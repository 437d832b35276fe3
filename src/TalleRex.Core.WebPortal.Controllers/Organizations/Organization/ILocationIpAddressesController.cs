namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;

    /// <summary>
    /// Actions of the WebPortal server's LocationIpAddressesController, called by the client through its proxy.
    /// </summary>
    public interface ILocationIpAddressesController
    {
        Task<LocationIpAddressUi> GetIpAddress(int addressId);

        Task UpdateIpAddress(int packageId, int orgItemId, LocationIpAddressUi model);

        Task<TablePagedDataUi<LocationIpAddressUi>> GetOrganizationLoctionIpAddressesPaged(LocationIpAddressTablePagedFilter filter);

        Task AddOrganizationLocationIpAddresses(LocationAddIpAddressModel model);

        Task DeallocateOrganizationLocationIpAddresses(LocationDeallocateIpAddressModel model, bool withRemovingFromDb = false);

        Task<IEnumerable<LocationIpAddressAllocationUi>> GetLocationIpAddressesForAllocation(int packageId, int orgItemId);

        Task AllocateLocationIpAddresses(LocationAllocateIpAddressModel model);

        Task<TablePagedDataUi<LocationIpAddressRow>> GetAllLocationsIpAddressesPaged(LocationIpAddressTablePagedFilter filter);

        Task<int> GetLocationByIpAddress(string ipAddress, int orgItemId);

        Task UpdateLocationIpAddress(int packageId, int orgItemId, LocationIpAddressUi model);

        Task<int> GetAllIPAddressesForAllocateCount(int packageId, int orgItemId);

        Task<byte[]> GenerateLocationsIPAddressesReportExcel(int orgItemId);

        Task<TablePagedDataUi<LocationsIPAddressesDeviceInfoUi>> GetUnallocatedIPAddressCommentsPaged(UnallocatedIPAddressCommentsFilter filter);

        Task<UnallocatedIPAddressCommentUi> GetUnallocatedIPAddressesComment(int orgItemId, int id, string externalIp);

        Task SaveUnallocatedIPAddressComment(UnallocatedIPAddressCommentUi model);
    }
}
