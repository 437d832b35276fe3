/*
 * Manages a hosting package's IP addresses for organization locations: adding, updating,
 * allocating, deallocating and listing them for drop-downs and paged tables. Each public method
 * calls remote servers through the proxy provider, then keeps device state in step by moving the
 * organization's devices whose external IP matches the changed addresses to the new location, or
 * clearing their location. Failures are turned into ApiException with a localized message, and an
 * ApiException raised by a helper is rethrown unchanged so its specific message survives.
 * Geolocation refreshes follow successful adds and updates. Drop-down lists are deduplicated and
 * sorted by parsing addresses as System.Version values.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.ResultObjects;
using System.Collections.Concurrent;
using System.Globalization;
using static TalleRex.Core.WebPortal.Server.Helpers.DeviceInfoHelper;
using static TalleRex.Core.WebPortal.Server.Helpers.TablePagedFilterHelper;
using static TalleRex.Core.WebPortal.Shared.Helpers.DynamicExpressions;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

/// <summary>
/// Stateless apart from the injected proxy provider and localizer, so one instance per scope can
/// serve concurrent calls; the parallel loops below rely on the proxy calls being safe to run side
/// by side.
/// </summary>
public class IpAddressService(IProxyProvider proxyProvider,
    IStringLocalizer<IpAddressService> localize) : IScopedService
{
    private readonly IProxyProvider _proxyProvider = proxyProvider;
    private readonly IStringLocalizer<IpAddressService> _localize = localize;

    /// <summary>
    /// Passes straight through to the server; no trimming or error translation happens here.
    /// </summary>
    public Task<IPAddressInfo> GetIpAddress(int addressId)
        => _proxyProvider.Servers.GetIPAddressAsync(addressId);

    /// <summary>
    /// The pool is fixed to HostedEnterpriseStorage, and the caller's maximumRows/startRowIndex are
    /// handed over in the reverse order (startRowIndex first) that the proxy signature expects.
    /// </summary>
    public Task<PackageIPAddressesPaged> GetLocationIPAddressesPaged(int packageId, int orgItemId, int locationId,
        string filterColumn, string filterValue, string sortColumn, int maximumRows, int startRowIndex)
        => _proxyProvider.Servers.GetLocationPackageIPAddressesAsync(packageId, orgItemId, IPAddressPool.HostedEnterpriseStorage, locationId,
            filterColumn, filterValue, sortColumn, startRowIndex, maximumRows, false);

    /// <summary>
    /// Adds a single address or a range to a location, then refreshes geolocation for every address
    /// id the server returns.
    /// </summary>
    public async Task AddLocationIPAddresses(int packageId, int orgItemId, int locationId,
        string startIpAddress, string? endIpAddress, string? natAddress, string? subnetMask, string? gatewayAddress, string? comments)
    {
        // Only startIpAddress is dereferenced without a null check, so it must be non-null; the
        // optional values stay null when not supplied.
        startIpAddress = startIpAddress.Trim();
        endIpAddress = endIpAddress?.Trim();
        natAddress = natAddress?.Trim();
        subnetMask = subnetMask?.Trim();
        gatewayAddress = gatewayAddress?.Trim();
        comments = comments?.Trim();

        var isRange = !string.IsNullOrWhiteSpace(endIpAddress) || startIpAddress.Contains('/');
        int[] ids;
        try
        {
            // The spread copies the server's result into a fresh array so it can be passed on as a
            // list later.
            ids = [.. await _proxyProvider.Servers.AddLocationIPAddressesAsync(packageId, orgItemId, locationId,
                    startIpAddress, endIpAddress, natAddress, subnetMask, gatewayAddress, comments)];
        }
        catch (Exception ex)
        {
            // Any transport or server exception becomes an ApiException, keeping the original as
            // the inner exception.
            throw new ApiException(_localize[isRange ? "Error.IP_ADD_IP_RANGE" : "Error.IP_ADD_IP"], ex);
        }

        // An empty result means the server added nothing, which this code reports as the address
        // or range already existing rather than as an error.
        if (ids == null || ids.Length == 0)
        {
            throw new ApiException(_localize[isRange
                ? "Warning.LOCATION_IP_ADDRESSES_RANGE_ALREADY_EXISTS"
                : "Warning.LOCATION_IP_ADDRESS_ALREADY_EXISTS"]);
        }

        var idsList = ids.ToList();
        // Runs last so geolocation is only requested for addresses that were actually created;
        // failures inside it are swallowed and do not fail the add.
        await CheckAndUpdateIpGeolocationDataFromApi(idsList, orgItemId);
    }

    /// <summary>
    /// Updates one location address in three steps: reject a duplicate external IP, save the
    /// changes, then force a geolocation refresh for the new IP.
    /// </summary>
    public async Task UpdateLocationIPAddresses(int packageId, int orgItemId, int addressId, string ipAddress,
        string natAddress, string subnetMask, string gatewayAddress, string comments)
    {
        try
        {
            // Must run before the update so a clash with another address id stops the call before
            // anything is written.
            await CheckLocationIpAddressAlreadyExists(packageId, orgItemId, addressId, ipAddress);

            await UpdateIpAddress(packageId, orgItemId, addressId, ipAddress, natAddress, subnetMask, gatewayAddress, comments);
            // Unlike the add path, this call does not first check whether the geolocation API is
            // enabled, and its exceptions are wrapped as an update error.
            await _proxyProvider.Servers.CheckAndUpdateIpGeolocationDataFromApiAsync(ipAddress.Trim(), 0, orgItemId, true);
        }
        catch (ApiException) { throw; }
        catch (Exception ex)
        {
            throw new ApiException(_localize["Error.IP_UPDATE_IP"], ex);
        }
    }

    /// <summary>
    /// Full edit from the all-locations view: may change the IP, its fields and its location
    /// together, keeping device locations consistent at each step.
    /// </summary>
    public async Task UpdateAllLocationsIpAddress(int packageId, int orgItemId, LocationIpAddressUi model)
    {
        try
        {
            await CheckLocationIpAddressAlreadyExists(packageId, orgItemId, model.Id, model.IpAddress);

            // The stored record is read before UpdateIpAddress runs so the old external IP, and
            // the location it belongs to, are still known.
            var addr = await _proxyProvider.Servers.GetIPAddressAsync(model.Id);
            var currentLocationId = await _proxyProvider.WindowsAgent.GetLocationByIPAddressAsync(addr.ExternalIP, orgItemId);

            // When the IP itself changes, devices matched by the old IP lose their location
            // (locationId defaults to null), because they no longer sit behind an address of that
            // location.
            if (addr.ExternalIP != model.IpAddress)
            {
                var addresses = new List<string> { addr.ExternalIP };
                await UpdateDeviceOrgLocationById(orgItemId, addresses);
            }

            await UpdateIpAddress(packageId, orgItemId, model.Id, model.IpAddress, model.NatAddress, model.SubnetMask, model.GatewayAddress, model.Comments);

            // Compares the location found for the old IP with the requested one; a move
            // deallocates and reallocates the package address and then reassigns the devices.
            if (currentLocationId != model.LocationId)
            {
                await DeallocateFromCurrentLocationAndAssignToNew(packageId, orgItemId, currentLocationId, model);
            }

            await _proxyProvider.Servers.CheckAndUpdateIpGeolocationDataFromApiAsync(model.IpAddress?.Trim(), 0, orgItemId, true);
        }
        catch (ApiException) { throw; }
        catch (Exception ex)
        {
            throw new ApiException(_localize["Error.IP_UPDATE_IP"], ex);
        }
    }

    /// <summary>
    /// Releases package addresses from their locations, or deletes them when withRemovingFromDb is
    /// true, and then clears the location of the devices using those IPs.
    /// </summary>
    public async Task DeallocateLocationIpAddresses(int packageId, int orgItemId, IEnumerable<int> packageAddressIds, bool withRemovingFromDb = false)
    {
        var addresses = new ConcurrentBag<string>();
        var addressIds = new ConcurrentBag<int>();

        // Looks up each package address in parallel. ConcurrentBag keeps no order, so the
        // collected IPs and ids are not aligned with packageAddressIds or with each other.
        await Parallel.ForEachAsync(packageAddressIds, async (id, ct) =>
        {
            if (ct.IsCancellationRequested) return;
            var address = await _proxyProvider.Servers.GetPackageIPAddressAsync(id);
            addresses.Add(address.ExternalIP);
            addressIds.Add(address.AddressID);
        });

        ResultObject res;
        if (withRemovingFromDb)
        {
            // Deletion works on the underlying address ids gathered above, while deallocation
            // below uses the package address ids the caller supplied.
            res = await _proxyProvider.Servers.DeleteLocationIPAddressesAsync(packageId, orgItemId, addressIds.ToArray());
        }
        else
        {
            res = await _proxyProvider.Servers.DeallocateLocationPackageIPAddressesAsync(packageId, [.. packageAddressIds], false);
        }

        // Devices are only touched after the server reports success; on failure the localized
        // error below is thrown instead. The key becomes Error.ALL_LOCATIONS_DELETE_IP_ADDRESSES
        // or Error.ALL_LOCATIONS_DEALLOCATE_IP_ADDRESSES.
        if (res.IsSuccess)
        {
            await UpdateDeviceOrgLocationById(orgItemId, addresses);
        }

        if (!res.IsSuccess)
        {
            throw new ApiException(_localize[$"Error.ALL_LOCATIONS_{(withRemovingFromDb ? "DELETE" : "DEALLOCATE")}_IP_ADDRESSES"]);
        }
    }

    /// <summary>
    /// Builds the drop-down of addresses that can still be allocated to a location, based on all
    /// addresses already assigned to any location.
    /// </summary>
    public async Task<IEnumerable<IpAddressDdlModelUi>> GetLocationIpAddressesForAllocation(int packageId, int orgItemId)
    {
        // Fetches every location address in one page (start 0, int.MaxValue rows) with empty
        // filter and sort values.
        var addressesList =
            await _proxyProvider.Servers.GetAllLocationsIPAddressesAsync(packageId, orgItemId, IPAddressPool.HostedEnterpriseStorage,
                string.Empty, string.Empty, string.Empty, 0, int.MaxValue, false, 0);

        // A LocationId of 0 marks an address that belongs to no location, so only addresses
        // already tied to a location are kept as the exclusion list.
        var locationAddresses =
            addressesList.Items.Where(x => x.LocationId != 0).ToArray();

        var result = await GetLocationIpAddressesForAllocation(packageId, orgItemId, locationAddresses);
        return result;
    }

    /// <summary>
    /// Allocates the chosen IPs to a location, creating pool entries for IPs that are not yet in
    /// the pool, and then moves the matching devices there.
    /// </summary>
    public async Task AllocateLocationIpAddresses(int packageId, int orgItemId, int locationId, IEnumerable<string> ipAddresses)
    {
        // An empty selection is rejected before any server call.
        if (!ipAddresses.Any())
        {
            throw new ApiException(_localize["Error.NO_IP_ADDRESSES"]);
        }

        var pool = IPAddressPool.HostedEnterpriseStorage;
        var resourceGroup = "Hosted Organizations";

        // Reads the whole HostedEnterpriseStorage pool in one page so each selected IP can be
        // matched locally instead of one lookup per IP.
        var addressesList = await _proxyProvider.Servers.GetIPAddressesPagedAsync(pool, 0, string.Empty, string.Empty,
            string.Empty, 0, int.MaxValue);
        var existingAddresses = addressesList?.Items ?? [];

        var ids = new ConcurrentBag<int>();

        await Parallel.ForEachAsync(ipAddresses, async (selectedIp, ct) =>
        {
            if (ct.IsCancellationRequested) return;
            // Matching ignores surrounding whitespace on both sides.
            var ipAddress = existingAddresses.FirstOrDefault(ip => ip.ExternalIP?.Trim() == selectedIp?.Trim());
            if (ipAddress != null)
            {
                ids.Add(ipAddress.AddressId);
            }
            else
            {
                // An IP not yet in the pool is added first; if that add fails, the IP is silently
                // left out and is not allocated.
                var result = await _proxyProvider.Servers.AddIPAddressAsync(pool, 0, selectedIp, null, null, null, null);
                if (result.IsSuccess)
                {
                    ids.Add(result.Value);
                }
            }
        });

        // Allocates whichever ids were collected; the allocation is attempted even when only some
        // of the selected IPs produced an id.
        var res = await _proxyProvider.Servers.AllocateLocationPackageIPAddressesAsync(packageId, orgItemId, resourceGroup, pool, ids.ToArray(), locationId);
        if (!res.IsSuccess)
        {
            throw new ApiException(_localize["Error.LOCATION_ALLOCATE_EXTERNAL_ADDRESSES_ERROR"]);
        }

        // Uses the caller's original IP strings; GetDeviceIdsByIPAddresses trims them before
        // matching device addresses.
        await UpdateDeviceOrgLocationById(orgItemId, ipAddresses, locationId);
    }

    /// <summary>
    /// Lists the package's unallotted addresses for a drop-down; the two VPS pools pair each
    /// address with its gateway, all other pools pair it with the internal IP.
    /// </summary>
    public async Task<IEnumerable<IpAddressDdlModelUi>> GetIPAddressesForAllocateDdl(int packageId,
        IPAddressPool pool = IPAddressPool.HostedEnterpriseServer, string resourceGroup = "Web")
    {
        var ips = await _proxyProvider.Servers.GetUnallottedIPAddressesAsync(packageId, resourceGroup, pool);

        return pool is IPAddressPool.VPS2012 or IPAddressPool.VpsLin64
            ? await PrepareIPAddressDdlModelsForVPSGroups(ips, packageId)
            : await PrepareIPAddressDdlModelsForWebSitesGroup(ips, packageId);
    }

    /// <summary>
    /// Loads all unallocated IP comments in memory, then filters, sorts and pages them here.
    /// </summary>
    public async Task<TablePagedDataUi<LocationsIPAddressesDeviceInfoUi>> GetUnallocatedIPAddressCommentsPaged(UnallocatedIPAddressCommentsFilter filter)
    {
        var ipAddresses = await GetUnallocatedIPAddressComments(filter.PackageId, filter.OrgItemId);

        // Leading and trailing '%' characters are removed so a value such as "%10.0%" is matched
        // as "10.0" by the predicate.
        filter.FilterValue = filter.FilterValue?.Trim('%');
        ipAddresses = FilterUnallocatedIPAddressComments(ipAddresses, filter);

        ipAddresses = SortUnallocatedIPAddressComments(ipAddresses, filter);

        // Total counts the rows after filtering but before paging, so the table can show the full
        // number of matches.
        var result = new TablePagedDataUi<LocationsIPAddressesDeviceInfoUi>
        {
            Total = ipAddresses.Length,
            Data = [.. ipAddresses.Skip(filter.StartRow()).Take(filter.PageSize)],
        };

        return result;
    }

    /// <summary>
    /// Merges two sources into one allocation list: IPs reported by the organization's devices,
    /// then unallotted pool addresses, leaving out anything already assigned to a location.
    /// </summary>
    private async Task<IEnumerable<IpAddressDdlModelUi>> GetLocationIpAddressesForAllocation(int packageId, int orgItemId, IEnumerable<PackageIPAddress> locationAddresses)
    {
        var models = new List<IpAddressDdlModelUi>();

        // if device has already ip assigned
        var pool = IPAddressPool.HostedEnterpriseStorage;
        var resourceGroup = "Hosted Organizations";


        // Each device's external IP is read from its info; a device with no such IP yields null,
        // which is still compared and may be added.
        var allNotDeletedDevices = await GetAllNotDeletedDevices(orgItemId);
        var devicesWithAssignedAddress =
            allNotDeletedDevices.Select(x => new DeviceInfoHelper(x.Info).GetExternalIpAddress());
        foreach (var device in devicesWithAssignedAddress)
        {
            var isNotAssigned = !locationAddresses.Any(x => x.ExternalIP?.Trim() == device?.Trim());
            if (isNotAssigned)
            {
                // Device-sourced entries have no pool id, so the IP text itself is used as
                // AddressId, letting the caller tell them apart from numeric pool ids.
                models.Add(new IpAddressDdlModelUi
                {
                    ExternalIp = device,
                    AddressId = device,
                    Type = IpAddressDdlTypeUi.IpAssignedToDevice
                });
            }
        }

        // Additional IPs from service
        var ips = await _proxyProvider.Servers.GetUnallottedIPAddressesAsync(packageId, resourceGroup, pool, orgItemId);
        foreach (var ip in ips)
        {
            var isNotAssigned = !locationAddresses.Any(x => x.ExternalIP?.Trim() == ip.ExternalIP?.Trim());
            // A pool address whose IP already came from a device is skipped, so each IP appears
            // under one type only, with the device type taking precedence.
            var isNotYetAdded = !models.Any(x => x.ExternalIp?.Trim() == ip.ExternalIP?.Trim());
            if (isNotAssigned && isNotYetAdded)
            {
                models.Add(new IpAddressDdlModelUi
                {
                    ExternalIp = ip.ExternalIP,
                    AddressId = ip.AddressId.ToString(),
                    Type = IpAddressDdlTypeUi.IpFromPool
                });
            }
        }

        try
        {
            var list = models
                .GroupBy(o => new { o.ExternalIp, o.Type })
                .Select(o => o.FirstOrDefault())
                .Where(o => o != null)
                .OrderBy(o => o.Type)
                .ThenBy(o => Version.Parse(GetSortingKey(o)))
                .ToList();

            return list ?? [];
        }
        catch (Exception ex)
        {
            // Version.Parse throws on text that is not dotted numbers, which ends up here as a
            // localized ApiException.
            throw new ApiException(_localize["Error.LOCATION_IP_ADDRESSES_ALLOCATE_DISTINCT_OR_SORTING"], ex);
        }
    }

    /// <summary>
    /// Sets the location of every device whose external IP is in the list; a null locationId clears
    /// it. Null or empty input does nothing.
    /// </summary>
    private async Task UpdateDeviceOrgLocationById(int orgItemId, IEnumerable<string>? addresses, int? locationId = null)
    {
        if (addresses == null || !addresses.Any())
        {
            return;
        }

        var devices = await GetDeviceIdsByIPAddresses(orgItemId, addresses);
        await Parallel.ForEachAsync(devices, async (deviceId, ct) =>
        {
            if (ct.IsCancellationRequested) return;
            await _proxyProvider.WindowsAgent.UpdateDeviceOrgLocationByIdAsync(deviceId, locationId, false);
        });
    }

    /// <summary>
    /// Maps IPs to device ids, skipping devices that have IP-based location disabled.
    /// </summary>
    private async Task<IEnumerable<int>> GetDeviceIdsByIPAddresses(int orgItemId, IEnumerable<string> ipAddresses)
    {
        var allNotDeletedDevices =
            await GetAllNotDeletedDevices(orgItemId);

        // Keys are device IDs, so ToDictionary requires them to be unique. The value is the
        // location-aware external IP, trimmed, and may be null.
        var devices = allNotDeletedDevices
            .Where(d => !d.DisableIpBasedLocation)
            .ToDictionary(
                d => d.ID,
                d => new DeviceInfoHelper(d.Info).GetExternalIpAddress(DevicePropertyFilter.LocationAware)?.Trim()
            );

        // Null inputs are dropped before trimming, so a device whose address is null never
        // matches.
        ipAddresses = ipAddresses.Where(a => a != null).Select(a => a.Trim());

        return devices.Where(d => ipAddresses.Contains(d.Value)).Select(d => d.Key);
    }

    private async Task<IEnumerable<DeviceInfo>> GetAllNotDeletedDevices(int orgItemId)
    {
        // Fetches every device in one page. An organizationLocationId of -1 means no filtering
        // by location, as in ExchangeHelper.
        var devices = await _proxyProvider.WindowsAgent.GetDevicesPagedAsync(orgItemId, string.Empty, string.Empty, string.Empty, 0,
            int.MaxValue, deleted: false, organizationLocationId: -1, settingId: null);

        // Deleted devices are filtered again on the client in addition to the deleted: false
        // argument.
        var result = devices.Items.Where(device => !device.Deleted);
        return result;
    }

    /// <summary>
    /// Best-effort geolocation refresh for new address ids. It does nothing when the API is
    /// disabled, and any exception, including one from the enabled check, is swallowed so callers
    /// never fail because of it.
    /// </summary>
    private async Task CheckAndUpdateIpGeolocationDataFromApi(IEnumerable<int> ipIds, int orgItemId)
    {
        try
        {
            if (await _proxyProvider.Servers.CheckIfIpGeolocationAPIEnabledAsync())
            {
                await Parallel.ForEachAsync(ipIds, async (id, ct) =>
                {
                    if (ct.IsCancellationRequested) return;
                    var addr = await _proxyProvider.Servers.GetIPAddressAsync(id);
                    // An id that no longer resolves to an address is skipped.
                    if (addr != null)
                        await _proxyProvider.Servers.CheckAndUpdateIpGeolocationDataFromApiAsync(addr.ExternalIP?.Trim(), 0, orgItemId, false);
                });
            }
        }
        catch { }
    }

    /// <summary>
    /// Produces the text handed to Version.Parse; empty addresses and ones containing ':' such as
    /// IPv6 get "0.0", which parses and sorts ahead of any four-part IPv4 version.
    /// </summary>
    private static string GetSortingKey(IpAddressDdlModelUi ddlModel)
    {
        var ipAddress = string.IsNullOrWhiteSpace(ddlModel.ExternalIp) || ddlModel.ExternalIp.Contains(':')
            ? "0.0" : ddlModel.ExternalIp;

        return ipAddress;
    }

    private async Task<IEnumerable<IpAddressDdlModelUi>> PrepareIPAddressDdlModelsForVPSGroups(
        IEnumerable<IPAddressInfo> ips, int packageId)
    {
        var result = new List<IpAddressDdlModelUi>();

        try
        {
            // Deduplicates on the address and gateway pair and sorts both numerically. If parsing
            // fails, the exception is logged and ips keeps its unsorted, undeduplicated input,
            // which the loop below still turns into entries.
            ips = ips
                .GroupBy(o => new { o.ExternalIP, o.DefaultGateway })
                .Select(o => o.FirstOrDefault())
                .OrderBy(o => Version.Parse(string.IsNullOrWhiteSpace(o.ExternalIP) ? "0.0" : o.ExternalIP))
                .ThenBy(o => Version.Parse(string.IsNullOrWhiteSpace(o.DefaultGateway) ? "0.0" : o.DefaultGateway))
                .ToList();
        }
        catch (Exception ex)
        {
            await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.WebPortal, nameof(PrepareIPAddressDdlModelsForVPSGroups), null,
                $"Error on distinct or sorting ip addresses. VPS Groups. Package Id:'{packageId}'. {ex.Message}");
        }

        foreach (var ip in ips)
        {
            var externalIpAddress = ip.ExternalIP;
            if (!string.IsNullOrWhiteSpace(ip.DefaultGateway))
                externalIpAddress += "/" + ip.DefaultGateway;

            result.Add(new IpAddressDdlModelUi
            {
                ExternalIp = externalIpAddress,
                AddressId = ip.AddressId.ToString(),
                Type = IpAddressDdlTypeUi.IpAssignedToPackage
            });
        }

        return result;
    }

    private async Task<IEnumerable<IpAddressDdlModelUi>> PrepareIPAddressDdlModelsForWebSitesGroup(
        IEnumerable<IPAddressInfo> ips, int packageId)
    {
        var result = new List<IpAddressDdlModelUi>();

        try
        {
            // On a parse failure the audit log records the package id and the unsorted input is
            // used as is.
            ips = ips
                .GroupBy(o => new { o.ExternalIP, o.InternalIP })
                .Select(o => o.FirstOrDefault())
                .OrderBy(o => Version.Parse(string.IsNullOrWhiteSpace(o.ExternalIP) ? "0.0" : o.ExternalIP))
                .ThenBy(o => Version.Parse(string.IsNullOrWhiteSpace(o.InternalIP) ? "0.0" : o.InternalIP))
                .ToList();
        }
        catch (Exception ex)
        {
            await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.WebPortal, nameof(PrepareIPAddressDdlModelsForWebSitesGroup), null,
                $"Error on distinct or sorting ip addresses. Web Sites Group. Package Id:'{packageId}'. {ex.Message}");
        }

        foreach (var ip in ips)
        {
            var externalIpAddress = ip.ExternalIP;
            if (!string.IsNullOrWhiteSpace(ip.InternalIP))
                externalIpAddress += "/" + ip.InternalIP;

            result.Add(new IpAddressDdlModelUi
            {
                ExternalIp = externalIpAddress,
                AddressId = ip.AddressId.ToString(),
                Type = IpAddressDdlTypeUi.IpAssignedToPackage
            });
        }

        return result;
    }

    /// <summary>
    /// Moves one package address to model.LocationId. It does nothing when the address or its
    /// external IP is missing.
    /// </summary>
    private async Task DeallocateFromCurrentLocationAndAssignToNew(int packageId, int orgItemId, int currentLocationId,
        LocationIpAddressUi model)
    {
        var address = await _proxyProvider.Servers.GetPackageIPAddressAsync(model.PackageAddressId);

        if (address?.ExternalIP != null)
        {
            var packageAddressIds = new List<int> { address.PackageAddressID };
            var idsToAllocate = new List<int> { address.AddressID };
            var addresses = new List<string> { address.ExternalIP };

            // A current location id of 0 or less means the address is not in a location, so there
            // is nothing to deallocate before allocating.
            if (currentLocationId > 0)
            {
                var deallocateResult = await _proxyProvider.Servers.DeallocateLocationPackageIPAddressesAsync(packageId, [.. packageAddressIds], false);
                if (!deallocateResult.IsSuccess)
                {
                    throw new ApiException(_localize["Error.ALL_LOCATIONS_DEALLOCATE_IP_ADDRESSES"]);
                }
            }

            // Allocation uses the underlying address id, while deallocation above used the package
            // address id.
            var result = await _proxyProvider.Servers.AllocateLocationPackageIPAddressesAsync(packageId, orgItemId, "Hosted Organizations", IPAddressPool.HostedEnterpriseStorage, idsToAllocate.ToArray(), model.LocationId);
            if (!result.IsSuccess)
            {
                throw new ApiException(_localize["Error.LOCATION_ALLOCATE_EXTERNAL_ADDRESSES_ERROR"]);
            }
            await UpdateDeviceOrgLocationById(orgItemId, [.. addresses], model.LocationId);
        }
    }

    /// <summary>
    /// Sends trimmed values to the server and maps its error codes to a localized message. The
    /// LOCATION_IP_ADDRESS_ALREADY_EXISTS code becomes the duplicate warning; every other failure
    /// becomes the generic update error.
    /// </summary>
    private async Task UpdateIpAddress(
        int packageId,
        int orgId,
        int addressId,
        string ipAddress,
        string natAddress,
        string subnetMask,
        string gatewayAddress,
        string comments)
    {
        var result = await _proxyProvider.Servers.UpdateLocationIPAddressAsync(packageId, orgId, addressId,
            ipAddress?.Trim(), natAddress?.Trim(), subnetMask?.Trim(), gatewayAddress?.Trim(), comments?.Trim());

        if (!result.IsSuccess)
        {
            throw new ApiException(_localize[result.ErrorCodes?.Contains("LOCATION_IP_ADDRESS_ALREADY_EXISTS") == true 
                ? "Warning.LOCATION_IP_ADDRESS_ALREADY_EXISTS" : "Error.IP_UPDATE_IP"]);
        }
    }

    /// <summary>
    /// Rejects an external IP already used by a different address. Finding the same address id
    /// counts as editing that record and is allowed.
    /// </summary>
    private async Task CheckLocationIpAddressAlreadyExists(int packageId, int orgItemId, int addressId, string ipAddress)
    {
        var address = await _proxyProvider.Servers.GetLocationIPAddressByExternalIPAsync(packageId, orgItemId, ipAddress?.Trim());
        if (address is not null && address.AddressID != addressId)
        {
            throw new ApiException(_localize["Warning.LOCATION_IP_ADDRESS_ALREADY_EXISTS"]);
        }
    }

    /// <summary>
    /// Collects device-reported IPs with comments that belong to no location, one row per IP, and
    /// maps them to UI objects.
    /// </summary>
    private async Task<LocationsIPAddressesDeviceInfoUi[]> GetUnallocatedIPAddressComments(int packageId, int orgItemId)
    {
        var addressesPaged =
            await _proxyProvider.Servers.GetAllLocationsIPAddressesAsync(packageId, orgItemId, IPAddressPool.HostedEnterpriseStorage,
                string.Empty, string.Empty, string.Empty, 0, int.MaxValue, false, 0);

        var locationAddresses = addressesPaged.Items;

        var allDevices =
            await _proxyProvider.Servers.GetUnallocatedIPAddressesCommentsWithDevicesInfoAsync(orgItemId, true);

        var notDeletedDevices = allDevices.Where(device => !device.IsDeleted).ToArray();

        try
        {
            // Rows with an empty IP are dropped; grouping on the untrimmed IP keeps the first
            // device row for each, so IPs that differ only by whitespace stay separate rows.
            var ipAddressComments = notDeletedDevices
                .Where(x => !string.IsNullOrEmpty(x.ExternalIP)
                    && locationAddresses.All(a => a.ExternalIP?.Trim() != x.ExternalIP?.Trim()))
                .GroupBy(o => new { o.ExternalIP })
                .Select(o => o.First())
                .ToArray();

            return WebMapper.ToArray<LocationsIPAddressesDeviceInfo, LocationsIPAddressesDeviceInfoUi>(
                ipAddressComments, WebMapper.ToLocationsIPAddressesDeviceInfoUi);
        }
        catch (Exception ex)
        {
            throw new ApiException(_localize["Error.DISTINCT_OR_SORTING_UNALLOCATED_IP_ADDRESSES_COMMENTS"], ex);
        }
    }

    /// <summary>
    /// With no column given, the value is searched across the four listed columns; otherwise only
    /// the named column is searched.
    /// </summary>
    private LocationsIPAddressesDeviceInfoUi[] FilterUnallocatedIPAddressComments(LocationsIPAddressesDeviceInfoUi[] data, UnallocatedIPAddressCommentsFilter filter)
    {
        if (string.IsNullOrWhiteSpace(filter.FilterValue))
        {
            return data;
        }

        var columns = string.IsNullOrEmpty(filter.FilterColumn) ?
            new[] {
                nameof(LocationsIPAddressesDeviceInfoUi.ExternalIp),
                nameof(LocationsIPAddressesDeviceInfoUi.Comments),
                nameof(LocationsIPAddressesDeviceInfoUi.LastSeen),
                nameof(LocationsIPAddressesDeviceInfoUi.AssociatedDevices)
            } :
            new[] { filter.FilterColumn };

        return data.AsQueryable().Where(GetPredicate<LocationsIPAddressesDeviceInfoUi>(columns, filter.FilterValue))
            .ToArray();
    }

    /// <summary>
    /// OrderBy is split on whitespace as "Column direction", e.g. "LastSeen desc". A missing
    /// direction means ascending, and any other direction text, including "DESC", leaves the order
    /// unchanged.
    /// </summary>
    private LocationsIPAddressesDeviceInfoUi[] SortUnallocatedIPAddressComments(LocationsIPAddressesDeviceInfoUi[] data, UnallocatedIPAddressCommentsFilter filter)
    {
        if (string.IsNullOrWhiteSpace(filter.OrderBy))
        {
            return data;
        }

        string[] splitOrderBy = filter.OrderBy.Split();
        var getter = GetPropertyGetter<LocationsIPAddressesDeviceInfoUi>(splitOrderBy[0]);
        string sortDirection = splitOrderBy.Length > 1 ? splitOrderBy[1] : "asc";

        return sortDirection switch
        {
            "desc" => [.. data.AsQueryable().OrderByDescending(getter)],
            "asc" => [.. data.AsQueryable().OrderBy(getter)],
            _ => data,
        };
    }

    /// <summary>
    /// Lists unassigned package addresses for a drop-down; with the default VPSNetworkPool the
    /// non-VPS branch is used, since only VPS2012 and VpsLin64 take the VPS branch.
    /// </summary>
    public async Task<IpAddressDdlModelUi[]> GetPackageIpAddressesForAllocateDdl(int packageId, int orgId = 0,
        IPAddressPool pool = IPAddressPool.VPSNetworkPool)
    {
        var ips = await _proxyProvider.Servers.GetPackageUnassignedIPAddressesAsync(packageId, orgId, pool);

        return pool is IPAddressPool.VPS2012 or IPAddressPool.VpsLin64
            ? await PreparePackageIpAddressDdlModelsForVpsGroups(ips, packageId)
            : await PreparePackageIPAddressDdlModelsForWebSitesGroup(ips, packageId);
    }

    private async Task<IpAddressDdlModelUi[]> PreparePackageIpAddressDdlModelsForVpsGroups(PackageIPAddress[] ips, int packageId)
    {
        try
        {
            // Deduplicates on address and gateway and sorts numerically; on a parse failure the
            // error is logged and an empty array is returned instead of the unsorted list.
            return [.. ips
                .GroupBy(o => new { o.ExternalIP, o.DefaultGateway })
                .Select(o => o.FirstOrDefault())
                .OrderBy(o => Version.Parse(string.IsNullOrWhiteSpace(o?.ExternalIP) ? "0.0" : o.ExternalIP))
                .ThenBy(o => Version.Parse(string.IsNullOrWhiteSpace(o?.DefaultGateway) ? "0.0" : o.DefaultGateway))
                .Select(ToIpAddressDdlModelUi)];
        }
        catch (Exception ex)
        {
            await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.WebPortal, nameof(PreparePackageIpAddressDdlModelsForVpsGroups), null,
                $"Error on distinct or sorting ip addresses. VPS Groups. Package Id:'{packageId}'. {ex.Message}");
        }

        return [];
    }

    /// <summary>
    /// Groups and sorts by external and internal IP, but the mapping step still appends
    /// DefaultGateway, not InternalIP, to the shown text.
    /// </summary>
    private async Task<IpAddressDdlModelUi[]> PreparePackageIPAddressDdlModelsForWebSitesGroup(PackageIPAddress[] ips, int packageId)
    {
        try
        {
            return [.. ips
                .GroupBy(o => new { o.ExternalIP, o.InternalIP })
                .Select(o => o.FirstOrDefault())
                .OrderBy(o => Version.Parse(string.IsNullOrWhiteSpace(o?.ExternalIP) ? "0.0" : o.ExternalIP))
                .ThenBy(o => Version.Parse(string.IsNullOrWhiteSpace(o?.InternalIP) ? "0.0" : o.InternalIP))
                .Select(ToIpAddressDdlModelUi)];
        }
        catch (Exception ex)
        {
            await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.WebPortal, nameof(PreparePackageIPAddressDdlModelsForWebSitesGroup), null,
                $"Error on distinct or sorting ip addresses. Web Sites Group. Package Id:'{packageId}'. {ex.Message}");
        }

        return [];
    }

    /// <summary>
    /// Unlike the earlier builders, AddressId comes from PackageAddressID and is formatted with the
    /// invariant culture; a null ip yields an entry with null text and id.
    /// </summary>
    private static IpAddressDdlModelUi ToIpAddressDdlModelUi(PackageIPAddress? ip)
    {
        var externalIpAddress = ip?.ExternalIP;
        if (!string.IsNullOrWhiteSpace(ip?.DefaultGateway))
            externalIpAddress += "/" + ip.DefaultGateway;

        return new IpAddressDdlModelUi
        {
            ExternalIp = externalIpAddress,
            AddressId = ip?.PackageAddressID.ToString(CultureInfo.InvariantCulture),
            Type = IpAddressDdlTypeUi.IpAssignedToPackage
        };
    }
}
