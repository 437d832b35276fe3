/*
 * Lists the system services of a server and changes the status of one service. GetSystemServices
 * maps every entry returned by the proxy into a single page. ChangeSystemServiceStatus converts
 * the UI status into the provider's enum before calling the proxy.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers
{
	[ApiController]
	[Route("api/Settings/Servers/[controller]/[action]")]
	[Authorize]
	public class SystemServicesController
		(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
		: ControllerBaseExt(proxies, authorizedUser), ISystemServicesController
	{
		[HttpPost]
		public async Task<TablePagedDataUi<SystemServicesEntryUi>> GetSystemServices(int serverId)
		{
			var sysServices = await Proxies.Servers.GetSystemServicesAsync(serverId);
			var filteredSystemServices = sysServices;

			// Total is set to the number of services returned.
			var data = filteredSystemServices.ToArray(WebMapper.ToSystemServicesEntryUi);
			return new TablePagedDataUi<SystemServicesEntryUi>
			{
				Data = data,
				Total = data.Length
			};
		}

		[HttpPost]
		public async Task ChangeSystemServiceStatus(int serverId, string id, SystemServiceStatusEntryUi status)
		{
			// An enum cast maps by numeric value, so each SystemServiceStatusEntryUi member must
			// have the same underlying value as its SystemServiceStatus counterpart.
			await Proxies.Servers.ChangeSystemServiceStatusAsync(serverId, id, (TalleRex.Providers.Base.Common.SystemServiceStatus)status);
		}
	}
}
