using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// The portal's two IP-pool enums against the Enterprise Server's <see cref="IPAddressPool"/>, whose stored number
/// (IPAddresses.PoolID) the settings pages read back as an <see cref="IpAddressPoolFilter"/> (General = 1 ...
/// VpsManagementNetwork = 4, the Edit page's default pool 1): so a filter stands at the same number in the ES enum,
/// whose 3 and 4 are the pools that IpAddressService treats as VPS networks. The overloads let the controllers'
/// calls pass their page enums to the es client and IpAddressService unchanged.
/// </summary>
public static class IpAddressPoolMapping
{
    public static IPAddressPool ToPool(this IpAddressPoolFilter filter) => (IPAddressPool)(int)filter;

    /// <summary>Server (a server's own list) is the pool-less 0; dedicated addresses are the general pool, web-site and
    /// shared ones the web-sites pool, VPS and public (the create-VM wizard's and the VM Network tab's external addresses)
    /// the external network and management the management network.</summary>
    public static IPAddressPool ToPool(this IPAddressPoolUi pool) => pool switch
    {
        IPAddressPoolUi.Server => IPAddressPool.EnterpriseServer,
        IPAddressPoolUi.WebSites or IPAddressPoolUi.SharedAddressPool => IpAddressPoolFilter.WebSites.ToPool(),
        IPAddressPoolUi.VPS or IPAddressPoolUi.VPSForPC or IPAddressPoolUi.External or IPAddressPoolUi.Public => IpAddressPoolFilter.VpsExternalNetwork.ToPool(),
        IPAddressPoolUi.Management => IpAddressPoolFilter.VpsManagementNetwork.ToPool(),
        _ => IpAddressPoolFilter.General.ToPool(),
    };

    public static Task<IPAddressesPaged> GetIPAddressesPagedAsync(this esServers servers, IpAddressPoolFilter pool, int serverId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) =>
        servers.GetIPAddressesPagedAsync(pool.ToPool(), serverId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public static Task<IntResult> AddIPAddressAsync(this esServers servers, IpAddressPoolFilter pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        servers.AddIPAddressAsync(pool.ToPool(), serverId, externalIP, internalIP, subnetMask, defaultGateway, comments);

    public static Task<ResultObject> AddIPAddressesRangeAsync(this esServers servers, IpAddressPoolFilter pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        servers.AddIPAddressesRangeAsync(pool.ToPool(), serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments);

    public static Task<ResultObject> UpdateIPAddressAsync(this esServers servers, int addressId, IpAddressPoolFilter pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        servers.UpdateIPAddressAsync(addressId, pool.ToPool(), serverId, externalIP, internalIP, subnetMask, defaultGateway, comments);

    public static Task<ResultObject> UpdateIPAddressesAsync(this esServers servers, int[] addresses, IpAddressPoolFilter pool, int serverId, string subnetMask, string defaultGateway, string comments) =>
        servers.UpdateIPAddressesAsync(addresses, pool.ToPool(), serverId, subnetMask, defaultGateway, comments);

    public static Task<IPAddressInfo[]> GetIPAddressesAsync(this esServers servers, IPAddressPoolUi pool, int serverId) =>
        servers.GetIPAddressesAsync(pool.ToPool(), serverId);

    public static Task<PackageIPAddressesPaged> GetPackageIPAddressesAsync(this esServers servers, int packageId, int orgId, IPAddressPoolUi pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive) =>
        servers.GetPackageIPAddressesAsync(packageId, orgId, pool.ToPool(), filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive);

    public static Task<IPAddressInfo[]> GetUnallottedIPAddressesAsync(this esServers servers, int packageId, string groupName, IPAddressPoolUi pool, int orgId = 0) =>
        servers.GetUnallottedIPAddressesAsync(packageId, groupName, pool.ToPool(), orgId);

    public static Task<PackageIPAddress[]> GetPackageUnassignedIPAddressesAsync(this esServers servers, int packageId, int orgId, IPAddressPoolUi pool) =>
        servers.GetPackageUnassignedIPAddressesAsync(packageId, orgId, pool.ToPool());

    /// <summary>A request with no pool allots from the web-sites pool, as the web site's allocation dialog does.</summary>
    public static Task<ResultObject> AllocatePackageIPAddressesAsync(this esServers servers, int packageId, int orgId, string groupName, IPAddressPoolUi? pool, bool allocateRandom, int addressesNumber, int[] addressId) =>
        servers.AllocatePackageIPAddressesAsync(packageId, orgId, groupName, (pool ?? IPAddressPoolUi.WebSites).ToPool(), allocateRandom, addressesNumber, addressId);

    public static Task<IEnumerable<IpAddressDdlModelUi>> GetIPAddressesForAllocateDdl(this IpAddressService service, int packageId, IPAddressPoolUi pool, string resourceGroup) =>
        service.GetIPAddressesForAllocateDdl(packageId, pool.ToPool(), resourceGroup);

    public static Task<IpAddressDdlModelUi[]> GetPackageIpAddressesForAllocateDdl(this IpAddressService service, int packageId, int orgId, IPAddressPoolUi pool) =>
        service.GetPackageIpAddressesForAllocateDdl(packageId, orgId, pool.ToPool());
}
