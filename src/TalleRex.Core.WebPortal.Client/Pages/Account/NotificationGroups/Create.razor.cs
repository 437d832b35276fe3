/*
 * Blazor page that creates a notification group for the user given by the userId query value. The
 * model is built once at initialization with that user id. On submit the form is validated, the
 * selected recipient ids become peer objects sent to the controller, and a toast reports success
 * or the error. The save-and-exit button returns to the groups index, while the other submit path
 * clears the form for another entry.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups
{
[Authorize]
	[Layout(typeof(MainLayout))]
	[Route("/account/notification-groups/create")]
	public partial class Create
	{
		[Parameter]
		[SupplyParameterFromQuery(Name = "userId")]
		public int UserId { get; set; }
		
		[Parameter]
		[SupplyParameterFromQuery(Name = "id")]
		public int? NotificationGroupId { get; set; }

		[Inject] private INotificationGroupsController Controller { get; set; }
		
		[Inject] private IJSRuntime Js { get; set; }
		[Inject] private NavigationManager NavigationManager { get; set; }

		private NotificationGroupUi _notificationGroup;
		private int[] _recipientsIds = [];
		private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _editForm;
		private bool _isUpdating;
		private SubmitButtonsPanel _buttonsPanel;
		
		protected override async Task OnInitializedAsync()
		{
			// Built here rather than in a field initializer because UserId is only populated from
			// the query once parameters are set, so an initializer would capture 0.
			_notificationGroup = new NotificationGroupUi { UserId = UserId };
			await base.OnInitializedAsync();
		}
		
		private async Task HandleSubmit(EditContext context)
		{
			if (_editForm == null || _notificationGroup == null)
				return;

			if (!await _editForm.Validate())
				return;

			try
			{
				_isUpdating = true;
				// Recipients are held as bare ids while editing and converted at submit into peer
				// objects carrying only Id, so an empty selection sends an empty array.
				_notificationGroup.Recipients = _recipientsIds.Select(id => new NotificationGroupPeerUi { Id = id }).ToArray();
				await Controller.AddNotificationGroup(_notificationGroup);
				await JsHelper.ToastSuccess(Js, this.Localize("NotificationGroupCreatedSuccessfully"));

				if (_buttonsPanel.IsSaveAndExitSubmit)
				{
					NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.NotificationGroups_Index, userId: UserId));
				}
				else
				{
					ResetForm();
				}
			}
			catch (Exception ex)
			{
				await ErrorHelper.ToastError(Js, ex);
			}

			// Placed after the catch so a failed request clears the flag too.
			_isUpdating = false;
		}
		
		private void ResetForm()
		{
			if (_notificationGroup == null)
				return;
			
			// UserId is left as is, so the next group is created for the same user.
			_notificationGroup.Name = null;
			_notificationGroup.Description = null;
			_notificationGroup.Recipients = [];
			_recipientsIds = [];
		}
		
		private void CancelClicked() => 
			NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.NotificationGroups_Index, userId: UserId));
	}
}
