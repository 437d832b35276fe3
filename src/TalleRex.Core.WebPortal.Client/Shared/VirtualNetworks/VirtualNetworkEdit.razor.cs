/*
 * Page for creating or editing a virtual network. With an Id it loads the existing network;
 * without one it starts from an empty model. Initialization, save and delete each show a spinner
 * while they run and set a busy flag (_isLoading or _isUpdating). They show any exception as an
 * error toast instead of letting it escape. Save sends the model to the controller as
 * create-or-update and toasts success; delete removes the network by Id when one is set. Both then
 * navigate through GoBack, which builds the redirect URL from RedirectControl.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared.VirtualNetworks;

public partial class VirtualNetworkEdit : ComponentBase
{
    private bool _isDeleteButtonVisible;
    private bool _isLoading;
    private bool _isUpdating;
    private VirtualNetworkUi _model;

    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public IconsService IconsService { get; set; }
    [Inject] public IVirtualNetworksController VirtualNetworksController { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }

    [Parameter] public int? Id { get; set; }
    [Parameter] public Control Control { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public Control RedirectControl { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            _isLoading = true;
            // The spinner handle is disposed when the try block exits, including through the early
            // return and before the catch runs on an exception.
            await using var s = await JsHelper.ShowSpinner(Js);

            if (Id.HasValue)
            {
                var model = await VirtualNetworksController.GetVirtualNetwork(Id.Value);

                _model = model;

                // The delete button is offered only when the loaded network's address is editable;
                // for a new network it stays false.
                _isDeleteButtonVisible = _model.IsAddressEditable;

                // Returning skips creating an empty model; the finally block still clears
                // _isLoading.
                return;
            }

            _model = new VirtualNetworkUi();
        }
        catch (Exception e)
        {
            // If loading fails, _model stays null, which makes HandleSubmit do nothing.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isUpdating = true;
            await using var s = await JsHelper.ShowSpinner(Js);

            // Guards against the null model left by a failed load.
            if (_model != null)
            {
                await VirtualNetworksController.CreateOrUpdateVirtualNetwork(_model);

                await JsHelper.ToastSuccess(Js);

                // Navigation happens only after the save and the success toast complete; on an
                // exception the user stays on the form.
                GoBack();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private async Task Delete()
    {
        try
        {
            _isUpdating = true;
            await using var s = await JsHelper.ShowSpinner(Js);

            if (Id.HasValue)
            {
                await VirtualNetworksController.DeleteVirtualNetwork(Id.Value);
            }

            // With no Id there is nothing to delete, but the page still navigates back.
            GoBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void GoBack()
    {
        // A PackageId of 5 adds packageId 5 to the URL, while 0 (the default when unset) or 1
        // gives the plain RedirectControl URL.
        if (PackageId > 1)
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(RedirectControl, packageId: PackageId));
            return;
        }

        NavigationManager.NavigateTo(UrlInfo.BuildUrl(RedirectControl));
    }
}
