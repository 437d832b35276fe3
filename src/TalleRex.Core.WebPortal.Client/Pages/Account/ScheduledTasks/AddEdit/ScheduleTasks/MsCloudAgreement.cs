/*
 * Renders one labelled text box for a scheduled task's web portal URL and moves that value between
 * the task's parameter array and the box. SetParameters fills the box from the stored
 * WEB_PORTAL_URL value and falls back to the app's base URI when it is empty. GetParameters
 * returns the edited value as a one-element array.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
	public class MsCloudAgreement : ScheduleTaskBase
	{
		#region Constants

		private const string WebPortalUrl = "WEB_PORTAL_URL";

		#endregion Constants

		#region Private Fields

		private string _webPortalUrl;

		#endregion Private Fields

		#region Public Properties

		[Inject] private NavigationManager Nav { get; set; }
		public override string TaskId { get; } = "SCHEDULE_TASK_SEND_MS_CLOUD_AGREEMENT";

		public override bool AllowSetParrametersForNewSchedule { get; } = true;

		#endregion Public Properties

		#region Protected Methods

		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			// The sequence numbers 0 to 5 are fixed literals so that Blazor's diffing can match
			// frames between renders, so keep them constant and unique when adding controls.
			__builder.OpenComponent<EditorWithLabel>(0);
			__builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<MsCloudAgreement>(this, "WebPortalUrl"));
			__builder.AddAttribute(2, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder2)
			{
				__builder2.OpenComponent<TextInput<string>>(3);
				__builder2.AddComponentParameter(4, "Value", _webPortalUrl);
				// Typing writes straight to the field, and passing this as the receiver makes
				// Blazor re-render this component after each change.
				__builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, (string __value) =>
				{
					_webPortalUrl = __value;
				}, _webPortalUrl));
				__builder2.CloseComponent();
			});
			__builder.CloseComponent();
		}

		#endregion Protected Methods

		#region Public Methods

		public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
		{
			// The base call comes first because SetStringParameter is given only the key, not the
			// array.
			base.SetParameters(parameters);

			_webPortalUrl = SetStringParameter(WebPortalUrl);
			// A null or empty stored value defaults to Nav.BaseUri, the app's absolute base
			// address.
			if (string.IsNullOrEmpty(_webPortalUrl))
			{
				_webPortalUrl = Nav.BaseUri;
			}

			// Requests a re-render so that the text box shows the value just loaded or defaulted.
			StateHasChanged();
		}

		public override ScheduleTaskParameterInfoUi[] GetParameters()
		{
			// Whatever is left in the box, including an empty string, is sent back under
			// WEB_PORTAL_URL as the array's only entry.
			var webPortalUrl = GetParameter(_webPortalUrl, WebPortalUrl);

			var parameters = new ScheduleTaskParameterInfoUi[] { webPortalUrl };
			return parameters;
		}

		#endregion Public Methods
	}
}
