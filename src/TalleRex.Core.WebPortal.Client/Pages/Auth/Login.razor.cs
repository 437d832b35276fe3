/*
 * Drives the sign-in page as a step machine. OnInitializedAsync logs out any signed-in session,
 * checks for first-time setup and consumes the auto-login and external-login cookies;
 * BuildRenderTree then draws the form for the current LoginStep. Every submit path (sign-in,
 * two-factor verify or resend, password change, peer choice) ends in LoginRequest. LoginRequest
 * sends one AuthLoginUi built from the shared User, Password, TwoFactorCode, NewPassword and
 * Recaptcha fields, then maps the result code to the next step and message. Loading flags disable
 * inputs while a request runs, and OnAfterRenderAsync moves focus once the target input has
 * rendered.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Auth;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Auth;

/// <summary>
/// Routed at /auth/login under LoginLayout. IsOAuthLogin and OnLoginSuccess are plain parameters,
/// so a host can take over after a successful sign-in instead of the redirect.
/// </summary>
[Route("/auth/login")]
[Layout(typeof(LoginLayout))]
public class Login : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Reference to the rendered PasswordBlock, captured in the PasswordChange branch of
    /// BuildRenderTree. It is null until that step has rendered, which is why focus reads it with
    /// ?.
    /// </summary>
    private PasswordBlock _newPasswordRef;
    /// <summary>
    /// Starts true so the username input gets focus on the first render after initialization.
    /// OnAfterRenderAsync clears it and BackToUsernameLogin sets it again.
    /// </summary>
    private bool _focusInputUsername = true;
    /// <summary>
    /// Starts true and is cleared the first time OnAfterRenderAsync focuses the two-factor input.
    /// Nothing in this class sets it back, so focus moves there automatically only on the first
    /// visit to the TwoFactor step.
    /// </summary>
    private bool _focusInputTwoFactorCode = true;
    /// <summary>
    /// True until OnInitializedAsync finishes, whether it succeeds, returns early or throws. While
    /// true, BuildRenderTree draws only the spinner and OnAfterRenderAsync skips the username and
    /// two-factor focus.
    /// </summary>
    private bool IsInitializing { get; set; } = true;
    private bool _isLoginLoading;
    private bool _isTwoFactorLoginLoading;
    private bool _isTwoFactorResendLoading;
    private bool _isPasswordChangeLoading;
    private bool _focusInputPasswordChange;
    /// <summary>
    /// Peer binding has its own flag that is not part of IsLoading, so it only disables the
    /// Continue button of the SelectPeer step and shows its spinner.
    /// </summary>
    private bool _isPeerBinding;
    private bool _isLogoutLoading;
    /// <summary>
    /// UserId of the peer chosen in the SelectPeer step. 0 means none is chosen, which hides the
    /// Continue button.
    /// </summary>
    private int _selectedPeer;
    /// <summary>
    /// Password rules, fetched on a PasswordExpired result. They set the PasswordBlock limits,
    /// random password generation and the breach check. The field is null until then, so every use
    /// is null-conditional.
    /// </summary>
    private PasswordPolicy _passwordPolicy;
    /// <summary>
    /// True while any of the five request flags is set. During a resend, for example, only
    /// _isTwoFactorResendLoading is true, yet IsLoading still disables every input and button that
    /// reads it.
    /// </summary>
    private bool IsLoading => _isLoginLoading || _isTwoFactorLoginLoading || _isTwoFactorResendLoading || _isPasswordChangeLoading || _isLogoutLoading;
    private TextInput<string> _passwordInput;
    [Inject] private CommonVariables CommonVariables { get; set; }
    [Inject] private PasswordGenerator PasswordGenerator { get; set; }
    [Inject] private IStringLocalizer<Login> Loc { get; set; }
    [Inject] private CommonJS CommonJS { get; set; }
    [Inject] private IInnerJS<Login> JS { get; set; }
    [Inject] private IFirstSetupController FirstSetupController { get; set; }
    [Inject] private IAuthController AuthController { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private AuthStateProvider Auth { get; set; }

    /// <summary>
    /// Created lazily through the DefaultHtmlSanitizer property when a non-empty ErrorMessage first
    /// renders.
    /// </summary>
    private DefaultHtmlSanitizer _defaultHtmlSanitizer;
    private DefaultHtmlSanitizer DefaultHtmlSanitizer => _defaultHtmlSanitizer ??= new DefaultHtmlSanitizer();

    /// <summary>
    /// Form values shared by all steps. They survive step changes, so a two-factor or
    /// password-change submit sends the same credentials again through LoginRequest.
    /// </summary>
    private string User { get; set; }
    private string Password { get; set; }
    private string TwoFactorCode { get; set; }
    private string NewPassword { get; set; }
    private string Recaptcha { get; set; }

    /// <summary>
    /// Bound from the passwordChanged query string. When true, initialization shows the localized
    /// PasswordChanged success message.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "passwordChanged")]
    public bool PasswordChanged { get; set; }

    [Parameter]
    public bool IsOAuthLogin { get; set; }
    /// <summary>
    /// Email and Peers are set from an external login result that matched several accounts
    /// (MultipleUsernames); Peers feeds the SelectPeer step.
    /// </summary>
    private string Email { get; set; }
    private ExternalAuthResultPeerUi[] Peers { get; set; }
    private string SuccessMessage { get; set; }
    private string ErrorMessage { get; set; }
    /// <summary>
    /// Current step of the flow. Its default is UsernamePassword, the first enum member, so a new
    /// page starts on the credential form.
    /// </summary>
    private LoginStep Step { get; set; }
    private bool ShowRecaptcha { get; set; }
    /// <summary>
    /// Available two-factor providers mapped to localized labels. The SortedDictionary orders them
    /// by the enum's underlying value for the selector radio list.
    /// </summary>
    private SortedDictionary<TwoFactorProviderUi, string> _twoFactors;
    private TwoFactorProviderUi _selectedTwoFactor;
    /// <summary>
    /// True when the credentials came from an external login (the cookie or a chosen peer) rather
    /// than being typed. It is sent as IsExternal and cleared together with the credentials by
    /// BackToUsernameLogin.
    /// </summary>
    private bool IsExternalLogin { get; set; }
    private bool IsMsExternalLoginEnabled { get; set; }

    [Parameter]
    public EventCallback OnLoginSuccess { get; set; }

    /// <summary>
    /// Fills the PasswordBlock with a password generated under the current policy. It is only
    /// reachable from the PasswordChange step, where _newPasswordRef has been captured.
    /// </summary>
    private async Task GenerateRandomPassword() =>
        await _newPasswordRef.SetGeneratedPassword(PasswordGenerator.GeneratePassword(_passwordPolicy));

    /// <summary>
    /// Cookie values are URL-encoded JSON, so both cookie readers decode them before deserializing.
    /// </summary>
    private string DecodeExternalLoginCookie(string source) => System.Net.WebUtility.UrlDecode(source);

    /// <summary>
    /// Asks the server about breaches only when the policy sets a BreachTolerance; otherwise it
    /// reports not compromised without a call. BuildRenderTree hands this delegate to PasswordBlock
    /// only in the first case.
    /// </summary>
    private Task<bool> IsCompromised(string password) =>
        _passwordPolicy?.BreachTolerance != null ? AuthController.IsPasswordCompromised(password, _passwordPolicy.BreachTolerance.Value) : Task.FromResult(false);

    /// <summary>
    /// Sends the browser to ReturnUrl after a successful login. An empty or whitespace value goes
    /// to the base URI, and a string that parses as a relative URI is followed. Any other value,
    /// such as an absolute https address, is written to the audit log as a warning, shown as a
    /// toast and replaced by the base URI.
    /// </summary>
    private async Task RedirectToReturnUrl()
    {
        if (string.IsNullOrWhiteSpace(ReturnUrl))
        {
            Navigation.NavigateTo(Navigation.BaseUri, relativeHref: false);
            return;
        }
        if (Uri.TryCreate(ReturnUrl, UriKind.Relative, out var url))
        {
            // Leading slashes are trimmed, so '/reports/list' is passed on as 'reports/list'.
            var path = url.ToString().TrimStart('/');
            Navigation.NavigateTo(path, relativeHref: false);
        }
        else
        {
            await AuthController.WriteAuditLog(
                TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogSeverityUi.Warning, 
                TalleRex.Core.WebPortal.Dto.AuditLog.ClientAuditLogTaskName.Login, 
                $"RedirectToReturnUrl: Return url '{ReturnUrl}' is not valid. Redirect to home page");
            await JS.ToastWarning("Return url is not valid. Redirect to home page");
            Navigation.NavigateTo(Navigation.BaseUri, relativeHref: false);
        }
    }

    /// <summary>
    /// Runs once before the form is shown. Any step below may end the method early with a
    /// navigation. Any exception ends it with an error toast, while the finally block still clears
    /// IsInitializing so the form renders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // A session that is already signed in is logged out first, so the sign-in that follows
            // starts from an unauthenticated state.
            if ((await AuthController.CurrentUserInfo()).IsAuthenticated)
            {
                await Auth.Logout();
            }

            // Before setup is done the user is sent to first-setup, and the cookies below are left
            // unread.
            if (await FirstSetupController.IsFirstInstallCheck())
            {
                NavigateToFirstInstall();
                return;
            }

            // Auto-login cookie: a successful result that carries a user name sends the page
            // straight to the return URL without showing the form.
            var autoLoginValue = await JS.InnerInvokeAsync<string>("getCookie", AuthConsts.AutoLoginCookieName);
            if (!string.IsNullOrEmpty(autoLoginValue))
            {
                try
                {
                    // A cookie that fails to deserialize throws here; the finally below still
                    // removes it, and the outer catch shows the error.
                    var autoLogin = JsonConvert.DeserializeObject<AuthResultUi>(DecodeExternalLoginCookie(autoLoginValue));
                    if (autoLogin != null && autoLogin.UserName != null && autoLogin.Result == AuthResultCodeUi.Success)
                    {
                        await RedirectToReturnUrl();
                        return;
                    }
                }
                finally
                {
                    // Runs on every path through the try, so the cookie is removed whether it led
                    // to a redirect, was ignored or failed to parse.
                    await AuthController.DeleteCookie(AuthConsts.AutoLoginCookieName);
                }
            }

            if (PasswordChanged)
            {
                SuccessMessage = Loc["PasswordChanged"];
            }

            // The Microsoft sign-in button appears on the credential and external-setup steps only
            // when the server enables that provider.
            var isMsLoginEnabled = await AuthController.IsExternalLoginEnabled(ExternalLoginTypeUi.Microsoft);
            IsMsExternalLoginEnabled = isMsLoginEnabled;
            // External-login cookie carrying an ExternalAuthResultUi. When it is absent, the
            // server is asked instead whether a captcha is needed.
            var externalLoginCookieValue = await JS.InnerInvokeAsync<string>("getCookie", AuthConsts.ExternalLoginCookieName);
            if (!string.IsNullOrEmpty(externalLoginCookieValue))
            {
                try
                {
                    var externalLoginValue = DecodeExternalLoginCookie(externalLoginCookieValue);
                    ExternalAuthResultUi externalLogin = null;
                    try
                    {
                        externalLogin = JsonConvert.DeserializeObject<ExternalAuthResultUi>(externalLoginValue);
                    }
                    catch (Exception ex)
                    {
                        // A failed audit write is swallowed so that it cannot replace the parse
                        // exception. Only the cookie length and the exception message are logged,
                        // not the value. The rethrow reaches the outer catch, which shows a toast,
                        // while the finally still deletes the cookie.
                        try
                        {
                            await AuthController.WriteAuditLog(
                                TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogSeverityUi.Error, 
                                TalleRex.Core.WebPortal.Dto.AuditLog.ClientAuditLogTaskName.Login, 
                                $"ExternalLogin: Failed to external login. Cookie length: {externalLoginCookieValue?.Length}. Exception: {ex.Message}.");
                        }
                        catch
                        {
                        }

                        throw;
                    }

                    if (externalLogin != null)
                    {
                        // Maps the external result. An unassociated account shows a message with
                        // the provider's logout link, rendered as sanitized markup, and a generic
                        // error shows a localized message. Several matching accounts switch to the
                        // SelectPeer step. Any other code is treated as success and signs in at
                        // once, using the external user name and token as credentials.
                        switch (externalLogin.Result)
                        {
                            case ExternalAuthResultCodeUi.ExternalUserNotFound:
                                ErrorMessage = $"External login is not associated. To log out, go to the following <a href=\"{externalLogin.LogoutUrl}\" target=\"_blank\" >Link</a>";
                                break;
                            case ExternalAuthResultCodeUi.GenericError:
                                ErrorMessage = LocalizationHelper.Localize(this, "ExternalLoginError");
                                break;
                            case ExternalAuthResultCodeUi.MultipleUsernames:
                                Step = LoginStep.SelectPeer;
                                Peers = externalLogin.Peers;
                                Email = externalLogin.Identity;
                                IsExternalLogin = true;
                                break;
                            default:
                                User = externalLogin.UserName;
                                Password = externalLogin.ExternalToken;
                                IsExternalLogin = true;
                                // Passes refreshState true so a render is requested before the
                                // request runs, because this call does not come from a UI event.
                                await LoginClick(true);
                                break;
                        }
                    }
                }
                finally
                {
                    await AuthController.DeleteCookie(AuthConsts.ExternalLoginCookieName);
                }
            }
            else
            {
                // Only read when no external cookie was found. On the external paths ShowRecaptcha
                // stays false until a login response sets it.
                var showRecaptcha = await AuthController.IsCaptchaRequired();
                ShowRecaptcha = showRecaptcha;
            }

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // Errors from any step, including a malformed cookie, end initialization with a toast.
            // The page then renders whatever step and messages had been set up to that point.
            await JS.ToastError(ex.Message);
        }
        finally
        {
            IsInitializing = false;
        }
    }

    /// <summary>
    /// Ignored while any request is in flight.
    /// </summary>
    private void ResetPassword()
    {
        if (IsLoading)
        {
            return;
        }
        Navigation.NavigateTo(UrlInfoAddressHelper.PasswordReset);
    }

    [Parameter]
    [SupplyParameterFromQuery(Name = "returnUrl")]
    public string ReturnUrl { get; set; }

    /// <summary>
    /// Parameterless overload used as the Sign In button handler.
    /// </summary>
    private async Task LoginClick()
    {
        await LoginClick(false);
    }

    /// <summary>
    /// Validates, sets the login loading flag and sends the request. The flag is cleared in finally
    /// even if LoginRequest throws its ArgumentNullException, which is then shown as a toast.
    /// refreshState requests a render first so the disabled state and spinner can appear when the
    /// caller is not a UI event.
    /// </summary>
    private async Task LoginClick(bool refreshState)
    {
        if (!await Validate(false))
        {
            return;
        }

        _isLoginLoading = true;
        try
        {
            if (refreshState)
            {
                StateHasChanged();    
            }
            await LoginRequest(false);
        }
        catch (Exception e)
        {
            await JS.ToastError(e);
        }
        finally
        {
            _isLoginLoading = false;
        }
    }

    /// <summary>
    /// Switches to the provider picker. The link that calls it only renders when more than one
    /// provider is listed.
    /// </summary>
    private void ShowTwoFactorMethods()
    {
        ErrorMessage = "";
        SuccessMessage = "";
        Step = LoginStep.TwoFactorSelector;
    }

    /// <summary>
    /// Same checks as sign-in. Because Step is TwoFactor here, Validate also requires a code.
    /// </summary>
    private async Task VerifyTwoFactorClick()
    {
        if (!await Validate(false))
        {
            return;
        }

        _isTwoFactorLoginLoading = true;
        try
        {
            await LoginRequest(false);
        }
        catch (Exception e)
        {
            await JS.ToastError(e);
        }
        finally
        {
            _isTwoFactorLoginLoading = false;
        }
    }

    /// <summary>
    /// Handles both the Resend button and the Select button of the provider picker. Validate(true)
    /// skips the code check, and LoginRequest(true) sends no code. When the server answers
    /// TwoFactorRequired, LoginRequest shows CodeHasBeenResent and returns to the TwoFactor step,
    /// keeping the picked provider.
    /// </summary>
    private async Task ResendTwoFactorClick()
    {
        if (!await Validate(true))
        {
            return;
        }

        _isTwoFactorResendLoading = true;

        try
        {
            await LoginRequest(true);
        }
        catch (Exception e)
        {
            await JS.ToastError(e);
        }
        finally
        {
            _isTwoFactorResendLoading = false;
        }
    }

    /// <summary>
    /// Returns to the credential form from the password-change or two-factor step. External
    /// credentials are dropped and typed ones are kept.
    /// </summary>
    private async Task CancelClick()
    {
        ErrorMessage = "";
        SuccessMessage = "";
        BackToUsernameLogin();
        StateHasChanged();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Leaves the picker without resending. The selected provider keeps whatever value the radio
    /// list last set.
    /// </summary>
    private void CancelTwoFactorSelectorClick()
    {
        ErrorMessage = "";
        SuccessMessage = "";
        Step = LoginStep.TwoFactor;
    }

    /// <summary>
    /// Validate is not called here. An empty new password only moves focus to the PasswordBlock,
    /// and the credentials from the earlier attempt are sent again.
    /// </summary>
    private async Task ChangePasswordClick()
    {
        if (string.IsNullOrEmpty(NewPassword))
        {
            await _newPasswordRef.FocusAsync();
            return;
        }

        _isPasswordChangeLoading = true;
        try
        {
            await LoginRequest(false);
        }
        catch (Exception e)
        {
            await JS.ToastError(e);
        }
        finally
        {
            _isPasswordChangeLoading = false;
        }
    }

    /// <summary>
    /// Null ids are ignored, which covers element references that have not rendered yet.
    /// </summary>
    public async Task Focus(string elementId)
    {
        if (elementId == null)
        {
            return;
        }

        await CommonJS.Focus(elementId);
    }

    /// <summary>
    /// Checks the user, password, two-factor code and captcha in that order and stops at the first
    /// gap, focusing that input or, for the captcha, showing an error. With the user filled, the
    /// password empty and no captcha, for example, only the password input gets focus and no error
    /// shows.
    /// </summary>
    private async Task<bool> Validate(bool resendTwoFactor)
    {
        if (string.IsNullOrEmpty(User))
        {
            await Focus("inputUser");
            return false;
        }

        if (string.IsNullOrEmpty(Password))
        {
            await Focus(_passwordInput?.GetId());
            return false;
        }

        // A resend needs no code, and a code is only required on the TwoFactor step.
        if (!resendTwoFactor && Step == LoginStep.TwoFactor && string.IsNullOrEmpty(TwoFactorCode))
        {
            await Focus("inputTwoFactorCode");
            return false;
        }

        if (ShowRecaptcha && string.IsNullOrEmpty(Recaptcha))
        {
            ErrorMessage = LocalizationHelper.Localize(this, "PleaseEnterCaptchaCorrectly");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Resets to the credential step and sets username focus again. Typed credentials are kept for
    /// correction. External ones are cleared because the password field then holds the external
    /// token.
    /// </summary>
    private void BackToUsernameLogin()
    {
        Step = LoginStep.UsernamePassword;
        _focusInputUsername = true;

        if (IsExternalLogin)
        {
            User = "";
            Password = "";
            IsExternalLogin = false;
        }

        TwoFactorCode = null;
        NewPassword = "";
    }

    private void NavigateToFirstInstall()
    {
        Navigation.NavigateTo("first-setup");
    }

    /// <summary>
    /// Focus requests run after render because the target input only exists in the DOM once its
    /// step has been drawn. Each flag is cleared after one use, so later renders leave focus alone.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!IsInitializing)
        {
            if (_focusInputUsername)
            {
                await Focus("inputUser");
                _focusInputUsername = false;
            }

            if (Step == LoginStep.TwoFactor && _focusInputTwoFactorCode)
            {
                await Focus("inputTwoFactorCode");
                _focusInputTwoFactorCode = false;
            }
        }

        // Uses the PasswordBlock's id. While the block has not rendered, the reference is null,
        // Focus does nothing and the flag is still cleared.
        if (_focusInputPasswordChange)
        {
            await Focus(_newPasswordRef?.Id);
            _focusInputPasswordChange = false;
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Builds one AuthLoginUi from the shared fields, sends it through the auth state provider and
    /// turns the result code into the next step, messages and focus. Null credentials throw before
    /// the try, so the caller's catch handles them. A failure of the call itself is caught here: it
    /// sends the user back to the credential step and shows the exception message.
    /// </summary>
    private async Task LoginRequest(bool resendTwoFactor)
    {
        // Empty strings pass this check; only nulls throw. The click handlers run Validate first,
        // except ChangePasswordClick.
        if (User == null || Password == null)
        {
            throw new ArgumentNullException(nameof(User) + "/" + nameof(Password));
        }

        try
        {
            ErrorMessage = "";
            SuccessMessage = "";
            // Every request carries all fields. A resend omits the code, NewPassword is empty
            // outside the password-change step, and the external login type is fixed to Microsoft.
            var loginRequest = new AuthLoginUi
            {
                Login = User,
                Password = Password,
                IsExternal = IsExternalLogin,
                TwoFactorCode = resendTwoFactor ? null : TwoFactorCode,
                TwoFactorProvider = _selectedTwoFactor,
                Recaptcha = Recaptcha,
                NewPassword = NewPassword,
                ExternalLoginType = ExternalLoginTypeUi.Microsoft
            };
            var response = await Auth.Login(loginRequest);
            // Cleared after each response, so a later attempt must supply a new captcha value when
            // one is shown.
            Recaptcha = null;

            if (response.Result == AuthResultCodeUi.Success)
            {
                // In OAuth mode with a listener, the parent decides what happens next and the
                // redirect is skipped. Without a listener the normal branding update and redirect
                // below still run.
                if (IsOAuthLogin)
                {
                    if (OnLoginSuccess.HasDelegate)
                    {
                        await OnLoginSuccess.InvokeAsync();
                        return;
                    }
                }
                
                await CommonVariables.UpdateBrandingPolicy();
                await RedirectToReturnUrl();
                return;
            }

            // For failures the response decides whether the next attempt shows a captcha.
            ShowRecaptcha = response.IsRecaptchaRequired;
            switch (response.Result)
            {
                // Blocked and bad-credential results return to the credential form. The
                // password-change results enter or stay on PasswordChange and clear the rejected
                // new password. Results that only set a message leave the step unchanged.
                case AuthResultCodeUi.NotInitialized:
                    NavigateToFirstInstall();
                    return;
                case AuthResultCodeUi.Blocked:
                    BackToUsernameLogin();
                    ErrorMessage = LocalizationHelper.Localize(this, "AccountIsBlocked");
                    break;
                case AuthResultCodeUi.Error:
                    BackToUsernameLogin();
                    ErrorMessage = LocalizationHelper.Localize(this, "InvalidLoginPassword");
                    await Focus(_passwordInput?.GetId());
                    break;
                case AuthResultCodeUi.InvalidExternalAuth:
                    ErrorMessage = LocalizationHelper.Localize(this, "RequireExternalLogin");
                    break;
                case AuthResultCodeUi.InvalidRecaptcha:
                    ErrorMessage = LocalizationHelper.Localize(this, "InvalidRecaprcha");
                    break;
                // A resend keeps the providers from the first answer. Otherwise the first provider
                // in server order is selected and all are listed: two providers, for example,
                // select the first and show the options link because the map has two entries. A
                // null or empty list selects None and shows NoTwoFactorsAvailable, but still moves
                // to TwoFactor. Duplicate providers make ToDictionary throw, which the catch below
                // turns into a return to the credential form.
                case AuthResultCodeUi.TwoFactorRequired:
                    if (resendTwoFactor)
                    {
                        SuccessMessage = LocalizationHelper.Localize(this, "CodeHasBeenResent");
                    }
                    else
                    {
                        _selectedTwoFactor = response.TwoFactorProviders?.FirstOrDefault() ?? TwoFactorProviderUi.None;
                        _twoFactors = new SortedDictionary<TwoFactorProviderUi, string>(response.TwoFactorProviders?.ToDictionary(key => key, key => LocalizationHelper.Localize(key)) ?? new Dictionary<TwoFactorProviderUi, string>());
                    }
            
                    if (_selectedTwoFactor == TwoFactorProviderUi.None)
                    {
                        ErrorMessage = LocalizationHelper.Localize(this, "NoTwoFactorsAvailable");
                    }
            
                    Step = LoginStep.TwoFactor;
                    break;
                case AuthResultCodeUi.InvalidTwoFactor:
                    ErrorMessage = LocalizationHelper.Localize(this, "InvalidTwoFactorCode");
                    break;
                case AuthResultCodeUi.PasswordExpired:
                    // The policy is fetched with the current credentials, so the PasswordBlock can
                    // show its limits, the generator can follow it and the breach check can run.
                    _passwordPolicy = await AuthController.GetPasswordPolicyByPassword(User, Password, IsExternalLogin);
                    ErrorMessage = LocalizationHelper.Localize(this, "PasswordExpired");
                    Step = LoginStep.PasswordChange;
                    _focusInputPasswordChange = true;
                    break;
                // The two-factor code is kept for an invalid new password but cleared for the used
                // and saving-error cases.
                case AuthResultCodeUi.NewPasswordInvalid:
                    Step = LoginStep.PasswordChange;
                    _focusInputPasswordChange = true;
                    ErrorMessage = LocalizationHelper.Localize(this, "NewPasswordInvalid");
                    NewPassword = null;
                    break;
                case AuthResultCodeUi.NewPasswordUsed:
                    Step = LoginStep.PasswordChange;
                    _focusInputPasswordChange = true;
                    ErrorMessage = LocalizationHelper.Localize(this, "NewPasswordUsed");
                    TwoFactorCode = null;
                    NewPassword = null;
                    break;
                case AuthResultCodeUi.NewPasswordErrorSaving:
                    Step = LoginStep.PasswordChange;
                    _focusInputPasswordChange = true;
                    ErrorMessage = LocalizationHelper.Localize(this, "NewPasswordErrorSaving");
                    NewPassword = null;
                    TwoFactorCode = null;
                    break;
                // Returns to a clean credential form; NewPassword and any two-factor code are
                // cleared by BackToUsernameLogin.
                case AuthResultCodeUi.PasswordChanged:
                    BackToUsernameLogin();
                    SuccessMessage = LocalizationHelper.Localize(this, "PasswordChanged");
                    break;
                case AuthResultCodeUi.AuthenticatorOtpNotSetup:
                    ErrorMessage = LocalizationHelper.Localize(this, "AuthenticatorOtpNotSetup");
                    break;
                // The credentials were accepted but an external login must be linked. The setup
                // step offers the association button and a Cancel that logs out.
                case AuthResultCodeUi.SuccessExternalLoginRequired:
                    ErrorMessage = LocalizationHelper.Localize(this, "SuccessExternalLoginRequired");
                    Step = LoginStep.ExternalLoginSetup;
                    break;
            }

            // Requested explicitly because this method also runs outside UI events, such as during
            // initialization and peer binding.
            StateHasChanged();
        }
        catch (Exception ex)
        {
            BackToUsernameLogin();
            ErrorMessage = ex.Message;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Asks for the external challenge URL, with the current page as the return target, and
    /// navigates to it.
    /// </summary>
    private async Task ExternalLoginClick()
    {
        var url = await AuthController.GetExternalLoginChallengeUrl(ExternalLoginTypeUi.Microsoft, Navigation.Uri,
            ExternalLoginCallbackTypeUi.Login);
        Navigation.NavigateTo(url);
    }

    /// <summary>
    /// Releases both JS interop helpers when the component is removed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await JS.DisposeAsync();
        await CommonJS.DisposeAsync();
    }

    /// <summary>
    /// Enter on the main keyboard or the numeric keypad submits the form like the Sign In button.
    /// </summary>
    private async Task PasswordKeyHandler(KeyboardEventArgs e)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            await LoginClick(false);
        }
    }

    /// <summary>
    /// Enter in the code field submits the code like the Verify button.
    /// </summary>
    private async Task TwoFactorKeyHandler(KeyboardEventArgs e)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            await VerifyTwoFactorClick();
        }
    }

    private void OnPeerChanged(int value)
    {
        _selectedPeer = value;
    }

    /// <summary>
    /// Looks up the chosen peer by UserId and signs in with its user name and token as external
    /// credentials. If no peer matches, User and Password become null and Validate stops at the
    /// user field. An empty peer list does nothing.
    /// </summary>
    private async Task BindPeerAndLogin()
    {
        try
        {
            // Set inside the try so the finally resets it on every path.
            _isPeerBinding = true;
            if (Peers?.Any() == true)
            {
                var selectedPeer = Peers.FirstOrDefault(x => x.UserId == _selectedPeer);

                IsExternalLogin = true;
                User = selectedPeer?.UserName;
                Password = selectedPeer?.Token;
                
                await LoginClick(true);
            }
        }
        catch (Exception ex)
        {
            await JS.ToastError(ex);
            _isPeerBinding = false;
        }
        finally
        {
            _isPeerBinding = false;
        }
    }

    /// <summary>
    /// Converts external peers into selector rows, with every row given the Partner role. The full
    /// name joins first and last name with a space: 'Ann' and 'Lee' give 'Ann Lee', and a missing
    /// part leaves only the space on that side. Returns null when Peers is null.
    /// </summary>
    private PeerRow[] MapPeers()
    {
        return Peers?.Select(x => new PeerRow
        {
            UserId = x.UserId,
            UserName = x.UserName,
            FullName = x.FirstName + " " + x.LastName,
            Email = x.Email,
            RoleId = UserRoleUi.Partner
        }).ToArray();
    }

    /// <summary>
    /// Links the external account to the currently signed-in user, passing ReturnUrl as the return
    /// target, or '/' when it is blank.
    /// </summary>
    private async Task ExternalLoginAssociationClick()
    {
        var user = await Auth.GetCurrentUser();
        var url = await AuthController.GetExternalLoginChallengeUrl(ExternalLoginTypeUi.Microsoft, string.IsNullOrWhiteSpace(ReturnUrl) ? "/" : ReturnUrl,
            ExternalLoginCallbackTypeUi.ExternalLoginChange, user.UserId);
        Navigation.NavigateTo(url);
    }

    /// <summary>
    /// Cancel on the external-setup step: signs out and returns to the credential form. Two
    /// explicit renders bracket the call so the loading state appears and then clears. An exception
    /// from Logout propagates after the flag is reset.
    /// </summary>
    private async Task LogoutClick()
    {
        _isLogoutLoading = true;
        StateHasChanged();
        try
        {
            await Auth.Logout();
            ErrorMessage = "";
            SuccessMessage = "";
            BackToUsernameLogin();
        }
        finally
        {
            _isLogoutLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Draws the page by hand. Sequence numbers are fixed literals per call site so the renderer
    /// can match frames between renders; keep them constant and increasing in source order when
    /// editing. While initializing, only a spinner shows. Otherwise a card holds the messages and
    /// one block chosen by Step.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Inline SVG shared by both Microsoft sign-in buttons.
        const string microsoftLogo =
            "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"20\" height=\"20\" viewBox=\"0 0 24 24\" class=\"mr-2\"><title runat=\"server\">Microsoft</title>" +
            "<rect width=\"10.931\" height=\"10.931\" fill=\"#f25022\"></rect>" +
            "<rect x=\"12.069\" width=\"10.931\" height=\"10.931\" fill=\"#7fba00\"></rect>" +
            "<rect y=\"12.069\" width=\"10.931\" height=\"10.931\" fill=\"#00a4ef\"></rect>" +
            "<rect x=\"12.069\" y=\"12.069\" width=\"10.931\" height=\"10.931\" fill=\"#ffb900\"></rect></svg> ";

        if (IsInitializing)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-xl-6 ml-auto mr-auto d-flex align-items-center");
            builder.AddAttribute(2, "style", "height: calc(100vh - 300px)");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "fs-xl text-white text-center col-xl-12");
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "CustomLabel", Loc["PleaseWait"].Value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(9, "<div class=\"col-xl-12\"><h2 class=\"fs-xxl fw-500 text-white text-center\">&nbsp;</h2></div>");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-xl-5 col-md-6 ml-auto mr-auto");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "card p-5 rounded-plus bg-faded");
        builder.OpenElement(16, "div");

        // ErrorMessage may carry markup, such as the logout link for an unassociated external
        // login, so it is sanitized and rendered as HTML. SuccessMessage below is added as plain
        // text.
        if (!string.IsNullOrEmpty(ErrorMessage))
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "alert alert-danger text-danger");
            builder.AddMarkupContent(21, "<i class=\"fal fa-exclamation-circle\"></i> ");
            builder.AddContent(22, (MarkupString)DefaultHtmlSanitizer.Sanitize(ErrorMessage));
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(SuccessMessage))
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "alert alert-success text-success");
            builder.AddContent(26, SuccessMessage);
            builder.CloseElement();
        }

        if (Step == LoginStep.UsernamePassword)
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "form-group");
            builder.OpenElement(30, "label");
            builder.AddAttribute(31, "class", "form-label");
            builder.AddContent(33, Loc["Login"].Value);
            builder.CloseElement();
            builder.OpenElement(35, "input");
            builder.AddAttribute(36, "id", "inputUser");
            builder.AddAttribute(37, "type", "text");
            builder.AddAttribute(38, "class", "form-control");
            builder.AddAttribute(39, "placeholder", Loc["Login"].Value);
            builder.AddAttribute(40, "disabled", IsLoading);
            // onchange binding: User updates when the input's change event fires, not on every
            // keystroke. SetUpdatesAttributeName marks value as the attribute that binding writes.
            builder.AddAttribute(41, "value", BindConverter.FormatValue(User));
            builder.AddAttribute(42, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => User = value, User));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "form-group");
            builder.OpenElement(48, "label");
            builder.AddAttribute(49, "class", "form-label");
            builder.AddContent(51, Loc["Password"].Value);
            builder.CloseElement();
            builder.OpenComponent<TextInput<string>>(53);
            builder.AddComponentParameter(54, "Type", TextInputType.Password);
            builder.AddComponentParameter(55, "Placeholder", Loc["Password"].Value);
            builder.AddComponentParameter(56, "Disabled", IsLoading);
            builder.AddComponentParameter(57, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, PasswordKeyHandler));
            builder.AddComponentParameter(58, "Value", Password);
            builder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Password = value));
            // Captured so Validate and the Error result can focus the password input by its id.
            builder.AddComponentReferenceCapture(60, value => _passwordInput = (TextInput<string>)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "form-group text-right");
            builder.OpenElement(65, "a");
            builder.AddAttribute(66, "href", "javascript: void(0);");
            builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetPassword));
            builder.AddContent(69, Loc["ForgotPassword"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // The captcha appears here and on the password-change and two-factor steps whenever
            // ShowRecaptcha is set. Each copy binds to the same Recaptcha field.
            if (ShowRecaptcha)
            {
                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", "form-group");
                builder.OpenComponent<Recaptcha>(73);
                builder.AddComponentParameter(74, "Value", Recaptcha);
                builder.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Recaptcha = value));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "form-group");
            builder.OpenElement(79, "button");
            builder.AddAttribute(80, "class", "btn btn-block btn-primary waves-effect waves-themed");
            builder.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginClick));
            builder.AddAttribute(82, "disabled", IsLoading);
            if (IsLoading)
            {
                builder.OpenComponent<Spinner>(84);
                builder.AddComponentParameter(85, "Class", "mr-2");
                builder.CloseComponent();
            }
            builder.AddContent(86, Loc["SignIn"].Value);
            builder.CloseElement();
            builder.CloseElement();

            if (IsMsExternalLoginEnabled)
            {
                builder.OpenElement(87, "div");
                builder.AddAttribute(88, "class", "form-group d-flex");
                builder.AddMarkupContent(90, "<hr style=\"border: none;height: 1px;flex-grow: 1\" class=\"bg-secondary\">");
                builder.OpenElement(91, "div");
                builder.AddAttribute(92, "style", "position: relative;top: 0.5em;");
                builder.AddAttribute(93, "class", "px-2");
                builder.AddContent(95, LocalizationHelper.Localize(this, "or"));
                builder.CloseElement();
                builder.AddMarkupContent(96, "<hr style=\"border: none;height: 1px;flex-grow: 1\" class=\"bg-secondary\">");
                builder.CloseElement();

                builder.OpenElement(98, "div");
                builder.AddAttribute(99, "class", "form-group");
                builder.OpenComponent<Button>(101);
                builder.AddComponentParameter(102, "Style", ButtonStyle.Outline);
                builder.AddComponentParameter(103, "OnClick", EventCallback.Factory.Create(this, ExternalLoginClick));
                builder.AddComponentParameter(104, "Class", "btn-block");
                builder.AddAttribute(105, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(106, microsoftLogo);
                    content.AddContent(107, LocalizationHelper.Localize(this, "Sign In with Microsoft"));
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        else if (Step == LoginStep.PasswordChange)
        {
            builder.OpenComponent<PasswordBlock>(108);
            builder.AddComponentParameter(109, "Disabled", IsLoading);
            // Limits come from _passwordPolicy and are null when no policy has been loaded.
            builder.AddComponentParameter(110, "MinLength", _passwordPolicy?.MinLength);
            builder.AddComponentParameter(111, "MaxLength", _passwordPolicy?.MaxLength);
            builder.AddComponentParameter(112, "MinUpperCase", _passwordPolicy?.MinUpperCase);
            builder.AddComponentParameter(113, "MinSymbols", _passwordPolicy?.MinSymbols);
            builder.AddComponentParameter(114, "MinNumbers", _passwordPolicy?.MinNumbers);
            builder.AddComponentParameter(115, "IsCompromised", _passwordPolicy?.BreachTolerance == null ? null : new Func<string, Task<bool>>(IsCompromised));
            builder.AddComponentParameter(116, "Value", NewPassword);
            builder.AddComponentParameter(117, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewPassword = value));
            builder.AddComponentReferenceCapture(118, value => _newPasswordRef = (PasswordBlock)value);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(120);
            builder.AddComponentParameter(121, "Class", "text-right");
            builder.AddAttribute(122, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<LinkButton>(123);
                group.AddComponentParameter(124, "OnClick", EventCallback.Factory.Create(this, GenerateRandomPassword));
                group.AddComponentParameter(125, "Disabled", IsLoading);
                group.AddAttribute(126, "ChildContent", (RenderFragment)(link =>
                {
                    link.AddContent(127, LocalizationHelper.Localize(this, "GenerateRandomPassword"));
                }));
                group.CloseComponent();
            }));
            builder.CloseComponent();

            if (ShowRecaptcha)
            {
                builder.OpenElement(128, "div");
                builder.AddAttribute(129, "class", "form-group");
                builder.OpenComponent<Recaptcha>(131);
                builder.AddComponentParameter(132, "Value", Recaptcha);
                builder.AddComponentParameter(133, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Recaptcha = value));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "form-group");
            builder.OpenComponent<Button>(137);
            builder.AddComponentParameter(138, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(139, "Class", "w-100");
            builder.AddComponentParameter(140, "OnClick", EventCallback.Factory.Create(this, ChangePasswordClick));
            builder.AddComponentParameter(141, "IsLoading", IsLoading);
            builder.AddAttribute(142, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(143, Loc["ChangePassword"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "form-group text-center");
            builder.OpenComponent<LinkButton>(148);
            builder.AddComponentParameter(149, "OnClick", EventCallback.Factory.Create(this, CancelClick));
            builder.AddComponentParameter(150, "Disabled", IsLoading);
            builder.AddAttribute(151, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(152, Loc["Cancel"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        else if (Step == LoginStep.TwoFactor)
        {
            builder.OpenElement(153, "div");
            builder.AddAttribute(154, "class", "form-group");
            builder.OpenElement(156, "label");
            builder.AddAttribute(157, "class", "form-label");
            builder.AddContent(159, Loc["TwoFactorCode"].Value);
            builder.AddContent(160, " (");
            builder.AddContent(161, LocalizationHelper.Localize(_selectedTwoFactor));
            builder.AddContent(162, ")");
            builder.CloseElement();
            builder.OpenElement(164, "input");
            builder.AddAttribute(165, "type", "text");
            builder.AddAttribute(166, "class", "form-control");
            builder.AddAttribute(167, "id", "inputTwoFactorCode");
            builder.AddAttribute(168, "placeholder", Loc["TwoFactorCode"].Value);
            builder.AddAttribute(169, "disabled", IsLoading);
            builder.AddAttribute(170, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, TwoFactorKeyHandler));
            builder.AddAttribute(171, "value", BindConverter.FormatValue(TwoFactorCode));
            builder.AddAttribute(172, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => TwoFactorCode = value, TwoFactorCode));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            if (ShowRecaptcha)
            {
                builder.OpenElement(174, "div");
                builder.AddAttribute(175, "class", "form-group");
                builder.OpenComponent<Recaptcha>(177);
                builder.AddComponentParameter(178, "Value", Recaptcha);
                builder.AddComponentParameter(179, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Recaptcha = value));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(180, "div");
            builder.AddAttribute(181, "class", "form-group");
            builder.OpenElement(183, "button");
            builder.AddAttribute(184, "class", "btn btn-primary w-100");
            builder.AddAttribute(185, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, VerifyTwoFactorClick));
            builder.AddAttribute(186, "disabled", IsLoading);
            if (_isTwoFactorLoginLoading)
            {
                builder.OpenComponent<Spinner>(188);
                builder.AddComponentParameter(189, "Class", "mr-2");
                builder.CloseComponent();
            }
            builder.AddContent(190, Loc["Verify"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // The Resend button is hidden when the selected provider is OneTimePassword.
            if (_selectedTwoFactor != TwoFactorProviderUi.OneTimePassword)
            {
                builder.OpenElement(191, "div");
                builder.AddAttribute(192, "class", "form-group");
                builder.OpenElement(194, "button");
                builder.AddAttribute(195, "class", "btn btn-outline-secondary w-100");
                builder.AddAttribute(196, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResendTwoFactorClick));
                builder.AddAttribute(197, "disabled", IsLoading);
                if (_isTwoFactorResendLoading)
                {
                    builder.OpenComponent<Spinner>(199);
                    builder.AddComponentParameter(200, "Class", "mr-2");
                    builder.CloseComponent();
                }
                builder.AddContent(201, Loc["Resend"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(202, "div");
            builder.AddAttribute(203, "class", "form-group text-center");
            builder.OpenComponent<LinkButton>(205);
            builder.AddComponentParameter(206, "OnClick", EventCallback.Factory.Create(this, CancelClick));
            builder.AddComponentParameter(207, "Disabled", IsLoading);
            builder.AddAttribute(208, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(209, Loc["Cancel"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // The options link shows only when there is a choice, that is, two or more providers.
            if (_twoFactors?.Count > 1)
            {
                builder.OpenElement(210, "div");
                builder.AddAttribute(211, "class", "form-group text-center");
                builder.OpenComponent<LinkButton>(213);
                builder.AddComponentParameter(214, "OnClick", EventCallback.Factory.Create(this, ShowTwoFactorMethods));
                builder.AddAttribute(215, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(216, LocalizationHelper.Localize(this, "ShowTwoFactorOptions"));
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        else if (Step == LoginStep.TwoFactorSelector)
        {
            // Radio list bound directly to _selectedTwoFactor. The choice takes effect through the
            // Select button, which resends with the new provider.
            builder.OpenComponent<Radio<TwoFactorProviderUi>>(217);
            builder.AddComponentParameter(218, "Items", _twoFactors);
            builder.AddComponentParameter(219, "Disabled", IsLoading);
            builder.AddComponentParameter(220, "Class", "mb-4");
            builder.AddComponentParameter(221, "SelectedItem", _selectedTwoFactor);
            builder.AddComponentParameter(222, "SelectedItemChanged", EventCallback.Factory.Create<TwoFactorProviderUi>(this, value => _selectedTwoFactor = value));
            builder.CloseComponent();

            builder.OpenComponent<Button>(224);
            builder.AddComponentParameter(225, "Type", ButtonType.Button);
            builder.AddComponentParameter(226, "OnClick", EventCallback.Factory.Create(this, ResendTwoFactorClick));
            builder.AddComponentParameter(227, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(228, "IconClass", "fas fa-check");
            builder.AddComponentParameter(229, "IsLoading", _isTwoFactorResendLoading);
            builder.AddComponentParameter(230, "Disabled", IsLoading);
            builder.AddAttribute(231, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(232, LocalizationHelper.Localize(this, "Select"));
            }));
            builder.CloseComponent();

            builder.OpenComponent<Button>(234);
            builder.AddComponentParameter(235, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(236, "OnClick", EventCallback.Factory.Create(this, CancelTwoFactorSelectorClick));
            builder.AddComponentParameter(237, "Type", ButtonType.Button);
            builder.AddComponentParameter(238, "IconClass", "fas fa-times");
            builder.AddComponentParameter(239, "Disabled", IsLoading);
            builder.AddAttribute(240, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(241, LocalizationHelper.Localize(this, "Cancel"));
            }));
            builder.CloseComponent();
        }
        else if (Step == LoginStep.SelectPeer)
        {
            builder.OpenComponent<FormGroup>(242);
            builder.AddAttribute(243, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenElement(244, "label");
                group.AddAttribute(245, "class", "form-label");
                group.AddContent(247, Loc["SelectPeer"].Value);
                group.CloseElement();
                group.OpenComponent<PeersSelector>(249);
                group.AddComponentParameter(250, "Class", "w-100 mr-1 selector");
                group.AddComponentParameter(251, "Peers", MapPeers());
                group.AddComponentParameter(252, "ShowUsername", true);
                group.AddComponentParameter(253, "SelectedValue", _selectedPeer);
                group.AddComponentParameter(254, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => OnPeerChanged(value)));
                group.CloseComponent();
            }));
            builder.CloseComponent();

            // Continue appears only after a peer is picked, since _selectedPeer starts at 0.
            if (_selectedPeer > 0)
            {
                builder.OpenComponent<FormGroup>(255);
                builder.AddAttribute(256, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenElement(257, "button");
                    group.AddAttribute(258, "class", "btn btn-primary w-100");
                    group.AddAttribute(259, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BindPeerAndLogin));
                    group.AddAttribute(260, "disabled", IsLoading || _isPeerBinding);
                    if (_isPeerBinding)
                    {
                        group.OpenComponent<Spinner>(262);
                        group.AddComponentParameter(263, "Class", "mr-2");
                        group.CloseComponent();
                    }
                    group.AddContent(264, Loc["Continue"].Value);
                    group.CloseElement();
                }));
                builder.CloseComponent();
            }
        }
        else if (Step == LoginStep.ExternalLoginSetup)
        {
            // Without the external provider enabled, this step offers only the Cancel link.
            if (IsMsExternalLoginEnabled)
            {
                builder.OpenElement(265, "div");
                builder.AddAttribute(266, "class", "form-group");
                builder.OpenComponent<Button>(268);
                builder.AddComponentParameter(269, "Style", ButtonStyle.Outline);
                builder.AddComponentParameter(270, "OnClick", EventCallback.Factory.Create(this, ExternalLoginAssociationClick));
                builder.AddComponentParameter(271, "Class", "btn-block");
                builder.AddAttribute(272, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(273, microsoftLogo);
                    content.AddContent(274, LocalizationHelper.Localize(this, "Sign In with Microsoft"));
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(275, "div");
            builder.AddAttribute(276, "class", "form-group text-center");
            builder.OpenComponent<LinkButton>(278);
            builder.AddComponentParameter(279, "OnClick", EventCallback.Factory.Create(this, LogoutClick));
            builder.AddComponentParameter(280, "Disabled", IsLoading);
            builder.AddAttribute(281, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(282, Loc["Cancel"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Closes the three wrapper elements opened before the messages, which all step branches
        // share.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Screens of the flow. BuildRenderTree draws one block per value, and LoginRequest moves
    /// between them based on the result code.
    /// </summary>
    private enum LoginStep
    {
        UsernamePassword,
        PasswordChange,
        TwoFactorSelector,
        TwoFactor,
        SelectPeer,
        ExternalLoginSetup
    }
}
