/*
 * Serves authenticated POST endpoints for the IP addresses assigned to an organization's
 * locations. Most actions forward their parameters to IpAddressService and map its results to UI
 * types through WebMapper; the rest call the server or agent proxies directly. Paged actions
 * return a page of rows together with the total count in TablePagedDataUi. Before the service-side
 * paged query runs, the column name in the sort expression is rewritten from a UI property name to
 * a PackageIPAddress name. Unallocated-address comments are saved as update-or-insert: the
 * existing comment is looked up first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Virtualization;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// Every action requires an authenticated user, and the route ends in the action name, so each
    /// method is reached by POST at its own path under LocationIpAddresses.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class LocationIpAddressesController(IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        IpAddressService ipAddressService)
        : ControllerBaseExt(proxies, authorizedUser), ILocationIpAddressesController
    {
        private readonly IpAddressService _ipAddressService = ipAddressService;

        [HttpPost]
        public async Task<LocationIpAddressUi> GetIpAddress(int addressId)
        {
            // A null from the service is turned into a plain Exception, so mapping only ever sees
            // a found address.
            var result = await _ipAddressService.GetIpAddress(addressId) ?? throw new Exception("IP Address not found");
            return WebMapper.ToLocationIpAddressUi(result);
        }

        [HttpPost]
        public Task UpdateIpAddress(int packageId, int orgItemId, LocationIpAddressUi model)
        {
            // Only these fields of the model are forwarded; UpdateLocationIpAddress, by contrast,
            // hands the whole model to a different service method.
            return _ipAddressService.UpdateLocationIPAddresses(packageId, orgItemId, model.Id, model.IpAddress,
                model.NatAddress, model.SubnetMask, model.GatewayAddress, model.Comments);
        }
        [HttpPost]
        public async Task<IEnumerable<LocationIpAddressAllocationUi>> GetLocationIpAddressesForAllocation(int packageId, int orgItemId)
        {
            var result = (await _ipAddressService.GetLocationIpAddressesForAllocation(packageId, orgItemId)).ToList();
            // Drops null entries and any entry without ExternalIp or AddressId.
            // GetAllIPAddressesForAllocateCount applies the same test, so the count it returns
            // matches this list's length; change both together.
            result = result.Where(ip => ip?.ExternalIp != null && ip.AddressId != null).ToList();
            return WebMapper.ToArray<IpAddressDdlModelUi, LocationIpAddressAllocationUi>(result,
                WebMapper.ToLocationIpAddressAllocationUi);
        }
        [HttpPost]
        public Task AddOrganizationLocationIpAddresses(LocationAddIpAddressModel model)
        {
            return _ipAddressService.AddLocationIPAddresses(model.PackageId, model.OrgItemId, model.LocationId,
                model.StartIpAddress, model.EndIpAddress, model.NatAddress, model.SubnetMask, model.GatewayAddress, model.Comments);
        }
        [HttpPost]
        public Task DeallocateOrganizationLocationIpAddresses(LocationDeallocateIpAddressModel model, bool withRemovingFromDb = false)
        {
            // withRemovingFromDb defaults to false, so a caller that omits it passes false to the
            // service.
            return _ipAddressService.DeallocateLocationIpAddresses(model.PackageId, model.OrgItemId,
                model.PackageAddressIds, withRemovingFromDb);
        }
        [HttpPost]
        public async Task<TablePagedDataUi<LocationIpAddressUi>> GetOrganizationLoctionIpAddressesPaged(LocationIpAddressTablePagedFilter filter)
        {
            // The column is the first space-separated token of OrderBy, so "IpAddress DESC" yields
            // "IpAddress"; a null OrderBy skips translation.
            var orderByColumn = filter.OrderBy?.Split(' ').FirstOrDefault();
            if (orderByColumn != null)
            {
                // Replace swaps every occurrence of the token, so "IpAddress DESC" becomes
                // "ExternalIP DESC". An unrecognised name makes the helper throw
                // InvalidOperationException, failing the request before the service is called.
                filter.OrderBy = filter.OrderBy.Replace(orderByColumn, GetPackageIpAddressSortColumn(orderByColumn));
            }

            // Null filter strings are sent as empty strings. Page size comes before the start row
            // here, while the proxy call in GetAllLocationsIpAddressesPaged takes them in the
            // opposite order.
            var result = await _ipAddressService.GetLocationIPAddressesPaged(filter.PackageId, filter.OrgItemId,
                filter.Id, filter.FilterColumn ?? "", filter.FilterValue ?? "", filter.OrderBy ?? "", filter.PageSize,
                filter.StartRow());
            return new TablePagedDataUi<LocationIpAddressUi>()
            {
                Data = WebMapper.ToArray<PackageIPAddress, LocationIpAddressUi>(result.Items,
                    WebMapper.ToLocationIpAddressUi),
                Total = result.Count
            };
        }

        [HttpPost]
        public Task AllocateLocationIpAddresses(LocationAllocateIpAddressModel model)
        {
            return _ipAddressService.AllocateLocationIpAddresses(model.PackageId, model.OrgItemId, model.LocationId,
                model.IpAddresses);
        }

        [HttpPost]
        public async Task<TablePagedDataUi<LocationIpAddressRow>> GetAllLocationsIpAddressesPaged(
            LocationIpAddressTablePagedFilter filter)
        {
            // Unlike the paged call above, OrderBy reaches the proxy untranslated and the filter
            // strings are passed even when null.
            var result = await Proxies.Servers.GetAllLocationsIPAddressesAsync(filter.PackageId, filter.OrgItemId,
                IPAddressPool.EnterpriseServer,
                filter.FilterColumn, filter.FilterValue, filter.OrderBy,
                filter.StartRow(), filter.PageSize, false, filter.LocationId, true);
            return new TablePagedDataUi<LocationIpAddressRow>()
            {
                Data = WebMapper.ToArray<PackageIPAddress, LocationIpAddressRow>(result.Items,
                    WebMapper.ToLocationIpAddressRow),
                Total = result.Count
            };
        }

        [HttpPost]
        public async Task<int> GetLocationByIpAddress(string ipAddress, int orgItemId)
        {
            var ipInfo = await Proxies.WindowsAgent.GetLocationByIPAddressAsync(ipAddress, orgItemId);
            return ipInfo;
        }

        [HttpPost]
        public Task UpdateLocationIpAddress(int packageId, int orgItemId, LocationIpAddressUi model)
        {
            return _ipAddressService.UpdateAllLocationsIpAddress(packageId, orgItemId, model);
        }

        [HttpPost]
        public async Task<int> GetAllIPAddressesForAllocateCount(int packageId, int orgItemId)
        {
            var models = await _ipAddressService.GetLocationIpAddressesForAllocation(packageId, orgItemId);
            // The property pattern applies the same test as the filter in
            // GetLocationIpAddressesForAllocation: non-null entry, ExternalIp and AddressId both
            // set.
            return models.Count(ip => ip is { ExternalIp: not null, AddressId: not null });
        }
        [HttpPost]
        public async Task<byte[]> GenerateLocationsIPAddressesReportExcel(int orgItemId)
        {
            // Returns the proxy's bytes as they are, with no file name attached.
            var data = await Proxies.Servers.GenerateLocationsIPAddressesReportExcelAsync(orgItemId);
            return data;
        }
        [HttpPost]
        public async Task<TablePagedDataUi<LocationsIPAddressesDeviceInfoUi>> GetUnallocatedIPAddressCommentsPaged(
            UnallocatedIPAddressCommentsFilter filter)
        {
            var result = await _ipAddressService.GetUnallocatedIPAddressCommentsPaged(filter);
            return result;
        }

        [HttpPost]
        public async Task<UnallocatedIPAddressCommentUi> GetUnallocatedIPAddressesComment(int orgItemId, int id,
            string externalIp)
        {
            var result = await Proxies.Servers.GetUnallocatedIPAddressesCommentAsync(orgItemId, id, externalIp);
            return WebMapper.ToUnallocatedIPAddressCommentUi(result);
        }

        [HttpPost]
        public async Task SaveUnallocatedIPAddressComment(UnallocatedIPAddressCommentUi model)
        {
            // The existing comment is looked up by item, id and external IP. If one exists, it is
            // updated under its stored ID, not model.Id, and keeps its LastSeen. Otherwise a new
            // comment is added with LastSeen null.
            var result = await Proxies.Servers.GetUnallocatedIPAddressesCommentAsync(model.ItemId, model.Id, model.ExternalIp);
            if (result != null)
            {
                await Proxies.Servers.UpdateUnallocatedIPAddressCommentAsync(model.ItemId, result.ID, model.Comments,
                    result.LastSeen);
                return;
            }
            await Proxies.Servers.AddUnallocatedIPAddressCommentAsync(new UnallocatedIPAddressComment()
            {
                ItemID = model.ItemId,
                ExternalIP = model.ExternalIp,
                Comments = model.Comments,
                LastSeen = null
            });
        }
        /// <summary>
        /// Maps UI sort names whose column names differ from them by more than letter case. Keys
        /// match case-sensitively, so "ipaddress" misses here and goes to the reflection fallback.
        /// </summary>
        private static readonly Dictionary< string, string > PackageIpAddressSortColumns = new Dictionary< string, string >
        {
            [ "Id" ] = "AddressID",
            [ "PackageAddressId" ] = "PackageAddressID",
            [ "IpAddress" ] = "ExternalIP",
            [ "NatAddress" ] = "InternalIP",
            [ "GatewayAddress" ] = "DefaultGateway",
        };

        /// <summary>
        /// Resolves a sort column in two steps: an exact dictionary hit wins; otherwise the name is
        /// matched, ignoring case, against the public instance properties of PackageIPAddress, and
        /// the property's declared spelling is returned. A name matching neither throws.
        /// </summary>
        private static string GetPackageIpAddressSortColumn(string sourcePropertyName)
        {
            if (PackageIpAddressSortColumns.TryGetValue(sourcePropertyName, out var mappedColumn))
            {
                return mappedColumn;
            }

            var model = typeof(PackageIPAddress);
            //By trying all other cases, attempt to match names to aid extensibility
            var actualColumn = model.GetProperty(
                name: sourcePropertyName,
                bindingAttr: BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public
            )?.Name;

            if (actualColumn == null)
            {
                throw new InvalidOperationException($"No {nameof(PackageIPAddress)} member for the sort column '{sourcePropertyName}'.");
            }

            return actualColumn;
        }
    }
}
