/*
 * Runs the sign-in page as a state machine with three steps: username and password, choosing a
 * two-factor method, and entering a two-factor code. Initialization signs out any current session.
 * It then either completes an external sign-in read from a cookie, jumps straight to the external
 * challenge for a device session, or asks the server whether a captcha is needed. Each button
 * handler validates the shared fields, sets its own loading flag and calls LoginRequest, whose
 * result code picks the next step, message or navigation. A one-second timer counts down resend
 * cooldowns per provider and re-renders until every cooldown reaches zero.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Auth;

/// <summary>
/// Routed page under the login layout. It is disposable so that the cooldown timer and both JS
/// helpers are released when the user leaves the page.
/// </summary>
[Layout(typeof(Shared.LoginLayout))]
[Route("/auth/login")]
public class Login : ComponentBase, IAsyncDisposable
{
    [Inject] private IStringLocalizer<Login> Loc { get; set; } = null!;
    [Inject] private CommonJS CommonJS { get; set; } = null!;
    [Inject] private IInnerJS<Login> JS { get; set; } = null!;
    [Inject] private IAuthController AuthController { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private AuthStateProvider Auth { get; set; } = null!;
    private bool IsInitializing { get; set; } = true;
    /// <summary>
    /// True while any of the three requests is in flight. Every input and button uses it to disable
    /// itself, while the separate flags decide which button shows its spinner.
    /// </summary>
    private bool IsLoading => _isLoginLoading || _isTwoFactorLoginLoading || _isTwoFactorResendLoading;
    private bool _isLoginLoading;
    private bool _isTwoFactorLoginLoading;
    private bool _isTwoFactorResendLoading;

    /// <summary>
    /// Seconds a provider stays blocked from resending after a code was sent or the server reported
    /// a resend as too soon.
    /// </summary>
    private const int ResendCooldownSecs = 60;
    /// <summary>
    /// Remaining cooldown seconds for each two-factor provider. Providers are tracked separately,
    /// so switching from SMS to email does not inherit the SMS countdown.
    /// </summary>
    private readonly Dictionary<TwoFactorProviderUi, int> _resendCooldowns = new();
    /// <summary>
    /// Created lazily by EnsureCooldownTimer and set back to null once no cooldown is left, so at
    /// most one timer runs at a time.
    /// </summary>
    private Timer? _resendCooldownTimer;

    /// <summary>
    /// Countdown for the provider currently selected, or 0 when that provider has never had a
    /// cooldown.
    /// </summary>
    private int CurrentResendCooldown =>
        _resendCooldowns.TryGetValue(_selectedTwoFactor, out var seconds) ? seconds : 0;
    private string? User { get; set; }
    private string? Password { get; set; } = null!;
    private string? TwoFactorCode { get; set; } = null!;
    private string? Recaptcha { get; set; }
    private string? Email { get; set; }
    private string? SuccessMessage { get; set; }
    private string? ErrorMessage { get; set; }
    /// <summary>
    /// Chooses which step BuildRenderTree draws. It also decides whether LoginRequest sends a
    /// two-factor provider.
    /// </summary>
    private LoginStep Step { get; set; } = LoginStep.UsernamePassword;
    private bool ShowRecaptcha { get; set; }
    /// <summary>
    /// When true, Password holds the external token taken from the cookie rather than a typed
    /// password. BackToUsernameLogin clears both fields in that case.
    /// </summary>
    private bool IsExternalLogin { get; set; }
    private bool IsMsExternalLoginEnabled { get; set; }

    /// <summary>
    /// Filled by render-tree reference capture, so it is only usable after the username step has
    /// rendered at least once.
    /// </summary>
    private TextInput<string> _passwordInput = null!;
    /// <summary>
    /// Captured when the two-factor step renders. It stays null until then, which is why every use
    /// checks for null.
    /// </summary>
    private MfaEditor _mfaEditor = null!;

    private DefaultHtmlSanitizer? _defaultHtmlSanitizer;
    private TwoFactorProviderUi _selectedTwoFactor;
    /// <summary>
    /// Offered providers mapped to their localized names. The sorted dictionary lists them in enum
    /// order in the selector.
    /// </summary>
    private SortedDictionary<TwoFactorProviderUi, string>? _twoFactors;

    /// <summary>
    /// Created on first use, which happens only when an error message is rendered.
    /// </summary>
    private DefaultHtmlSanitizer DefaultHtmlSanitizer => _defaultHtmlSanitizer ??= new DefaultHtmlSanitizer();

    /// <summary>
    /// One-shot focus requests consumed by OnAfterRenderAsync after the render that shows the
    /// matching input.
    /// </summary>
    private bool _focusInputUsername = true;
    private bool _focusInputTwoFactorCode = true;

    /// <summary>
    /// Set by the password-change flow in the query string to show a confirmation banner.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "PasswordChanged")]
    public bool PasswordChanged { get; set; }

    /// <summary>
    /// A device sign-in session id. On a successful login it is completed instead of following
    /// returnUrl.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "deviceSession")]
    public string? DeviceSession { get; set; }

    /// <summary>
    /// Prefills the login field, but only when no user name is already set.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "loginHint")]
    public string? LoginHint { get; set; }

    /// <summary>
    /// URL-decodes the raw cookie text, so for example %22 becomes a quote and + becomes a space,
    /// before it is parsed as JSON.
    /// </summary>
    private string DecodeExternalLoginCookie(string source)
    {
        var result = WebUtility.UrlDecode(source);
        return result;
    }
    /// <summary>
    /// Runs once before the first real render. While it runs, IsInitializing keeps the page showing
    /// only the wait spinner. The finally block clears that flag on every path.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            // A visit to the sign-in page always ends an existing session first, so the
            // credentials entered next start a fresh login.
            var currentUserInfo = await AuthController.CurrentUserInfo();
            if (currentUserInfo.IsAuthenticated)
            {
                await Auth.Logout();
            }

            if (PasswordChanged)
            {
                SuccessMessage = Loc["PasswordChanged"];
            }

            // Stored so the external sign-in button and the device-session shortcut are only
            // offered when the server enables that provider.
            IsMsExternalLoginEnabled = await AuthController.IsExternalLoginEnabled(ExternalLoginTypeUi.Microsoft);

            // Pre-populate username if LoginHint is provided
            if (!string.IsNullOrEmpty(LoginHint) && string.IsNullOrEmpty(User))
            {
                // A user name already bound, for example from an external result, takes priority
                // over the hint.
                User = LoginHint;
            }

            // The external sign-in result arrives as a cookie, read through JavaScript because the
            // component runs in the browser.
            var externalLoginCookieValue = await JS.InnerInvokeAsync<string>("getCookie", AuthConsts.ExternalLoginCookieName);

            if (!string.IsNullOrEmpty(externalLoginCookieValue))
            {
                try
                {
                    // Parsing happens inside try/finally so the cookie is deleted even when
                    // decoding or parsing fails. A stale result is therefore processed at most
                    // once.
                    var source = DecodeExternalLoginCookie(externalLoginCookieValue);

                    ExternalAuthResultUi? externalLogin = null;
                    try
                    {
                        // A malformed payload throws here. The catch below records it in the audit
                        // log and rethrows, so the outer handler shows a toast.
                        externalLogin = JsonConvert.DeserializeObject<ExternalAuthResultUi>(source);
                    }
                    catch (Exception errEx)
                    {
                        try
                        {
                            // Audit logging is best effort. Its own failure is swallowed so it
                            // cannot hide the original parsing exception that is rethrown next.
                            await AuthController.WriteAuditLog(
                                AuditLogSeverityUi.Error,
                                ClientAuditLogTaskName.Login,
                                $"ExternalLogin: Failed to external login. Exception: {errEx.Message}.");
                        }
                        catch
                        {

                        }

                        throw;
                    }

                    if (externalLogin != null)
                    {
                        switch (externalLogin.Result)
                        {
                            case ExternalAuthResultCodeUi.NotAssociated:
                                // This message contains an anchor tag. It still displays as a link
                                // because the error alert renders ErrorMessage as sanitized markup
                                // rather than plain text.
                                ErrorMessage = "External login is not associated. To log out, go to the following <a href=\"" + externalLogin.LogoutUrl + "\" target=\"_blank\" >Link</a>";
                                break;
                            case ExternalAuthResultCodeUi.Error:
                                ErrorMessage = LocalizationHelper.Localize<Login>(this, "ExternalLoginError");
                                break;
                            default:
                                // Any other result code counts as a successful external
                                // authentication. The user name and external token stand in for
                                // the credentials, and the normal login request runs immediately.
                                User = externalLogin.UserName;
                                Password = externalLogin.ExternalToken;
                                IsExternalLogin = true;
                                // refreshState asks for a render once the loading flag is set,
                                // because nothing else renders during initialization.
                                await LoginClick(refreshState: true);
                                break;
                        }
                    }
                }
                finally
                {
                    // Runs on every path that read a non-empty cookie.
                    await AuthController.DeleteCookie(AuthConsts.ExternalLoginCookieName);
                }
            }
            else
            {
                // Check if we have a device session that needs authentication
                if (!string.IsNullOrEmpty(DeviceSession) && IsMsExternalLoginEnabled)
                {
                    // Skip normal login initialization and go directly to external login
                    IsInitializing = false;
                    // The wait spinner is dropped and a render is requested before navigating
                    // away, so the page does not sit on the spinner while the challenge URL is
                    // fetched.
                    StateHasChanged();
                    await ExternalLoginClick();
                    // The finally block still runs and sets IsInitializing again. The captcha
                    // check below is skipped on this path.
                    return; // Exit early to prevent normal login flow
                }
                
                // Asked with no login yet, so the answer only reflects whether the server wants a
                // captcha before any user is known. Later responses update it through
                // IsRecaptchaRequired.
                ShowRecaptcha = await AuthController.IsCaptchaRequired(null);
            }

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // Any failure during setup, including the rethrown cookie-parse error, ends here as a
            // toast. The page still leaves the spinner state through finally.
            await JS.ToastError(ex.Message);
        }
        finally
        {
            IsInitializing = false;
        }
    }

    /// <summary>
    /// Ignored while a request is running, so the page is not left in the middle of a login.
    /// </summary>
    private void ResetPassword()
    {
        if (IsLoading)
        {
            return;
        }

        Navigation.NavigateTo("/account/password-reset");
    }

    [Parameter, SupplyParameterFromQuery(Name = "returnUrl")]
    public string? ReturnUrl { get; set; }

    /// <summary>
    /// Parameterless overload so it can be bound as a Func&lt;Task&gt; to the sign-in button.
    /// </summary>
    private async Task LoginClick()
    {
        await LoginClick(refreshState: false);
    }

    private string GetLocalReturnUrl()
    {
        if (ReturnUrl is null)
        {
            return "/";
        }

        var baseUri = new Uri(Navigation.BaseUri);
        if (Uri.TryCreate(baseUri, ReturnUrl, out var target)
            && Uri.Compare(target, baseUri, UriComponents.SchemeAndServer, UriFormat.UriEscaped, StringComparison.OrdinalIgnoreCase) == 0)
        {
            return target.AbsoluteUri;
        }

        return "/";
    }

    /// <summary>
    /// Validation failures return early without setting the loading flag. Validate has already
    /// moved focus or set an error, and the exception from LoginRequest's null check is turned into
    /// a toast by the catch.
    /// </summary>
    private async Task LoginClick(bool refreshState)
    {
        var isValid = await Validate(false);

        if (!isValid)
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

            await LoginRequest(resendTwoFactor: false);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isLoginLoading = false;
        }
    }

    /// <summary>
    /// Same pattern as LoginClick, but it sets the flag that puts the spinner on the Verify button.
    /// MfaEditor also calls it on completion.
    /// </summary>
    private async Task VerifyTwoFactorClick()
    {
        var isValid = await Validate(false);

        if (!isValid)
        {
            return;
        }

        _isTwoFactorLoginLoading = true;

        try
        {
            await LoginRequest(resendTwoFactor: false);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isTwoFactorLoginLoading = false;
        }
    }

    /// <summary>
    /// Validates with resendTwoFactor true, so an empty code field does not block asking for a new
    /// code.
    /// </summary>
    private async Task ResendTwoFactorClick()
    {
        var isValid = await Validate(true);

        if (!isValid)
        {
            return;
        }

        _isTwoFactorResendLoading = true;

        try
        {
            await LoginRequest(resendTwoFactor: true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isTwoFactorResendLoading = false;
        }
    }

    /// <summary>
    /// Starts or restarts the countdown for the selected provider only.
    /// </summary>
    private void StartResendCooldown()
    {
        _resendCooldowns[_selectedTwoFactor] = ResendCooldownSecs;
        EnsureCooldownTimer();
    }

    /// <summary>
    /// Returns early when a timer already exists, so restarting a cooldown only resets the count
    /// and does not add a second ticker.
    /// </summary>
    private void EnsureCooldownTimer()
    {
        if (_resendCooldownTimer != null)
        {
            return;
        }

        // Fires first after one second, then every second. A value of 60 therefore reaches 0 after
        // 60 ticks, and that tick disposes the timer.
        _resendCooldownTimer = new Timer(_ =>
        {
            var anyActive = false;
            // Loops over a snapshot of the keys so the values can be decremented inside the loop.
            foreach (var provider in _resendCooldowns.Keys.ToList())
            {
                if (_resendCooldowns[provider] > 0)
                {
                    _resendCooldowns[provider]--;
                    if (_resendCooldowns[provider] > 0)
                    {
                        anyActive = true;
                    }
                }
            }

            // Stops the timer once every provider is at zero. The next StartResendCooldown creates
            // a new timer.
            if (!anyActive)
            {
                _resendCooldownTimer?.Dispose();
                _resendCooldownTimer = null;
            }

            // The timer callback runs off the renderer's context, so the re-render that updates
            // the countdown text is marshalled through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
    }

    /// <summary>
    /// Returns from the method list to the credentials step but keeps the user name, password and
    /// any typed code.
    /// </summary>
    private void CancelTwoFactorSelectorClick()
    {
        ErrorMessage = "";
        SuccessMessage = "";
        Step = LoginStep.UsernamePassword;
    }

    /// <summary>
    /// Unlike the selector cancel, this goes through BackToUsernameLogin. That clears the code,
    /// drops external credentials and queues focus on the user field.
    /// </summary>
    private async Task CancelTwoFactorClick()
    {
        ErrorMessage = "";
        SuccessMessage = "";
        BackToUsernameLogin();
        StateHasChanged();
        await Task.CompletedTask;
    }

    private async Task CancelChangePasswordClick()
    {
        await CancelTwoFactorClick();
    }

    /// <summary>
    /// Moves browser focus to the element with the given id through the shared JS helper.
    /// </summary>
    public async Task Focus(string elementId)
    {
        await CommonJS.Focus(elementId);
    }

    /// <summary>
    /// Checks fields in order: user, password, two-factor code, then captcha. It stops at the first
    /// gap. The first three only move focus and show no message. A missing captcha sets an error
    /// instead.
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
            await Focus(_passwordInput.GetId());
            return false;
        }

        // The code is only required on the entry step and not when asking for a resend. From the
        // selector step no code is needed.
        if (!resendTwoFactor && Step == LoginStep.TwoFactor && string.IsNullOrEmpty(TwoFactorCode))
        {
            if (_mfaEditor is not null)
            {
                await _mfaEditor.Focus();
            }

            return false;
        }

        if (ShowRecaptcha && string.IsNullOrEmpty(Recaptcha))
        {
            ErrorMessage = LocalizationHelper.Localize<Login>(this, "PleaseEnterCaptchaCorrectly");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Resets to the credentials step and queues focus on the user field. External-token
    /// credentials are wiped so they cannot be resubmitted as a typed password.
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
    }
    /// <summary>
    /// Focus is only applied after initialization, because the inputs do not exist while the
    /// spinner is shown.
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

            // Focuses the code editor only once, the first time the two-factor step renders after
            // initialization.
            if ((Step == LoginStep.TwoFactor) && _focusInputTwoFactorCode && _mfaEditor is not null)
            {
                await _mfaEditor.Focus();
                _focusInputTwoFactorCode = false;
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Sends the shared fields as one login attempt and maps the result onto step, messages and
    /// navigation. The null check is outside the try, so that exception reaches the calling
    /// handler's toast rather than the generic error below.
    /// </summary>
    private async Task LoginRequest(bool resendTwoFactor)
    {
        await Task.CompletedTask;

        if (User is null || Password is null)
        {
            throw new ArgumentNullException($"{nameof(User)}/{nameof(Password)}");
        }

        try
        {
            ErrorMessage = "";
            SuccessMessage = "";

            // A resend sends no code. The provider is only sent from the two-factor or selector
            // steps, so a first login from the credentials step lets the server pick.
            var loginModel = new LoginModel()
            {
                Login = User,
                Password = Password,
                TwoFactorCode = resendTwoFactor ? null : TwoFactorCode,
                Recaptcha = Recaptcha,
                IsExternal = IsExternalLogin,
                Email = Email,
                TwoFactorProvider = Step is LoginStep.TwoFactor or LoginStep.TwoFactorSelector ? _selectedTwoFactor : null,
                ExternalLoginType = ExternalLoginTypeUi.Microsoft
            };

            var loginResult = await Auth.Login(loginModel);
            // Cleared after every attempt, so the next request only carries a value the captcha
            // control supplies afterwards.
            Recaptcha = null;

            // A device session takes priority over returnUrl. Its outcome goes to a completion
            // page or a failure page with an escaped error text.
            if (loginResult.Result == AuthResultCodeUi.Success)
            {
                // Check if this is a device authentication login
                if (!string.IsNullOrEmpty(DeviceSession))
                {
                    try
                    {
                        // Complete device authentication
                        var success = await AuthController.CompleteDeviceAuth(DeviceSession);
                        if (success)
                        {
                            // Redirect to device authentication completion page
                            Navigation.NavigateTo("/auth/device-auth-complete", forceLoad: false, replace: false);
                        }
                        else
                        {
                            // Redirect to failure page
                            Navigation.NavigateTo("/auth/device-auth-failed?error=" + Uri.EscapeDataString("Device authentication session expired or invalid."), forceLoad: false, replace: false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Redirect to failure page with error
                        Navigation.NavigateTo("/auth/device-auth-failed?error=" + Uri.EscapeDataString("Device authentication failed: " + ex.Message), forceLoad: false, replace: false);
                    }
                }
                else
                {
                    // Normal login - redirect to return URL
                    Navigation.NavigateTo(GetLocalReturnUrl(), forceLoad: false, replace: false);
                }
                return;
            }

            // Refreshed on every failure so the captcha appears or disappears as the server
            // requires.
            ShowRecaptcha = loginResult.IsRecaptchaRequired;

            switch (loginResult.Result)
            {
                case AuthResultCodeUi.InvalidLoginPassword:
                    // Bad credentials always return to the first step, even from the code step,
                    // and the password field gets focus.
                    BackToUsernameLogin();
                    ErrorMessage = LocalizationHelper.Localize<Login>(this, "InvalidLoginPassword");

                    if (_passwordInput is not null)
                    {
                        await Focus(_passwordInput.GetId());
                    }
                    break;
                case AuthResultCodeUi.InvalidRecaprcha:
                    ErrorMessage = LocalizationHelper.Localize<Login>(this, "InvalidRecaprcha");
                    break;
                case AuthResultCodeUi.InvalidTwoFactor:
                    ErrorMessage = LocalizationHelper.Localize<Login>(this, "InvalidTwoFactorCode");
                    break;
                case AuthResultCodeUi.AuthenticatorOtpNotSetup:
                    ErrorMessage = LocalizationHelper.Localize<Login>(this, "AuthenticatorOtpNotSetup");
                    break;
                // Keeps any provider list already shown and only builds it when empty. It still
                // switches to code entry and restarts the countdown for the provider the server
                // reports.
                case AuthResultCodeUi.TwoFactorResendTooSoon:
                    var resendProviders = loginResult.TwoFactorProviders;
                    _selectedTwoFactor = loginResult.CurrentTwoFactorProvider
                        ?? resendProviders?.FirstOrDefault()
                        ?? default;

                    if (_twoFactors == null || _twoFactors.Count == 0)
                    {
                        _twoFactors = new SortedDictionary<TwoFactorProviderUi, string>(
                            resendProviders?.ToDictionary(
                                key => key,
                                key => LocalizationHelper.Localize<TwoFactorProviderUi>(key))
                            ?? new Dictionary<TwoFactorProviderUi, string>());
                    }

                    ErrorMessage = LocalizationHelper.Localize<Login>(this, "TwoFactorResendTooSoon");
                    Step = LoginStep.TwoFactor;
                    StartResendCooldown();
                    break;

                // On a first request the provider and list are refreshed from the server. On a
                // resend the user's chosen provider and current list are kept, and the cooldown
                // starts because a code was sent.
                case AuthResultCodeUi.TwoFactorRequired:
                    if (!resendTwoFactor)
                    {
                        var providers = loginResult.TwoFactorProviders;
                        _selectedTwoFactor = loginResult.CurrentTwoFactorProvider
                            ?? providers?.FirstOrDefault()
                            ?? default;

                        _twoFactors = new SortedDictionary<TwoFactorProviderUi, string>(providers?.ToDictionary(key => key, key => LocalizationHelper.Localize<TwoFactorProviderUi>(key))
                                          ?? new Dictionary<TwoFactorProviderUi, string>());
                    }

                    Step = LoginStep.TwoFactor;
                    StartResendCooldown();
                    break;
            }

            // The catch below also handles exceptions thrown by navigation or the JS focus call.
            // Any of these resets to the first step with a generic message.
            StateHasChanged();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
            BackToUsernameLogin();
            ErrorMessage = LocalizationHelper.Localize<Login>(this, "UnexpectedError");
            StateHasChanged();
        }
    }

    /// <summary>
    /// Fetches the external challenge URL with the current page as the return address and navigates
    /// there. Failures are shown as a toast and the page stays put.
    /// </summary>
    private async Task ExternalLoginClick()
    {
        try
        {
            var url = await AuthController.GetExternalLoginChallengeUrl(ExternalLoginTypeUi.Microsoft, Navigation.Uri, ExternalLoginCallbackTypeUi.Authorization);
            Navigation.NavigateTo(url);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Disposes the timer first so no tick requests a render on a component that is being torn
    /// down.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _resendCooldownTimer?.Dispose();
        await JS.DisposeAsync();
        await CommonJS.DisposeAsync();
    }

    /// <summary>
    /// e.Code names the physical key, so both the main and the numeric keypad Enter keys are
    /// matched.
    /// </summary>
    private async Task PasswordKeyHandler(KeyboardEventArgs e)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            await LoginClick(refreshState: false);
        }
    }

    /// <summary>
    /// Only reachable from the code step when more than one provider is offered.
    /// </summary>
    private void ShowTwoFactorMethods()
    {
        ErrorMessage = "";
        SuccessMessage = "";
        Step = LoginStep.TwoFactorSelector;
    }

    /// <summary>
    /// Returns the icon class and localized texts for a selector button. Unknown providers get a
    /// key icon and an empty description, which hides the description paragraph.
    /// </summary>
    private (string Icon, string Label, string Description) GetTwoFactorUi(TwoFactorProviderUi provider)
    {
        return provider switch
        {
            TwoFactorProviderUi.SmsCode => ("fa-mobile-alt",
                LocalizationHelper.Localize<Login>(this, "MobilePhone"),
                LocalizationHelper.Localize<Login>(this, "MobilePhoneDescription")),

            TwoFactorProviderUi.EmailCode => ("fa-envelope",
                LocalizationHelper.Localize<Login>(this, "Email"),
                LocalizationHelper.Localize<Login>(this, "EmailDescription")),

            TwoFactorProviderUi.OneTimePassword => ("fa-shield-check",
                LocalizationHelper.Localize<Login>(this, "AuthenticatorOTP"),
                LocalizationHelper.Localize<Login>(this, "AuthenticatorOTPDescription")),

            _ => ("fa-key", LocalizationHelper.Localize<TwoFactorProviderUi>(provider), string.Empty)
        };
    }

    /// <summary>
    /// Choosing a provider whose code is still inside its cooldown goes straight to code entry.
    /// Otherwise it requests a code while still on the selector step, so LoginRequest sends this
    /// provider.
    /// </summary>
    private async Task SelectTwoFactorAndSendClick(TwoFactorProviderUi provider)
    {
        _selectedTwoFactor = provider;

        // If code already sent with cooldown active, skip resend and go directly to entry
        if (_resendCooldowns.TryGetValue(provider, out var cd) && cd > 0)
        {
            ErrorMessage = "";
            SuccessMessage = "";
            Step = LoginStep.TwoFactor;
            StateHasChanged();
            return;
        }

        await ResendTwoFactorClick();
    }

    /// <summary>
    /// Scope attribute added to every element so the component's isolated stylesheet matches this
    /// hand-built markup.
    /// </summary>
    private const string CssScope = "b-qqsspoms1v";
    private const string LabelStyle = "font-size: 0.88rem; font-weight: 500;";
    private const string AlertStyle = "font-size: 0.88rem; border-radius: 8px;";
    private const string LargeButtonStyle = "font-size: 0.95rem; padding: 0.75rem; border-radius: 8px;";

    /// <summary>
    /// Compile-time markup constants. Each embeds the scope attribute itself because raw markup
    /// bypasses the attribute calls used elsewhere.
    /// </summary>
    private const string SeparatorLine =
        $"<hr style=\"border: none; height: 1px; flex-grow: 1; background: var(--hairline, rgba(0,0,0,0.1));\" {CssScope}>";

    private const string ShieldIconCircle =
        $"<div style=\"width: 56px; height: 56px; border-radius: 50%; background: rgba(var(--theme-rgb-primary), 0.1); display: inline-flex; align-items: center; justify-content: center; margin-bottom: 1rem;\" {CssScope}><i class=\"fal fa-shield-check fa-lg color-primary\" {CssScope}></i></div>";

    private const string MicrosoftLogoSvg =
        $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"20\" height=\"20\" viewBox=\"0 0 24 24\" class=\"mr-2\" {CssScope}><title runat=\"server\" {CssScope}>Microsoft</title>" +
        $"<rect width=\"10.931\" height=\"10.931\" fill=\"#f25022\" {CssScope}></rect>" +
        $"<rect x=\"12.069\" width=\"10.931\" height=\"10.931\" fill=\"#7fba00\" {CssScope}></rect>" +
        $"<rect y=\"12.069\" width=\"10.931\" height=\"10.931\" fill=\"#00a4ef\" {CssScope}></rect>" +
        $"<rect x=\"12.069\" y=\"12.069\" width=\"10.931\" height=\"10.931\" fill=\"#ffb900\" {CssScope}></rect></svg> ";

    /// <summary>
    /// Builds the page by hand. Sequence numbers are fixed per call site, and each step renders
    /// inside its own region so its methods can number from zero without clashing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // During initialization only a centered spinner is drawn, and the rest of the tree is
        // skipped.
        if (IsInitializing)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-xl-6 ml-auto mr-auto d-flex align-items-center");
            builder.AddAttribute(2, "style", "height: calc(100vh - 300px)");
            builder.AddAttribute(3, CssScope);
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "fs-xl text-center col-xl-12");
            builder.AddAttribute(6, CssScope);
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "CustomLabel", LocalizationHelper.Localize<Login>(this, "PleaseWait"));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(9, $"<div class=\"col-xl-12\" {CssScope}><h2 class=\"fs-xxl fw-500 text-white text-center\" {CssScope}>&nbsp;</h2></div>");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-xl-5 col-lg-6 col-md-7 ml-auto mr-auto");
        builder.AddAttribute(12, CssScope);
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "card rounded-plus bg-faded shadow-sm");
        builder.AddAttribute(15, "style", "padding: 2.5rem 2rem;");
        builder.AddAttribute(16, CssScope);
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, CssScope);

        // The error alert takes precedence in layout. Both alerts can appear together when each
        // message is set.
        if (!string.IsNullOrEmpty(ErrorMessage))
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "alert alert-danger text-danger");
            builder.AddAttribute(21, "style", AlertStyle);
            builder.AddAttribute(22, CssScope);
            builder.AddMarkupContent(23, $"<i class=\"fal fa-exclamation-circle\" {CssScope}></i> ");
            // Rendered as sanitized markup so messages containing links display as HTML.
            builder.AddContent(24, new MarkupString(DefaultHtmlSanitizer.Sanitize(ErrorMessage)));
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(SuccessMessage))
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "alert alert-success text-success");
            builder.AddAttribute(27, "style", AlertStyle);
            builder.AddAttribute(28, CssScope);
            // Added as plain content, so any markup in the success text is shown escaped.
            builder.AddContent(29, SuccessMessage);
            builder.CloseElement();
        }

        switch (Step)
        {
            case LoginStep.UsernamePassword:
                builder.OpenRegion(30);
                RenderUsernamePasswordStep(builder);
                builder.CloseRegion();
                break;
            case LoginStep.TwoFactorSelector:
                builder.OpenRegion(31);
                RenderTwoFactorSelectorStep(builder);
                builder.CloseRegion();
                break;
            case LoginStep.TwoFactor:
                builder.OpenRegion(32);
                RenderTwoFactorStep(builder);
                builder.CloseRegion();
                break;
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws the credentials form, the captcha when required, the sign-in button and, when enabled,
    /// the external sign-in option.
    /// </summary>
    private void RenderUsernamePasswordStep(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group");
        builder.AddAttribute(2, CssScope);
        builder.OpenElement(3, "label");
        builder.AddAttribute(4, "class", "form-label");
        builder.AddAttribute(5, "style", LabelStyle);
        builder.AddAttribute(6, CssScope);
        builder.AddContent(7, Loc["Login"].Value);
        builder.CloseElement();
        builder.OpenElement(8, "input");
        builder.AddAttribute(9, "id", "inputUser");
        builder.AddAttribute(10, "type", "text");
        builder.AddAttribute(11, "class", "form-control");
        builder.AddAttribute(12, "style", "border-radius: 8px; padding: 0.6rem 0.85rem;");
        builder.AddAttribute(13, "placeholder", Loc["Login"].Value);
        builder.AddAttribute(14, "disabled", IsLoading);
        // Standard two-way binding: the value is formatted for the input, onchange writes back to
        // User, and the updates-attribute call tells the renderer which attribute the event
        // changes.
        builder.AddAttribute(15, "value", BindConverter.FormatValue(User));
        builder.AddAttribute(16, "onchange", EventCallback.Factory.CreateBinder(this, value => User = value, User));
        builder.SetUpdatesAttributeName("value");
        builder.AddAttribute(17, CssScope);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "form-group");
        builder.AddAttribute(20, CssScope);
        builder.OpenElement(21, "label");
        builder.AddAttribute(22, "class", "form-label");
        builder.AddAttribute(23, "style", LabelStyle);
        builder.AddAttribute(24, CssScope);
        builder.AddContent(25, Loc["Password"].Value);
        builder.CloseElement();
        builder.OpenComponent<TextInput<string>>(26);
        builder.AddComponentParameter(27, "Type", TextInputType.Password);
        builder.AddComponentParameter(28, "Placeholder", Loc["Password"].Value);
        builder.AddComponentParameter(29, "Disabled", IsLoading);
        builder.AddComponentParameter(30, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, PasswordKeyHandler));
        builder.AddComponentParameter(31, "Value", Password);
        builder.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Password = value));
        // Captures the password component so Validate and LoginRequest can focus it by its
        // generated id.
        builder.AddComponentReferenceCapture(33, reference => _passwordInput = (TextInput<string>)reference);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "form-group text-right");
        builder.AddAttribute(36, CssScope);
        builder.OpenElement(37, "a");
        builder.AddAttribute(38, "href", "javascript: void(0);");
        builder.AddAttribute(39, "style", "font-size: 0.85rem;");
        builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetPassword));
        builder.AddAttribute(41, CssScope);
        builder.AddContent(42, Loc["ForgotPassword"].Value);
        builder.CloseElement();
        builder.CloseElement();

        if (ShowRecaptcha)
        {
            RenderRecaptcha(builder, 43);
        }

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "form-group");
        builder.AddAttribute(46, CssScope);
        builder.OpenElement(47, "button");
        builder.AddAttribute(48, "class", "btn btn-primary btn-lg w-100");
        builder.AddAttribute(49, "style", LargeButtonStyle);
        // The cast picks the parameterless LoginClick overload from the two overloads.
        builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<Task>)LoginClick));
        builder.AddAttribute(51, "disabled", IsLoading);
        builder.AddAttribute(52, CssScope);
        if (IsLoading)
        {
            // The spinner shows while any request is running, not only the sign-in one.
            RenderButtonSpinner(builder, 53);
        }
        builder.AddContent(54, Loc["SignIn"].Value);
        builder.CloseElement();
        builder.CloseElement();

        if (IsMsExternalLoginEnabled)
        {
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "form-group d-flex align-items-center");
            builder.AddAttribute(57, "style", "gap: 0.75rem;");
            builder.AddAttribute(58, CssScope);
            builder.AddMarkupContent(59, SeparatorLine);
            builder.OpenElement(60, "span");
            builder.AddAttribute(61, "class", "text-muted");
            builder.AddAttribute(62, "style", "font-size: 0.82rem;");
            builder.AddAttribute(63, CssScope);
            builder.AddContent(64, LocalizationHelper.Localize<Login>(this, "or"));
            builder.CloseElement();
            builder.AddMarkupContent(65, SeparatorLine);
            builder.CloseElement();

            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "form-group");
            builder.AddAttribute(68, CssScope);
            builder.OpenComponent<Button>(69);
            builder.AddComponentParameter(70, "Style", ButtonStyle.Light);
            builder.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create(this, ExternalLoginClick));
            builder.AddComponentParameter(72, "Class", "btn-block btn-lg rounded-lg");
            builder.AddComponentParameter(73, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(0, MicrosoftLogoSvg);
                content.AddContent(1, LocalizationHelper.Localize<Login>(this, "Sign In with Microsoft"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Lists one button per offered provider. The list is empty when none is known, leaving only
    /// the hint and cancel link.
    /// </summary>
    private void RenderTwoFactorSelectorStep(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center mb-3");
        builder.AddAttribute(2, CssScope);
        builder.AddMarkupContent(3, ShieldIconCircle);
        builder.OpenElement(4, "p");
        builder.AddAttribute(5, "class", "text-muted");
        builder.AddAttribute(6, "style", "font-size: 0.84rem; line-height: 1.6;");
        builder.AddAttribute(7, CssScope);
        builder.AddContent(8, LocalizationHelper.Localize<Login>(this, "TwoFactorSelector_Subtitle"));
        builder.CloseElement();
        builder.CloseElement();

        foreach (var provider in _twoFactors?.Keys ?? Enumerable.Empty<TwoFactorProviderUi>())
        {
            var (icon, label, description) = GetTwoFactorUi(provider);
            var current = provider;

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "form-group");
            builder.AddAttribute(11, CssScope);
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "class", "btn btn-outline-primary btn-lg w-100");
            builder.AddAttribute(14, "style", LargeButtonStyle);
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectTwoFactorAndSendClick(current)));
            builder.AddAttribute(16, "disabled", IsLoading);
            builder.AddAttribute(17, CssScope);
            // Only the button for the provider being requested shows a spinner. The others keep
            // their icons.
            if (_isTwoFactorResendLoading && _selectedTwoFactor == current)
            {
                RenderButtonSpinner(builder, 18);
            }
            else
            {
                builder.OpenElement(19, "i");
                builder.AddAttribute(20, "class", "fal " + icon + " mr-2");
                builder.AddAttribute(21, CssScope);
                builder.CloseElement();
            }
            builder.AddContent(22, label);
            builder.CloseElement();

            if (!string.IsNullOrEmpty(description))
            {
                builder.OpenElement(23, "p");
                builder.AddAttribute(24, "class", "text-muted text-center mt-1 mb-0");
                builder.AddAttribute(25, "style", "font-size: 0.8rem;");
                builder.AddAttribute(26, CssScope);
                builder.AddContent(27, description);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "style", "border-top: 1px solid var(--hairline, rgba(0,0,0,0.08)); padding-top: 1rem; margin-top: 0.5rem;");
        builder.AddAttribute(30, CssScope);
        builder.OpenElement(31, "p");
        builder.AddAttribute(32, "class", "text-muted text-center mb-0");
        builder.AddAttribute(33, "style", "font-size: 0.82rem;");
        builder.AddAttribute(34, CssScope);
        builder.AddMarkupContent(35, $"<i class=\"fal fa-comment-dots mr-1\" {CssScope}></i> ");
        builder.AddContent(36, LocalizationHelper.Localize<Login>(this, "ChatHint"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "form-group text-center mt-3");
        builder.AddAttribute(39, CssScope);
        builder.OpenComponent<LinkButton>(40);
        builder.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create(this, CancelTwoFactorSelectorClick));
        builder.AddComponentParameter(42, "Disabled", IsLoading);
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(content => content.AddContent(0, Loc["Cancel"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws the code editor, the verify button, a resend button for providers other than
    /// OneTimePassword, cancel, and a method-switch link when several providers exist.
    /// </summary>
    private void RenderTwoFactorStep(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, $"<div class=\"text-center mb-3\" {CssScope}>{ShieldIconCircle}</div>");

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "form-group text-center");
        builder.AddAttribute(3, CssScope);
        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "form-label d-block");
        builder.AddAttribute(6, "style", "font-size: 0.88rem; font-weight: 500; margin-bottom: 0.75rem;");
        builder.AddAttribute(7, CssScope);
        builder.AddContent(8, Loc["TwoFactorCode"].Value);
        builder.AddContent(9, " (");
        // Shows which provider the code is expected from, using the same localization as the
        // selector list.
        builder.AddContent(10, LocalizationHelper.Localize<TwoFactorProviderUi>(_selectedTwoFactor));
        builder.AddContent(11, ")");
        builder.CloseElement();
        builder.OpenComponent<MfaEditor>(12);
        builder.AddComponentParameter(13, "Disabled", IsLoading);
        // Completing the code in the editor submits it without a click.
        builder.AddComponentParameter(14, "OnCompleted", EventCallback.Factory.Create(this, VerifyTwoFactorClick));
        builder.AddComponentParameter(15, "Value", TwoFactorCode);
        builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => TwoFactorCode = value));
        builder.AddComponentReferenceCapture(17, reference => _mfaEditor = (MfaEditor)reference);
        builder.CloseComponent();
        builder.CloseElement();

        if (ShowRecaptcha)
        {
            RenderRecaptcha(builder, 18);
        }

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "form-group");
        builder.AddAttribute(21, CssScope);
        builder.OpenElement(22, "button");
        builder.AddAttribute(23, "class", "btn btn-primary btn-lg w-100");
        builder.AddAttribute(24, "style", LargeButtonStyle);
        builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, VerifyTwoFactorClick));
        builder.AddAttribute(26, "disabled", IsLoading);
        builder.AddAttribute(27, CssScope);
        if (_isTwoFactorLoginLoading)
        {
            RenderButtonSpinner(builder, 28);
        }
        builder.AddContent(29, Loc["Verify"].Value);
        builder.CloseElement();
        builder.CloseElement();

        if (_selectedTwoFactor != TwoFactorProviderUi.OneTimePassword)
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "form-group");
            builder.AddAttribute(32, CssScope);
            builder.OpenElement(33, "button");
            builder.AddAttribute(34, "class", "btn btn-outline-secondary btn-lg w-100");
            builder.AddAttribute(35, "style", LargeButtonStyle);
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResendTwoFactorClick));
            // Resend stays disabled and shows a spinner for the whole countdown. The label reads
            // like "Resend (42)" until CurrentResendCooldown reaches zero.
            builder.AddAttribute(37, "disabled", IsLoading || CurrentResendCooldown > 0);
            builder.AddAttribute(38, CssScope);
            if (_isTwoFactorResendLoading || CurrentResendCooldown > 0)
            {
                RenderButtonSpinner(builder, 39);
            }
            if (CurrentResendCooldown > 0)
            {
                builder.AddContent(40, $"{Loc["Resend"]} ({CurrentResendCooldown})");
            }
            else
            {
                builder.AddContent(41, Loc["Resend"].Value);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "form-group text-center");
        builder.AddAttribute(44, CssScope);
        builder.OpenComponent<LinkButton>(45);
        builder.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create(this, CancelTwoFactorClick));
        builder.AddComponentParameter(47, "Disabled", IsLoading);
        builder.AddComponentParameter(48, "ChildContent", (RenderFragment)(content => content.AddContent(0, Loc["Cancel"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        // Switching methods only makes sense with a second provider to choose.
        if (_twoFactors?.Count > 1)
        {
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "form-group text-center");
            builder.AddAttribute(51, CssScope);
            builder.OpenComponent<LinkButton>(52);
            builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, ShowTwoFactorMethods));
            builder.AddComponentParameter(54, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<Login>(this, "ShowTwoFactorOptions"))));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Wraps the captcha in a region so both steps can place it at their own sequence number. Its
    /// value feeds Recaptcha for the next request.
    /// </summary>
    private void RenderRecaptcha(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<Recaptcha>(3);
        builder.AddComponentParameter(4, "Value", Recaptcha);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Recaptcha = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Small spinner placed before a button label, inside a region for the same sequence-number
    /// reason.
    /// </summary>
    private static void RenderButtonSpinner(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Spinner>(0);
        builder.AddComponentParameter(1, "Class", "mr-2");
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Numbered values stay fixed regardless of declaration order. Step switches between these
    /// three only.
    /// </summary>
    private enum LoginStep
    {
        UsernamePassword = 0,
        TwoFactor = 1,
        TwoFactorSelector = 2
    }
}
