/*
 * Lets a user set up, confirm or reset a one-time-password secret for the account given by
 * OrgItemId and AccountId, and reports through HasAuthOtpSecretChanged whether a secret now
 * exists. Initialization asks the controller for the current state, then SetTokenInfo fetches
 * setup data into Model, ConfirmAuthOtp sends that secret back with the typed code, and
 * ResetAuthOtp removes it. Each action raises _loading for the length of its controller call and
 * shows a toast for any exception.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.User.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    public partial class OrgUserAuthOtpSetup : ComponentBase
    {
        /// <summary>
        /// Cleared in each finally block, so a failed call does not leave the component stuck in
        /// its loading state.
        /// </summary>
        private bool _loading;

        [Inject] public IJSRuntime Js { get; set; } = null!;

        [Inject]
        public IActiveUserEditController UsersController { get; set; } = null!;

        public TwoFactorQrCodeModel Model { get; set; } = null!;

        [Parameter]
        public bool HasAuthOtpSecret { get; set; }
        [Parameter]
        public EventCallback<bool> HasAuthOtpSecretChanged { get; set; }

        [EditorRequired]
        [Parameter]
        public int OrgItemId { get; set; }

        [EditorRequired]
        [Parameter]
        public int AccountId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The first value comes from the server, not from Model, which is still null until the
            // next steps assign it.
            HasAuthOtpSecret = await UsersController.HasAuthOtp(OrgItemId, AccountId);
            await HasAuthOtpSecretChanged.InvokeAsync(HasAuthOtpSecret);
            Model = new TwoFactorQrCodeModel();
        }

        private async Task SetTokenInfo()
        {
            try
            {
                _loading = true;
                // The secret in this setup is the value ConfirmAuthOtp later sends back for
                // verification.
                Model.AuthOtpSetup = await UsersController.GetAuthOtpSetup(OrgItemId, AccountId);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _loading = false;
            }
        }

        private async Task ConfirmAuthOtp()
        {
            try
            {
                _loading = true;
                // If no setup was fetched, the null-conditionals pass null for both the secret and
                // the code instead of throwing.
                var result = await UsersController.SetAuthOtpSetup(OrgItemId, AccountId, Model?.AuthOtpSetup?.Secret, Model?.ConfirmCode);
                // A false result means the code was rejected, and returning here leaves
                // HasAuthOtpSecret unchanged.
                if (!result)
                {
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize<OrgUserAuthOtpSetup>(this, "IncorrectTwoFactorCode"));
                    return;
                }
                await CallbackAuthOtpSecret();

                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _loading = false;
            }
        }

        private async Task ResetAuthOtp()
        {
            try
            {
                _loading = true;
                await UsersController.ResetAuthOtpSetup(OrgItemId, AccountId);
                // Clearing the setup before the callback is what makes CallbackAuthOtpSecret
                // report false afterwards.
                Model.AuthOtpSetup = null;
                Model.ShowManualQr = false;

                await CallbackAuthOtpSecret();

                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _loading = false;
            }
        }

        private async Task CallbackAuthOtpSecret()
        {
            // Derived from the local Model without asking the server again; for example, after a
            // confirmation with a fetched secret the flag is true, and after a reset the secret is
            // null, so it becomes false.
            HasAuthOtpSecret = !string.IsNullOrEmpty(Model?.AuthOtpSetup?.Secret);
            await HasAuthOtpSecretChanged.InvokeAsync(HasAuthOtpSecret);
            await Task.CompletedTask;
        }
    }
}
