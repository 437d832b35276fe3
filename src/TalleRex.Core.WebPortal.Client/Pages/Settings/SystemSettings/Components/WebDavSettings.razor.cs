/*
 * Code-behind for a Blazor component that edits WebDAV portal settings tied to ConnectWise boards
 * and their statuses. On initialization it loads non-project boards and priorities, then the
 * active statuses of the board already chosen in the model. Changing the board clears every
 * status-dependent setting and reloads statuses. Each of the five bucket multiselects disables
 * statuses already assigned to another bucket, steering each status into one bucket. Every edit
 * writes into the bound Model and then raises ModelChanged.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components;

public partial class WebDavSettings : ComponentBase
{
	[Parameter] public WebDavPortalSettingsModel Model { get; set; }
	[Parameter] public EventCallback<WebDavPortalSettingsModel> ModelChanged { get; set; }

	private List<ConnectWiseBoardsUi> _boards = new();
	private List<DropdownItem<string>> _boardOptions = new();
	private List<ConnectWiseBoardStatusUi> _statuses = new();
	private List<DropdownItem<string>> _statusOptions = new();
	private List<DropdownItem<string>> _escalationStatusOptions = new();
	private Select2Item[] _newItems = Array.Empty<Select2Item>();
	private Select2Item[] _inProgressItems = Array.Empty<Select2Item>();
	private Select2Item[] _scheduledItems = Array.Empty<Select2Item>();
	private Select2Item[] _waitingItems = Array.Empty<Select2Item>();
	private Select2Item[] _closedItems = Array.Empty<Select2Item>();
	private Select2Item[] _priorityItems = Array.Empty<Select2Item>();
	private bool _loading;

	[Inject] private IConnectWiseController ConnectWiseController { get; set; }

	protected override async Task OnInitializedAsync()
	{
		// The null-valued entry lets the board fall back to the ConnectWise default; it is added
		// before the try so it survives a failed load.
		_boardOptions = new List<DropdownItem<string>>
		{
			new(null, LocalizationHelper.Localize(this, "UseConnectWiseDefault"))
		};

		// Errors are swallowed, so whatever loaded before the failure stays; boards may load while
		// a failed priority call leaves _priorityItems empty.
		try
		{
			var boards = await ConnectWiseController.GetBoards();
			_boards = boards.Where(b => !b.IsProjectBoard).OrderBy(b => b.Name).ToList();
			_boardOptions.AddRange(_boards.Select(b => new DropdownItem<string>(b.Name, b.Name)));

			var priorities = await ConnectWiseController.GetPriorities();
			_priorityItems = priorities
				.Select(p => new Select2Item { Value = p.Name, Text = p.Name })
				.ToArray();
		}
		catch
		{
		}

		// Runs after the boards are loaded because the board id lookup searches _boards.
		await LoadBoardStatusesAsync();
	}

	private async Task OnBoardChanged(string board)
	{
		Model.NewTicketBoard = board;

		// These values name statuses of the previous board, so they are reset before statuses are
		// reloaded for the new one.
		Model.NewTicketStatus = null;
		Model.CancelStatus = null;
		Model.EscalationStatus = null;
		Model.BucketNew = Array.Empty<string>();
		Model.BucketInProgress = Array.Empty<string>();
		Model.BucketScheduled = Array.Empty<string>();
		Model.BucketWaiting = Array.Empty<string>();
		Model.BucketClosed = Array.Empty<string>();

		await LoadBoardStatusesAsync();
		await ModelChanged.InvokeAsync(Model);
	}

	private async Task OnBucketChangedAsync(Bucket bucket, string[] values)
	{
		switch (bucket)
		{
			case Bucket.New:
				Model.BucketNew = values;
				break;
			case Bucket.InProgress:
				Model.BucketInProgress = values;
				break;
			case Bucket.Scheduled:
				Model.BucketScheduled = values;
				break;
			case Bucket.Waiting:
				Model.BucketWaiting = values;
				break;
			case Bucket.Closed:
				Model.BucketClosed = values;
				break;
		}

		// Rebuilding disables the newly picked statuses in the other four buckets.
		RebuildStatusItems();
		await ModelChanged.InvokeAsync(Model);
	}

	private async Task LoadBoardStatusesAsync()
	{
		// Clearing first means a skipped or failed load leaves no statuses from a previous board;
		// the rebuild then empties all bucket items.
		_statuses = new List<ConnectWiseBoardStatusUi>();
		_statusOptions = new List<DropdownItem<string>>();
		_escalationStatusOptions = new List<DropdownItem<string>>();
		RebuildStatusItems();

		// The board name is matched ignoring case; a null or unknown name yields id 0 and the
		// method returns with empty lists.
		var boardId = _boards.FirstOrDefault(b => string.Equals(b.Name, Model.NewTicketBoard, StringComparison.OrdinalIgnoreCase))?.Identifier ?? 0;
		if (boardId <= 0) return;

		_loading = true;
		try
		{
			var statuses = await ConnectWiseController.GetBoardStatuses(boardId);
			_statuses = statuses.Where(s => !s.Inactive)
				.OrderBy(s => s.SortOrder)
				.ThenBy(s => s.Name)
				.ToList();

			_statusOptions = new List<DropdownItem<string>>
			{
				new(null, LocalizationHelper.Localize(this, "UseConnectWiseDefault"))
			};
			// Portal-flagged statuses come first, then by name, e.g. flagged "Open" and unflagged
			// "Closed" appear as "Open *", then "Closed".
			_statusOptions.AddRange(_statuses
				.OrderByDescending(s => s.CustomerPortalFlag)
				.ThenBy(s => s.Name)
				.Select(s => new DropdownItem<string>(s.Name, Label(s))));

			_escalationStatusOptions = new List<DropdownItem<string>>
			{
				new(null, LocalizationHelper.Localize(this, "LeaveStatusUnchanged"))
			};
			// Skip(1) drops the "use default" entry so the escalation list's own null entry means
			// leaving the status unchanged.
			_escalationStatusOptions.AddRange(_statusOptions.Skip(1));

			RebuildStatusItems();
		}
		catch
		{
		}
		finally
		{
			_loading = false;
		}
	}

	private void RebuildStatusItems()
	{
		_newItems = BuildItems(Bucket.New);
		_inProgressItems = BuildItems(Bucket.InProgress);
		_scheduledItems = BuildItems(Bucket.Scheduled);
		_waitingItems = BuildItems(Bucket.Waiting);
		_closedItems = BuildItems(Bucket.Closed);
	}

	private Select2Item[] BuildItems(Bucket bucket)
	{
		// One item per active status in SortOrder-then-Name order, unlike the dropdowns, which put
		// flagged statuses first.
		return _statuses.Select(s => new Select2Item
		{
			Value = s.Name,
			Text = Label(s),
			Disabled = IsTakenElsewhere(s.Name, bucket)
		}).ToArray();
	}

	private static string Label(ConnectWiseBoardStatusUi status) =>
		status.CustomerPortalFlag ? $"{status.Name} *" : status.Name;

	private bool IsTakenElsewhere(string status, Bucket bucket)
	{
		var other = new (Bucket key, string[] value)[]
		{
			(Bucket.New, Model.BucketNew),
			(Bucket.InProgress, Model.BucketInProgress),
			(Bucket.Scheduled, Model.BucketScheduled),
			(Bucket.Waiting, Model.BucketWaiting),
			(Bucket.Closed, Model.BucketClosed)
		};

		// A null bucket counts as empty and names compare ignoring case, so "closed" held by
		// Closed disables "Closed" in New.
		return other.Any(b => b.key != bucket && b.value != null &&
			b.value.Contains(status, StringComparer.OrdinalIgnoreCase));
	}

	private enum Bucket
	{
		New,
		InProgress,
		Scheduled,
		Waiting,
		Closed
	}
}
