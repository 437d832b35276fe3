/*
 * Shows and checks the settings of a scheduled task that can sync IP bans and send a location
 * report, and turns them into and out of a flat list of keyed task parameters. On init,
 * GetOrganizations fills the organization dropdown from the hosted organizations of the menu's
 * default package, with an all-customers entry of value 0 at the top. SetParameters copies stored
 * values into the private fields and asks for a re-render, and the render tree binds each field
 * both ways to its control. GetParameters reads the fields back under the same five keys. Validate
 * sets two flags that the render tree reads to show or hide its two error messages, so those
 * messages stay hidden until Validate has run.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Settings form for the locations IP addresses report task. It covers the organization scope, the
/// two actions (IP ban sync and location report), and where the report is mailed.
/// </summary>
public class LocationsIpAddressesReport : ScheduleTaskBase
{
	/// <summary>
	/// Keys under which each setting is kept in the task parameter list. SetParameters reads them
	/// through these constants, while GetParameters writes the same strings as literals.
	/// </summary>
	public const string EmailToNotify = "EMAIL_ADDRESS_TO_NOTIFY";

	/// <summary>
	/// Boolean key for the last checkbox on the form. Validate does not look at it.
	/// </summary>
	public const string IncludeAllIPAddresses = "INCLUDE_ALL_IP_ADDRESSES";

	/// <summary>
	/// Integer key holding the OrgItemId of the chosen hosted organization, or 0 for the
	/// all-customers entry.
	/// </summary>
	public const string OrganizationItemId = "ORGANIZATION_ITEM_ID";

	/// <summary>
	/// IP_BAN_SYNC and SEND_LOCATION_REPORT are the two action flags, and Validate needs at least
	/// one of them to be true.
	/// </summary>
	public const string IpBanSync = "IP_BAN_SYNC";

	public const string SendLocationReport = "SEND_LOCATION_REPORT";



	/// <summary>
	/// Its Defaults supply the package id that limits which hosted organizations are fetched.
	/// </summary>
	[Inject]
	private MenuSingleton Menu { get; set; }
	
	/// <summary>
	/// Used in this class only to show an error toast when loading organizations fails.
	/// </summary>
	[Inject]
	private IJSRuntime JS { get; set; }

	/// <summary>
	/// Source of the hosted organizations that fill the dropdown.
	/// </summary>
	[Inject]
	private IAzureDashboardController AzureDashboardController { get; set; }



	/// <summary>
	/// Starts at 0, the value of the first dropdown entry, until SetParameters loads a stored
	/// value.
	/// </summary>
	private int _organizationItemId;

	/// <summary>
	/// Validate treats null and empty alike as no address given.
	/// </summary>
	private string _emailAddressToNotify;

	/// <summary>
	/// Only carried between SetParameters and GetParameters. No check in this class depends on it.
	/// </summary>
	private bool _includeAllIPAddresses;

	/// <summary>
	/// Together with _sendLocationReport, this is what Validate checks for the action rule.
	/// </summary>
	private bool _ipBanSync;

	private bool _sendLocationReport;

	/// <summary>
	/// Stays null if the first load in GetOrganizations throws, because the catch block does not
	/// assign it.
	/// </summary>
	private Select2Item[] _organizations;

	/// <summary>
	/// Both flags start true so neither error message shows before Validate first runs.
	/// </summary>
	private bool _actionSelected = true;

	/// <summary>
	/// Set by Validate from the report flag, the notification groups and the address.
	/// </summary>
	private bool _mailFieldsValid = true;



	/// <summary>
	/// Lays out the form from top to bottom: the organization dropdown, the two action checkboxes
	/// with their error, the notification group picker, the address input with its error, and the
	/// include-all checkbox. Each control writes straight back into its field through a change
	/// callback, and none of these callbacks runs validation.
	/// </summary>
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
		__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);

		__builder.AddComponentParameter(1, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "OrganizationItemId", (string)null)));

		__builder.AddComponentParameter(2, "LabelClass", (object)"form-label d-block");

		__builder.AddAttribute(3, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(4);

			__builder2.AddComponentParameter(5, "Class", (object)"styled-as-input");

			__builder2.AddComponentParameter(6, "Items", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IReadOnlyList<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<int>>>(TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<int>((System.Collections.Generic.IEnumerable<TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item>)this._organizations)));

			// No clear option is offered, so the dropdown keeps a chosen value and the field never
			// loses its value through the control.
			__builder2.AddComponentParameter(7, "AllowClear", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));

			__builder2.AddComponentParameter(8, "Multiple", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));

			__builder2.AddComponentParameter(9, "ShowSearch", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));

			// Bound to the field, so a value loaded by SetParameters appears after the re-render
			// that SetParameters requests.
			__builder2.AddComponentParameter(10, "SelectedValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(this._organizationItemId));

			__builder2.AddComponentParameter(11, "SelectedValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>((object)this, __value => {
				_organizationItemId = __value;

				return;
			}, this._organizationItemId))));

			__builder2.CloseComponent();
		}
		));
		__builder.CloseComponent();

		__builder.AddMarkupContent(12, "\r\n");

		__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(13);

		__builder.AddAttribute(14, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(15);

			__builder2.AddComponentParameter(16, "Class", (object)"mr-2");

			__builder2.AddComponentParameter(17, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "IpBanSync", (string)null)));

			__builder2.AddComponentParameter(18, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this._ipBanSync));

			// Checking an action does not hide the action error by itself. The message follows
			// _actionSelected, which only Validate updates.
			__builder2.AddComponentParameter(19, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, __value => {
				_ipBanSync = __value;

				return;
			}, this._ipBanSync))));

			__builder2.CloseComponent();

			__builder2.AddMarkupContent(20, "\r\n    ");

			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(21);

			__builder2.AddComponentParameter(22, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "SendLocationReport", (string)null)));

			__builder2.AddComponentParameter(23, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this._sendLocationReport));

			// As with IP ban sync, this change leaves the action and mail error flags alone until
			// Validate runs again.
			__builder2.AddComponentParameter(24, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, __value => {
				_sendLocationReport = __value;

				return;
			}, this._sendLocationReport))));

			__builder2.CloseComponent();

			__builder2.AddMarkupContent(25, "\r\n    ");

			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CustomValidationStringMessage>(26);

			// Shown when Validate found neither action checked.
			__builder2.AddComponentParameter(27, "IsVisible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!this._actionSelected));

			__builder2.AddComponentParameter(28, "Message", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "SelectActionError", (string)null)));

			__builder2.CloseComponent();
		}
		));
		
		__builder.CloseComponent();

		__builder.AddMarkupContent(29, "\r\n\r\n");

		__builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.NotificationGroups.NotificationGroupsAuthorize>(30);

		__builder.AddAttribute(31, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
			// The group picker is built as child content of NotificationGroupsAuthorize.
			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(32);

			__builder2.AddComponentParameter(33, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "NotificationGroups", (string)null)));

			__builder2.AddAttribute(34, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
				__builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.NotificationGroups.NotificationGroupsSelector>(35);

				__builder3.AddComponentParameter(36, "Multiple", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));

				// NotificationGroupIds is read by Validate for the mail check.
				__builder3.AddComponentParameter(37, "SelectedValues", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int[]>(NotificationGroupIds));

				// Replaces NotificationGroupIds with the whole selected array. That property
				// belongs to the base class and is not among the parameters this class's
				// GetParameters returns.
				__builder3.AddComponentParameter(38, "SelectedValuesChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int[]>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int[]>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int[]>((object)this, __value => {
					NotificationGroupIds = __value;

					return;
				}, NotificationGroupIds))));

				__builder3.CloseComponent();
			}
			));
			__builder2.CloseComponent();
		}
		));
		
		__builder.CloseComponent();

		__builder.AddMarkupContent(39, "\r\n");

		__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(40);

		__builder.AddComponentParameter(41, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "EmailAddressToNotify", (string)null)));

		__builder.AddAttribute(42, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(43);

			// A free text input with no format check. Validate only tests whether it is null or
			// empty.
			__builder2.AddComponentParameter(44, "Value", (object)_emailAddressToNotify);

			__builder2.AddComponentParameter(45, "ValueChanged", (object)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => {
				_emailAddressToNotify = __value;

				return;
			}, _emailAddressToNotify)));

			__builder2.CloseComponent();

			__builder2.AddMarkupContent(46, "\r\n    ");

			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CustomValidationStringMessage>(47);

			// Shown when Validate found the location report on with no notification group and no
			// address.
			__builder2.AddComponentParameter(48, "IsVisible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!this._mailFieldsValid));

			__builder2.AddComponentParameter(49, "Message", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "SelectMailError", (string)null)));

			__builder2.CloseComponent();
		}
		));
		__builder.CloseComponent();

		__builder.AddMarkupContent(50, "\r\n");

		__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(51);

		__builder.AddAttribute(52, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(53);

			__builder2.AddComponentParameter(54, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "IncludeAllIPAddresses", (string)null)));

			__builder2.AddComponentParameter(55, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this._includeAllIPAddresses));

			// Changing this box touches neither validation flag.
			__builder2.AddComponentParameter(56, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, __value => {
				_includeAllIPAddresses = __value;

				return;
			}, _includeAllIPAddresses))));

			__builder2.CloseComponent();
		}
		));
		__builder.CloseComponent();

	}
	#pragma warning restore 1998

	/// <summary>
	/// Fixed identifier of this task type, given to the base class through the override.
	/// </summary>
	public override string TaskId => "SCHEDULE_TASK_LOCATIONS_IP_ADDRESSES_REPORT";


	/// <summary>
	/// Organizations load before the base initialization. GetOrganizations catches its own
	/// exceptions, so a failed load still lets the base initialization run.
	/// </summary>
	protected override async System.Threading.Tasks.Task OnInitializedAsync() {
		await GetOrganizations();

		await base.OnInitializedAsync();
	}

	public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters) {
		// The base call runs before the key lookups below.
		base.SetParameters(parameters);

		// Each helper returns the stored value for one key, typed to match the field it fills.
		_emailAddressToNotify = SetStringParameter(EmailToNotify);

		_includeAllIPAddresses = SetBooleanParameter(IncludeAllIPAddresses);

		// A stored 0 selects the all-customers entry, the first item in the dropdown.
		_organizationItemId = SetIntegerParameter(OrganizationItemId);

		_ipBanSync = SetBooleanParameter(IpBanSync);

		_sendLocationReport = SetBooleanParameter(SendLocationReport);

		// Without this re-render the controls could keep showing their initial values, such as the
		// all-customers entry and unchecked boxes, until some other event redraws the form.
		StateHasChanged();
	}


	/// <summary>
	/// Builds one parameter per field, in a fixed order: address, include-all, organization, IP ban
	/// sync, location report.
	/// </summary>
	public override ScheduleTaskParameterInfoUi[] GetParameters() {
		// These literal keys equal the constants read in SetParameters. Changing one without the
		// other loses that setting when the task is edited.
		ScheduleTaskParameterInfoUi emailAddressToNotifyParam = GetParameter(_emailAddressToNotify, "EMAIL_ADDRESS_TO_NOTIFY");
		ScheduleTaskParameterInfoUi includeAllIPAddressesParam = GetParameter(_includeAllIPAddresses, "INCLUDE_ALL_IP_ADDRESSES");
		ScheduleTaskParameterInfoUi organizationItemIdParam = GetParameter(_organizationItemId, "ORGANIZATION_ITEM_ID");
		ScheduleTaskParameterInfoUi ipBanSyncParam = GetParameter(_ipBanSync, "IP_BAN_SYNC");
		ScheduleTaskParameterInfoUi sendLocationReportParam = GetParameter(_sendLocationReport, "SEND_LOCATION_REPORT");


		// Every setting is returned on each save, whether it was changed or not.
		return new ScheduleTaskParameterInfoUi[5] { emailAddressToNotifyParam, includeAllIPAddressesParam, organizationItemIdParam, ipBanSyncParam, sendLocationReportParam };
	}


	/// <summary>
	/// Both checks run on every call. First, at least one of IP ban sync or location report must be
	/// chosen. Second, a location report needs somewhere to go: at least one notification group or
	/// a non-empty address. When the report is off, the mail fields are not checked at all.
	/// Example: report on, no groups and an empty address gives false.
	/// </summary>
	public override bool Validate() {
		// Example: IP ban sync off and report on gives true, and both off gives false, which shows
		// the select-action error.
		_actionSelected = _ipBanSync || _sendLocationReport;

		// Examples: report on, groups [3] and an empty address gives true. Report on, no groups
		// and the address "x" gives true. Report off with nothing filled in gives true, because
		// the first term already decides the result.
		_mailFieldsValid = !_sendLocationReport || NotificationGroupIds.Any() || !string.IsNullOrEmpty(_emailAddressToNotify);

		// The two error messages read these flags while rendering, so a re-render is needed for
		// them to appear or clear.
		StateHasChanged();

		// Both flags are set before this line. That way both error messages refresh together, even
		// when the first check already fails.
		return _actionSelected && _mailFieldsValid;
	}


	/// <summary>
	/// Fetches the hosted organizations and puts them behind the all-customers entry. On failure it
	/// shows a toast instead of throwing, so the page stays usable with whatever list it already
	/// had.
	/// </summary>
	private async Task GetOrganizations() {
		try {
			// The package comes from the menu defaults. With no package, the id passed is 0.
			var defaults = await Menu.Defaults.Value;
			
			// Each result becomes one entry whose value is its OrgItemId as text and whose label
			// is its Name, matching the integer the dropdown binds to.
			TalleRex.Core.WebPortal.Dto.Organizations.Organization.OrgUi[] orgs = await AzureDashboardController.GetAllHostedOrganizations(defaults.PackageId.GetValueOrDefault(), false);

			// The all-customers entry with value 0 comes first. Union keeps that order and drops
			// later items equal to earlier ones.
			_organizations = new[] { new Select2Item("0", LocalizationHelper.Localize<LocationsIpAddressesReport>(this, "AllCustomers")) }
				.Union(orgs.Select(x => new Select2Item(x.OrgItemId.ToString(), x.Name))).ToArray();
		}
		catch (Exception ex) {
			// Any failure lands here, including one while reading the menu defaults, and the error
			// is shown as a toast.
			await ErrorHelper.ToastError(JS, ex);
		}
	}
}
