/*
 * Renders one labelled text box for the email address that a scheduled report task notifies and
 * moves that value between the task's parameter array and the box. SetParameters loads
 * EMAIL_ADDRESS_TO_NOTIFY into the field and re-renders, and GetParameters wraps the edited field
 * as the only parameter. Unlike the web portal URL task, it fills in no default when the stored
 * value is empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
	public class MsCloudAgreementReport : ScheduleTaskBase
	{
		#region Constants

		private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";

		#endregion Constants

		#region Private Fields

		private string _emailAddressToNotify;

		#endregion Private Fields

		#region Public Properties

		public override string TaskId { get; } = "SCHEDULE_TASK_SEND_MS_CLOUD_AGREEMENT_REPORT";

		#endregion Public Properties

		#region Protected Methods

		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			// This uses the same fixed sequence numbering as the URL editor, and the label comes
			// from the localization entry keyed EmailAddressToNotify for this component type.
			__builder.OpenComponent<EditorWithLabel>(0);
			__builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<MsCloudAgreementReport>(this, "EmailAddressToNotify"));
			__builder.AddAttribute(2, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder2)
			{
				__builder2.OpenComponent<TextInput<string>>(3);
				__builder2.AddComponentParameter(4, "Value", _emailAddressToNotify);
				// Each edit only updates the field, and nothing here checks that the text is a
				// valid address, so GetParameters returns it as typed.
				__builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, (string __value) =>
				{
					_emailAddressToNotify = __value;
				}, _emailAddressToNotify));
				__builder2.CloseComponent();
			});
			__builder.CloseComponent();
		}

		#endregion Protected Methods

		#region Public Methods

		public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
		{
			base.SetParameters(parameters);

			// This runs after the base call has taken the array, and an empty stored address is
			// kept as returned, so the box can start blank.
			_emailAddressToNotify = SetStringParameter(EmailAddressToNotify);

			StateHasChanged();
		}

		public override ScheduleTaskParameterInfoUi[] GetParameters()
		{
			// The returned array always holds exactly one entry, keyed EMAIL_ADDRESS_TO_NOTIFY.
			var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);

			var parameters = new ScheduleTaskParameterInfoUi[] { emailAddressToNotify };
			return parameters;
		}

		#endregion Public Methods
	}
}
