/*
 * Sets a new password for the account given by the userId query value. On load it fetches that
 * user's name and administrator flag and shows any failure as an error toast. ChangePassword
 * validates through the _form component and only then sends the password and shows a success
 * toast. Cancel returns to the home page for the same user.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ChangePassword;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/change-password")]
public partial class Index
{
    private readonly UserChangePasswordModelUi _model = new();

    private string _userName;
    private bool _isLoading;
    private bool _isSaving;
    private bool _isAdmin;

    /// <summary>
    /// ChangePassword calls Validate on this reference, so it must be assigned before a submit
    /// arrives.
    /// </summary>
    private Components.FormControls.EditForm.EditForm _form;

    [Inject]
    protected IJSRuntime JS { get; set; }

    [Inject]
    protected IUsersController UsersController { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Requires at least six characters and an exact, case-sensitive match, e.g. abc12 fails on
    /// length and Secret1 against secret1 fails on the match.
    /// </summary>
    private bool _isFormValid()
        => !string.IsNullOrEmpty(_model.Password)
            && _model.Password.Length >= 6
            && _model.Password == _model.PasswordConfirmation;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            // If this lookup fails, _userName stays null and _isAdmin stays false.
            var user = await UsersController.GetUserInfo(UserId);
            _userName = user.UserName;
            _isAdmin = user.Role == UserRoleUi.Administrator;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Reset in finally so the page leaves its loading state even when the lookup fails.
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    private async Task ChangePassword(EditContext context)
    {
        try
        {
            if (await _form.Validate())
            {
                _isSaving = true;
                await UsersController.ChangeUserPassword(UserId, _model.Password);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "PasswordSuccessfullyChanged"));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private void Cancel()
        => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, UserId));
}
