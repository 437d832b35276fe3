/*
 * Drives a password-reset page through four steps held in Step: 0 enters the user name, 1 picks
 * how the code is delivered, 2 enters the received code, and 3 sets the new password. Each step's
 * request to AuthController first takes the pending captcha token through GetRecaptcha, which
 * clears and hides it, and then shows the captcha again if the response says it is required. After
 * verification, the server-issued code, not the typed one, is kept and used both to load the
 * password policy and to submit the new password. Messages are cleared before each request, and
 * loading flags are reset in finally blocks.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Auth
{
    [Layout(typeof(LoginLayout))]
    [Route("/auth/password-reset")]
    public partial class PasswordReset : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Reference to the rendered password block. It is used to focus, clear or fill the
        /// password, and is dereferenced with ! in ChangePasswordClick and GenerateRandomPassword,
        /// so those run only while the block is on screen.
        /// </summary>
        private PasswordBlock? _passwordRef;
        
        [Inject] private PasswordGenerator PasswordGenerator { get; set; } = null!;
        [Inject] private NavigationManager Navigation { get; set; } = null!;
        
        [Inject] private IStringLocalizer<RestorePasswordResultCodeUi> LocResultCode { get; set; } = null!;

        [Inject] IStringLocalizer<PasswordReset> Loc { get; set; } = null!;

        [Inject] IInnerJS<Login> JS { get; set; } = null!;
        [Inject] IAuthController AuthController { get; set; } = null!;

        [Inject] CommonJS CommonJS { get; set; } = null!;
        
        [CascadingParameter] public ViewMode ViewMode { get; set; } = null!;
       

        private string ErrorMessage { get; set; } = null!;

        private string SuccessMessage { get; set; } = null!;

        private string User { get; set; } = null!;

        private bool IsLoading { get; set; }
        
        private bool IsResendLoading { get; set; }

        private bool ShowRecaptcha { get; set; }

        private string? Recaptcha { get; set; }

        /// <summary>
        /// 0 = user name, 1 = delivery type choice, 2 = code entry, 3 = new password; the handlers
        /// below move between these values.
        /// </summary>
        private int Step { get; set; } = 0;

        private DropDownItem[] RestoreTypes { get; set; } = null!;

        private string RestoreType { get; set; } = null!;
        
        private string? Code { get; set; } = null!;

        /// <summary>
        /// Code returned by ReissuePasswordRestoreCode on successful verification; later sent with
        /// the policy request and RestorePassword, and cleared together with Code.
        /// </summary>
        private string? _verifiedCode;
        

        private string Password { get; set; } = string.Empty;

        private PasswordPolicy PasswordPolicy{ get; set; } = null!;

        /// <summary>
        /// In vw view modes the caption is dark for every skin except AdminWeb, which gets white;
        /// outside vw it has no extra class.
        /// </summary>
        private string CaptionClass => ViewMode.GetIsVw() ? ViewMode.Skin != ViewModeSkin.AdminWeb ? "vw-dark-color" : "vw-white-color" : "";
        
        protected override async Task OnInitializedAsync()
        {
            // The captcha is shown from the start only when the server already demands it.
            ShowRecaptcha = await AuthController.IsCaptchaRequired();
            await base.OnInitializedAsync();
        }
        
        private Task<bool> IsCompromised(string password)
        {
            // With no policy loaded yet, or no BreachTolerance in it, the password counts as not
            // compromised without a server call.
            return PasswordPolicy?.BreachTolerance == null ? Task.FromResult(false) : AuthController.IsPasswordCompromised(password, PasswordPolicy.BreachTolerance.Value);
        }

        private string? GetRecaptcha()
        {
            // Returns the token once: the widget is hidden and the token dropped, so a later
            // request sends null unless the user solves the captcha again.
            var result = Recaptcha;
            ShowRecaptcha = false;
            Recaptcha = null;
            // Re-render so the hidden captcha disappears before the awaited request completes.
            StateHasChanged();
            return result;
        }

        private async Task RestoreClick()
        {
            // An empty user name sends nothing and moves focus to the input instead.
            if (string.IsNullOrEmpty(User))
            {
                await Focus("inputUser");
                return;
            }

            IsLoading = true;

            try
            {
                ErrorMessage = null;
                SuccessMessage = null;
                var recaptcha = GetRecaptcha();
                var result = await AuthController.GetPasswordRestoreTypes(User, recaptcha);               

                ShowRecaptcha = result.IsRecaptchaRequired;
                if (result.IsRecaptchaRequired)   
                {
                    ErrorMessage = Loc["RecaptchaRequired"];
                    return;
                }

                // Both a null list and an empty list are reported as an unknown user, so step 1 is
                // reached only with at least one type.
                if ((result.Result?.Length ?? 0) == 0)
                {
                    ErrorMessage = Loc["UserNotFound"];
                   
                    return;
                }

                if (result?.Result != null)
                {
                    // The first returned type is preselected, so SendCode has a RestoreType even
                    // if the user never touches the drop-down.
                    RestoreType = result.Result[0].Value;
                    RestoreTypes = result.Result;
                    Step = 1;
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task RestoreCancelClick()
        {
            await Task.CompletedTask;
            Navigation.NavigateTo(UrlInfoAddressHelper.Login);
        }
        
        private async Task SendCodeClick()
        {
            IsLoading = true;
            try
            {
                await SendCode();

            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task<bool> SendCode()
        {
            // Without a user or delivery type, it returns false and leaves messages and Step
            // unchanged.
            if (User == null || RestoreType == null)
            {
                return false;
            }

            ErrorMessage = null;
            SuccessMessage = null;

            var recaptcha = GetRecaptcha();
            var result = await AuthController.SendPasswordRestoreCode(User, RestoreType, recaptcha);


            ShowRecaptcha = result.IsRecaptchaRequired;
            if (result.IsRecaptchaRequired)    
            {
                ErrorMessage = Loc["RecaptchaRequired"];
            }
            else
            {
                // Only an explicit true advances to code entry; false or a missing result shows
                // the send failure.
                if (result?.Result == true)
                {
                    Step = 2;
                    return true;
                }
                else
                {
                    ErrorMessage = Loc["FailedToSendCode"];
                }
            }

            return false;
        }

        private async Task SendCodeCancelClick()
        {
            // Going back to step 0 keeps User and RestoreType, so the form is still filled in.
            ErrorMessage = SuccessMessage = null;
            Step = 0;
            await Task.CompletedTask;
        }

        private async Task VerifyCodeClick()
        {
            if (string.IsNullOrEmpty(Code))
            {
                await Focus("inputCode");
                return;
            }
            IsLoading = true;

            try
            {
                ErrorMessage = null;
                SuccessMessage = null;
                var recaptcha = GetRecaptcha();
                var result = await AuthController.ReissuePasswordRestoreCode(User ?? "", Code, recaptcha);

                ShowRecaptcha = result.IsRecaptchaRequired;

                if (result.IsRecaptchaRequired)    
                {
                    ErrorMessage = Loc["RecaptchaRequired"];
                    return;
                }

                // A response that is valid but lacks a new code is also treated as an invalid
                // code, because later calls need that code.
                if (result.Result == null || !result.Result.IsValid || string.IsNullOrEmpty(result.Result.NewCode))
                {
                    ErrorMessage = Loc["InvalidCode"];
                    return;
                }
                
                _verifiedCode = result.Result.NewCode;

                // The policy is fetched each time a code is verified, for the account being reset.
                PasswordPolicy = await AuthController.GetPasswordPolicy(User ?? "", _verifiedCode);

                Step = 3;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Returning to the delivery choice discards both codes and the typed password, so a fresh
        /// code must be sent and verified.
        /// </summary>
        private async Task VerifyCodeCancelClick()
        {
            ErrorMessage = SuccessMessage = null;
            await CleanCodeAndPasswordsFields();
            Step = 1;
        }

        private async Task ResendCodeClick()
        {
            IsResendLoading = true;
            try
            {
                // Resending reuses SendCode, which also sets Step to 2; the success note appears
                // only when the send actually succeeded.
                if (await SendCode())
                {
                    SuccessMessage = Loc["CodeSentSuccessMessage"];
                }
            }
            finally
            {
                IsResendLoading = false;
            }
        }

        private async Task ChangePasswordClick()
        {
            if (string.IsNullOrEmpty(Password))
            {
                await _passwordRef!.FocusAsync();
                return;
            }
            IsLoading = true;
            try
            {
                ErrorMessage = null;
                SuccessMessage = null;
                var recaptcha = GetRecaptcha();
                var result = await AuthController.RestorePassword(User ?? "", _verifiedCode ?? "", Password, recaptcha);

                ShowRecaptcha = result.IsRecaptchaRequired;

                // A missing result is handled as General, the generic failure.
                var resultCode = result?.Result ?? RestorePasswordResultCodeUi.General;
                if (resultCode == RestorePasswordResultCodeUi.RecaptchaRequired)
                {
                    ErrorMessage = Loc["RecaptchaRequired"];
                    return;
                }

                
                if (resultCode != RestorePasswordResultCodeUi.Ok)
                {
                    // Failure texts are looked up by the enum member name, e.g.
                    // ForceVerificationCode maps to the resource key "ForceVerificationCode".
                    ErrorMessage = LocResultCode[resultCode.ToString()];
                    // This code alone clears the codes and password and returns to code entry;
                    // other failures keep the user on step 3 with the message.
                    if (resultCode == RestorePasswordResultCodeUi.ForceVerificationCode)
                    {
                        await CleanCodeAndPasswordsFields();
                        Step = 2;
                        return;
                    }
                }
                else
                {
                    // The success message is set just before navigating to the login page variant
                    // that reports the change.
                    SuccessMessage = LocResultCode[resultCode.ToString()];
                    Navigation.NavigateTo(UrlInfoAddressHelper.LoginPasswordSuccessfullyChanged);
                }
            }
            finally
            {
                IsLoading = false;
            }
        }
        
        private async Task CleanCodeAndPasswordsFields()
        {
            Code = null;
            _verifiedCode = null;

            // When the block is rendered, it is cleared through the component; otherwise only the
            // bound Password is reset.
            if (_passwordRef != null)
            {
                await _passwordRef.Clear();
            }
            else
            {
                Password = string.Empty;
            }
        }

        private async Task ChangePasswordCancelClick()
        {
            ErrorMessage = SuccessMessage = null;
            // Going back to code entry keeps Code and _verifiedCode; only messages are cleared.
            Step = 2;
            await Task.CompletedTask;
        }

        public async Task Focus(string elementId)
        {
            await CommonJS.Focus(elementId);
        }

        public async ValueTask DisposeAsync()
        {
            // Both injected JS helpers are disposed through casts, so the registered
            // implementations must support these types.
            await ((IAsyncDisposable)JS).DisposeAsync();
            await ((InnerJS<CommonJS>)CommonJS).DisposeAsync();
        }

        private async Task GenerateRandomPassword()
        {
            // The generated password follows PasswordPolicy, which is loaded when the code is
            // verified before step 3.
            await _passwordRef!.SetGeneratedPassword(PasswordGenerator.GeneratePassword(PasswordPolicy));
        }
    }
}
