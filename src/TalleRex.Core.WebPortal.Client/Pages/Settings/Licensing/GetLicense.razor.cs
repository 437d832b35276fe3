/*
 * Blazor page that, for a signed-in user, loads the machine identifier, whether a trial license
 * was already used for it, and the current license, then lets the user request a free trial
 * license. OnInitializedAsync runs LoadData first and only then builds the EditContext, so
 * validation binds to the model object LoadData produced. A request validates the form, shows a
 * spinner, sends the model to the system controller and returns to the licensing index on success.
 * Failures in either step appear as toasts and are not rethrown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Licensing;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/licensing/get-license")]
// ReSharper disable once UnusedType.Global
public partial class GetLicense : ComponentBase
{
    private const string PricingUrl = "https://vendor.example/pricing/";
    
    private bool _isTrialLicenseUsed;
    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public ISystemController SystemController { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    private bool _isLoading;
    private LicenseFileUi _model;
    private string _machineSID;
    private bool _isGettingLicense;
    private EditContext _editContext;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await LoadData();
        // If an exception stops LoadData before it assigns the model, this fallback keeps the
        // EditContext from receiving null.
        _model ??= new LicenseFileUi();
        _editContext = new EditContext(_model);
    }

    private async Task LoadData()
    {
        try
        {
            _isLoading = true;

            _machineSID = await SystemController.GetMachineSid();
            _isTrialLicenseUsed = await SystemController.IsTrialLicenseUsed(_machineSID);
            
            var license = await SystemController.GetCurrentLicense(false, false);
            _model = license ?? new LicenseFileUi();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Cleared in finally so the loading state ends even when a controller call throws.
            _isLoading = false;
        }
    }

    private async Task GetFreeTrialLicense()
    {
        // Comparing with false means a missing edit context skips validation instead of blocking
        // the request.
        if (_editContext?.Validate() == false)
            return;

        _isGettingLicense = true;

        // The spinner is disposed when the method exits, including after an exception.
        await using var spinner = await JsHelper.ShowSpinner(Js);
        try
        {
            if (_model != null)
            {
                await SystemController.RequestFreeLicense(_model);
                GoBack();
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "GetLicenseSuccess"));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize(this, "GetLicenseError"));
        }
        finally
        {
            // Reset in finally so the in-progress flag clears whether the request succeeds or
            // fails.
            _isGettingLicense = false;
        }
    }
    
    private void GoBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Licensing_Index));
    }
}
