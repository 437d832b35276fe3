/*
 * Serves authorized POST endpoints for reading, listing and clearing the event logs of a managed
 * server, forwarding each call to the Servers proxy. For paging, the UI filter's page number is
 * turned into a row offset, and the resulting entries are mapped back to a paged table DTO.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;

[ApiController]
[Route("api/Settings/Servers/[controller]/[action]")]
[Authorize]
public class ServerEventViewerController : ControllerBaseExt, IServerEventViewerController
{
	public ServerEventViewerController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) :
		base(proxies, authorizedUser)
	{ }

	#region Logs

	[HttpPost]
	public async Task<TablePagedDataUi<SystemLogEntryUi>> GetSystemLogEntries(int serverId, EventViewerTablePagedFilter filter)
	{
		// The proxy expects a row offset, not a page number, so the offset is PageIndex times
		// PageSize. For example, PageIndex 2 with PageSize 25 skips 50 entries and returns up to
		// 25. The UI log type is also converted to the proxy's entry type.
		var entries = await Proxies.Servers.GetLogEntriesPagedExtAsync(serverId, filter.LogName, filter.LogTypeUi.ToSystemLogEntryType(), filter.FilterColumn, filter.FilterValue, filter.PageIndex * filter.PageSize, filter.PageSize);
		return entries.ToSystemLogEntriesPagedUi();
	}

	[HttpPost]
	public async Task<string[]> GetLogNames(int serverId)
	{
		// The names are returned unmapped because the proxy already yields a string array.
		var names = await Proxies.Servers.GetLogNamesAsync(serverId);

		return names;
	}

	[HttpPost]
	public async Task ClearEventLog(int serverId, string logName)
	{
		// Clears the named log on the given server; the proxy returns no result code, so nothing
		// is checked here.
		await Proxies.Servers.ClearLogAsync(serverId, logName);
	}

	#endregion
}
