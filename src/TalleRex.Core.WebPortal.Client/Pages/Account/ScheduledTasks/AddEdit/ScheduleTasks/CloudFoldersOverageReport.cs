/*
 * Renders the editor for the cloud folders overage report scheduled task: an email field, a
 * notification group selector and two checkboxes for shared and personal folders. SetParameters
 * loads four stored values by key into private fields and re-renders, the inputs write edits into
 * those fields, and GetParameters returns them under the same keys. The organization id has no
 * input on this form, so whatever value is read in is written back out unchanged.
 */
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class CloudFoldersOverageReport : ScheduleTaskBase
{
	public override string TaskId { get; } = "SCHEDULE_TASK_CLOUD_FOLDERS_OVERAGE_REPORT";

	public override bool AllowSetParrametersForNewSchedule { get; } = true;

	/// <summary>
	/// Parameter keys shared by SetParameters and GetParameters; a key changed on only one side
	/// would drop that value on a round trip.
	/// </summary>
	private const string Email = "EMAIL";
	private const string IncludeSharedFolders = "INCLUDE_SHARED_FOLDERS";
	private const string IncludePersonalFolders = "INCLUDE_PERSONAL_FOLDERS";
	private const string OrganizationId = "ORGANIZATION_ID";

	/// <summary>
	/// Form state starts at type defaults until SetParameters fills it, and each input's change
	/// callback overwrites its field on every edit.
	/// </summary>
	private string _email;
	private bool _includeSharedFolders;
	private bool _includePersonalFolders;
	/// <summary>
	/// Kept as a string and only passed through: SetParameters reads it and GetParameters returns
	/// it, and no control in BuildRenderTree can change it.
	/// </summary>
	private string _organizationId;

	/// <summary>
	/// Sequence numbers are fixed constants, unique across this method and its nested fragments, so
	/// Blazor's diffing can match frames between renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<EditorWithLabel>(0);
		builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<CloudFoldersOverageReport>(this, "Email"));
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<TextInput<string>>(3);
			content.AddComponentParameter(4, "Value", _email);
			content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _email = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(6, "\r\n\r\n");

		// The selector is child content of NotificationGroupsAuthorize and reads and writes the
		// inherited NotificationGroupIds, allowing several groups to be chosen.
		builder.OpenComponent<NotificationGroupsAuthorize>(7);
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<EditorWithLabel>(9);
			content.AddComponentParameter(10, "Label", LocalizationHelper.Localize<CloudFoldersOverageReport>(this, "Label_NotificationGroups"));
			content.AddAttribute(11, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<NotificationGroupsSelector>(12);
				editor.AddComponentParameter(13, "Multiple", true);
				editor.AddComponentParameter(14, "SelectedValues", NotificationGroupIds);
				editor.AddComponentParameter(15, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => NotificationGroupIds = value));
				editor.CloseComponent();
			}));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(16, "\r\n\r\n");

		// Each checkbox writes straight into its own bool on change; for example, ticking shared
		// folders and leaving personal folders clear makes GetParameters send true and false under
		// the two include keys.
		builder.OpenComponent<FormGroup>(17);
		builder.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<CheckBox>(19);
			content.AddComponentParameter(20, "Label", LocalizationHelper.Localize<CloudFoldersOverageReport>(this, "IncludeSharedFolders"));
			content.AddComponentParameter(21, "Checked", _includeSharedFolders);
			content.AddComponentParameter(22, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _includeSharedFolders = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(23, "\r\n\r\n");

		builder.OpenComponent<FormGroup>(24);
		builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<CheckBox>(26);
			content.AddComponentParameter(27, "Label", LocalizationHelper.Localize<CloudFoldersOverageReport>(this, "IncludePersonalFolders"));
			content.AddComponentParameter(28, "Checked", _includePersonalFolders);
			content.AddComponentParameter(29, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _includePersonalFolders = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// The base call comes first because the Set*Parameter helpers take only a key and depend on
	/// what the base stored from this array.
	/// </summary>
	public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
	{
		base.SetParameters(parameters);

		_email = SetStringParameter(Email);
		_includeSharedFolders = SetBooleanParameter(IncludeSharedFolders);
		_includePersonalFolders = SetBooleanParameter(IncludePersonalFolders);
		_organizationId = SetStringParameter(OrganizationId);
		// Called directly rather than through Blazor's parameter pipeline, so a re-render is
		// requested to show the loaded values.
		StateHasChanged();
	}

	/// <summary>
	/// Returns the four entries in a fixed order, email first and organization id last, each
	/// carrying its field's current value, including null strings.
	/// </summary>
	public override ScheduleTaskParameterInfoUi[] GetParameters()
	{
		ScheduleTaskParameterInfoUi email = GetParameter(_email, Email);
		ScheduleTaskParameterInfoUi includeSharedFolders = GetParameter(_includeSharedFolders, IncludeSharedFolders);
		ScheduleTaskParameterInfoUi includePersonalFolders = GetParameter(_includePersonalFolders, IncludePersonalFolders);
		ScheduleTaskParameterInfoUi organizationId = GetParameter(_organizationId, OrganizationId);
		return new[] { email, includeSharedFolders, includePersonalFolders, organizationId };
	}
}
