/*
 * Renders the editor for the cloud files checkup report scheduled task and moves its five settings
 * between form fields and the schedule's parameter list. On initialization it loads the hosted
 * organizations for the menu's default package into a dropdown, with an all-customers entry at
 * value 0, and then runs the base initialization. SetParameters copies the stored values into
 * private fields by key and re-renders. The inputs write each edit back into those fields through
 * their change callbacks, and GetParameters packs the fields into parameters under the same keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class CloudFilesCheckupReport : ScheduleTaskBase
{
	/// <summary>
	/// Supplies the default package whose id selects which hosted organizations fill the dropdown.
	/// </summary>
	[Inject]
	private MenuSingleton Menu { get; set; }

	/// <summary>
	/// Used only to show the error toast when loading organizations fails.
	/// </summary>
	[Inject] 
	private IJSRuntime JS { get; set; }
	

	[Inject]
	private IAzureDashboardController AzureDashboardController { get; set; }

	public override string TaskId { get; } = "SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT";

	public override bool AllowSetParrametersForNewSchedule { get; } = true;

	/// <summary>
	/// Parameter keys: SetParameters reads and GetParameters writes each value under the same key,
	/// so changing a key on one side alone would lose that value on a round trip.
	/// </summary>
	private const string Email = "EMAIL";
	private const string MaxDefinedLength = "MAX_DEFINED_LENGTH";
	private const string OrganizationItemId = "ORGANIZATION_ITEM_ID";
	private const string SendGlobalReport = "SEND_GLOBAL_REPORT";
	private const string FixAuditPermissions = "FIX_AUDIT_PERMISSIONS";

	/// <summary>
	/// Built by GetOrganizations; it stays null until that call assigns it, and it is not assigned
	/// if loading throws.
	/// </summary>
	private DropdownItem<int>[] _organizations;

	/// <summary>
	/// Form state starts at type defaults (null, 0, false) until SetParameters fills it, and each
	/// input's change callback overwrites its field on every edit.
	/// </summary>
	private string _email;
	private int _maxDefinedLength;
	private int _organizationItemId;
	private bool _sendGlobalReport;
	private bool _fixAuditPermissions;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed constants, unique across the whole method including the
		// nested fragments, because Blazor's diffing matches render frames by them; each position
		// must keep its number.
		builder.OpenComponent<EditorWithLabel>(0);
		builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<CloudFilesCheckupReport>(this, "Email"));
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<TextInput<string>>(3);
			content.AddComponentParameter(4, "Value", _email);
			content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _email = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(6, "\r\n\r\n");

		// The notification group selector is child content of NotificationGroupsAuthorize and
		// binds to the inherited NotificationGroupIds rather than to a field of this class.
		builder.OpenComponent<NotificationGroupsAuthorize>(7);
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<EditorWithLabel>(9);
			content.AddComponentParameter(10, "Label", LocalizationHelper.Localize<CloudFilesCheckupReport>(this, "Label_NotificationGroups"));
			content.AddAttribute(11, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<NotificationGroupsSelector>(12);
				// Multiple selection matches the int[] that the change callback writes back.
				editor.AddComponentParameter(13, "Multiple", true);
				editor.AddComponentParameter(14, "SelectedValues", NotificationGroupIds);
				editor.AddComponentParameter(15, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => NotificationGroupIds = value));
				editor.CloseComponent();
			}));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(16, "\r\n\r\n");

		builder.OpenComponent<EditorWithLabel>(17);
		builder.AddComponentParameter(18, "Label", LocalizationHelper.Localize<CloudFilesCheckupReport>(this, "MaxDefinedLength"));
		builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<NumberInput<int>>(20);
			content.AddComponentParameter(21, "Value", _maxDefinedLength);
			content.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _maxDefinedLength = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(23, "\r\n\r\n");

		builder.OpenComponent<EditorWithLabel>(24);
		builder.AddComponentParameter(25, "Label", LocalizationHelper.Localize<CloudFilesCheckupReport>(this, "OrganizationItemId"));
		builder.AddComponentParameter(26, "LabelClass", "form-label d-block");
		builder.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
		{
			// The selected value is an organization's OrgItemId, or 0 for the all-customers entry;
			// picking an organization with OrgItemId 42 sets _organizationItemId to 42, and
			// GetParameters then sends 42 under ORGANIZATION_ITEM_ID.
			content.OpenComponent<DropdownSelector<int>>(28);
			content.AddComponentParameter(29, "Class", "styled-as-input");
			content.AddComponentParameter(30, "Items", _organizations.ToDropdownSelectorItems());
			content.AddComponentParameter(31, "SelectedValue", _organizationItemId);
			content.AddComponentParameter(32, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _organizationItemId = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(33, "\r\n\r\n");

		builder.OpenComponent<FormGroup>(34);
		builder.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<CheckBox>(36);
			content.AddComponentParameter(37, "Label", LocalizationHelper.Localize<CloudFilesCheckupReport>(this, "SendGlobalReport"));
			content.AddComponentParameter(38, "Checked", _sendGlobalReport);
			content.AddComponentParameter(39, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _sendGlobalReport = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(40, "\r\n\r\n");

		builder.OpenComponent<FormGroup>(41);
		builder.AddAttribute(42, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<CheckBox>(43);
			content.AddComponentParameter(44, "Label", LocalizationHelper.Localize<CloudFilesCheckupReport>(this, "FixAuditPermissions"));
			content.AddComponentParameter(45, "Checked", _fixAuditPermissions);
			content.AddComponentParameter(46, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _fixAuditPermissions = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// The organization load is awaited before the base initialization, so a slow organization
	/// request also delays whatever the base does here.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await GetOrganizations();
		await base.OnInitializedAsync();
	}

	/// <summary>
	/// The base call runs first because the Set*Parameter helpers take only a key and so depend on
	/// what the base stored from this array.
	/// </summary>
	public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
	{
		base.SetParameters(parameters);

		_email = SetStringParameter(Email);
		_maxDefinedLength = SetIntegerParameter(MaxDefinedLength);
		_organizationItemId = SetIntegerParameter(OrganizationItemId);
		_sendGlobalReport = SetBooleanParameter(SendGlobalReport);
		_fixAuditPermissions = SetBooleanParameter(FixAuditPermissions);
		// SetParameters is a public method called directly, not a Blazor parameter update, so the
		// component asks for a re-render to show the loaded values.
		StateHasChanged();
	}

	/// <summary>
	/// Builds one parameter per key from the current field values in a fixed order; values go out
	/// as they stand, so an email that was never loaded or typed is passed as null.
	/// </summary>
	public override ScheduleTaskParameterInfoUi[] GetParameters()
	{
		ScheduleTaskParameterInfoUi email = GetParameter(_email, Email);
		ScheduleTaskParameterInfoUi maxDefinedLength = GetParameter(_maxDefinedLength, MaxDefinedLength);
		ScheduleTaskParameterInfoUi organizationItemId = GetParameter(_organizationItemId, OrganizationItemId);
		ScheduleTaskParameterInfoUi sendGlobalReport = GetParameter(_sendGlobalReport, SendGlobalReport);
		ScheduleTaskParameterInfoUi fixAudit = GetParameter(_fixAuditPermissions, FixAuditPermissions);
		return new[] { email, maxDefinedLength, organizationItemId, sendGlobalReport, fixAudit };
	}

	/// <summary>
	/// Builds the organization dropdown entries; any exception is reported as a toast and not
	/// rethrown, so OnInitializedAsync still goes on to the base initialization.
	/// </summary>
	private async Task GetOrganizations()
	{
		try
		{
			var dropdownItems = new List<DropdownItem<int>>();
			// A menu default without a package id yields 0 through GetValueOrDefault, and that 0
			// is passed on as the package id.
			int packageId = (await Menu.Defaults.Value).PackageId.GetValueOrDefault();
			var orgs = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);
			
			// The localized all-customers entry is added first with value 0, so the field's
			// default of 0 selects it.
			dropdownItems.Add(new DropdownItem<int>(0, LocalizationHelper.Localize<CloudFilesCheckupReport>(this, "AllCustomers")));
			foreach (var org in orgs)
			{
				// Each organization becomes an entry keyed by its OrgItemId and labeled with its
				// Name, in the order the controller returns them.
				dropdownItems.Add(new DropdownItem<int>(org.OrgItemId, org.Name));
			}
			
			_organizations = dropdownItems.ToArray();
		}
		catch (Exception ex)
		{
			// Failures from either the menu default or the controller end here, leaving
			// _organizations unchanged.
			await ErrorHelper.ToastError(JS, ex);
		}
	}

}
