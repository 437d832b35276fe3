/*
 * Code-behind for a Blazor grid of virtual machines, scoped to one package when PackageId is set
 * and general otherwise. On initialization it fetches grid options from the controller. Those
 * options decide which bulk actions are excluded, whether move and detach are permitted, and
 * whether replication statuses may be shown. A bulk action chosen by the user goes through the
 * confirmation modal into Apply, which calls the controller once per selected row and then clears
 * the selection. Row actions either navigate to URLs built here (edit, network, move, delete,
 * create, import) or, for detach, call the controller and then reload the table and the four quota
 * components held in fields.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachines.Components;

public partial class VirtualMachinesGrid
{
	[Inject]
	public IJSRuntime Js { get; set; } = default!;

	[Inject]
	public IconsService IconsService { get; set; } = default!;

	[Inject]
	public NavigationManager NavigationManager { get; set; } = default!;

	[Inject]
	public IVirtualMachinesController VirtualMachinesController { get; set; } = default!;

	[Parameter]
	public int? PackageId { get; set; }

	/// <summary>
	/// True only when no PackageId was supplied.
	/// </summary>
	private bool IsGeneral => !PackageId.HasValue;

	private SimpleTable<VirtualMachineMetaItemUi> _table;
	private VirtualMachinesGridOptions _gridOptions;
	private bool _isShowReplicationStatuses;
	private ConfirmModal<VmActionTypes> _confirmModal;

	/// <summary>
	/// Apply sets this back to None after an action has run.
	/// </summary>
	private VmActionTypes? _selectedAction = VmActionTypes.None;

	private Quota VpsServersNumberQuota;
	private Quota VpsRamQuota;
	private Quota VpsHddQuota;
	private Quota VpsCpuNumberQuota;

	/// <summary>
	/// A new filter object is built on every read; with no PackageId it falls back to package 1.
	/// </summary>
	private VirtualMachinesTablePagedFilter Filter => new()
	{
		PackageId = PackageId ?? 1
	};

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		_gridOptions = await VirtualMachinesController.GetVirtualMachinesGridOptions(PackageId);
	}

	/// <summary>
	/// Returns a flag combination of actions to hide; the default value (no flags) means nothing is
	/// excluded.
	/// </summary>
	private VmActionTypes? GetExcludedActions()
	{
		var exclude = default(VmActionTypes);

		// This is true for a null, 0 or 1 PackageId, and also before the options have loaded; for
		// example, PackageId 1 returns no exclusions.
		if (_gridOptions is null || !(PackageId > 1))
		{
			return exclude;
		}

		if (!_gridOptions.IsPackageActive)
		{
			// An inactive package hides every power and backup action at once, but CreateSnapshot
			// is left available.
			return
				VmActionTypes.StartVm |
				VmActionTypes.ShutdownVm |
				VmActionTypes.TurnOffVm |
				VmActionTypes.Reset |
				VmActionTypes.PauseVm |
				VmActionTypes.ShutdownSaveState |
				VmActionTypes.ShutdownSaveStateAndBackup |
				VmActionTypes.Backup;
		}

		// The checks add up: if start/shutdown and reset are both disallowed, the result is
		// StartVm | ShutdownVm | Reset.
		if (!_gridOptions.IsStartShutdownAllowed)
		{
			exclude |= VmActionTypes.StartVm | VmActionTypes.ShutdownVm;
		}

		if (!_gridOptions.IsPauseResumeAllowed)
		{
			// Losing the pause/resume permission also hides Backup.
			exclude |= VmActionTypes.PauseVm | VmActionTypes.Backup;
		}

		if (!_gridOptions.IsResetAllowed)
		{
			exclude |= VmActionTypes.Reset;
		}

		return exclude;
	}

	private static string BuildCustomerVirtualMachinesPageUrl(int packageId)
	{
		return UrlInfo.BuildUrl(Control.SpaceVPS2016_Index, packageId: packageId);
	}

	private static string BuildVirtualMachineEditUrl(int itemId, int packageId)
	{
		// The id is formatted with the invariant culture so the query string does not depend on
		// the user's locale.
		var query = new QueryParams
		{
			{
				QueryParam.SpaceVPS2016_ItemId, itemId.ToString(System.Globalization.CultureInfo.InvariantCulture)
			}
		};
		return UrlInfo.BuildUrl(Control.SpaceVPS2016_VpcGeneral, packageId: packageId, queryParams: query);
	}

	private static string BuildVirtualMachineNetworkTabUrl(int itemId, int packageId)
	{
		var query = new QueryParams
		{
			{
				QueryParam.SpaceVPS2016_ItemId, itemId.ToString(System.Globalization.CultureInfo.InvariantCulture)
			}
		};
		return UrlInfo.BuildUrl(Control.SpaceVPS2016_VpcNetwork, packageId: packageId, queryParams: query);
	}

	private static string BuildSpaceHomeUrl(int packageId)
	{
		return UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: packageId);
	}

	private void Move(int itemId, int packageId)
	{
		// Move does nothing if the options are not loaded or editing is not allowed.
		if (_gridOptions?.AllowEditAndDetach != true)
		{
			return;
		}

		var query = new QueryParams
		{
			{
				QueryParam.SpaceVPS2016_ItemId, itemId.ToString(System.Globalization.CultureInfo.InvariantCulture)
			}
		};
		NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceVPS2016_VpsToolsMove, packageId: packageId,
			queryParams: query));
	}

	private async Task Delete(int itemId, int packageId)
	{
		// Delete only navigates to the delete page after the browser confirm is accepted; the
		// deletion itself is not performed here.
		if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<VirtualMachinesGrid>(this, "DeleteMessage")))
		{
			return;
		}

		var query = new QueryParams
		{
			{
				QueryParam.SpaceVPS2016_ItemId, itemId.ToString(System.Globalization.CultureInfo.InvariantCulture)
			}
		};

		NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceVPS2016_VpsToolsDelete, packageId: packageId,
			queryParams: query));
	}

	private async Task Detach(int itemId)
	{
		// The user is asked to confirm before the permission check, so a confirmed detach can
		// still end with no effect.
		var confirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize<VirtualMachinesGrid>(this, "DetachConfirm"));
		if (!confirm)
		{
			return;
		}

		if (_gridOptions?.AllowEditAndDetach != true)
		{
			return;
		}

		try
		{
			// The call, the table reload and the quota reload all run inside the table's loading
			// wrapper; a failure in any of them is shown as one error toast.
			await _table.ShowLoading(async () =>
			{
				await VirtualMachinesController.DetachPackageItem(itemId);
				await JsHelper.ToastSuccess(Js);
				await _table.Reload();
				await ReloadQuotas();
			});
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	private async Task CreateVPS()
	{
		// The template-based create page is used whenever at least one VM template exists.
		var isEnabledVpsTemplate = await VirtualMachinesController.AnyVmTemplate();
		var control = isEnabledVpsTemplate
			? Control.SpaceVPS2016_VdcCreateServerByTemplate
			: Control.SpaceVPS2016_VdcCreateServer;

		NavigationManager.NavigateTo(UrlInfo.BuildUrl(control, packageId: PackageId), replace: false);
	}

	private void ShowReplicationStatuses()
	{
		if (_gridOptions?.IsReplicationEnabled != true)
		{
			return;
		}

		// Nothing in this class sets the flag back to false.
		_isShowReplicationStatuses = true;
	}

	private void ImportVM()
	{
		NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceVPS2016_VdcImportServer, packageId: PackageId),
			replace: false);
	}

	private async Task OpenConfirmationModal()
	{
		if (_selectedAction.HasValue)
		{
			await _confirmModal?.OpenModal(_selectedAction.Value);
		}
	}

	private async Task Apply(VmActionTypes selectedAction)
	{
		// Any value not listed, None included, throws NotSupportedException, so the selection is
		// then left unchanged.
		switch (selectedAction)
		{
			case VmActionTypes.StartVm:
				await ChangeVirtualMachineState(VirtualMachineRequestedStateUi.Enabled);
				break;

			case VmActionTypes.ShutdownVm:
				await ChangeVirtualMachineState(VirtualMachineRequestedStateUi.ShuttingDown);
				break;

			case VmActionTypes.TurnOffVm:
				await ChangeVirtualMachineState(VirtualMachineRequestedStateUi.Disabled);
				break;

			case VmActionTypes.Reset:
				await ChangeVirtualMachineState(VirtualMachineRequestedStateUi.Reset);
				break;

			case VmActionTypes.PauseVm:
				await ChangeVirtualMachineState(VirtualMachineRequestedStateUi.Paused);
				break;

			case VmActionTypes.ShutdownSaveState:
				await ChangeVirtualMachineState(VirtualMachineRequestedStateUi.Suspended);
				break;

			case VmActionTypes.ShutdownSaveStateAndBackup:
				await ChangeVirtualMachineState(VirtualMachineRequestedStateUi.SuspendedBackupApp);
				break;

			case VmActionTypes.Backup:
				await ChangeVirtualMachineState(VirtualMachineRequestedStateUi.BackupApp);
				break;

			case VmActionTypes.CreateSnapshot:
				await CreateSnapshot();
				break;

			default:
				throw new NotSupportedException();
		}

		_selectedAction = VmActionTypes.None;

		// Selecting no rows clears the selection after the action has run.
		await _table.SelectWhere(_ => false);
	}

	private async Task ChangeVirtualMachineState(VirtualMachineRequestedStateUi state)
	{
		if (!_table.Selected.Any())
		{
			return;
		}

		try
		{
			// Rows are processed one at a time; the first failure stops the loop, so rows before
			// it keep their new state and later rows are not touched.
			foreach (var item in _table.Selected)
			{
				await VirtualMachinesController.ChangeVirtualMachineState(item.ItemId, state);
			}

			await JsHelper.ToastSuccess(Js);
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	private async Task CreateSnapshot()
	{
		if (!_table.Selected.Any())
		{
			return;
		}

		try
		{
			foreach (var item in _table.Selected)
			{
				// As with the state change, snapshots run in sequence and stop at the first error.
				await VirtualMachinesController.CreateSnapshot(item.ItemId);
			}

			await JsHelper.ToastSuccess(Js);
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	private async Task ReloadQuotas()
	{
		// The quotas are reloaded one after another so that usage reflects the detached item.
		await VpsServersNumberQuota.LoadQuota();
		await VpsRamQuota.LoadQuota();
		await VpsHddQuota.LoadQuota();
		await VpsCpuNumberQuota.LoadQuota();
	}
}
