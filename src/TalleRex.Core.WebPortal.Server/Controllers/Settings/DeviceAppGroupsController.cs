/*
 * Exposes device app group management over HTTP POST for authenticated callers. Each action makes
 * one call on the WindowsAgent proxy, using WebMapper to turn UI DTOs into agent records on the
 * way in, or agent records into UI DTOs on the way out. The controller keeps no state between
 * requests.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

using Microsoft.AspNetCore.Authorization;
namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
	[Authorize]
	[ApiController]
	[Route("api/Settings/[controller]/[action]")]
	public class DeviceAppGroupsController : ControllerBaseExt, IDeviceAppGroupsController
	{
		public DeviceAppGroupsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
			: base(proxies, authorizedUser)
		{
		}

		[HttpPost]
		public async Task<System.Collections.Generic.List<DeviceAppGroupUi>> GetDeviceAppGroups()
		{
			var groups = await Proxies.WindowsAgent.GetDeviceAppGroupsAsync();
			// Each agent group is passed through ToDeviceAppGroupUi, so the result has one UI item
			// per group returned.
			return WebMapper.ToList(groups, WebMapper.ToDeviceAppGroupUi);
		}

		[HttpPost]
		public async Task<DeviceAppGroupUi> GetDeviceAppGroup(int id)
		{
			var group = await Proxies.WindowsAgent.GetDeviceAppGroupAsync(id);
			return WebMapper.ToDeviceAppGroupUi(group);
		}

		[HttpPost]
		public async Task<int> CreateDeviceAppGroup(DeviceAppGroupUi group)
		{
			var mapped = WebMapper.ToDeviceAppGroupInfo(group);
			// The proxy's integer result is returned to the caller unchanged.
			return await Proxies.WindowsAgent.CreateDeviceAppGroupAsync(mapped);
		}

		[HttpPost]
		public async Task UpdateDeviceAppGroup(DeviceAppGroupUi group)
		{
			var mapped = WebMapper.ToDeviceAppGroupInfo(group);
			await Proxies.WindowsAgent.UpdateDeviceAppGroupAsync(mapped);
		}

		[HttpPost]
		public async Task DeleteDeviceAppGroup(int id)
		{
			await Proxies.WindowsAgent.DeleteDeviceAppGroupAsync(id);
		}

		[HttpPost]
		public async Task AddAppsToDeviceAppGroup(int groupId, System.Collections.Generic.List<string> appNames)
		{
			// A null appNames list throws here before the proxy is reached, because ToArray is
			// called on it directly.
			await Proxies.WindowsAgent.AddAppsToDeviceAppGroupAsync(groupId, appNames.ToArray());
		}

		[HttpPost]
		public async Task RemoveAppsFromDeviceAppGroup(int groupId, System.Collections.Generic.List<string> appNames)
		{
			await Proxies.WindowsAgent.RemoveAppsFromDeviceAppGroupAsync(groupId, appNames.ToArray());
		}
	}
}
