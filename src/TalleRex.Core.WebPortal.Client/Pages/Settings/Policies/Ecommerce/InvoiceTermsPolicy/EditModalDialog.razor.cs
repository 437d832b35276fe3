/*
 * Shows a modal form for adding a new invoice term or editing an existing one, then saves it
 * through the e-commerce controller. OpenDialog sets the edit model and mode, re-renders and opens
 * the modal. The form's submit goes to DoSubmit, which calls add or update depending on that mode,
 * shows a toast, notifies the parent through OnSaveSuccess and closes the modal. The title, button
 * text, button icon and result messages all depend on the same add/update flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Ecommerce.InvoiceTermsPolicy;

public partial class EditModalDialog : ComponentBase
{
    #region Injects

    [Inject] protected IEcommerceController Controller { get; set; }
    
    [Inject] protected IconsService Icons { get; set; }

    [Inject] protected IJSRuntime JS { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// Raised only after the controller call and the success toast succeed, and before the modal
    /// closes, so the parent can reload while the dialog is still open.
    /// </summary>
    [Parameter] public EventCallback OnSaveSuccess { get; set; }

    private InvoiceTermUi Model { get; set; }

    /// <summary>
    /// The result follows _isNew as last set by SetForm, so it is only meaningful after OpenDialog
    /// has run.
    /// </summary>
    private string FormTitle
    {
        get
        {
            return _isNew
                ? LocalizationHelper.Localize<EditModalDialog>(this, "Title_Add")
                : LocalizationHelper.Localize<EditModalDialog>(this, "Title_Update");
        }
    }

    private string ButtonTitle
    {
        get
        {
            return _isNew
                ? LocalizationHelper.Localize<EditModalDialog>(this, "Button_Add")
                : LocalizationHelper.Localize<EditModalDialog>(this, "Button_Update");
        }
    }

    private IconUi ButtonIcon
    {
        get
        {
            return _isNew
                ? IconUi.Create_New
                : IconUi.Action_Update;
        }
    }

    #endregion

    /// <summary>
    /// Reference to the rendered modal; it stays null until the component has rendered, and every
    /// method here skips the modal when it is null.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.FormControls.ModalDialog _modal;
    private bool _isNew;

    #region Public methods

    /// <summary>
    /// A null term opens the form in add mode; otherwise a copy of the given term is edited. The
    /// dialog renders the form itself, since the list page that opens it need not render again.
    /// </summary>
    public async Task OpenDialog(InvoiceTermUi term)
    {
        if (_modal != null)
        {
            SetForm(term);
            // Renders again before the modal opens, so the modal first appears with the new model
            // and add/update texts rather than the previous ones.
            StateHasChanged();

            await _modal.OpenDialog();
        }
    }

    #endregion

    #region Other methods

    private void SetForm(InvoiceTermUi term)
    {
        _isNew = term == null;
        // Binding edits a copy, so the caller's row keeps the saved values when the save fails or
        // the dialog is closed; a successful save reloads the list.
        Model = term == null ? new InvoiceTermUi() : new InvoiceTermUi { TermId = term.TermId, TermName = term.TermName, TermDays = term.TermDays, IsDefault = term.IsDefault };
    }

    /// <summary>
    /// Both messages are chosen up front from _isNew, so the catch block can show the right failure
    /// text whichever call throws.
    /// </summary>
    private async Task DoSubmit()
    {
        var messageSuccess = _isNew
            ? LocalizationHelper.Localize<EditModalDialog>(this, "Message_AddSuccess")
            : LocalizationHelper.Localize<EditModalDialog>(this, "Message_UpdateSuccess");

        var messageFailed = _isNew
            ? LocalizationHelper.Localize<EditModalDialog>(this, "Message_AddFailed")
            : LocalizationHelper.Localize<EditModalDialog>(this, "Message_UpdateFailed");

        try
        {
            // The spinner is disposed when the try block exits, including on an exception, so it
            // is already hidden when the error toast appears.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            // A new term goes to AddInvoiceTerm; an edited copy, carrying the original TermId,
            // goes to UpdateInvoiceTerm.
            if (_isNew)
                await Controller.AddInvoiceTerm(Model);
            else
                await Controller.UpdateInvoiceTerm(Model);

            // An exception from this toast, from the callback or from closing also reaches the
            // catch block and shows the failure message, although the save has already been made.
            await JsHelper.ToastSuccess(JS, messageSuccess);

            if (OnSaveSuccess.HasDelegate)
                await OnSaveSuccess.InvokeAsync();

            await CloseDialog();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, messageFailed);
        }
    }

    private async Task CloseDialog()
    {
        if (_modal != null)
            await _modal.Close();
    }

    #endregion
}
