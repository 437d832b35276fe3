/*
 * A Blazor component renders an Actions button whose dropdown lists every ActionTypes value except
 * None, and applies the chosen action to the selected accounts of one organization item. Picking
 * an option closes the dropdown, then SubmitAction checks that accounts are selected and
 * PerformAction dispatches. Sync and unsync call the security groups controller once per account.
 * Set location only opens a dialog, whose OK button later runs SetLocation through the cascaded
 * BackgroundActions. After the first render a JavaScript click-outside handler is registered with
 * a .NET reference, and DisposeAsync releases both.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups
{
    public class SecurityGroupsActions : ComponentBase, IAsyncDisposable
    {
        #region Private fields

        /// <summary>
        /// Dropping None leaves only real actions in the menu, in the order Enum.GetValues returns
        /// them, which is by underlying value.
        /// </summary>
        private static readonly ActionTypes[] AvailableActions = Enum.GetValues<ActionTypes>()
            .Where(a => a != ActionTypes.None)
            .ToArray();

        /// <summary>
        /// Holds the option picked last; PerformAction switches on it, and None or any value
        /// outside the three handled cases does nothing.
        /// </summary>
        private ActionTypes? _selectedActionKey = ActionTypes.None;

        /// <summary>
        /// Captured from the rendered SetLocationDialog, so it stays null until the first render;
        /// PerformAction checks it before opening the dialog and SetLocation reads its
        /// SelectedLocationKey.
        /// </summary>
        private SetLocationDialog? _setLocationDialog;

        /// <summary>
        /// Shared by all three actions: while true the trigger is disabled, its label becomes a
        /// spinner and OnClickOutside leaves the menu alone.
        /// </summary>
        private bool _isActionActive;

        private bool _isOpen;
        /// <summary>
        /// Set first in DisposeAsync so OnAfterRenderAsync can tell that disposal happened while
        /// the JS handler was still being created.
        /// </summary>
        private bool _isDisposed;
        private ElementReference _actionsDropdown;
        /// <summary>
        /// Both this handler and the .NET reference below are created together after the first
        /// render and released in DisposeAsync.
        /// </summary>
        private IJSObjectReference? _clickOutsideHandler;
        private DotNetObjectReference<SecurityGroupsActions>? _dotNetRef;

        #endregion

        #region Parameters

        [Parameter, EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter, EditorRequired]
        public int PackageId { get; set; }

        [Parameter]
        public ExchangeAccountUi[]? SelectedItems { get; set; }

        [Parameter]
        public EventCallback OnRefreshTableRequired { get; set; }

        /// <summary>
        /// Must be cascaded by an ancestor, because SetLocation dereferences it without a null
        /// check.
        /// </summary>
        [CascadingParameter]
        private BackgroundActions BackgroundActions { get; set; } = null!;

        #endregion

        #region Inject

        [Inject]
        private IInnerJS<SecurityGroupsActions> Js { get; set; } = null!;

        [Inject]
        private IOrganizationSharedController SharedController { get; set; } = null!;

        [Inject]
        private ISecurityGroupsController SecurityGroupsController { get; set; } = null!;

        [Inject]
        private CommonJS CommonJs { get; set; } = null!;

        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "actions-root");
            // This root div, which wraps both the trigger and the popup, is the element
            // OnAfterRenderAsync hands to the click-outside handler.
            builder.AddElementReferenceCapture(2, value => _actionsDropdown = value);

            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "type", "button");
            builder.AddAttribute(5, "class", "actions-trigger");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDropdown));
            // Disabling the trigger while an action runs keeps a second action from starting on
            // top of the first.
            builder.AddAttribute(7, "disabled", _isActionActive);

            if (_isActionActive)
            {
                builder.OpenComponent<Spinner>(8);
                builder.AddComponentParameter(9, "CustomLabel",
                    LocalizationHelper.Localize<SecurityGroupsActions>(this, "ActionIsApplying"));
                builder.CloseComponent();
            }
            else
            {
                builder.AddContent(10, LocalizationHelper.Localize<SecurityGroupsActions>(this, "Actions"));
                builder.OpenElement(11, "i");
                // The arrow icon gains the rotate-180 class only while the popup is open.
                builder.AddAttribute(12, "class", "brilalin-arrow-down " + (_isOpen ? "rotate-180" : ""));
                builder.CloseElement();
            }

            builder.CloseElement();

            // The popup is removed from the tree entirely when closed, not hidden.
            if (_isOpen)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "actions-popup");
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "actions-list");

                foreach (var action in AvailableActions)
                {
                    builder.OpenElement(17, "div");
                    builder.AddAttribute(18, "class", "actions-option");
                    builder.AddAttribute(19, "onclick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => RunAction(action)));
                    builder.AddContent(20, LocalizationHelper.Localize(action));
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();

            // The dialog is always rendered, outside the root div, so its reference exists before
            // SetLocation is chosen; its OK button runs SetLocation.
            builder.OpenComponent<SetLocationDialog>(21);
            builder.AddComponentParameter(22, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(23, "OnOkButtonClick", EventCallback.Factory.Create(this, SetLocation));
            builder.AddComponentReferenceCapture(24, value => _setLocationDialog = (SetLocationDialog)value);
            builder.CloseComponent();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Element references are only valid after rendering, so registration waits for the
            // first render and happens once.
            if (firstRender && !_isDisposed)
            {
                _dotNetRef = DotNetObjectReference.Create(this);
                _clickOutsideHandler = await CommonJs.InitMenuClickOutside(_actionsDropdown, false, _dotNetRef);
                // If DisposeAsync ran during the await it found no handler yet, so calling it
                // again releases the handler and reference just created.
                if (_isDisposed)
                {
                    await DisposeAsync();
                }
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Invoked from JavaScript rather than a Blazor event, so StateHasChanged is needed to
        /// re-render; the menu stays open while an action runs.
        /// </summary>
        [JSInvokable]
        public void OnClickOutside()
        {
            if (_isOpen && !_isActionActive)
            {
                _isOpen = false;
                StateHasChanged();
            }
        }

        public async ValueTask DisposeAsync()
        {
            _isDisposed = true;

            // A JSDisconnectedException means the browser side is already gone, so it is ignored
            // and cleanup continues.
            if (_clickOutsideHandler is not null)
            {
                try
                {
                    await _clickOutsideHandler.InvokeVoidAsync("dispose");
                    await _clickOutsideHandler.DisposeAsync();
                }
                catch (JSDisconnectedException)
                {
                }
                // Clearing the field makes a repeated DisposeAsync skip the JS calls.
                _clickOutsideHandler = null;
            }

            _dotNetRef?.Dispose();
        }

        #region Methods

        private void ToggleDropdown()
        {
            _isOpen = !_isOpen;
        }

        private async Task RunAction(ActionTypes action)
        {
            // The action is stored before ApplyAction because PerformAction reads the field, and
            // closing first hides the popup when the event re-renders.
            _selectedActionKey = action;
            _isOpen = false;
            await ApplyAction();
        }

        private async Task ApplyAction()
        {
            // Anything escaping SubmitAction, such as a failure while opening the dialog, becomes
            // an error toast instead of an unhandled exception.
            try
            {
                await SubmitAction();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task SubmitAction()
        {
            // A null or empty selection only shows the NoUsersSelected toast; no action runs.
            if (SelectedItems is { Length: > 0 })
            {
                await PerformAction();
            }
            else
            {
                await JsHelper.ToastError(Js,
                    LocalizationHelper.Localize<SecurityGroupsActions>(this, "NoUsersSelected"));
            }
        }

        private async Task PerformAction()
        {
            switch (_selectedActionKey)
            {
                // Set location completes in two steps: this opens the dialog, and the update
                // itself happens in SetLocation when OK is clicked.
                case ActionTypes.SetLocation:
                    if (_setLocationDialog != null)
                    {
                        await _setLocationDialog.OpenSetLocationDialog();
                    }
                    break;

                case ActionTypes.SyncGroup:
                    await SyncGroups();
                    break;

                case ActionTypes.UnsyncGroup:
                    await UnsyncGroups();
                    break;
            }
        }

        private async Task SyncGroups()
        {
            // SubmitAction has already rejected a null selection, so this guard only repeats that
            // check.
            if (SelectedItems is not null)
            {
                _isActionActive = true;

                await JsHelper.ToastInfo(Js, LocalizationHelper.Localize<SecurityGroupsActions>(this, "ActionIsApplying"));

                // Each group is handled on its own, so one failure shows an error toast and the
                // loop continues; the success toast appears afterwards only if every call
                // succeeded.
                var failed = false;
                foreach (var item in SelectedItems)
                {
                    try
                    {
                        await SecurityGroupsController.SyncGroup(OrgItemId, item.AccountId);
                    }
                    catch (Exception ex)
                    {
                        failed = true;
                        await ErrorHelper.ToastError(Js, ex);
                    }
                }

                // Reset after the loop whatever the outcome, since per-item failures are caught
                // inside it.
                _isActionActive = false;

                if (!failed)
                {
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<SecurityGroupsActions>(this, "Success.Action"));
                }
            }
        }

        private async Task UnsyncGroups()
        {
            if (SelectedItems is not null)
            {
                _isActionActive = true;

                await JsHelper.ToastInfo(Js, LocalizationHelper.Localize<SecurityGroupsActions>(this, "ActionIsApplying"));

                // Same per-item pattern as SyncGroups: failures are toasted individually, and
                // success is reported only when none occurred.
                var failed = false;
                foreach (var item in SelectedItems)
                {
                    try
                    {
                        await SecurityGroupsController.UnsyncGroup(OrgItemId, item.AccountId);
                    }
                    catch (Exception ex)
                    {
                        failed = true;
                        await ErrorHelper.ToastError(Js, ex);
                    }
                }

                _isActionActive = false;

                if (!failed)
                {
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<SecurityGroupsActions>(this, "Success.Action"));
                }
            }
        }

        /// <summary>
        /// Runs from the dialog's OK button without going through SubmitAction, so a null selection
        /// skips the update but still refreshes the table.
        /// </summary>
        private async Task SetLocation()
        {
            _isActionActive = true;
            await JsHelper.ToastInfo(Js, LocalizationHelper.Localize<SecurityGroupsActions>(this, "ActionIsApplying"));

            try
            {
                if (SelectedItems is not null)
                {
                    await BackgroundActions.RunActionAsync(async () =>
                    {
                        // With no location chosen the key is null and -1 is sent; a key of "12"
                        // sends 12, while a non-numeric key makes int.Parse throw inside the
                        // lambda.
                        await SharedController.SetLocationForMultipleAccounts(
                            SelectedItems.Select(s => s.AccountId).ToArray(),
                            _setLocationDialog?.SelectedLocationKey == null
                                ? -1
                                : int.Parse(_setLocationDialog.SelectedLocationKey),
                            OrgItemId);
                    },
                    LocalizationHelper.Localize<SecurityGroupsActions>(this, "Init.SetLocation"),
                    LocalizationHelper.Localize<SecurityGroupsActions>(this, "Success.SetLocation"),
                    LocalizationHelper.Localize<SecurityGroupsActions>(this, "Error.SetLocation"));
                }

                // The table is refreshed once after the background call returns, for all selected
                // accounts together.
                await RefreshTableIfRequired();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            // Reached after both success and a caught failure, so the spinner always clears unless
            // the error toast itself throws.
            _isActionActive = false;
        }

        private async Task RefreshTableIfRequired()
        {
            // Invoking only when a handler is bound skips a pointless re-render when no parent
            // listens.
            if (OnRefreshTableRequired.HasDelegate)
            {
                await OnRefreshTableRequired.InvokeAsync();
            }
        }

        #endregion
    }
}
