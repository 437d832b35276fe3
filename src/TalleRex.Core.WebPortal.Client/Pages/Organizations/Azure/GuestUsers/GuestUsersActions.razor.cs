/*
 * Renders a dropdown of bulk actions for the selected guest users, plus a dialog that shows
 * per-user results. Picking a value calls OnActionSelected, which runs ApplyAction. ApplyAction
 * clears the parent's messages, checks that users are selected, and runs the chosen action through
 * DoAction against the guest users controller. After a successful run it asks the parent to clear
 * the selection and refresh the table. _isActionActive blocks overlapping runs and drives the
 * dropdown's loading state, and _actionBulkResult carries the controller's results to the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;

public class GuestUsersActions : ComponentBase
{
	[Parameter] 
	public GuestUserUi[] SelectedUsers { get; set; }
	[Parameter] 
	public EventCallback<GuestUserUi[]> SelectedUsersChanged { get; set; }
	[Parameter] [EditorRequired]
	public int OrgItemId { get; set; }
	[Parameter]
	public EventCallback<MessageEventArgs> OnActionMessage { get; set; }
	[Parameter]
	public EventCallback OnRefreshTableRequired { get; set; }
	[Parameter]
	public EventCallback OnClearSelectedItemsRequired { get; set; }
	[Inject]
	private IJSRuntime Js { get; set; }
	[Inject] 
	private IAzureGuestUsersController GuestUsersController { get; set; }
	
	[Inject] 
	private IStringLocalizer<GuestUsersActions> L { get; set; }

	/// <summary>
	/// True only while ApplyAction is running an action; new selections are ignored and the
	/// dropdown shows its loading text.
	/// </summary>
	private bool _isActionActive;
	/// <summary>
	/// Set to null before each run, so the dialog opens only for results from the current run.
	/// </summary>
	private BulkResult[] _actionBulkResult;
	/// <summary>
	/// Filled by the reference capture in BuildRenderTree, so it is null until the component first
	/// renders.
	/// </summary>
	private ActionResultDialog _actionResultDialog;
	/// <summary>
	/// Nullable to match the dropdown's value type; SelectedUserActionType reads null as None.
	/// </summary>
	private GuestUsersActionsType? _selectedActionKey = GuestUsersActionsType.None;

	private async Task OnActionSelected(GuestUsersActionsType? action)
	{
		// Blocks a second action from starting while one is still in progress.
		if (_isActionActive)
		{
			return;
		}
		
		_selectedActionKey = action ?? GuestUsersActionsType.None;
		
		// Picking None, which is also the reset value, does nothing.
		if (SelectedUserActionType == GuestUsersActionsType.None)
		{
			return;
		}
		
		try
		{
			await ApplyAction();
		}
		finally
		{
			// Runs even if the action throws, so the dropdown always returns to None and the same
			// action can be picked again.
			_selectedActionKey = GuestUsersActionsType.None;
			StateHasChanged();
		}
	}
	
	private async Task ApplyAction()
	{
		// clear any pending messages
		if (OnActionMessage.HasDelegate)
			await OnActionMessage.InvokeAsync(new MessageEventArgs(){ Type = MessageType.ClearAll });
		
		// A null or empty selection falls through to the warning below.
		if (SelectedUsers is { Length: > 0 })
		{
			_isActionActive = true;
			_actionBulkResult = null;
			
			try
			{
				// do action and break if failed
				if (!await DoAction())
					return;
				
				// clear selected items
				if (OnClearSelectedItemsRequired.HasDelegate)
					await OnClearSelectedItemsRequired.InvokeAsync();
				
				// refresh table if it's required
				await RefreshTableIfRequired();
			}
			finally
			{
				// Cleared before the dialog opens. When DoAction returns false, the early return
				// skips both the cleanup callbacks and the dialog.
				_isActionActive = false;
			}
			
			// show operation action bulk result dialog
			if (_actionBulkResult is { Length: > 0 })
				_actionResultDialog.OpenDialog();
		}
		else
		{
			if (OnActionMessage.HasDelegate)
				await OnActionMessage.InvokeAsync(new MessageEventArgs()
				{
					Type = MessageType.Warning,
					Message = L["NoOneUserSelected"]
				});
		}
	}
	
	/// <summary>
	/// Returns false when the user cancels a confirmation or the action is not handled, so
	/// ApplyAction skips clearing the selection and refreshing the table.
	/// </summary>
	private async Task<bool> DoAction()
	{
		switch (SelectedUserActionType)
		{
			case GuestUsersActionsType.Delete:
				return await DeleteUsers(SelectedUsers);
			case GuestUsersActionsType.Disable:
				return await DisableUsers(SelectedUsers);
			case GuestUsersActionsType.Enable:
				// Enable has no confirmation step and counts as success once the controller call
				// completes.
				await EnableUsers(SelectedUsers);
				return true;
			case GuestUsersActionsType.None:
				await OnActionMessage.InvokeAsync(new MessageEventArgs(MessageType.Warning, L["Select Action"]));
				return false;
			default:
				await OnActionMessage.InvokeAsync(new MessageEventArgs(MessageType.Info, L["Action is Not implemented yet"]));
				return false;
		}
	}
	
	private async Task<bool> DisableUsers(GuestUserUi[] selectedUsers)
	{
		// The second argument is passed to JsHelper.Confirm alongside the localized prompt.
		// Declining returns false before any controller call.
		var confirmed = await JsHelper.Confirm(Js, L["ConfirmDisable"], "brilalin-lock");
		
		if (!confirmed)
			return false;
		
		// The spinner is disposed in the finally block when it is not null, whether or not the
		// controller call throws.
		var spinner = await JsHelper.ShowSpinner(Js, L["ActionInProgress"]);
		
		try
		{
			// The success message follows any completed call; per-user outcomes are in the bulk
			// result that the dialog shows.
			_actionBulkResult = await GuestUsersController.DisableGuestUsers(selectedUsers, OrgItemId);
			await OnActionMessage.InvokeAsync(new MessageEventArgs(MessageType.Success, L["Action is applied to all selected users"]));
		
			return true;
		}
		finally
		{
			if (spinner is not null) 
				await spinner.DisposeAsync();
		}
	}
	
	private async Task EnableUsers(GuestUserUi[] selectedUsers)
	{
		var spinner = await JsHelper.ShowSpinner(Js, L["ActionInProgress"]);
		
		try
		{
			_actionBulkResult = await GuestUsersController.EnableGuestUsers(selectedUsers, OrgItemId);
			await OnActionMessage.InvokeAsync(new MessageEventArgs(MessageType.Success, L["Action is applied to all selected users"]));
		}
		finally
		{
			if (spinner is not null) 
				await spinner.DisposeAsync();
		}
	}
	
	private async Task<bool> DeleteUsers(GuestUserUi[] selectedUsers)
	{
		// Same confirm, spinner and bulk-result pattern as DisableUsers, using the delete prompt.
		var confirmed = await JsHelper.Confirm(Js, L["ConfirmDelete"], "brilalin-trash");
		
		if (!confirmed)
			return false;
		
		var spinner = await JsHelper.ShowSpinner(Js, L["ActionInProgress"]);
		
		try
		{
			_actionBulkResult = await GuestUsersController.DeleteGuestUsers(selectedUsers, OrgItemId);
			await OnActionMessage.InvokeAsync(new MessageEventArgs(MessageType.Success, L["Action is applied to all selected users"]));
		
			return true;
		}
		finally
		{
			if (spinner is not null) 
				await spinner.DisposeAsync();
		}
	}

	private GuestUsersActionsType SelectedUserActionType => _selectedActionKey ?? GuestUsersActionsType.None;
	
	/// <summary>
	/// Each of the three implemented actions triggers a refresh; any other value does nothing.
	/// </summary>
	private async Task RefreshTableIfRequired()
	{
		switch (SelectedUserActionType)
		{
			case GuestUsersActionsType.Delete:
			case GuestUsersActionsType.Enable:
			case GuestUsersActionsType.Disable:
				if (OnRefreshTableRequired.HasDelegate)
					await OnRefreshTableRequired.InvokeAsync();
				break;
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "guest-users-bulk-actions");
		builder.OpenComponent<EnumDropdownSelector<GuestUsersActionsType>>(2);
		builder.AddComponentParameter(3, "Class", "guest-users-action-selector");
		builder.AddComponentParameter(4, "Value", _selectedActionKey);
		// Routes each dropdown choice to OnActionSelected, which resets the value to None
		// afterwards.
		builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<GuestUsersActionsType?>(this, OnActionSelected));
		builder.AddComponentParameter(6, "IsLoading", _isActionActive);
		builder.AddComponentParameter(7, "LoadingText", (string)L["ActionIsApplying"]);
		builder.AddComponentParameter(8, "HideCheckmarks", false);
		builder.CloseComponent();
		builder.CloseElement();
		
		builder.OpenComponent<ActionResultDialog>(9);
		builder.AddComponentParameter(10, "ActionBulkResult", _actionBulkResult);
		// Captures the dialog instance so ApplyAction can call OpenDialog on it after a run that
		// produced results.
		builder.AddComponentReferenceCapture(11, value => _actionResultDialog = (ActionResultDialog)value);
		builder.CloseComponent();
	}
}
