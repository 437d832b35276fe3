/*
 * Blazor component logic for setting up, confirming and resetting a user's two-factor OTP secret,
 * with every outcome shown as a toast. On init it builds the model and records whether the current
 * role can view two-factor settings. SetTokenInfo fills Model.AuthOtpSetup, ConfirmAuthOtp sends
 * its secret with the entered code, and ResetAuthOtp clears it. After a successful confirm or
 * reset, the parent learns through the bound HasAuthOtpSecret parameter whether a secret is
 * present.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.User.Components;

public partial class TwoFactorQrCode : ComponentBase
{
    #region Fields

    /// <summary>
    /// Set during each server call and cleared in finally, so a failed call still resets it.
    /// </summary>
    bool _loading;

    #endregion

    #region Dependencies

    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public IUsersController UsersController { get; set; }

    #endregion

    #region Parameters

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool UsePeerEditLayout { get; set; }

    [Parameter]
    public bool HasAuthOtpSecret { get; set; }

    [Parameter]
    public EventCallback<bool> HasAuthOtpSecretChanged { get; set; }

    #endregion

    #region Properties

    public TwoFactorQrCodeModel Model { get; set; }

    #endregion

    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var permission = await UsersController.GetRoleAccessToTwoFactorAuth();
        // HasPermission ends up true exactly when CanView is among the returned flags.
        Model = new TwoFactorQrCodeModel
        {
            HasPermission =
                permission.HasFlag(Dto.Auth.RoleAccessTypeUi.CanView) ||
                permission.HasFlag(
                    Dto.Auth.RoleAccessTypeUi.CanCreate |
                    Dto.Auth.RoleAccessTypeUi.CanView),
        };
    }

    #endregion

    #region Methods

    async Task SetTokenInfo()
    {
        // A zero UserId is treated as an unsaved user, so the method returns before any server
        // call and _loading is never set.
        if (UserId == 0 || Model == null)
        {
            await JsHelper.ToastError(Js,
                LocalizationHelper.Localize<TwoFactorQrCode>(this, "UserNotCreated"));
            return;
        }

        try
        {
            _loading = true;
            Model.AuthOtpSetup = await UsersController.GetAuthOtpSetup(UserId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _loading = false;
        }
    }

    async Task ConfirmAuthOtp()
    {
        try
        {
            _loading = true;
            // A false result means the code was rejected. Finally still clears _loading after the
            // early return.
            if (!await UsersController.SetAuthOtpSetup(UserId, Model?.AuthOtpSetup?.Secret, Model?.ConfirmCode))
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<TwoFactorQrCode>(this, "IncorrectTwoFactorCode"));
                return;
            }

            // Runs only after the server accepts the code, so the parent sees the secret as
            // present.
            await CallbackAuthOtpSecret();
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _loading = false;
        }
    }

    async Task ResetAuthOtp()
    {
        try
        {
            _loading = true;
            await UsersController.ResetAuthOtpSetup(UserId);
            // Clearing the setup makes the following callback report false. A null Model throws
            // here, and the catch shows that error as a toast.
            Model.AuthOtpSetup = null;
            Model.ShowManualQr = false;
            await CallbackAuthOtpSecret();
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Callback to bind AuthOtp in main edit form
    /// </summary>
    async Task CallbackAuthOtpSecret()
    {
        // True only for a non-empty Secret, so after a reset, a null setup yields false.
        HasAuthOtpSecret = !string.IsNullOrEmpty(Model?.AuthOtpSetup?.Secret);
        await HasAuthOtpSecretChanged.InvokeAsync(HasAuthOtpSecret);
    }

    #endregion
}
