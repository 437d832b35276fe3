/*
 * Blazor page that lists an organization's unmanaged devices in a paged table and lets the user
 * filter, delete, export and resync them. The status, MDM and mobile choices live in fields, and
 * SetFilter copies them into Filter. Each toggle handler updates its field, rebuilds Filter and
 * reloads the table. Resync starts a scheduled task and arms a 15-second timer. The timer checks
 * whether that schedule still exists, and once it is gone it stops, reloads the table and clears
 * the running flag.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Timers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/devices/unmanaged")]
public partial class Unmanaged : ComponentBase
{
	/// <summary>
	/// Replaced wholesale by OnSelectionChanged; while it is empty, DeleteDisabled reports true so
	/// bulk delete is blocked.
	/// </summary>
	private ManagedDeviceUi[] _selected = [];
	private SimpleTable<ManagedDeviceUi>? _table = null;
	private UnmanagedDeviceDialog? _dialog = null;
	/// <summary>
	/// Holds the enum default until FilterChanged assigns a value.
	/// </summary>
	private UnmanagedDevicesFilterUi _selectedFilter;
	private bool _mdmChecked = true;
	private bool _mobileChecked = false;
	private bool _isExporting = false;
	private bool _isResyncTaskRunning = false;
	/// <summary>
	/// Written by ResyncDevices and read on every timer tick to ask whether the schedule still
	/// exists.
	/// </summary>
	private int _scheduleId = 0;
	/// <summary>
	/// Created in OnInitialized but only started by a successful ResyncDevices call.
	/// </summary>
	private System.Timers.Timer? _timer = null;

	private bool _appPermissionsReadOnly = false;

	/// <summary>
	/// Always swapped for a new instance by SetFilter rather than mutated, so it reflects the field
	/// values at the last rebuild.
	/// </summary>
	private UnmanagedDeviceTablePagedFilterUi Filter { get; set; }

	[Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
	public int OrgItemId { get; set; }

	[Parameter, SupplyParameterFromQuery(Name = "packageId")]
	public int PackageId { get; set; }

	[Inject]
	private IDevicesController DevicesController { get; set; } = null!;

	[Inject]
	private IOrganizationSharedController OrgSharedController { get; set; } = null!;

	[Inject]
	private IScheduledTasksController ScheduledTasksController { get; set; } = null!;

	[Inject]
	private IJSRuntime Js { get; set; } = null!;

	[Inject]
	private CommonJS CommonJs { get; set; } = null!;

	[Inject]
	protected NavigationManager NavigationManager { get; set; } = null!;

	protected override void OnInitialized()
	{
		base.OnInitialized();

		// Runs after query parameters are bound, so OrgItemId is already captured in the initial
		// filter.
		SetFilter();

		_timer = new System.Timers.Timer(TimeSpan.FromSeconds(15));
		// System.Timers.Timer raises Elapsed on a thread-pool thread; GetResyncTaskStatus catches
		// its own exceptions so this async lambda does not throw.
		_timer.Elapsed += async (_, _) => await GetResyncTaskStatus();
	}

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();

		// Settings are fetched only for a positive id; otherwise the read-only flag stays false.
		if (OrgItemId > 0)
		{
			var orgSettings = await OrgSharedController.GetOrganizationO365SettingsCashed(OrgItemId);

			_appPermissionsReadOnly = orgSettings?.AppPermissionsReadOnly ?? false;
		}
	}

	private void SetFilter()
	{
		Filter = new UnmanagedDeviceTablePagedFilterUi()
		{
			OrgItemId = OrgItemId,
			ShowMobile = _mobileChecked,
			ShowMdm = _mdmChecked,
			Status = _selectedFilter
		};
	}

	private async Task<SimpleTablePagedData<ManagedDeviceUi>?> GetUnmanagedDevicesPaged(UnmanagedDeviceTablePagedFilterUi filter)
	{
		try
		{
			// The controller task is passed un-awaited to the helper; any exception raised while
			// it is awaited lands in the catch, which returns a new default instance rather than
			// null.
			var response = DevicesController.GetUnmanagedDevices(filter);

			return await TableDataHelper.ForSimpleTable(response);
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
			return new();
		}
	}

	private async Task OpenDialog(ManagedDeviceUi device)
	{
		if (_dialog is not null)
			await _dialog.OpenDialog(device);
	}

	private async Task DeleteDevice(ManagedDeviceUi device)
	{
		if (await JsHelper.Confirm(Js, this.Localize<Unmanaged>("Delete.Device")))
		{
			GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js, this.Localize<Unmanaged>("Init.Delete.Device"));
			try
			{
				// A device with no ObjectId contributes an empty string to the id array.
				await DevicesController.DeleteUnmanagedDevices(OrgItemId, [device.ObjectId ?? string.Empty]);

				await JsHelper.ToastSuccess(Js, this.Localize<Unmanaged>("Success.Delete.Device"));

				if (_table is not null)
					await _table.Reload();
			}
			catch (Exception e)
			{
				await ErrorHelper.ToastError(Js, e);
			}
			finally
			{
				if (spinner is not null)
					await spinner.DisposeAsync();
			}
		}
	}

	private async Task DeleteDevices()
	{
		if (await JsHelper.Confirm(Js, this.Localize<Unmanaged>("Delete.Devices")))
		{
			GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, this.Localize<Unmanaged>("Init.Delete.Devices"));
			try
			{
				// One id per selected row, in selection order, with null ids mapped to empty
				// strings.
				await DevicesController.DeleteUnmanagedDevices(OrgItemId, _selected.Select(d => d.ObjectId ?? string.Empty).ToArray());

				await JsHelper.ToastSuccess(Js, this.Localize<Unmanaged>("Success.Delete.Device"));

				if (_table is not null)
					await _table.Reload(true);
			}
			catch (Exception e)
			{
				await ErrorHelper.ToastError(Js, e);
			}
			finally
			{
				if (spinner is not null)
					await spinner.DisposeAsync();
			}
		}
	}

	private void OnSelectionChanged(ManagedDeviceUi[] selectedItems)
	{
		_selected = selectedItems;
	}

	private bool DeleteDisabled()
	{
		return !_selected.Any();
	}

	private async Task FilterChanged(UnmanagedDevicesFilterUi? value)
	{
		// Until the table reference is bound, the change is dropped and the field keeps its old
		// value.
		if (_table is null) return;

		// A null selection falls back to the enum's default value.
		_selectedFilter = value.GetValueOrDefault();

		SetFilter();

		await _table.Reload(true);
	}

	private async Task ShowMdmCheckedChanged(bool value)
	{
		if (_table is null) return;

		_mdmChecked = value;

		SetFilter();

		await _table.Reload(true);
	}

	private async Task ShowMobileCheckedChanged(bool value)
	{
		if (_table is null) return;

		_mobileChecked = value;

		SetFilter();

		await _table.Reload(true);
	}

	private async Task ExportToExcel()
	{
		try
		{
			// The flag stays true for the whole request; finally clears it on success, empty
			// result or failure alike.
			_isExporting = true;

			var file = await DevicesController.ExportUnmanagedDevices(OrgItemId, Filter);
			// An empty file is treated as no matching devices and reported as an error toast
			// instead of saving.
			if (file.Any())
			{
				await CommonJs.SaveAs($"UnmanagedDevices_{OrgItemId}.xlsx", file);
			}
			else
			{
				await ErrorHelper.ToastError(Js, new Exception(this.Localize<Unmanaged>("NoDataFound")));
			}
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);
		}
		finally
		{
			_isExporting = false;
		}
	}
	private void RedirectToAgentlessProfiles()
	{
		// Passing false keeps navigation client-side instead of forcing a full page load.
		string planUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_AgentlessDevicesProfiles, orgItemId: OrgItemId);
		NavigationManager.NavigateTo(planUrl, false);
	}

	private void RedirectToComplianceAgentlessProfiles()
	{
		string planUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_AgentlessComplianceProfiles, orgItemId: OrgItemId);
		NavigationManager.NavigateTo(planUrl, false);
	}

	private async Task ResyncDevices()
	{
		try
		{
			await JsHelper.ToastInfo(Js, this.Localize<Unmanaged>("Info.ResyncTaskStart"));

			_isResyncTaskRunning = true;

			// The flag is set before the start call; if that call throws, the catch block clears it
			// again and the timer is never started.
			_scheduleId = await DevicesController.StartResyncUnmanagedDevicesTask(OrgItemId, PackageId);

			// Reached only when the start call succeeded, so polling never runs with a stale or
			// zero id from a failed start.
			_timer?.Start();
		}
		catch (Exception e)
		{
			_isResyncTaskRunning = false;
			await ErrorHelper.ToastError(Js, e);
		}
	}

	private async Task GetResyncTaskStatus()
	{
		try
		{
			// Completion is inferred from the schedule no longer existing; while it still exists
			// nothing happens and the timer keeps ticking.
			var taskExists = await ScheduledTasksController.CheckScheduleExists(_scheduleId);
			if (!taskExists)
			{
				await JsHelper.ToastSuccess(Js, this.Localize<Unmanaged>("Info.ResyncTaskCompleted"));

				_timer?.Stop();

				if (_table is not null)
					await _table.Reload(true);

				_isResyncTaskRunning = false;

				// Requested explicitly because this runs from a timer callback rather than a UI
				// event.
				StateHasChanged();
			}
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
			// Any failure during a check stops polling after the error toast.
			_timer?.Stop();
		}
	}
}
