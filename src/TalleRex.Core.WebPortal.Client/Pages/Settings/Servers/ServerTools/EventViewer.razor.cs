/*
 * Drives a page that lists a server's event log entries in a table, filtered by log name and entry
 * type. On initialization it fetches the server's log names and server name through the injected
 * controllers, then builds the items for both dropdowns. The filter property is rebuilt from the
 * current selections on each read. Clearing a log asks the user to confirm, calls the controller,
 * then reloads the table.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools
{
	[Authorize]
	[Layout(typeof(MainLayout))]
	[Route("/settings/servers/server-tools/event-viewer")]
	public partial class EventViewer
	{
		/// <summary>
		/// Read from the "id" query string and passed to every controller call on this page.
		/// </summary>
		[Parameter]
		[SupplyParameterFromQuery(Name = "id")]
		public int ServerId { get; set; }

		private string _logName = string.Empty;
		/// <summary>
		/// Shown until GetServerName returns during initialization.
		/// </summary>
		private string _serverName = "...";

		/// <summary>
		/// A new filter is built on every read from the current log name and type, so the table
		/// always sees the latest selections.
		/// </summary>
		public EventViewerTablePagedFilter EventViewerTablePagedFilter => new()
		{
			LogName = _logName,
			LogTypeUi = _logType,
		};

		protected override async Task OnInitializedAsync()
		{
			try
			{
				string[] logNames = await EventViewerController.GetLogNames(ServerId);

				// The empty-key item leads the list so an unselected log reads as a prompt; Distinct
				// drops duplicate log names (the items themselves compare by reference).
				_logNames = new[] { new DropdownItem<string>(string.Empty, "Select Event Log...") }
					.Union(logNames.Distinct().Select(n => new DropdownItem<string>(n, n)).ToArray())
					.ToArray();

				// One item per enum value, labelled with its localized text.
				_logTypes = Enum.GetValues<SystemLogEntryTypeUi>()
					.Select(t => new DropdownItem<SystemLogEntryTypeUi>(t, t.Localize()))
					.ToArray();

				_serverName = await ServerInfoController.GetServerName(ServerId);
				await base.OnInitializedAsync();
			}
			catch (Exception e)
			{
				// A failure in any awaited call above is shown as a 5000 ms error toast instead of
				// being rethrown.
				await Js.ToastError(e, null, 5000);
			}
		}

		private async Task ClearEventLog()
		{
			// Nothing is sent to the server unless the user confirms.
			if (await Js.Confirm(L["Are you sure you want to clear the event log?"]))
			{
				try
				{
					await EventViewerController.ClearEventLog(ServerId, _logName);
					// The table reloads only after the clear succeeds; a failure in either call
					// ends in the toast.
					await _table.Reload(true);
				}
				catch (Exception e)
				{
					await Js.ToastError(e, null, 5000);
				}
			}
		}

		[Inject]
		private IJSRuntime Js { get; set; }

		[Inject]
		[SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in markup")]
		private IStringLocalizer<EventViewer> L { get; set; }

		[Inject]
		private IServerEventViewerController EventViewerController { get; set; }

		[Inject]
		private IServerInfoController ServerInfoController { get; set; }

		private SimpleTable<SystemLogEntryUi> _table;
		private SystemLogEntryTypeUi _logType;

		private DropdownItem<string>[] _logNames;
		private DropdownItem<SystemLogEntryTypeUi>[] _logTypes;
	}
}
