/*
 * Shows a modal form for adding or editing a retention policy tag and saves it through the
 * retention policy tag controller. A parent calls OpenDialog with a flag that picks add or update
 * mode, and that flag drives the title, button text and icon. Submitting validates the form, sends
 * Model for OrgItemId, raises OnSave, shows a success toast and closes the dialog. Any failure
 * along the way is shown as an error toast instead.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.RetentionPolicyTags;

public partial class RetentionPolicyTagEditor : ComponentBase
{
    /// <summary>
    /// While this is null, OpenDialog and CloseDialog do nothing.
    /// </summary>
    private ModalDialog? _modal;
    private bool _isNew;
    private EditForm? _form;

    [Inject] private IExchangeOnlineRetentionPolicyTagController RetentionPolicyTagController { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IconsService IconsService { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] protected IconsService Icons { get; set; } = null!;

    private string FormTitle
    {
        get
        {
            // _isNew starts false, so the update texts show until OpenDialog(true) has run.
            if (_isNew)
            {
                return LocalizationHelper.Localize<RetentionPolicyTagEditor>(this, "Title_Add");
            }

            return LocalizationHelper.Localize<RetentionPolicyTagEditor>(this, "Title_Update");
        }
    }

    private string ButtonTitle
    {
        get
        {
            if (_isNew)
            {
                return LocalizationHelper.Localize<RetentionPolicyTagEditor>(this, "Button_Add");
            }

            return LocalizationHelper.Localize<RetentionPolicyTagEditor>(this, "Button_Update");
        }
    }

    private IconUi ButtonIcon
    {
        get
        {
            if (_isNew)
            {
                return IconUi.Add;
            }

            return IconUi.Save;
        }
    }

    [Parameter, EditorRequired] public ExchangeOnlineRetentionPolicyTagEdit Model { get; set; } = default!;
    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public EventCallback OnSave { get; set; }
    [Parameter] public EventCallback OnCancel { get; set; }

    /// <summary>
    /// The mode only changes when the modal exists, so a call made earlier leaves the previous mode
    /// in place.
    /// </summary>
    public async Task OpenDialog(bool isNew)
    {
        if (_modal != null)
        {
            _isNew = isNew;

            await _modal.OpenDialog();
        }
    }

    /// <summary>
    /// Each flag is true only while its request runs, and the finally blocks reset it even when the
    /// request throws.
    /// </summary>
    private bool _isUpdating;
    private bool _isCreating;

    private async Task OnCancelClick()
    {
        // The dialog closes before the parent hears of the cancel.
        await CloseDialog();
        await OnCancel.InvokeAsync();
    }

    private async Task CloseDialog()
    {
        if (_modal != null)
        {
            await _modal.Close();
        }
    }

    private async Task OnUpdateClick()
    {
        try
        {
            // If validation fails, nothing is sent, no toast appears and the dialog stays open.
            if (await _form!.Validate())
            {
                _isUpdating = true;

                try
                {
                    // The spinner is disposed when this block exits, whether the request succeeds
                    // or throws.
                    await using var spinner = await JsHelper.ShowSpinner(JS);

                    // OrgItemId must be set: if it is null, .Value throws, and the outer catch
                    // shows that as an error toast.
                    await RetentionPolicyTagController.Update(OrgItemId!.Value, Model);

                    // OnSave runs before the toast and the close, so if it throws, the dialog
                    // stays open with an error toast.
                    await OnSave.InvokeAsync();
                    await JsHelper.ToastSuccess(JS);

                    await CloseDialog();
                }
                finally
                {
                    _isUpdating = false;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors from validation, the request or the callbacks all end here, leaving the
            // dialog open so the user can retry.
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task OnAddNewClick()
    {
        try
        {
            if (await _form!.Validate())
            {
                _isCreating = true;

                try
                {
                    await using var spinner = await JsHelper.ShowSpinner(JS);

                    // This follows the same steps as the update path but calls Create and tracks
                    // _isCreating.
                    await RetentionPolicyTagController.Create(OrgItemId!.Value, Model);

                    await OnSave.InvokeAsync();
                    await JsHelper.ToastSuccess(JS);

                    await CloseDialog();
                }
                finally
                {
                    _isCreating = false;
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }
}
