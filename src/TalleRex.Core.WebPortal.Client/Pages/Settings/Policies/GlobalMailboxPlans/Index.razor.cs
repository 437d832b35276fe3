/*
 * Lists global mailbox plans in a table and lets the user delete, restamp, stamp unassigned
 * mailboxes or set a default plan. Each action shows a spinner, calls the plans controller, then
 * shows a success or error toast and reloads the table. Clicking a plan fetches it into `_model`.
 * The editor component validates its form, adds or updates its `Model`, and raises `OnSave` with
 * the new id after an add or null after an update.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxPlans;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
public partial class Index
{
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IMailboxPlansController PlansProxy { get; set; } = null!;
    /// <summary>
    /// Reloaded after each successful action so the list shows the server's current state.
    /// </summary>
    ISimpleTable _table = null!;

    public ExchangeMailboxPlanUi _model = new();

    private async Task Delete(int id, string? name)
    {
        // If the user cancels, the method returns before any spinner or server call. A null name
        // is shown as "-" in the prompt.
        if (!await Js.Confirm(LocalizationHelper.LocalizeFormat(this, "ConfirmDelete", name ?? "-")))
            return;

        try
        {
            // `await using` disposes the spinner when the try block exits, including on an
            // exception, so it is gone before the error toast appears.
            await using var spinner = await Js.ShowSpinner();
            await PlansProxy.DeleteExchangeMailboxPlan(null, id);
            await Js.ToastSuccess();
            await _table.Reload();
        }
        catch (Exception e)
        {
            await Js.ToastError(e);
        }
    }

    private async Task RestampMailboxes(int id, string? name)
    {
        if (!await Js.Confirm(LocalizationHelper.LocalizeFormat(this, "RestampConfirm", name ?? "-")))
            return;

        try
        {
            await using var spinner = await Js.ShowSpinner();
            // Both arguments are the plan id here. `StampUnassigned` makes the same call with -1
            // as the first argument.
            await PlansProxy.RestampMailboxes(id, id);
            await Js.ToastSuccess();
            await _table.Reload();
        }
        catch (Exception e)
        {
            await Js.ToastError(e);
        }
    }

    private async Task StampUnassigned(int id, string? name)
    {
        if (!await Js.Confirm(LocalizationHelper.LocalizeFormat(this, "StampUnassignedConfirm", name ?? "-")))
            return;

        try
        {
            await using var spinner = await Js.ShowSpinner();
            // Uses the same controller call as restamping, but with -1 in place of the first plan
            // id.
            await PlansProxy.RestampMailboxes(-1, id);
            await Js.ToastSuccess();
            await _table.Reload();
        }
        catch (Exception e)
        {
            await Js.ToastError(e);
        }
    }

    /// <summary>
    /// Unlike delete and restamp, this action asks for no confirmation.
    /// </summary>
    private async Task SetDefault(int id)
    {
        try
        {
            await using var spinner = await Js.ShowSpinner();
            await PlansProxy.SetOrganizationDefaultExchangeMailboxPlan(null, id);
            await Js.ToastSuccess();
            await _table.Reload();
        }
        catch (Exception e)
        {
            await Js.ToastError(e);
        }
    }

    private async Task MailboxPlanClick(int id)
    {
        try
        {
            await using var spinner = await Js.ShowSpinner();
            var plan = await PlansProxy.GetExchangeMailboxPlan(null, id);
            // Replaces the whole model instance rather than copying fields into it. On failure,
            // `_model` keeps its previous value.
            _model = plan;
        }
        catch (Exception e)
        {
            await Js.ToastError(e);
        }
    }

    private async Task MailboxPlanSaved(int? id)
    {
        // For an int?, `id > 0` is false when id is null, so an update (null) only reloads the
        // table. An id of 7 refetches plan 7 first.
        if (id > 0)
        {
            await using var spinner = await Js.ShowSpinner();
            _model = await PlansProxy.GetExchangeMailboxPlan(null, id.Value);
        }

        // This method has no catch, so a failed fetch or reload propagates to whoever invoked it.
        await _table.Reload();
    }
}

public partial class MailboxPlanEditor : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IMailboxPlansController MailboxPlansController { get; set; } = null!;

    [Parameter, EditorRequired] public ExchangeMailboxPlanUi Model { get; set; } = null!;
    [Parameter] public EventCallback<int?> OnSave { get; set; }

    private EditForm _form = null!;
    /// <summary>
    /// Each flag is true only while its request is in flight. The finally block resets it even when
    /// the call throws.
    /// </summary>
    private bool _isCreating;
    private bool _isUpdating;

    private async Task OnAddNewClick()
    {
        try
        {
            // When validation fails, nothing is sent and no toast is shown.
            if (await _form.Validate())
            {
                _isCreating = true;
                try
                {
                    await using var spinner = await JS.ShowSpinner();
                    var id = await MailboxPlansController.AddExchangeMailboxPlan(null, Model);
                    // The success toast comes only after the callback finishes, so an exception in
                    // the callback shows the error toast instead.
                    await OnSave.InvokeAsync(id);
                    await JS.ToastSuccess();
                }
                finally
                {
                    _isCreating = false;
                }
            }
        }
        catch (Exception e)
        {
            await JS.ToastError(e);
        }
    }

    private async Task OnUpdateClick()
    {
        try
        {
            if (await _form.Validate())
            {
                _isUpdating = true;
                try
                {
                    await using var spinner = await JS.ShowSpinner();
                    await MailboxPlansController.UpdateExchangeMailboxPlan(null, Model);
                    await OnSave.InvokeAsync(null);
                    await JS.ToastSuccess();
                }
                finally
                {
                    _isUpdating = false;
                }
            }
        }
        catch (Exception e)
        {
            await JS.ToastError(e);
        }
    }
}
