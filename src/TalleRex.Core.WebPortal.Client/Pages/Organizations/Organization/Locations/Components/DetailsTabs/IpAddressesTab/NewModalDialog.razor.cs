/*
 * Collects new IP addresses for one location in a modal dialog and saves them through the location
 * IP address controller. OpenDialog rebuilds the model from the current ids and opens the modal.
 * SubmitAsync validates the form and then calls HandleSubmit, which saves, closes the dialog,
 * shows a toast and raises OnFormSubmitted. The _isSaving flag blocks overlapping saves.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs.IpAddressesTab;

public partial class NewModalDialog : ComponentBase
{
    private ModalDialog _modal = null!;
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _form = null!;
    /// <summary>
    /// True while a save is in flight, so any further submit returns without sending a request.
    /// </summary>
    private bool _isSaving;

    /// <summary>The organization item id.</summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>The parent location id.</summary>
    [Parameter]
    public int LocationId { get; set; }

    /// <summary>The package id sent with the new IP addresses.</summary>
    [Parameter]
    public int PackageId { get; set; }

    /// <summary>Fires after a successful save.</summary>
    [Parameter]
    public EventCallback OnFormSubmitted { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IStringLocalizer<NewModalDialog> Localize { get; set; } = null!;

    [Inject]
    private ILocationIpAddressesController LocationIpAddressesController { get; set; } = null!;

    protected LocationAddIpAddressModel Model { get; set; } =
        new LocationAddIpAddressModel();

    /// <summary>Resets the model and opens the dialog.</summary>
    public async Task OpenDialog()
    {
        if (_modal is not null)
        {
            // A new model each time clears values left over from an earlier use and picks up the
            // current parameter values.
            Model = CreateModel();

            StateHasChanged();

            await _modal.OpenDialog();
        }
    }

    private async Task SubmitAsync()
    {
        // A failed validation ends the submit here, with the dialog left open.
        if (_isSaving || _form is null || !await _form.Validate())
        {
            return;
        }

        await HandleSubmit();
    }

    private async Task HandleSubmit()
    {
        // Checked again because another submit can start while the awaited validation above is
        // still running.
        if (_isSaving)
        {
            return;
        }

        _isSaving = true;

        try
        {
            // The ids are copied again just before saving, because the parameters may have changed
            // since the dialog was opened.
            Model.OrgItemId = OrgItemId;
            Model.LocationId = LocationId;
            Model.PackageId = PackageId;

            await LocationIpAddressesController.AddOrganizationLocationIpAddresses(Model);

            await CloseDialog();

            await JS.ToastSuccess(Localize["Message_AddIpAddressesSuccess"]);

            if (OnFormSubmitted.HasDelegate)
            {
                // Runs only after the dialog has closed and the success toast has been shown.
                await OnFormSubmitted.InvokeAsync();
            }
        }
        catch (Exception e)
        {
            // Catches a failure from any step above. If the save itself fails, the dialog stays
            // open.
            await ErrorHelper.ToastError(JS, e, Localize["Message_AddIpAddressesFailed"]);
        }
        finally
        {
            // Reset on both success and failure so the dialog can submit again.
            _isSaving = false;
        }
    }

    private async Task CloseDialog()
    {
        if (_modal is not null)
        {
            await _modal.Close();
        }
    }

    private LocationAddIpAddressModel CreateModel()
    {
        return new LocationAddIpAddressModel
        {
            OrgItemId = OrgItemId,
            LocationId = LocationId,
            PackageId = PackageId
        };
    }

    private void ClearModel()
    {
        Model = CreateModel();
    }
}
