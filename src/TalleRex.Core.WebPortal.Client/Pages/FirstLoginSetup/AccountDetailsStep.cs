/*
 * Loads the current user's editable details for a first-login setup step and saves them. On
 * initialization it fetches the user info and whether Microsoft external login is enabled, and
 * disables the surrounding step panel's Next button when the returned user id is zero. Submitting
 * saves the model and re-enables Next, while any exception is shown as a toast for 5000 ms.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Steps;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup;

public partial class AccountDetailsStep : ComponentBase
{
    /// <summary>
    /// Cascaded from the enclosing step panel and may be null, so every call on it uses ?. and is
    /// skipped outside a panel.
    /// </summary>
    [CascadingParameter(Name = "CurrentStepPanel")] public StepPanel<string>? StepPanelRef { get; set; }

    [Inject] private IAuthController AuthController { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IStringLocalizer<UserRoleUi> LocUserRole { get; set; } = null!;

    private UserEditModel _model { get; set; } = new();
    private bool _isMsExternalLoginEnabled = false;
    private bool _isLoading = false;

    protected override async Task OnInitializedAsync()
    {
        _model = await UsersController.GetCurrentUserInfo();
        _isMsExternalLoginEnabled = await AuthController.IsExternalLoginEnabled(ExternalLoginTypeUi.Microsoft);
        // A zero UserId blocks advancing until a save succeeds.
        if (_model.UserId == 0)
        {
            StepPanelRef?.DisableNextButton();
        }
        await base.OnInitializedAsync();
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;
            await UsersController.UpdateUserAccount(_model, false, true);
            // Reached only when the update did not throw.
            StepPanelRef?.EnableNextButton();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
        finally
        {
            // Runs after success and failure alike, so the loading flag is always cleared.
            _isLoading = false;
        }
    }
}
