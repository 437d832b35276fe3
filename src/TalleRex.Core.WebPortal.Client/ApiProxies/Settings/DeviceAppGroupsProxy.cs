/*
 * Client-side counterpart of the device app group settings controller: list, fetch, create, update
 * and delete groups, and add or remove app names within a group. Each call turns into one route
 * literal plus one payload handed to ProxyBase's Post, and any result comes back without
 * post-processing. The overloads with a cancellation token and timeout differ only in forwarding
 * those two values. The class keeps no state of its own beyond what the base constructor receives.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;

using BlazorComponentBus;

using Microsoft.AspNetCore.Components;


/// <summary>
/// Because the proxy implements IDeviceAppGroupsController itself, it can be supplied wherever that
/// interface is expected.
/// </summary>
public class DeviceAppGroupsProxy : ProxyBase<IDeviceAppGroupsController>, IDeviceAppGroupsController
{
    public DeviceAppGroupsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
    
	/// <summary>
	/// With no arguments to send, the payload is a target-typed new(), meaning a fresh default
	/// instance of whatever type Post declares for its payload parameter.
	/// </summary>
	public async Task<List<DeviceAppGroupUi>> GetDeviceAppGroups()
	{
		return await Post<List<DeviceAppGroupUi>>("Settings/DeviceAppGroups/GetDeviceAppGroups", new());
	}

	public async Task<List<DeviceAppGroupUi>> GetDeviceAppGroups(CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<List<DeviceAppGroupUi>>("Settings/DeviceAppGroups/GetDeviceAppGroups", new(), cancellationToken, timeout);
	}
	public async Task<DeviceAppGroupUi> GetDeviceAppGroup(int id)
	{
		return await Post<DeviceAppGroupUi>("Settings/DeviceAppGroups/GetDeviceAppGroup", id);
	}

	public async Task<DeviceAppGroupUi> GetDeviceAppGroup(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<DeviceAppGroupUi>("Settings/DeviceAppGroups/GetDeviceAppGroup", id, cancellationToken, timeout);
	}
	/// <summary>
	/// The whole group object is the payload, and the int from Post is returned as is, with no
	/// check here.
	/// </summary>
	public async Task<int> CreateDeviceAppGroup(DeviceAppGroupUi group)
	{
		return await Post<int>("Settings/DeviceAppGroups/CreateDeviceAppGroup", group);
	}

	public async Task<int> CreateDeviceAppGroup(DeviceAppGroupUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<int>("Settings/DeviceAppGroups/CreateDeviceAppGroup", group, cancellationToken, timeout);
	}
	public async Task UpdateDeviceAppGroup(DeviceAppGroupUi group)
	{
		await Post("Settings/DeviceAppGroups/UpdateDeviceAppGroup", group);
	}

	public async Task UpdateDeviceAppGroup(DeviceAppGroupUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/DeviceAppGroups/UpdateDeviceAppGroup", group, cancellationToken, timeout);
	}
	/// <summary>
	/// Delete sends the id as a bare value, the same way GetDeviceAppGroup does.
	/// </summary>
	public async Task DeleteDeviceAppGroup(int id)
	{
		await Post("Settings/DeviceAppGroups/DeleteDeviceAppGroup", id);
	}

	public async Task DeleteDeviceAppGroup(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/DeviceAppGroups/DeleteDeviceAppGroup", id, cancellationToken, timeout);
	}
	/// <summary>
	/// groupId and appNames are bundled by name, and the list is passed as given, so an empty or
	/// null list reaches the endpoint unchanged.
	/// </summary>
	public async Task AddAppsToDeviceAppGroup(int groupId, List<string> appNames)
	{
		await Post("Settings/DeviceAppGroups/AddAppsToDeviceAppGroup", new { groupId, appNames });
	}

	public async Task AddAppsToDeviceAppGroup(int groupId, List<string> appNames, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/DeviceAppGroups/AddAppsToDeviceAppGroup", new { groupId, appNames }, cancellationToken, timeout);
	}
	/// <summary>
	/// Same payload shape as AddAppsToDeviceAppGroup; only the route literal differs, so a mix-up
	/// between the two literals would reverse the operation.
	/// </summary>
	public async Task RemoveAppsFromDeviceAppGroup(int groupId, List<string> appNames)
	{
		await Post("Settings/DeviceAppGroups/RemoveAppsFromDeviceAppGroup", new { groupId, appNames });
	}

	public async Task RemoveAppsFromDeviceAppGroup(int groupId, List<string> appNames, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/DeviceAppGroups/RemoveAppsFromDeviceAppGroup", new { groupId, appNames }, cancellationToken, timeout);
	}
}
