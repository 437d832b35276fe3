/*
 * A modal dialog collects one sensitive-information parameter for an Exchange Online transport
 * rule and hands it back to the parent. OpenDialog blanks the model and shows the dialog. The
 * nullable long properties translate between the model's string fields and numeric inputs.
 * OnAddNewClick validates the form, passes the model to OnSave under a spinner, then closes the
 * dialog. Cancelling closes the dialog before raising OnCancel. A single data-classification
 * selection becomes the model's name.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Modals;

public partial class SensitivePropertyAddModal
{
    [Inject]
    private IconsService IconsService { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Parameter]
    public EventCallback<ExchangeOnlineTransportSensitiveInfoParameterUi> OnSave { get; set; }

    [Parameter]
    public EventCallback OnCancel { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public ExchangeOnlineTransportSensitiveInfoParameterUi Model { get; set; } = default!;

    [Inject]
    protected IconsService Icons { get; set; } = default!;

    /// <summary>
    /// Set by the component reference once the markup renders; every method that uses it does
    /// nothing while it is still null.
    /// </summary>
    private ModalDialog? _modal;

    private EditForm? _form;

    public async Task OpenDialog()
    {
        // If this runs before the first render has set the reference, nothing is cleared and no
        // dialog opens.
        if (_modal is not null)
        {
            // The same Model instance can come back across openings (after a cancel), so every
            // field is blanked before showing the dialog; without this the previous entry would
            // reappear.
            Model.Name = string.Empty;
            Model.Identity = string.Empty;

            Model.MaxConfidence = string.Empty;
            Model.MinConfidence = string.Empty;
            Model.MinCount = string.Empty;
            Model.MaxCount = string.Empty;

            await _modal.OpenDialog();
        }
    }


    /// <summary>
    /// Empty or whitespace text reads as null, so a blank field shows empty, matching the empty
    /// string the model holds. Text that is not a whole number
    /// makes Convert.ToInt64 throw during render.
    /// </summary>
    private long? MinCount
    {
        get => string.IsNullOrWhiteSpace(Model.MinCount) ? (long?)null : Convert.ToInt64(Model.MinCount, System.Globalization.CultureInfo.InvariantCulture);
        set => Model.MinCount = value is not null ? value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
    }

    /// <summary>
    /// Uses the same string-to-number mapping as MinCount: "25" reads as 25, and clearing the input
    /// stores an empty string.
    /// </summary>
    private long? MaxCount
    {
        get => string.IsNullOrWhiteSpace(Model.MaxCount) ? (long?)null : Convert.ToInt64(Model.MaxCount, System.Globalization.CultureInfo.InvariantCulture);
        set => Model.MaxCount = value is not null ? value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
    }

    private long? MinConfidence
    {
        get => string.IsNullOrWhiteSpace(Model.MinConfidence) ? (long?)null : Convert.ToInt64(Model.MinConfidence, System.Globalization.CultureInfo.InvariantCulture);
        set => Model.MinConfidence = value is not null ? value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
    }

    private long? MaxConfidence
    {
        get => string.IsNullOrWhiteSpace(Model.MaxConfidence) ? (long?)null : Convert.ToInt64(Model.MaxConfidence, System.Globalization.CultureInfo.InvariantCulture);
        set => Model.MaxConfidence = value is not null ? value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
    }

    /// <summary>
    /// Equals Int32.MaxValue, even though the properties it sits beside are long.
    /// </summary>
    private readonly long _countMaxValue = 2147483647;

    private async Task OnAddNewClick()
    {
        try
        {
            // When validation fails, nothing is saved and the dialog stays open with the entered
            // values.
            if (await _form.Validate())
            {
                // The spinner is disposed at the end of this block, after the save callback and
                // the close have finished, or as soon as either throws.
                await using var spinner = await JsHelper.ShowSpinner(JS);

                await OnSave.InvokeAsync(Model);
                await CloseDialog();
            }
        }
        catch (Exception ex)
        {
            // An exception from validation, saving or closing is shown as a toast instead of
            // propagating; if it comes before the close, the dialog stays open.
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task OnCancelClick()
    {
        // The dialog is closed before the parent is told about the cancel.
        await CloseDialog();

        await OnCancel.InvokeAsync();
    }

    private async Task CloseDialog()
    {
        if (_modal is not null)
        {
            await _modal.Close();
        }
    }

    private void DataClassificationChanged(Components.FormControls.Select2.Select2Item[] selection)
    {
        // With zero or several selected items, Model.Name keeps its current value; with exactly
        // one, that item's text with surrounding spaces trimmed becomes the name.
        if (selection.Length == 1)
        {
            Model.Name = selection[0].Text.Trim();
        }
    }
}
