using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.IpAddress;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Packages;

/// <summary>
/// Because the class both derives from ProxyBase closed over IPackageIpAddressesController and
/// implements that interface, an instance can be handed to any code that expects the controller
/// interface.
/// </summary>
public class PackageIpAddressesProxy : ProxyBase<IPackageIpAddressesController>, IPackageIpAddressesController
{
    /// <summary>
    /// The class has no fields, so both dependencies go straight to the base constructor.
    /// </summary>
    public PackageIpAddressesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

	public async Task<PackageIPAddressUi[]> GetPackageUnassignedIPAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool)
	{
		// The anonymous object takes its member names from the parameter names, so renaming
		// packageId, orgItemId or ipAddressPool also renames the members of the posted payload.
		return await Post<PackageIPAddressUi[]>("Packages/PackageIpAddresses/GetPackageUnassignedIPAddresses", new { packageId, orgItemId, ipAddressPool });
	}

	public async Task<PackageIPAddressUi[]> GetPackageUnassignedIPAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		// This sends the same route and payload as the overload above, with the route string
		// repeated, so a route change has to be made in both places.
		return await Post<PackageIPAddressUi[]>("Packages/PackageIpAddresses/GetPackageUnassignedIPAddresses", new { packageId, orgItemId, ipAddressPool }, cancellationToken, timeout);
	}

	public async Task<PackageIPAddressUi[]> GetPackageIPAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool, Boolean recursive)
	{
		return await Post<PackageIPAddressUi[]>("Packages/PackageIpAddresses/GetPackageIPAddresses", new { packageId, orgItemId, ipAddressPool, recursive });
	}

	public async Task<PackageIPAddressUi[]> GetPackageIPAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool, Boolean recursive, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<PackageIPAddressUi[]>("Packages/PackageIpAddresses/GetPackageIPAddresses", new { packageId, orgItemId, ipAddressPool, recursive }, cancellationToken, timeout);
	}

	/// <summary>
	/// ipAddressIds may be null and goes into the payload unchanged. Because the untyped Post is
	/// used, the caller gets only completion back, and any exception from Post surfaces through the
	/// returned task.
	/// </summary>
	public async Task DeallocatePackageIPAddresses(Int32 packageId, Int32[]? ipAddressIds)
	{
		await Post("Packages/PackageIpAddresses/DeallocatePackageIPAddresses", new { packageId, ipAddressIds });
	}

	public async Task DeallocatePackageIPAddresses(Int32 packageId, Int32[]? ipAddressIds, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Packages/PackageIpAddresses/DeallocatePackageIPAddresses", new { packageId, ipAddressIds }, cancellationToken, timeout);
	}

	/// <summary>
	/// Unlike GetPackageUnallocatedIpAddresses below, this lookup sends a resourceGroup string in
	/// place of orgItemId. Both go to routes named after their own method.
	/// </summary>
	public async Task<IpAddressDdlModelUi[]> GetUnallocatedIpAddresses(Int32 packageId, String? resourceGroup, IPAddressPoolUi ipAddressPool)
	{
		return await Post<IpAddressDdlModelUi[]>("Packages/PackageIpAddresses/GetUnallocatedIpAddresses", new { packageId, resourceGroup, ipAddressPool });
	}

	public async Task<IpAddressDdlModelUi[]> GetUnallocatedIpAddresses(Int32 packageId, String? resourceGroup, IPAddressPoolUi ipAddressPool, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<IpAddressDdlModelUi[]>("Packages/PackageIpAddresses/GetUnallocatedIpAddresses", new { packageId, resourceGroup, ipAddressPool }, cancellationToken, timeout);
	}

	public async Task<IpAddressDdlModelUi[]> GetPackageUnallocatedIpAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool)
	{
		return await Post<IpAddressDdlModelUi[]>("Packages/PackageIpAddresses/GetPackageUnallocatedIpAddresses", new { packageId, orgItemId, ipAddressPool });
	}

	public async Task<IpAddressDdlModelUi[]> GetPackageUnallocatedIpAddresses(Int32 packageId, Int32 orgItemId, IPAddressPoolUi ipAddressPool, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<IpAddressDdlModelUi[]>("Packages/PackageIpAddresses/GetPackageUnallocatedIpAddresses", new { packageId, orgItemId, ipAddressPool }, cancellationToken, timeout);
	}

	public async Task<QuotaStatsUi> GetUnallocatedIpAddressesStats(Int32 packageId, String? resourceGroup)
	{
		return await Post<QuotaStatsUi>("Packages/PackageIpAddresses/GetUnallocatedIpAddressesStats", new { packageId, resourceGroup });
	}

	public async Task<QuotaStatsUi> GetUnallocatedIpAddressesStats(Int32 packageId, String? resourceGroup, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<QuotaStatsUi>("Packages/PackageIpAddresses/GetUnallocatedIpAddressesStats", new { packageId, resourceGroup }, cancellationToken, timeout);
	}

	/// <summary>
	/// The model itself becomes the payload rather than being wrapped in an anonymous object, so a
	/// null model reaches Post as null.
	/// </summary>
	public async Task AllocateWebsiteIpAddresses(AllocateWebsiteIpAddressesUi? model)
	{
		await Post("Packages/PackageIpAddresses/AllocateWebsiteIpAddresses", model);
	}

	/// <summary>
	/// Null cancellation token and timeout values are forwarded unchanged, and what null means for
	/// them is decided inside Post.
	/// </summary>
	public async Task AllocateWebsiteIpAddresses(AllocateWebsiteIpAddressesUi? model, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Packages/PackageIpAddresses/AllocateWebsiteIpAddresses", model, cancellationToken, timeout);
	}
}
