/*
 * Exposes authorized POST endpoints for remote Active Directory devices and users, each forwarding
 * its arguments to the WindowsAgent, Organizations or MicrosoftOnline proxy held by the base class
 * and converting the results to UI DTOs through WebMapper. The controller keeps no state of its
 * own beyond the injected proxies, so calls can come in any order.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

/// <summary>
/// The route template resolves to paths such as
/// api/Organizations/Organization/RemoteAd/GetRemoteAdUsers, and every action here accepts only
/// POST.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class RemoteAdController : ControllerBaseExt, IRemoteAdController
{
	public RemoteAdController(IProxyProvider proxies,
		AuthorizedUserProvider authorizedUser)
		: base(proxies, authorizedUser)
	{
	}

	[HttpPost]
	public async Task<DeviceInfoUi[]> GetAdSyncEnabledDevices(int orgItemId)
	{
		var adSyncEnabledDevices = await Proxies.WindowsAgent.GetAdSyncEnabledDevicesAsync(orgItemId);

		// A null proxy result becomes an empty array, so the client receives [] rather than null.
		return (adSyncEnabledDevices ?? []).ToArray(WebMapper.ToDeviceInfoUi);
	}

	[HttpPost]
	public async Task<DeviceInfoUi[]> GetRemoteAdDevices(int orgItemId)
	{
		// Passing 0 and int.MaxValue as the paging arguments makes one page cover every device,
		// and OrganizationLocationsUi.All avoids filtering by location.
		var allDevices = await Proxies.WindowsAgent.GetDevicesPagedAsync(orgItemId, null, null, null, 0,
			int.MaxValue, false, (int)OrganizationLocationsUi.All, null);

		// The remote AD filter runs here in memory after the full list arrives; null Items yields
		// an empty array.
		var devices = (allDevices?.Items.Where(x => x.IsRemoteAd) ?? []).ToArray();

		return devices.ToArray(WebMapper.ToDeviceInfoUi);
	}

	[HttpPost]
	public async Task<RemoteAdUserUi?> GetMappedManager(int deviceId, string managerUserPrincipalName)
	{
		var managers = await Proxies.WindowsAgent.GetRemoteAdUsersPagedAsync(deviceId, true, null, null, null, 0,
			int.MaxValue, true);

		// Only users already mapped (MappedAccountId above zero) are matched, and the name
		// comparison ignores case and culture; if nothing matches, null reaches the mapper, hence
		// the nullable return.
		var manager = managers.Items.Where(ru => ru.MappedAccountId > 0).FirstOrDefault(ru =>
			ru.UserPrincipalName.Equals(managerUserPrincipalName, StringComparison.InvariantCultureIgnoreCase));

		return WebMapper.ToRemoteAdUserUi(manager);
	}

	[HttpPost]
	public async Task<RemoteAdUserUi?> GetRemoteAdUser(int deviceId, int userId)
	{
		var user = await Proxies.WindowsAgent.GetRemoteAdUserAsync(deviceId, userId);

		return WebMapper.ToRemoteAdUserUi(user);
	}

	[HttpPost]
	public async Task<RemoteAdUserUi[]> GetRemoteAdUsers(int[] deviceIds)
	{
		// A ConcurrentBag is used because the parallel bodies add at the same time; result order
		// does not follow deviceIds, and a duplicated id adds its users twice.
		var remoteAdUsers = new ConcurrentBag<EnterpriseServer.Base.WindowsAgent.RemoteAd.RemoteAdUser>();

		// If any device call throws, ForEachAsync cancels the remaining iterations and rethrows,
		// so the whole request fails; an empty deviceIds gives an empty array.
		await Parallel.ForEachAsync(deviceIds, async (id, ct) =>
		{
			// This skips starting a fetch once the loop has been cancelled.
			if (ct.IsCancellationRequested) return;
			var usersPaged = await Proxies.WindowsAgent.GetRemoteAdUsersPagedAsync(id, true, null, null, null, 0,
				int.MaxValue, true);

			foreach (var user in usersPaged.Items)
			{
				remoteAdUsers.Add(user);
			}
		});

		var remoteAdUsersUi = remoteAdUsers.ToArray(WebMapper.ToRemoteAdUserUi);

		return remoteAdUsersUi;
	}

	[HttpPost]
	public async Task<RemoteAdUserUi[]> GetRemoteAdUsersToImport(int deviceId)
	{
		// This is the same listing call as GetRemoteAdUsers, but with the second argument false.
		var pagedUsers = await Proxies.WindowsAgent.GetRemoteAdUsersPagedAsync(deviceId, false, null, null, null, 0,
			int.MaxValue, true);

		return pagedUsers.Items.ToArray(WebMapper.ToRemoteAdUserUi);
	}

	[HttpPost]
	public async Task ImportRemoteAdUsers(int deviceId, int[] userIds, bool autoMapping)
	{
		await Proxies.WindowsAgent.ImportRemoteAdUsersAsync(deviceId, userIds, autoMapping);
	}

	[HttpPost]
	public async Task AddNewRemoteUsers(int deviceId, int[] userIds, string domainName, int levelId)
	{
		await Proxies.WindowsAgent.AddNewRemoteUsersAsync(deviceId, userIds, domainName, levelId);
	}

	[HttpPost]
	public async Task UnmapRemoteAdUsers(int deviceId, int remoteUserId)
	{
		await Proxies.WindowsAgent.UnmapRemoteAdUsersAsync(deviceId, remoteUserId);
	}

	[HttpPost]
	public async Task DetachRemoteAdUsers(int deviceId, int[] userIds)
	{
		await Proxies.WindowsAgent.DetachRemoteAdUsersAsync(deviceId, userIds);
	}

	[HttpPost]
	public async Task MapRemoteAdUser(int deviceId, int remoteUserId, int localUserId)
	{
		await Proxies.WindowsAgent.MapRemoteAdUsersAsync(deviceId, remoteUserId, localUserId);
	}

	[HttpPost]
	public async Task<RemoteAdUserUi[]> GetOrgUserRemoteUsers(int orgItemId, int accountId)
	{
		var remoteAdUsers = await Proxies.WindowsAgent.GetOrgUserRemoteUsersAsync(orgItemId, accountId);

		return (remoteAdUsers ?? []).ToArray(WebMapper.ToRemoteAdUserUi);
	}

	[HttpPost]
	public async Task<OrganizationUserUi[]> GetAccounts(int orgItemId)
	{
		var users = await Proxies.Organizations.SearchAccountsAsync(orgItemId, null, null, null, true);

		// Null search results become an empty array before conversion.
		return (users ?? []).ToArray(u => u.ToOrganizationUserUi());
	}

	[HttpPost]
	public async Task<bool> AllowEditMappedAccount(int orgItemId, int accountId)
	{
		// Check if user synced with cloud is onpremise sync enabled
		var disabled =
			await Proxies.MicrosoftOnline.IsO365AccountWithOnPremiseSyncDisabledAsync(orgItemId, accountId);

		// The proxy reports the disabled condition, so editing is allowed only when it returns
		// false.
		return !disabled;
	}

	[HttpPost]
	public async Task UpdateRemoteAdUser(int deviceId, RemoteAdUserEditModelUi user)
	{
		// The UI model is converted to the service edit model before it is sent.
		await Proxies.WindowsAgent.UpdateRemoteAdUserAsync(deviceId, WebMapper.ToRemoteAdUserEditModel(user));
	}

	[HttpPost]
	public async Task<RemoteAdUserEditModelUi?> GetRemoteAdUserEditModel(int deviceId, int accountId)
	{
		var model = await Proxies.WindowsAgent.GetRemoteAdUserEditModelAsync(deviceId, accountId);

		// A null model from the proxy is handed to the mapper as is, which matches the nullable
		// return type.
		return WebMapper.ToRemoteAdUserEditModelUi(model);
	}
}
