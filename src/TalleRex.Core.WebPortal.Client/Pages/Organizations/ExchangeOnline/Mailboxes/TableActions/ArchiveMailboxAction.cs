/*
 * A Blazor component that enables mailbox archiving for the mailbox rows selected in a table.
 * OpenArchiveDialog splits the selection: rows whose account status is NotProvisioned or
 * ProvisioningPending are left out and counted. If no rows remain, it shows a warning toast and
 * stops; otherwise it resets the auto-expanding switch and opens the modal. The modal's confirm
 * button runs EnableArchiving, which sends the remaining account ids and the switch value to the
 * controller while a spinner is shown. It then reports success and the skipped count and raises
 * OnArchiveQueued. Confirming relies on the state OpenArchiveDialog sets, so it must run first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;

public class ArchiveMailboxAction : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IStringLocalizer<ArchiveMailboxAction> Loc { get; set; }
    [Inject] private IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; }

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the component has
    /// rendered once, and OpenArchiveDialog must not be called before that.
    /// </summary>
    private ModalDialog _archiveModalDialog;

    /// <summary>
    /// A snapshot of the selection taken when the dialog opens; later changes to SelectedItems are
    /// not seen until the dialog is opened again.
    /// </summary>
    private List<EOMailboxRow> _readyItems = new();
    private bool _enableAutoExpandingArchive;
    private int _skippedPendingCount;

    [Parameter] public int OrgItemId { get; set; }
    [Parameter, EditorRequired] public IEnumerable<EOMailboxRow> SelectedItems { get; set; }
    [Parameter] public EventCallback OnArchiveQueued { get; set; }

    public async Task OpenArchiveDialog()
    {
        // The selection is materialized once so the filter and the count use the same rows, e.g. 5
        // selected with 2 pending gives 3 ready and a skipped count of 2.
        var all = SelectedItems.ToList();
        _readyItems = all.Where(x => IsPending(x) is false).ToList();
        _skippedPendingCount = all.Count - _readyItems.Count;
        if (_readyItems.Count == 0)
        {
            await JsHelper.ToastWarning(Js, Loc["PendingOnlyWarning"]);
            return;
        }
        // Reset on every open so a switch value from an earlier dialog is not reused.
        _enableAutoExpandingArchive = false;
        await _archiveModalDialog.OpenDialog();
    }

    private static bool IsPending(EOMailboxRow row) =>
        row.AccountStatus is ExchangeAccountStatusUi.NotProvisioned
            or ExchangeAccountStatusUi.ProvisioningPending;

    private async Task EnableArchiving()
    {
        var spinner = await JsHelper.ShowSpinner(Js, Loc["SpinnerTitle"]);
        try
        {
            // If this call throws, control jumps to the catch, so neither the success and skipped
            // toasts nor OnArchiveQueued run.
            await ExchangeOnlineMailboxController.EnableArchiveForMultipleMailboxes(
                OrgItemId,
                _readyItems.Select(x => x.AccountId).ToArray(),
                _enableAutoExpandingArchive);
            await JsHelper.ToastInfo(Js, Loc["InfoMessage"]);
            if (_skippedPendingCount > 0)
            {
                await JsHelper.ToastWarning(Js, Loc["PendingSkippedWarning", _skippedPendingCount]);
            }
            // Skips the callback when the parent bound no handler.
            if (OnArchiveQueued.HasDelegate)
            {
                await OnArchiveQueued.InvokeAsync();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // The spinner is disposed after success or failure; a null result from ShowSpinner is
            // tolerated.
            if (spinner != null) await spinner.DisposeAsync();
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ModalDialog>(0);
        __builder.AddComponentParameter(1, "Title", (string)(Loc["ModalTitle"]));
        __builder.AddComponentParameter(2, "Width", "600px");
        __builder.AddComponentParameter(3, "OkButtonCaption", (string)(Loc["Confirm"]));
        __builder.AddComponentParameter(4, "OnOkButtonClick", EventCallback.Factory.Create(this, (System.Func<Task>)EnableArchiving));
        __builder.AddAttribute(5, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenElement(6, "p");
            // The count shown is of the ready rows, not of all selected rows.
            __builder2.AddContent(7, (string)(Loc["ModalText", _readyItems.Count]));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(8, "\r\n    ");
            __builder2.OpenComponent<CheckBox>(9);
            __builder2.AddComponentParameter(10, "IsSwitch", true);
            __builder2.AddComponentParameter(11, "Label", (string)(Loc["AutoExpandingLabel"]));
            __builder2.AddComponentParameter(12, "Class", "selection-control-field");
            __builder2.AddComponentParameter(13, "Checked", _enableAutoExpandingArchive);
            // Two-way binding: toggling the switch writes straight into
            // _enableAutoExpandingArchive, which EnableArchiving reads.
            __builder2.AddComponentParameter(14, "CheckedChanged", EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _enableAutoExpandingArchive = __value, _enableAutoExpandingArchive)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(15, "\r\n    ");
            __builder2.OpenElement(16, "p");
            __builder2.AddAttribute(17, "class", "text-warning mt-2");
            __builder2.AddContent(18, (string)(Loc["AutoExpandingWarning"]));
            __builder2.CloseElement();
        }));
        __builder.AddComponentReferenceCapture(19, __value => _archiveModalDialog = (TalleRex.Core.WebPortal.Components.FormControls.ModalDialog)__value);
        __builder.CloseComponent();
    }
}
