/*
 * Renders the settings form for a mailing-list sync schedule task, with up to three list
 * checkboxes plus a notification email, and converts them to and from ten stored parameters.
 * SetParametersAsync first awaits the current user's list policy and then fills the fields.
 * BuildRenderTree shows a list's checkbox only when that policy enables the list. GetParameters
 * writes each list's use flag from the form and its name and ID from the policy when one is
 * loaded. When the policy can't be loaded, an error toast is shown and, with no policy held, only
 * the email field renders.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class MailchimpSync : ScheduleTaskBase
{
	private const string List1Use = "LIST1_USE";
	private const string List1Id = "LIST1_ID";
	private const string List1Name = "LIST1_NAME";
	private const string List2Use = "LIST2_USE";
	private const string List2Id = "LIST2_ID";
	private const string List2Name = "LIST2_NAME";
	private const string List3Use = "LIST3_USE";
	private const string List3Id = "LIST3_ID";
	private const string List3Name = "LIST3_NAME";
	private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";

	public override string TaskId { get; } = "SCHEDULE_TASK_MAILCHIMP_SYNC";
	public override bool AllowSetParrametersForNewSchedule { get; } = true;

	/// <summary>
	/// Supplies the defaults from which the current user ID is read; in this class JS is used only
	/// to show error toasts.
	/// </summary>
	[Inject] private MenuSingleton Menu { get; set; }
	[Inject] private IJSRuntime JS { get; set; }
	[Inject] private ITalleRexPoliciesController TalleRexPoliciesController { get; set; }

	/// <summary>
	/// Null until the policy loads, and it keeps its previous value if a load fails; both rendering
	/// and GetParameters handle the null case.
	/// </summary>
	private MailchimpPolicyUi _mailchimpPolicy;
	private bool _list1Use;
	private bool _list2Use;
	private bool _list3Use;

	private string _emailAddressToNotify;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// A null policy yields false, so no list checkbox renders. A list disabled in the policy
		// is hidden, but its use flag is still saved by GetParameters.
		if (_mailchimpPolicy?.List1.UseList ?? false)
		{
			builder.OpenComponent<FormGroup>(0);
			builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<CheckBox>(2);
				content.AddComponentParameter(3, "Label", LocalizeMailchimpList(_mailchimpPolicy?.List1));
				content.AddComponentParameter(4, "Checked", _list1Use);
				content.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _list1Use = value));
				content.CloseComponent();
			}));
			builder.CloseComponent();
		}

		if (_mailchimpPolicy?.List2.UseList ?? false)
		{
			builder.OpenComponent<FormGroup>(6);
			builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<CheckBox>(8);
				content.AddComponentParameter(9, "Label", LocalizeMailchimpList(_mailchimpPolicy?.List2));
				content.AddComponentParameter(10, "Checked", _list2Use);
				content.AddComponentParameter(11, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _list2Use = value));
				content.CloseComponent();
			}));
			builder.CloseComponent();
		}

		if (_mailchimpPolicy?.List3.UseList ?? false)
		{
			builder.OpenComponent<FormGroup>(12);
			builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<CheckBox>(14);
				content.AddComponentParameter(15, "Label", LocalizeMailchimpList(_mailchimpPolicy?.List3));
				content.AddComponentParameter(16, "Checked", _list3Use);
				content.AddComponentParameter(17, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _list3Use = value));
				content.CloseComponent();
			}));
			builder.CloseComponent();
		}

		builder.OpenComponent<EditorWithLabel>(18);
		builder.AddComponentParameter(19, "Label", LocalizationHelper.Localize<MailchimpSync>(this, "EmailAddressToNotify"));
		builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<TextInput<string>>(21);
			content.AddComponentParameter(22, "Value", _emailAddressToNotify);
			content.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailAddressToNotify = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
	{
		base.SetParameters(parameters);
		// The policy is awaited before the fields are set, so the checkboxes it controls exist by
		// the time StateHasChanged renders them.
		await GetMailchimpPolicySettings();

		_list1Use = SetBooleanParameter(List1Use);
		_list2Use = SetBooleanParameter(List2Use);
		_list3Use = SetBooleanParameter(List3Use);
		_emailAddressToNotify = SetStringParameter(EmailAddressToNotify);

		StateHasChanged();
	}

	public override ScheduleTaskParameterInfoUi[] GetParameters()
	{
		var list1Use = GetParameter(_list1Use, List1Use);
		// A list's name and ID are taken from the current policy rather than from the stored
		// parameters. If the policy failed to load, the stored values are kept.
		var list1Name = GetParameter(_mailchimpPolicy != null ? _mailchimpPolicy.List1.ListName : SetStringParameter(List1Name), List1Name);
		var list1Guid = GetParameter(_mailchimpPolicy != null ? _mailchimpPolicy.List1.ListId : SetStringParameter(List1Id), List1Id);

		var list2Use = GetParameter(_list2Use, List2Use);
		var list2Name = GetParameter(_mailchimpPolicy != null ? _mailchimpPolicy.List2.ListName : SetStringParameter(List2Name), List2Name);
		var list2Guid = GetParameter(_mailchimpPolicy != null ? _mailchimpPolicy.List2.ListId : SetStringParameter(List2Id), List2Id);

		var list3Use = GetParameter(_list3Use, List3Use);
		var list3Name = GetParameter(_mailchimpPolicy != null ? _mailchimpPolicy.List3.ListName : SetStringParameter(List3Name), List3Name);
		var list3Guid = GetParameter(_mailchimpPolicy != null ? _mailchimpPolicy.List3.ListId : SetStringParameter(List3Id), List3Id);

		var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);

		// Each list contributes its use flag, name and ID in that order, followed by the email
		// address, for ten entries in all.
		return new[] { 
			list1Use, list1Name, list1Guid,
			list2Use, list2Name, list2Guid,
			list3Use, list3Name, list3Guid,
			emailAddressToNotify
		};
	}

	private async Task GetMailchimpPolicySettings()
	{
		try
		{
			// GetValueOrDefault turns a missing user ID into 0, which is passed on unchanged to
			// the policy request.
			var userId = (await Menu.Defaults.Value).UserId.GetValueOrDefault();
			_mailchimpPolicy = await TalleRexPoliciesController.GetMailchimpPolicySettings(userId);
		}
		catch (Exception exc)
		{
			// Any exception from reading the defaults or from the request is reported as a toast
			// and swallowed, leaving _mailchimpPolicy unchanged so the form still renders.
			await ErrorHelper.ToastError(JS, exc);
		}
	}

	private string LocalizeMailchimpList(MembersListItemUi listItem)
	{
		// Builds a fixed label rather than looking one up through LocalizationHelper. For example,
		// name Clients and ID a1 give Sync List 'Clients' (a1), and a null item gives Sync List ''
		// ().
		return $"Sync List '{listItem?.ListName}' ({listItem?.ListId})";
	}
}
