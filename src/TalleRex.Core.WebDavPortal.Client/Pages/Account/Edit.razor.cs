/*
 * Routed account edit page. On initialization it fetches the default country and the user's
 * profile; on valid submit it sends Model back through UpdateProfile. Both operations set a flag
 * that the render methods show as a spinner or a busy save button, and any exception is reported
 * as an error toast instead of being rethrown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account;

[Layout(typeof(PortalLayout))]
[Route("/account/edit")]
public partial class Edit : ComponentBase
{
    private bool _isLoading;
    private EditForm _form;
    private bool _isSaving;
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IUsersController UsersController { get; set; }
    public AccountEdit Model { get; set; }
    private bool _hasAuthOtpSecret;
    
    /// <summary>
    /// Falls back to _defaultCountry when Model or its Country is null.
    /// </summary>
    private string PhoneCountry => Model?.Country ?? _defaultCountry;
    private string _defaultCountry = "US";
    
    protected override async Task OnInitializedAsync()
    {
        // StateHasChanged is called before the first await so the spinner appears while the
        // requests run.
        _isLoading = true;
        StateHasChanged();

        try
        {
            // The default country is fetched first; if that call throws, GetProfile is skipped and
            // Model stays null, so no form is rendered.
            _defaultCountry = await UsersController.GetDefaultCountry();
            Model = await UsersController.GetProfile();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js , e);
        }
        finally
        {
            // Clearing the flag in finally ends the spinner on both success and failure.
            _isLoading = false;
            StateHasChanged();
        }
    }
    
    private async Task HandleSubmit()
    {
        _isSaving = true;
        StateHasChanged();

        try
        {
            await UsersController.UpdateProfile(Model);
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
    }
    
    private void OnExit()
    {
        Navigation.NavigateTo("/");
    }
}
