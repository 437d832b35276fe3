/*
 * Renders the editor for the connector auth health monitor scheduled task, with a checkbox for
 * creating a CW ticket and a notification email field, and moves those two values to and from the
 * schedule's parameters by key. SetParameters fills the fields and re-renders, the inputs write
 * edits back into the fields, and GetParameters returns the email entry followed by the ticket
 * entry.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ConnectorAuthHealthMonitor : ScheduleTaskBase
{
	public override string TaskId { get; } = "SCHEDULE_TASK_CONNECTOR_AUTH_HEALTH_MONITOR";

	/// <summary>
	/// Both directions use these keys, so the stored name is the string value, not the constant's
	/// name.
	/// </summary>
	private const string NotifyEmail = "NOTIFY_EMAIL";
	private const string CreateCwTicketParameter = "CREATE_CW_TICKET";
	
	private string _notifyEmail;
	private bool _createCwTicket;

	/// <summary>
	/// The checkbox renders above the email field; sequence numbers stay fixed per position for
	/// Blazor's diffing.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<FormGroup>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<CheckBox>(2);
			content.AddComponentParameter(3, "Label", LocalizationHelper.Localize<ConnectorAuthHealthMonitor>(this, "CreateCwTicket"));
			content.AddComponentParameter(4, "Checked", _createCwTicket);
			content.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _createCwTicket = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(6, "\r\n\r\n");

		builder.OpenComponent<EditorWithLabel>(7);
		builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize<ConnectorAuthHealthMonitor>(this, "NotifyEmail"));
		builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<TextInput<string>>(10);
			content.AddComponentParameter(11, "Value", _notifyEmail);
			content.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _notifyEmail = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}
	
	/// <summary>
	/// The base call runs before the key lookups, which depend on what it stored; StateHasChanged
	/// then shows the loaded values, since this method is called directly.
	/// </summary>
	public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
	{
		base.SetParameters(parameters);
		
		_notifyEmail = SetStringParameter(NotifyEmail);
		_createCwTicket = SetBooleanParameter(CreateCwTicketParameter);
		StateHasChanged();
	}

	/// <summary>
	/// Returns the current field values as they stand, so an email that was never loaded or typed
	/// is passed as null.
	/// </summary>
	public override ScheduleTaskParameterInfoUi[] GetParameters()
	{
		ScheduleTaskParameterInfoUi notifyEmail = GetParameter(_notifyEmail, NotifyEmail);
		ScheduleTaskParameterInfoUi createTicket = GetParameter(_createCwTicket, CreateCwTicketParameter);
		return new[] { notifyEmail, createTicket };
	}
}
