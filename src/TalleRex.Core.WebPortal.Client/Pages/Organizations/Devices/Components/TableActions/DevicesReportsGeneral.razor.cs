/*
 * Blazor component that lets a user pick a device report from a dropdown and have it emailed. At
 * initialisation the dropdown is filled with every DeviceReportType except Universal and the
 * excluded ones, and LocalUsers is shown only to administrators. Picking MissingUpdates or
 * LocalUsers stores the choice in _selectedType and opens the setup dialog. The dialog's confirm
 * handler, ModalClick, sends the stored report to the entered _email and then resets both fields.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;

public partial class DevicesReportsGeneral : ComponentBase
{
	[Inject] public IJSRuntime Js { get; set; } = null!;
	[Inject] public CommonJS CommonJs { get; set; } = null!;
	[Inject] public IDevicesController DevicesController { get; set; } = null!;
	[Inject] public IOrganizationSharedController OrganizationSharedController {get;set;} = null!;
	[Inject] private AuthStateProvider Auth { get; set; } = null!;
	
	/// <summary>
	/// A report type is left out of the dropdown when all of its flag bits fall within this
	/// combined mask.
	/// </summary>
	static readonly DeviceReportType _excluded = 
		DeviceReportType.BitLocker | DeviceReportType.BitLockerKeys | DeviceReportType.StoreApps;
	
	private List<DropdownSelectorItem<DeviceReportType?>> _reportItems = [];

	private ModalDialog _downloadReportSetupDialog = null!;

	private DeviceReportType? _selectedType = DeviceReportType.Universal;
	private string? _email;
	
	protected override async Task OnInitializedAsync()
	{
		// Check if user is administrator
		var user = await Auth.GetCurrentUser();
		// A user counts as administrator when AccountType equals Admin, or when AccountType is
		// null and the role is Administrator.
		var isAdministrator = user.AccountType == (int)PeerPermContext.Admin ||
		                      (user.AccountType == null && user.Role == UserRoleUi.Administrator);

		_reportItems = Enum.GetValues<DeviceReportType>()
			// Skip Universal and excluded reports
			.Where(x => x != DeviceReportType.Universal && !_excluded.HasFlag(x))
			// Skip admin-only reports for non-admins
			.Where(x => isAdministrator || x != DeviceReportType.LocalUsers)
			.Select(x => new DropdownSelectorItem<DeviceReportType?>(x, 
				LocalizationHelper.Localize(x)))
			.ToList();
	}
	
	private async Task OnReportItemSelected(DeviceReportType? deviceReportType)
	{
		await OnDeviceReportItemChanged(deviceReportType);
	}

	private async Task OnDeviceReportItemChanged(DeviceReportType? deviceReportType)
	{
		// The choice is stored before the dialog opens because ModalClick later reads
		// _selectedType to decide which report to send.
		_selectedType = deviceReportType;
		
		//Show the dialog only for reports sent by email
		if (deviceReportType is { } type)
			switch (type)
			{
				case DeviceReportType.MissingUpdates:
				case DeviceReportType.LocalUsers:
					// Any other report type updates the selection but opens no dialog.
					await _downloadReportSetupDialog.OpenDialog();
					break;
			}
	}

	private async Task ModalClick()
	{
		if (_selectedType is { } type)
			switch (type)
			{
				case DeviceReportType.MissingUpdates:
					await MissingUpdatesReport();
					break;
				case DeviceReportType.LocalUsers:
					await DownloadReportsLocalUsersReport();
					break;
			}

		// This reset runs after every confirm, including failed sends, because both send methods
		// catch their own exceptions.
		_email = null;
		_selectedType = DeviceReportType.Universal;
	}

	private async Task MissingUpdatesReport()
	{
		try
		{
			// With no email entered, nothing is sent and no toast appears.
			if (_email is not null)
			{
				await DevicesController.SendMissingUpdatesReport(_email);
				await JsHelper.ToastSuccess(Js);
			}
		}
		catch (Exception ex)
		{
			// The error is shown as a toast and not rethrown, so ModalClick still resets its
			// state.
			await ErrorHelper.ToastError(Js, ex);				
		}
	}

	private async Task DownloadReportsLocalUsersReport()
	{
		try
		{
			if (_email is not null)
			{
				await DevicesController.GenerateAllDevicesLocalUsersReportAndSendEmail(_email);
				await JsHelper.ToastSuccess(Js);
			}
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);				
		}
	}
}
