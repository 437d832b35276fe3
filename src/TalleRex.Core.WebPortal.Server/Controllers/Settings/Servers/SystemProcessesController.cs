/*
 * Lists the system processes of a server with an optional name filter, and terminates a process by
 * its id. GetSystemProcesses filters the raw proxy entries, maps them to UI entries, then splits
 * each mapped Name on '|' into a display name and a command line. TerminateSystemProcess passes
 * serverId and pid to the proxy.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers
{
	[ApiController]
	[Route("api/Settings/Servers/[controller]/[action]")]
	[Authorize]
	public class SystemProcessesController
		(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
		: ControllerBaseExt(proxies, authorizedUser), ISystemProcessesController
	{
		[HttpPost]
		public async Task<TablePagedDataUi<SystemProcessesEntryUi>> GetSystemProcesses(int serverId, string filterValue)
		{
			// Strips every leading and trailing '%', so "%%sql%" becomes "sql"; a '%' inside the
			// text stays and is matched literally.
			var nameFilter = filterValue?.TrimEnd('%').TrimStart('%');

			var sysProcesses = await Proxies.Servers.GetSystemProcessesAsync(serverId);
			// Entries with an empty or null Name always pass. The test runs on the whole raw Name
			// before any '|' split, so text after the first '|' can also match.
			var filteredSystemProcesses = sysProcesses
				.Where(d => string.IsNullOrEmpty(nameFilter) || string.IsNullOrEmpty(d.Name) || d.Name.Contains(nameFilter, StringComparison.InvariantCultureIgnoreCase))
				.ToArray();


			// Total counts the filtered entries, so it always equals the length of Data.
			return new TablePagedDataUi<SystemProcessesEntryUi>
			{
				Total = filteredSystemProcesses.Length,
				Data = filteredSystemProcesses
					.ToArray(WebMapper.ToSystemProcessesEntryUi)
					.Select(p =>
					{
						var temp = p.Name?.Split('|');
						if (temp == null)
						{
							return p;
						}
						// For "a.exe|C:\a.exe -x" Name becomes "a.exe" and CommandLine "C:\a.exe
						// -x"; any text after a second '|' is dropped.
						p.Name = temp[0];
						// The command-line part goes through SafeSubstring(0, 100); a Name with no
						// '|' gets a null CommandLine.
						p.CommandLine = temp.Length > 1 ? temp[1].SafeSubstring(0, 100) : null;
						return p;
					})
					.ToArray()
			};
		}

		[HttpPost]
		public async Task TerminateSystemProcess(int serverId, int pid)
		{
			await Proxies.Servers.TerminateSystemProcessAsync(serverId, pid);
		}
	}
}
