/*
 * Modal editor that adds or updates a service level held in the parent-supplied Model. On first
 * initialization it loads hosting-plan add-on offers as select items. The parent calls OpenDialog
 * to choose add or update mode, which sets the title, button text and icon. Saving validates the
 * form, calls the proxy under a spinner, raises OnSave, shows a success toast and closes. Failures
 * show an error toast instead, and cancelling closes the dialog and raises OnCancel.
 */
#pragma warning disable BL0007
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ServiceLevels;

public partial class ServiceLevelEditor
{
    /// <summary>
    /// Null until the markup binds the dialog, and OpenDialog and CloseDialog do nothing while it
    /// is null.
    /// </summary>
    private ModalDialog? _modal;
    private bool _isCreating;
    private bool _isUpdating;
    /// <summary>
    /// Set only by OpenDialog, and it drives FormTitle, ButtonTitle and ButtonIcon.
    /// </summary>
    private bool _isNew;

    [Inject]
    protected IconsService Icons { get; set; }

    [Inject]
    protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; }

    // Form reference for validation
    private EditForm _form;

    private string FormTitle => _isNew ? this.Localize("Title_Add") : this.Localize("Title_Update");

    private string ButtonTitle => _isNew ? this.Localize("Button_Add") : this.Localize("Button_Update");

    private IconUi ButtonIcon => _isNew ? IconUi.Add : IconUi.Edit;

    public async Task OpenDialog(bool isNew)
    {
        // The mode is stored only when the dialog exists, so a call made before render keeps the
        // earlier mode.
        if (_modal is not null)
        {
            _isNew = isNew;
            await _modal.OpenDialog();
        }
    }

    [Parameter, EditorRequired]
    public ServiceLevelUi Model { get; set; }

    [Parameter]
    public EventCallback<int?> OnSave { get; set; }

    [Parameter]
    public EventCallback<int?> OnCancel { get; set; }

    private Select2Item[] _licenseOffers;

    private static Select2Item BuildSelect2Item(O365OfferRow offer)
    {
        // A null extra display name becomes empty text, so each offer still yields an item keyed
        // by its OfferId.
        return new Select2Item(offer.OfferId, offer.DisplayNameExtra ?? "");
    }

    protected override async Task OnInitializedAsync()
    {
        // Offers are fetched once per component instance, and a failure here is not caught.
        var offers = await MicrosoftOnlineSharedController.GetHostingPlanAddonsOffers();
        _licenseOffers = offers
            .Select(BuildSelect2Item)
            .ToArray();

        await base.OnInitializedAsync();
    }

    // Method to add a new Service Level
    private async Task OnAddNewClick()
    {
        try
        {
            // Check if form is valid
            if (await _form.Validate())
            {
                _isCreating = true;

                // The spinner is disposed when this block ends, including when a call throws,
                // before the catch shows the error toast.
                await using (await JsHelper.ShowSpinner(JS))
                {
                    var id = await ServiceLevelsProxy.AddServiceLevel(Model);
                    // OnSave runs before the toast and close, so if the parent handler throws, the
                    // dialog stays open and the error is toasted.
                    await OnSave.InvokeAsync(id);

                    await JsHelper.ToastSuccess(JS);

                    // Close the dialog
                    await CloseDialog();
                }
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            _isCreating = false;
        }
    }

    // Method to update an existing Service Level
    private async Task OnUpdateClick()
    {
        try
        {
            // Check if form is valid
            if (await _form.Validate())
            {
                _isUpdating = true;
                // Re-renders now so the busy state shows before the awaits.
                StateHasChanged();

                await using (await JsHelper.ShowSpinner(JS))
                {
                    await ServiceLevelsProxy.UpdateServiceLevel(Model);
                    // The no-argument overload passes null, because the updated row's id is
                    // already known.
                    await OnSave.InvokeAsync();

                    await JsHelper.ToastSuccess(JS);

                    // Close the dialog
                    await CloseDialog();
                }
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            _isUpdating = false;
            // Re-renders to clear the busy state whether the save succeeded or failed.
            StateHasChanged();
        }
    }

    // Method to cancel the current operation
    private async Task OnCancelClick()
    {
        // The dialog closes before the parent is told about the cancel.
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
}
