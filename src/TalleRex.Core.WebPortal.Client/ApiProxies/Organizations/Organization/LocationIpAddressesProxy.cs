/*
 * Client-side proxy that calls the location IP address endpoints of the web portal over HTTP by
 * posting each request to a route built from a fixed prefix plus the calling method's name. Every
 * operation comes as a pair of overloads, one plain and one taking a nullable cancellation token
 * and timeout, and both members of a pair post the same payload to the same route. Single values
 * such as an id, filter or model are sent as the body as they are, while several parameters are
 * first bundled into an anonymous object. The actual sending and response handling are inherited
 * from ProxyBase, and this class keeps no state of its own.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
    /// <summary>
    /// Implementing ILocationIpAddressesController lets code written against the controller
    /// interface receive this proxy instead, so each interface member here must keep its name,
    /// because that name doubles as the route segment.
    /// </summary>
    public class LocationIpAddressesProxy : ProxyBase<ILocationIpAddressesController>, ILocationIpAddressesController
    {
        /// <summary>
        /// The trailing slash matters because the method name is appended directly, giving for
        /// example "Organizations/Organization/LocationIpAddresses/GetIpAddress".
        /// </summary>
        private const string IP_ADDRESSES_ROUTE = "Organizations/Organization/LocationIpAddresses/";

        /// <summary>
        /// Both dependencies are only forwarded to ProxyBase, and nothing is stored in this class.
        /// </summary>
        public LocationIpAddressesProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        public async Task<LocationIpAddressUi> GetIpAddress(int addressId)
        {
            // The id is posted as the bare body value rather than inside a wrapper object, so the
            // server action must bind a plain integer.
            return await Post<LocationIpAddressUi>(IP_ADDRESSES_ROUTE + nameof(GetIpAddress), addressId);
        }

        /// <summary>
        /// The token and timeout are passed to the base Post unchanged, nulls included, so any
        /// defaulting is left to ProxyBase.
        /// </summary>
        public async Task<LocationIpAddressUi> GetIpAddress(int addressId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<LocationIpAddressUi>(IP_ADDRESSES_ROUTE + nameof(GetIpAddress), addressId, cancellationToken, timeout);
        }

        public async Task UpdateIpAddress(int packageId, int orgItemId, LocationIpAddressUi model)
        {
            // The anonymous object takes its member names from the parameter names, so renaming
            // packageId, orgItemId or model changes the member names in the request body the
            // server must bind.
            await Post(IP_ADDRESSES_ROUTE + nameof(UpdateIpAddress), new { packageId, orgItemId, model });
        }

        public async Task UpdateIpAddress(int packageId, int orgItemId, LocationIpAddressUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(UpdateIpAddress), new { packageId, orgItemId, model }, cancellationToken, timeout);
        }

        /// <summary>
        /// nameof yields the method name exactly as spelled here, so this route segment only works
        /// while it matches the server action's name letter for letter.
        /// </summary>
        public async Task<TablePagedDataUi<LocationIpAddressUi>> GetOrganizationLoctionIpAddressesPaged(LocationIpAddressTablePagedFilter filter)
        {
            return await Post<TablePagedDataUi<LocationIpAddressUi>>(IP_ADDRESSES_ROUTE + nameof(GetOrganizationLoctionIpAddressesPaged), filter);
        }

        public async Task<TablePagedDataUi<LocationIpAddressUi>> GetOrganizationLoctionIpAddressesPaged(LocationIpAddressTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<LocationIpAddressUi>>(IP_ADDRESSES_ROUTE + nameof(GetOrganizationLoctionIpAddressesPaged), filter, cancellationToken, timeout);
        }

        public async Task AddOrganizationLocationIpAddresses(LocationAddIpAddressModel model)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(AddOrganizationLocationIpAddresses), model);
        }

        public async Task AddOrganizationLocationIpAddresses(LocationAddIpAddressModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(AddOrganizationLocationIpAddresses), model, cancellationToken, timeout);
        }

        /// <summary>
        /// The flag defaults to false and travels in the body next to the model, so callers that
        /// omit it still send an explicit false.
        /// </summary>
        public async Task DeallocateOrganizationLocationIpAddresses(LocationDeallocateIpAddressModel model, bool withRemovingFromDb = false)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(DeallocateOrganizationLocationIpAddresses), new { model, withRemovingFromDb });
        }

        /// <summary>
        /// This overload has no default for withRemovingFromDb, so callers that pass a token or
        /// timeout must state the flag themselves.
        /// </summary>
        public async Task DeallocateOrganizationLocationIpAddresses(LocationDeallocateIpAddressModel model, bool withRemovingFromDb, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(DeallocateOrganizationLocationIpAddresses), new { model, withRemovingFromDb }, cancellationToken, timeout);
        }

        public async Task<IEnumerable<LocationIpAddressAllocationUi>> GetLocationIpAddressesForAllocation(int packageId, int orgItemId)
        {
            // packageId and orgItemId are wrapped together here, and
            // GetAllIPAddressesForAllocateCount posts the same pair to its own route.
            return await Post<IEnumerable<LocationIpAddressAllocationUi>>(
                IP_ADDRESSES_ROUTE + nameof(GetLocationIpAddressesForAllocation),
                new { packageId, orgItemId });
        }

        public async Task<IEnumerable<LocationIpAddressAllocationUi>> GetLocationIpAddressesForAllocation(int packageId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<IEnumerable<LocationIpAddressAllocationUi>>(
                IP_ADDRESSES_ROUTE + nameof(GetLocationIpAddressesForAllocation),
                new { packageId, orgItemId },
                cancellationToken,
                timeout);
        }

        public async Task AllocateLocationIpAddresses(LocationAllocateIpAddressModel model)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(AllocateLocationIpAddresses), model);
        }

        public async Task AllocateLocationIpAddresses(LocationAllocateIpAddressModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(AllocateLocationIpAddresses), model, cancellationToken, timeout);
        }

        public async Task<TablePagedDataUi<LocationIpAddressRow>> GetAllLocationsIpAddressesPaged(LocationIpAddressTablePagedFilter filter)
        {
            return await Post<TablePagedDataUi<LocationIpAddressRow>>(IP_ADDRESSES_ROUTE + nameof(GetAllLocationsIpAddressesPaged), filter);
        }

        public async Task<TablePagedDataUi<LocationIpAddressRow>> GetAllLocationsIpAddressesPaged(LocationIpAddressTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<LocationIpAddressRow>>(IP_ADDRESSES_ROUTE + nameof(GetAllLocationsIpAddressesPaged), filter, cancellationToken, timeout);
        }

        public async Task<int> GetLocationByIpAddress(string ipAddress, int orgItemId)
        {
            // The int result is read straight from the response, and the ip address string is sent
            // as posted without any checks on this side.
            return await Post<int>(IP_ADDRESSES_ROUTE + nameof(GetLocationByIpAddress), new { ipAddress, orgItemId });
        }

        public async Task<int> GetLocationByIpAddress(string ipAddress, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>(IP_ADDRESSES_ROUTE + nameof(GetLocationByIpAddress), new { ipAddress, orgItemId }, cancellationToken, timeout);
        }

        public async Task UpdateLocationIpAddress(int packageId, int orgItemId, LocationIpAddressUi model)
        {
            // The payload has the same shape as in UpdateIpAddress, and only the route differs, so
            // the two methods reach separate server actions.
            await Post(IP_ADDRESSES_ROUTE + nameof(UpdateLocationIpAddress), new { packageId, orgItemId, model });
        }

        public async Task UpdateLocationIpAddress(int packageId, int orgItemId, LocationIpAddressUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(UpdateLocationIpAddress), new { packageId, orgItemId, model }, cancellationToken, timeout);
        }

        public async Task<int> GetAllIPAddressesForAllocateCount(int packageId, int orgItemId)
        {
            return await Post<int>(IP_ADDRESSES_ROUTE + nameof(GetAllIPAddressesForAllocateCount), new { packageId, orgItemId });
        }

        public async Task<int> GetAllIPAddressesForAllocateCount(int packageId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>(IP_ADDRESSES_ROUTE + nameof(GetAllIPAddressesForAllocateCount), new { packageId, orgItemId }, cancellationToken, timeout);
        }

        public async Task<byte[]> GenerateLocationsIPAddressesReportExcel(int orgItemId)
        {
            // This call and GetUnallocatedIPAddressesComment are the only ones that go through
            // PostNullable instead of Post, so switching to Post changes which base-class path
            // handles their responses.
            return await PostNullable<byte[]>(IP_ADDRESSES_ROUTE + nameof(GenerateLocationsIPAddressesReportExcel), orgItemId);
        }

        public async Task<byte[]> GenerateLocationsIPAddressesReportExcel(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<byte[]>(IP_ADDRESSES_ROUTE + nameof(GenerateLocationsIPAddressesReportExcel), orgItemId, cancellationToken, timeout);
        }

        public async Task<TablePagedDataUi<LocationsIPAddressesDeviceInfoUi>> GetUnallocatedIPAddressCommentsPaged(UnallocatedIPAddressCommentsFilter filter)
        {
            return await Post<TablePagedDataUi<LocationsIPAddressesDeviceInfoUi>>(IP_ADDRESSES_ROUTE + nameof(GetUnallocatedIPAddressCommentsPaged), filter);
        }

        public async Task<TablePagedDataUi<LocationsIPAddressesDeviceInfoUi>> GetUnallocatedIPAddressCommentsPaged(UnallocatedIPAddressCommentsFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<LocationsIPAddressesDeviceInfoUi>>(IP_ADDRESSES_ROUTE + nameof(GetUnallocatedIPAddressCommentsPaged), filter, cancellationToken, timeout);
        }

        public async Task<UnallocatedIPAddressCommentUi> GetUnallocatedIPAddressesComment(int orgItemId, int id, string externalIp)
        {
            // All three values are wrapped in one object, so id and externalIp reach the server
            // under those member names next to orgItemId.
            return await PostNullable<UnallocatedIPAddressCommentUi>(
                IP_ADDRESSES_ROUTE + nameof(GetUnallocatedIPAddressesComment),
                new
                {
                    orgItemId,
                    id,
                    externalIp
                });
        }

        public async Task<UnallocatedIPAddressCommentUi> GetUnallocatedIPAddressesComment(int orgItemId, int id, string externalIp, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<UnallocatedIPAddressCommentUi>(
                IP_ADDRESSES_ROUTE + nameof(GetUnallocatedIPAddressesComment),
                new
                {
                    orgItemId,
                    id,
                    externalIp
                },
                cancellationToken,
                timeout);
        }

        public async Task SaveUnallocatedIPAddressComment(UnallocatedIPAddressCommentUi model)
        {
            // The comment model is posted as the whole body, without any ids wrapped around it, so
            // it must carry everything the server needs to identify the record.
            await Post(IP_ADDRESSES_ROUTE + nameof(SaveUnallocatedIPAddressComment), model);
        }

        public async Task SaveUnallocatedIPAddressComment(UnallocatedIPAddressCommentUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post(IP_ADDRESSES_ROUTE + nameof(SaveUnallocatedIPAddressComment), model, cancellationToken, timeout);
        }
    }
}
