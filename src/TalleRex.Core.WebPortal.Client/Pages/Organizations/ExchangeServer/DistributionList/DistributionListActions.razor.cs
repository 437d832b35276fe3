/*
 * Renders an action picker for the selected distribution lists: a dropdown of ActionTypes, an
 * Apply button, a set-location dialog and a journaling dialog. Apply does not run an action
 * itself. It opens the dialog that matches the chosen action, and that dialog's OK callback sends
 * the request through the cascaded BackgroundActions. The journaling quota check at initialization
 * decides whether Journaling is offered in the dropdown. The journaling dialog writes its rule id
 * and scope back into fields that the journaling request later reads.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;

public class DistributionListActions : ComponentBase
{
    [Parameter][EditorRequired] public int OrgItemId { get; set; }
    [Parameter][EditorRequired] public int PackageId { get; set; }
    [Parameter] public EventCallback<MessageEventArgs> OnActionMessage { get; set; }
    [Parameter] public DistributionListRow[]? SelectedItems { get; set; }
    [Parameter] public EventCallback OnRefreshTableRequired { get; set; }

    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; } = default!;
    [Inject] private IExchangeServerDistributionListController ActionsController { get; set; } = default!;
    [Inject] private IExchangeOnlineSharedController SharedController { get; set; } = default!;
    [Inject] private IInnerJS<DistributionListActions> Js { get; set; } = default!;

    /// <summary>
    /// Starts at None rather than null; any value other than Journaling, None included, makes Apply
    /// open the location dialog.
    /// </summary>
    private ActionTypes? _selectedActionKey = ActionTypes.None;
    private bool _isActionActive;
    /// <summary>
    /// Stays false when the quota check throws, so Journaling is then hidden from the dropdown.
    /// </summary>
    private bool _isJournalingEnabled;
    /// <summary>
    /// Two-way bound to the journaling dialog through the JournalingRuleId and JournalingScope
    /// change callbacks in BuildRenderTree, together with the scope field below; SetJournaling
    /// sends whatever values the dialog last reported.
    /// </summary>
    private int _journalingRuleId;
    private JournalingRuleScopeUi _journalingScope;
    /// <summary>
    /// Set by reference capture while rendering, so null before the first render; PerformAction
    /// then does nothing instead of throwing.
    /// </summary>
    private SetJournalingDialog? _setJournalingDialog;
    private SetLocationDialog? _setLocationDialog;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The result feeds GetExcludeItems; a failure is shown as a toast and leaves
            // journaling disabled instead of stopping initialization.
            _isJournalingEnabled = await SharedController.CheckJournalingQuota(PackageId);
        }
        catch (System.Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        await base.OnInitializedAsync();
    }

    private async Task ApplyAction()
    {
        try
        {
            await SubmitAction();
        }
        catch (System.Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task SubmitAction()
    {
        // Clears any earlier message first, so a warning or result from a previous click does not
        // linger next to the new one.
        if (OnActionMessage.HasDelegate)
        {
            await OnActionMessage.InvokeAsync(new MessageEventArgs
            {
                Type = MessageType.Clear
            });
        }

        // With a null or empty selection no dialog opens; only a warning is raised, and only if a
        // parent listens.
        if (SelectedItems is not null && SelectedItems.Any())
        {
            await PerformAction();
        }
        else if (OnActionMessage.HasDelegate)
        {
            await OnActionMessage.InvokeAsync(new MessageEventArgs
            {
                Type = MessageType.Warning,
                Message = LocalizationHelper.Localize(this, "NoUsersSelected")
            });
        }
    }

    private async Task PerformAction()
    {
        // Only Journaling picks the journaling dialog; every other key falls through to the
        // location dialog.
        if (_selectedActionKey == ActionTypes.Journaling)
        {
            if (_setJournalingDialog is not null)
            {
                await _setJournalingDialog.OpenJournalingDialog();
            }
        }
        else if (_setLocationDialog is not null)
        {
            await _setLocationDialog.OpenSetLocationDialog();
        }
    }

    private async Task SetLocation()
    {
        // Drives the Apply button's IsLoading state while the request runs.
        _isActionActive = true;
        try
        {
            if (SelectedItems is not null)
            {
                await BackgroundActions.RunActionAsync(async () =>
                    {
                        // A missing location key is sent as -1; otherwise the key string is
                        // parsed, e.g. "7" becomes 7, and a key that is not a number throws into
                        // the catch below as a toast.
                        await ActionsController.SetLocation(
                            SelectedItems.Select(s => s.AccountId).ToArray(),
                            _setLocationDialog?.SelectedLocationKey is null ? -1 : int.Parse(_setLocationDialog.SelectedLocationKey),
                            OrgItemId);
                    },
                    LocalizationHelper.Localize(this, "Init.SetLocation"),
                    LocalizationHelper.Localize(this, "Success.SetLocation"),
                    LocalizationHelper.Localize(this, "Error.SetLocation"));
            }

            // Runs after RunActionAsync returns and also when SelectedItems is null, so the parent
            // is asked to reload its table after each location attempt that does not throw.
            await RefreshTableIfRequired();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        _isActionActive = false;
    }

    private async Task SetJournaling()
    {
        _isActionActive = true;
        try
        {
            if (SelectedItems is not null)
            {
                await BackgroundActions.RunActionAsync(async () =>
                    {
                        // Uses the rule id and scope last pushed back by the journaling dialog's
                        // change callbacks.
                        await ActionsController.SetJournaling(
                            SelectedItems.Select(s => s.AccountId).ToArray(),
                            OrgItemId, _journalingRuleId, _journalingScope);
                    },
                    LocalizationHelper.Localize(this, "Init.SetJournaling"),
                    LocalizationHelper.Localize(this, "Success.SetJournaling"),
                    LocalizationHelper.Localize(this, "Error.SetJournaling"));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Reset in finally so the button's loading state clears even when the request fails.
            _isActionActive = false;
        }
    }

    private async Task RefreshTableIfRequired()
    {
        if (OnRefreshTableRequired.HasDelegate)
        {
            await OnRefreshTableRequired.InvokeAsync();
        }
    }

    private ActionTypes[] GetExcludeItems()
    {
        // Journaling is removed from the dropdown choices when the quota check returned false or
        // failed.
        if (!_isJournalingEnabled)
        {
            return [ActionTypes.Journaling];
        }

        return [];
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diffing can match frames between
        // renders; gaps are harmless, but each number must stay unique and unchanged.
        builder.OpenComponent<DropdownEnum<ActionTypes>>(0);
        builder.AddComponentParameter(1, "ExcludeArray", GetExcludeItems());
        builder.AddComponentParameter(2, "Value", _selectedActionKey);
        // Only records the choice; nothing runs until Apply is pressed.
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<ActionTypes?>(this, value => { _selectedActionKey = value; }));
        builder.CloseComponent();

        builder.OpenComponent<Button>(5);
        builder.AddComponentParameter(6, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(7, "IsLoading", _isActionActive);
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, ApplyAction));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(10, LocalizationHelper.Localize(this, "Button.Apply"));
        }));
        builder.CloseComponent();

        builder.OpenComponent<SetLocationDialog>(12);
        builder.AddComponentParameter(13, "OrgItemId", OrgItemId);
        // The dialog's OK button, not Apply, triggers the actual location request.
        builder.AddComponentParameter(14, "OnOkButtonClick", EventCallback.Factory.Create(this, SetLocation));
        builder.AddComponentReferenceCapture(15, component => { _setLocationDialog = (SetLocationDialog)component; });
        builder.CloseComponent();

        builder.OpenComponent<SetJournalingDialog>(17);
        builder.AddComponentParameter(18, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(19, "OnOkButtonClick", EventCallback.Factory.Create(this, SetJournaling));
        builder.AddComponentParameter(20, "PackageId", PackageId);
        builder.AddComponentParameter(21, "JournalingRuleId", _journalingRuleId);
        // Writing the dialog's changes back keeps the field current for SetJournaling; the scope
        // pair below follows the same pattern.
        builder.AddComponentParameter(22, "JournalingRuleIdChanged", EventCallback.Factory.Create<int>(this, value => { _journalingRuleId = value; }));
        builder.AddComponentParameter(23, "JournalingScope", _journalingScope);
        builder.AddComponentParameter(24, "JournalingScopeChanged", EventCallback.Factory.Create<JournalingRuleScopeUi>(this, value => { _journalingScope = value; }));
        // Captured so PerformAction can open this dialog on demand.
        builder.AddComponentReferenceCapture(25, component => { _setJournalingDialog = (SetJournalingDialog)component; });
        builder.CloseComponent();
    }
}
