/*
 * Client proxy for the Dex dashboard controller interface: each method calls Post on a route under
 * "Dashboards/DexDashboard/" and returns Post's result typed to the interface's return type. Each
 * of the three operations has a plain overload and one that forwards a cancellation token and
 * timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Dashboards;

public class DexDashboardProxy : ProxyBase<IDexDashboardController>, IDexDashboardController
{
	/// <summary>
	/// Both dependencies go straight to ProxyBase.
	/// </summary>
	public DexDashboardProxy(
		IHttpClientFactory httpClientFactory,
		NavigationManager navigationManager)
		: base(httpClientFactory, navigationManager)
	{
	}

	/// <summary>
	/// userId is passed bare, not wrapped in an object.
	/// </summary>
	public async Task<DexOrgUi[]> GetOrgsWithDexDevices(int userId)
	{
		return await Post<DexOrgUi[]>(
			"Dashboards/DexDashboard/GetOrgsWithDexDevices", userId);
	}

	public async Task<DexOrgUi[]> GetOrgsWithDexDevices(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<DexOrgUi[]>(
			"Dashboards/DexDashboard/GetOrgsWithDexDevices", userId, cancellationToken, timeout);
	}

	/// <summary>
	/// The request object is passed to Post unwrapped, so its members form the body.
	/// </summary>
	public async Task<DexAggregatesUi> GetDexAggregates(DexAggregatesRequest request)
	{
		return await Post<DexAggregatesUi>(
			"Dashboards/DexDashboard/GetDexAggregates", request);
	}

	public async Task<DexAggregatesUi> GetDexAggregates(DexAggregatesRequest request, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<DexAggregatesUi>(
			"Dashboards/DexDashboard/GetDexAggregates", request, cancellationToken, timeout);
	}

	/// <summary>
	/// Post's type argument is the whole paged wrapper, TablePagedDataUi of DexDeviceUi, not the
	/// device type alone.
	/// </summary>
	public async Task<TablePagedDataUi<DexDeviceUi>> GetDexDevicesPaged(DexDevicesPagedRequest request)
	{
		return await Post<TablePagedDataUi<DexDeviceUi>>(
			"Dashboards/DexDashboard/GetDexDevicesPaged", request);
	}

	public async Task<TablePagedDataUi<DexDeviceUi>> GetDexDevicesPaged(DexDevicesPagedRequest request, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<TablePagedDataUi<DexDeviceUi>>(
			"Dashboards/DexDashboard/GetDexDevicesPaged", request, cancellationToken, timeout);
	}
}
