/*
 * Runs a multi-step password reset on the login layout. The steps are user lookup (0), choice of
 * restore channel (1), code entry (2) and new password (3), and step -1 shows a spinner while a
 * token from the route is resolved. Each click handler calls IAuthController, reads the result and
 * sets Step, ErrorMessage and SuccessMessage, and BuildRenderTree picks the fragment for the
 * current Step on every render. GetRecaptcha consumes a captcha token before each server call, and
 * each response's IsRecaptchaRequired decides whether the widget shows again. Verifying a code
 * returns a replacement code, which is used to fetch the password policy and to change the
 * password. Per-channel resend countdowns are ticked by a one-second timer that stops itself and
 * is disposed with the component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Dto.Common;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebDavPortal.Shared.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Auth;

/// <summary>
/// Pages / Auth / PasswordReset: user lookup, restore channel selection, code verification and new password.
/// </summary>
[Layout(typeof(Shared.LoginLayout))]
[Route("/account/password-reset")]
[Route("/auth/password-reset")]
[Route("/account/password-reset/step-2/{TokenFromRoute}")]
[Route("/auth/password-reset/step-2/{TokenFromRoute}")]
[Route("/account/passwordresetlogin")]
public class PasswordReset : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Shared inline style for the full-width channel, submit and resend buttons, so all of them
    /// have the same size.
    /// </summary>
    private const string ButtonStyle = "font-size: 0.95rem; padding: 0.75rem; border-radius: 8px;";

    //Fields
    private readonly Dictionary<string, int> _resendCooldowns = [];

    //Refs
    private PasswordBlock? _passwordRef;

    //Properties services
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    /// <summary>
    /// Translates RestorePasswordResultCodeUi names. ChangePasswordClick looks entries up by the
    /// enum value's ToString(), so each result shown needs an entry under its name.
    /// </summary>
    [Inject] private IStringLocalizer<RestorePasswordResultCodeUi> LocResultCode { get; set; } = null!;
    [Inject] private IStringLocalizer<PasswordReset> Loc { get; set; } = null!;
    [Inject] private IInnerJS<Login> JS { get; set; } = null!;
    [Inject] private IAuthController AuthController { get; set; } = null!;
    /// <summary>
    /// Used by Focus to move focus to an element by id, and disposed in DisposeAsync.
    /// </summary>
    [Inject] private CommonJS CommonJS { get; set; } = null!;

    /// <summary>
    /// Supplied by an ancestor component. CaptionClass reads it to pick the caption colour.
    /// </summary>
    [CascadingParameter]
    public ViewMode ViewMode { get; set; } = null!;

    /// <summary>
    /// Filled by the step-2 routes. When it is non-empty, the component starts at
    /// StepResolvingToken and resolves the token in OnInitializedAsync.
    /// </summary>
    [Parameter]
    public string? TokenFromRoute { get; set; }

    //Data Properties
    private int CurrentResendCooldown =>
        RestoreType != null && _resendCooldowns.TryGetValue(RestoreType, out var cooldown) ? cooldown : 0;

    /// <summary>
    /// Both messages are cleared at the start of each action, and RenderAlert shows them only when
    /// non-empty.
    /// </summary>
    private string? ErrorMessage { get; set; }
    private string? SuccessMessage { get; set; }
    /// <summary>
    /// Username being reset. RestoreClick trims it and checks it against an address pattern, the
    /// token flow prefills it, and a last wrong code clears it.
    /// </summary>
    private string? User { get; set; } = null!;
    private bool _isLoading;
    /// <summary>
    /// Value of the channel button whose send is in flight, so only that button shows a spinner. It
    /// is null when no channel send is running.
    /// </summary>
    private string? _loadingType;

    /// <summary>
    /// Re-renders as soon as the value changes, so buttons disable and spinners appear before the
    /// awaited server call returns, not only after the handler finishes.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            // Setting the same value again causes no extra render.
            if (_isLoading != value)
            {
                _isLoading = value;
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Separate flag for the resend button. Resending disables verification but does not show the
    /// main submit spinner.
    /// </summary>
    private bool IsResendLoading { get; set; }
    /// <summary>
    /// Decides whether the captcha widget renders and whether a token is demanded before the next
    /// request. Every server response sets it again.
    /// </summary>
    private bool ShowRecaptcha { get; set; }

    /// <summary>
    /// Token from the captcha widget. GetRecaptcha hands it out once and then resets it.
    /// </summary>
    private string Recaptcha { get; set; } = null!;

    /// <summary>
    /// Sentinel Step value that renders a spinner while the route token is resolved.
    /// StartFromEmailedToken always moves off it in its finally block.
    /// </summary>
    internal const int StepResolvingToken = -1;

    // Step -1 = resolving emailed token, 0 = user, 1 = select type, 2 = waiting for recovery code, 3 = new password
    private int Step { get; set; }

    /// <summary>
    /// Channels returned for the user. The first one is preselected as RestoreType.
    /// </summary>
    private DropDownItem[] RestoreTypes { get; set; } = null!;
    private string? RestoreType { get; set; }
    private string Password { get; set; } = string.Empty;
    /// <summary>
    /// Code typed into MfaEditor. VerifyCodeClick requires at least six characters.
    /// </summary>
    private string Code { get; set; } = null!;
    /// <summary>
    /// Replacement code returned by a successful verification. This value, not the typed Code, is
    /// sent to GetPasswordPolicy and RestorePassword.
    /// </summary>
    private string? _verifiedCode;

    // Backend password policy fetched via GetPasswordPolicy after a code is verified in step 2. Used for client-side
    // length/complexity validation and the breach-presence check on the PasswordBlock.
    private PasswordPolicy PasswordPolicy { get; set; } = null!;

    /// <summary>
    /// Captured when step 2 renders, so VerifyCodeClick can put focus back into the code input.
    /// </summary>
    private MfaEditor? _mfaEditor;

    protected override void OnInitialized()
    {
        // The {TokenFromRoute} route check is synchronous, so the very first render must already
        // be in StepResolvingToken. Putting this in OnInitializedAsync would let the initial render
        // show the user lookup step for one frame before swapping to the spinner.
        if (!string.IsNullOrEmpty(TokenFromRoute))
        {
            Step = StepResolvingToken;
        }

        base.OnInitialized();
    }

    /// <summary>
    /// Runs after OnInitialized, so a route token has already set Step to StepResolvingToken by
    /// this point.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Initial captcha decision, made without a username. The token flow may replace it with
        // the answer for the resolved user.
        ShowRecaptcha = await AuthController.IsCaptchaRequired(null);

        if (!string.IsNullOrEmpty(TokenFromRoute))
        {
            await StartFromEmailedToken();
        }

        await base.OnInitializedAsync();
    }

    /// <summary>Resolves an emailed recovery token to its username, then loads restore types and switches to step 1.</summary>
    private async Task StartFromEmailedToken()
    {
        IsLoading = true;
        try
        {
            // A null or empty name is treated as an unresolvable token.
            var userName = await AuthController.GetPasswordResetTokenUserName(TokenFromRoute!);

            if (string.IsNullOrEmpty(userName))
            {
                return; // Step reverts to 0 in finally.
            }

            // Same lookup as RestoreClick, but no captcha token is passed.
            var result = await AuthController.GetPasswordRestoreTypes(userName, null);
            // User is set before the checks below, so a fallback to step 0 still shows the name
            // filled in. For example, a captcha-required answer lands on step 0 with the name
            // prefilled and the widget visible.
            User = userName;
            ShowRecaptcha = result.IsRecaptchaRequired;

            if (result.IsRecaptchaRequired || (result.Result?.Length ?? 0) == 0)
            {
                // No usable restore types → Step falls back to 0 in finally so the user lands on the lookup form.
                return;
            }

            // Default to the first available restore type; user can pick another in Step 1.
            RestoreType = result.Result![0].Value;
            RestoreTypes = result.Result;
            Step = 1;
        }
        finally
        {
            // An early return or an exception leaves Step at -1, and this resets it to 0. The
            // success path has already set Step to 1, so it is left alone.
            if (Step == StepResolvingToken)
            {
                Step = 0;
            }

            IsLoading = false;
        }
    }

    /// <summary>
    /// Passed to PasswordBlock. With no policy, or a policy without BreachTolerance, it answers
    /// false without calling the server.
    /// </summary>
    private Task<bool> IsCompromised(string password)
        => PasswordPolicy?.BreachTolerance.HasValue == true
            ? AuthController.IsPasswordCompromised(password, PasswordPolicy!.BreachTolerance!.Value)
            : Task.FromResult(false);

    /// <summary>
    /// Hands out the current captcha token and resets the widget, so each token goes to a single
    /// request. Callers then restore ShowRecaptcha from that request's IsRecaptchaRequired. If no
    /// token was entered since the previous call, this returns null.
    /// </summary>
    private string GetRecaptcha()
    {
        var recaptcha = Recaptcha;
        ShowRecaptcha = false;
        Recaptcha = null!;
        // Re-renders so the widget disappears while the request runs.
        StateHasChanged();
        return recaptcha!;
    }

    private async Task UserKeyHandler(KeyboardEventArgs e)
    {
        // Both the main Enter key and the keypad Enter key submit the lookup.
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            //enter
            await RestoreClick();
        }
    }

    private async Task RestoreClick()
    {
        // An empty or whitespace username only moves focus to the input, and nothing is sent.
        if (string.IsNullOrWhiteSpace(User))
        {
            await Focus("inputUser");
            return;
        }

        // Set only after the empty check, so a plain refocus never disables the form.
        IsLoading = true;

        try
        {
            ErrorMessage = null;
            SuccessMessage = null;

            // The trimmed value is written back, so the field also loses its surrounding spaces.
            User = User.Trim();

            if (!Regex.IsMatch(User, "^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$"))
            {
                ErrorMessage = Loc["InvalidFormat"];
                return;
            }

            // When the widget is shown, a token must be present before any request goes out.
            if (ShowRecaptcha && string.IsNullOrEmpty(Recaptcha))
            {
                ErrorMessage = Loc["RecaptchaRequired"];
                return;
            }

            // GetRecaptcha runs before the await, so the widget stays hidden for the whole call.
            var result = await AuthController.GetPasswordRestoreTypes(User, GetRecaptcha());
            ShowRecaptcha = result.IsRecaptchaRequired;

            if (result.IsRecaptchaRequired)
            {
                ErrorMessage = Loc["RecaptchaRequired"];
                return;
            }

            // An empty or missing channel list is reported as an unknown user.
            if ((result.Result?.Length ?? 0) == 0)
            {
                ErrorMessage = Loc["UserNotFound"];
                return;
            }

            if (result?.Result != null)
            {
                // The first channel is preselected, as in StartFromEmailedToken.
                RestoreType = result.Result[0].Value;
                RestoreTypes = result.Result;
                Step = 1; //Step with reset type selection
            }
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Returns to the login page without any server call.
    /// </summary>
    private async Task RestoreCancelClick()
    {
        await Task.CompletedTask;
        Navigation.NavigateTo("/auth/login", false, false);
    }

    /// <summary>
    /// Wraps SendCode in the page-wide loading state and ignores its result.
    /// </summary>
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

    /// <summary>
    /// Each channel button calls this with its own value. The value becomes RestoreType first, so
    /// the code step and Resend both refer to this channel.
    /// </summary>
    private async Task SelectRestoreTypeAndSend(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return;
        }

        RestoreType = type;

        // A channel still in its resend countdown is not sent again. For example, going back from
        // step 2 to step 1 and picking SMS 20 seconds after sending shows the code step with 40
        // seconds left on Resend.
        if (_resendCooldowns.TryGetValue(type, out var cooldown) && cooldown > 0)
        {
            // Reuse a fresh code still within the cool-down window — go straight to code entry.
            ErrorMessage = null;
            SuccessMessage = null;
            Step = 2;
            return;
        }

        // Set before IsLoading, so the render that IsLoading triggers already shows the spinner on
        // this button.
        _loadingType = type;
        IsLoading = true;
        try
        {
            await SendCode();
        }
        finally
        {
            IsLoading = false;
            _loadingType = null;
        }
    }

    /// <summary>
    /// Icon + label + description for the channel button.
    /// </summary>
    private (string Icon, string Title, string Description) GetRestoreTypeUi(DropDownItem item) => item.Value switch {
        "Sms" => ("fa-mobile-alt", Loc["MobilePhone"], Loc["MobilePhoneDescription"]),
        "Email" => ("fa-envelope", Loc["Email"], Loc["EmailDescription"]),
        "OneTimePassword" => ("fa-shield-check", Loc["AuthenticatorOTP"], Loc["AuthenticatorOTPDescription"]),
        _ => ("fa-key", item.Text ?? item.Value ?? string.Empty, string.Empty)
    };

    /// <summary>
    /// Requests a restore code over the selected channel.
    /// Returns <c>true</c> when the code was sent — the caller decides whether to show
    /// the matching confirmation.
    /// </summary>
    private async Task<bool> SendCode()
    {
        // Without a user or a channel, nothing is sent, false is returned and Step stays
        // unchanged.
        if (User == null || RestoreType == null)
        {
            return false;
        }

        ErrorMessage = null;
        SuccessMessage = null;

        if (ShowRecaptcha && string.IsNullOrEmpty(Recaptcha))
        {
            ErrorMessage = Loc["RecaptchaRequired"];
            return false;
        }

        // The response wrapper is checked below in this order: IsRecaptchaRequired, then IsLocked,
        // then Result.
        var result = await AuthController.SendPasswordRestoreCode(User, RestoreType, GetRecaptcha());
        ShowRecaptcha = result.IsRecaptchaRequired;

        if (result.IsRecaptchaRequired)
        {
            ErrorMessage = Loc["RecaptchaRequired"];
            return false;
        }

        // A locked account still moves to step 2 so the message shows there, but no countdown
        // starts.
        if (result.IsLocked)
        {
            ErrorMessage = Loc["RestoreTooManyAttempts"];
            Step = 2;
            return false;
        }

        // AlreadySent does not count as success. The code step is shown and the 60-second
        // countdown restarts, but returning false keeps ResendCodeClick from showing NewCodeSent.
        if (result?.Result == SendRestoreCodeResultUi.AlreadySent)
        {
            ErrorMessage = Loc["RestoreResendTooSoon"];
            Step = 2;
            StartResendCooldown();
            return false;
        }

        // Any other result counts as sent.
        Step = 2;
        StartResendCooldown();
        return true;
    }

    /// <summary>
    /// Starts (or restarts) the per-channel countdown that disables the Resend button until it expires.
    /// </summary>
    private void StartResendCooldown()
    {
        // Without a channel there is no countdown key, so nothing starts.
        if (string.IsNullOrEmpty(RestoreType))
        {
            return;
        }

        // Sets or resets this channel's countdown to 60 seconds, and other channels keep their own
        // values.
        _resendCooldowns[RestoreType] = 60;
        // One shared timer serves all channels. A new one is created only when none is running.
        EnsureCooldownTimer();
    }

    /// <summary>
    /// Non-null only while a countdown is running. The tick handler disposes it and sets it back to
    /// null.
    /// </summary>
    private Timer? _resendCooldownTimer;

    private void EnsureCooldownTimer()
    {
        if (_resendCooldownTimer != null)
        {
            return;
        }

        // Fires every second on a thread-pool thread, not the renderer's context. That is why the
        // whole tick, re-render included, runs through InvokeAsync on the renderer's context. Each
        // tick lowers every running countdown by one. Once none is left above zero, the timer
        // disposes itself, and the next StartResendCooldown creates a new one.
        _resendCooldownTimer = new Timer(_ => InvokeAsync(() =>
        {
            bool anyActive = false;
            // The loop walks a snapshot of the keys while it writes the values.
            foreach (var key in _resendCooldowns.Keys.ToList())
            {
                // A countdown at zero is left alone. One above zero drops by one; for example, 1
                // becomes 0 and no longer counts as active.
                if (_resendCooldowns[key] > 0)
                {
                    _resendCooldowns[key]--;
                    if (_resendCooldowns[key] > 0)
                    {
                        anyActive = true;
                    }
                }
            }

            // Once every countdown has reached zero, the timer stops, and the final
            // StateHasChanged renders the plain Resend label.
            if (!anyActive)
            {
                _resendCooldownTimer?.Dispose();
                _resendCooldownTimer = null;
            }

            StateHasChanged();
        }), null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
    }

    /// <summary>
    /// Returns to the user lookup. User, RestoreType and the countdowns are kept.
    /// </summary>
    private async Task SendCodeCancelClick()
    {
        ErrorMessage = SuccessMessage = null;

        Step = 0;
        await Task.CompletedTask;
    }

    /// <summary>
    /// Runs from both the Verify button and MfaEditor's OnCompleted, so both paths share the guards
    /// below.
    /// </summary>
    private async Task VerifyCodeClick()
    {
        // Guard: if a previous verification is still in flight, ignore the auto-complete that
        // MfaEditor produces after its own IsLoading-induced blur/reset.
        if (IsLoading || IsResendLoading)
        {
            return;
        }

        // Fewer than six characters only refocuses the code editor.
        if (string.IsNullOrEmpty(Code) || Code.Length < 6)
        {
            await _mfaEditor!.Focus();
            return;
        }

        IsLoading = true;

        try
        {
            ErrorMessage = null;
            SuccessMessage = null;

            if (ShowRecaptcha && string.IsNullOrEmpty(Recaptcha))
            {
                ErrorMessage = Loc["RecaptchaRequired"];
                return;
            }

            var recaptcha = GetRecaptcha();
            // Exchanges the typed code for a replacement code. User falls back to an empty string
            // when unset.
            var result = await AuthController.ReissuePasswordRestoreCode(User ?? "", Code, recaptcha);
            ShowRecaptcha = result.IsRecaptchaRequired;

            // A captcha demand stops processing here only when no verification result came back.
            // When a result is present, processing continues and the widget is simply shown again.
            if (result.IsRecaptchaRequired && result.Result == null)
            {
                ErrorMessage = Loc["RecaptchaRequired"];
                return;
            }

            // An invalid verdict and a missing replacement code both count as a wrong code.
            if (result.Result?.IsValid != true || string.IsNullOrEmpty(result.Result.NewCode))
            {
                // Last wrong attempt → kick user back to step 0 so they can try again with a fresh flow.
                if (result.Result?.IsLastAttempt == true)
                {
                    // After the last allowed attempt, the flow restarts from an empty lookup form.
                    Step = 0;
                    User = null;
                    Code = null;
                    RestoreType = null;
                }

                ErrorMessage = Loc["InvalidCode"];
                return;
            }

            // Only the replacement code is stored here, and the typed Code stays as entered.
            _verifiedCode = result.Result.NewCode;
            // The policy is fetched each time a code is verified, for the account being reset.
            PasswordPolicy = await AuthController.GetPasswordPolicy(User ?? "", _verifiedCode);
            // The password step renders with the limits from the policy just fetched.
            Step = 3;
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Returns to the channel list and drops the code, the verified code and the password. Resend
    /// countdowns keep running.
    /// </summary>
    private async Task VerifyCodeCancelClick()
    {
        ErrorMessage = SuccessMessage = null;

        CleanCodeAndPasswordsFields();

        Step = 1;
        await Task.CompletedTask;
    }

    /// <summary>
    /// Uses its own flag so the main submit spinner stays off. The success text appears only when
    /// SendCode reports an actual send.
    /// </summary>
    private async Task ResendCodeClick()
    {
        IsResendLoading = true;
        try
        {
            if (await SendCode())
            {
                SuccessMessage = Loc["NewCodeSent"];
            }
        }
        finally
        {
            IsResendLoading = false;
        }
    }

    private async Task ChangePasswordClick()
    {
        // An empty password only refocuses the password block.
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

            if (ShowRecaptcha && string.IsNullOrEmpty(Recaptcha))
            {
                ErrorMessage = Loc["RecaptchaRequired"];
                return;
            }

            // Sends the replacement code from verification, never the typed Code.
            var result = await AuthController.RestorePassword(User ?? "", _verifiedCode ?? "", Password, GetRecaptcha());
            ShowRecaptcha = result.IsRecaptchaRequired;
            // A missing result is handled as SystemError, so there is always a code to show.
            var resultCode = result?.Result ?? RestorePasswordResultCodeUi.SystemError;

            if (resultCode == RestorePasswordResultCodeUi.RecaptchaRequired)
            {
                ErrorMessage = Loc["RecaptchaRequired"];
                return;
            }

            if (resultCode != RestorePasswordResultCodeUi.PasswordChanged)
            {
                // The enum name is the localization key; for example, InvalidCode looks up the
                // entry named InvalidCode.
                ErrorMessage = LocResultCode[resultCode.ToString()];

                // The code is no longer usable — rewind to step 2 so the user can
                // request a fresh code and retry from a clean state.
                if (resultCode == RestorePasswordResultCodeUi.InvalidCode)
                {
                    // The fields are cleared before moving to step 2, where Resend can issue a new
                    // code. The channel and its countdown stay unchanged.
                    CleanCodeAndPasswordsFields();
                    Step = 2;
                }
            }
            else
            {
                SuccessMessage = LocResultCode[resultCode.ToString()];
                Navigation.NavigateTo("/account/password-reset-success", false, false);
            }
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Shared by the back buttons and the InvalidCode path. _passwordRef is captured again the next
    /// time the password step renders.
    /// </summary>
    private void CleanCodeAndPasswordsFields()
    {
        Code = null!;
        _verifiedCode = null;
        Password = string.Empty;
        _passwordRef = null;
    }

    private async Task ChangePasswordCancelClick()
    {
        ErrorMessage = SuccessMessage = null;

        CleanCodeAndPasswordsFields();

        Step = 1;
        await Task.CompletedTask;
    }

    /// <summary>
    /// Delegates focusing an element by id to CommonJS. RestoreClick uses it with the lookup
    /// input's id.
    /// </summary>
    public async Task Focus(string elementId)
    {
        await CommonJS.Focus(elementId);
    }

    /// <summary>
    /// Disposes the cooldown timer so it stops ticking, then disposes both JS helpers.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _resendCooldownTimer?.Dispose();
        await JS.DisposeAsync();
        await CommonJS.DisposeAsync();
    }

    /// <summary>
    /// Only reachable from step 3, which is entered after PasswordPolicy is set. It builds a
    /// password that meets that policy and passes it to the password block through the captured
    /// reference.
    /// </summary>
    private async Task GenerateRandomPassword()
    {
        var password = new PasswordGenerator().GenerateForPolicy(PasswordPolicy);
        await _passwordRef!.SetGeneratedPassword(password);
    }

    /// <summary>
    /// Applies only in the vw view mode, where a dark skin gets white caption text and any other
    /// skin gets dark text. Other modes add no class.
    /// </summary>
    private string CaptionClass => ViewMode.GetIsVw() ? ViewMode.Skin == ViewModeSkin.Dark ? "vw-white-color" : "vw-dark-color" : "";

    //Rendering
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed for each call site, as Blazor's diffing expects. Only the
        // step fragment at sequence 9 changes with Step.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-xl-5 col-lg-6 col-md-7 ml-auto mr-auto");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card rounded-plus bg-faded shadow-sm");
        builder.AddAttribute(4, "style", "padding: 2.5rem 2rem;");
        builder.OpenElement(5, "div");
        builder.AddContent(6, RenderHeader());
        builder.AddContent(7, RenderAlert(ErrorMessage, "alert alert-danger text-danger"));
        builder.AddContent(8, RenderAlert(SuccessMessage, "alert alert-success text-success"));
        // Any Step outside -1 to 3 renders nothing below the header and alerts.
        builder.AddContent(9, Step switch
        {
            StepResolvingToken => RenderResolvingToken(),
            0 => RenderUserStep(),
            1 => RenderRestoreTypeStep(),
            2 => RenderCodeStep(),
            3 => RenderPasswordStep(),
            _ => (RenderFragment?)null
        });
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The caption always shows. The subtitle depends on Step, and step -1 gets no subtitle.
    /// </summary>
    private RenderFragment RenderHeader() => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center mb-3");
        builder.AddMarkupContent(2, "<div style=\"width: 56px; height: 56px; border-radius: 50%; background: rgba(var(--theme-rgb-primary), 0.1); display: inline-flex; align-items: center; justify-content: center; margin-bottom: 1rem;\"><i class=\"fal fa-lock-alt fa-lg color-primary\"></i></div>");
        builder.OpenElement(3, "h4");
        builder.AddAttribute(4, "class", "fw-500 mb-2 color-primary " + CaptionClass);
        builder.AddAttribute(5, "style", "font-size: 1.5rem; letter-spacing: -0.01em;");
        builder.AddContent(6, LocalizationHelper.Localize(this, "Caption", null));
        builder.CloseElement();

        switch (Step)
        {
            case 0:
                builder.OpenElement(7, "p");
                builder.AddAttribute(8, "class", "text-muted mb-1");
                builder.AddAttribute(9, "style", "font-size: 0.9rem;");
                builder.AddContent(10, LocalizationHelper.Localize(this, "Step0_Subtitle", null));
                builder.CloseElement();
                builder.OpenElement(11, "p");
                builder.AddAttribute(12, "class", "text-muted");
                builder.AddAttribute(13, "style", "font-size: 0.84rem; line-height: 1.6;");
                builder.AddContent(14, LocalizationHelper.Localize(this, "Step0_Instructions", null));
                builder.CloseElement();
                break;
            case 1:
                builder.OpenElement(15, "p");
                builder.AddAttribute(16, "class", "text-muted");
                builder.AddAttribute(17, "style", "font-size: 0.84rem; line-height: 1.6;");
                builder.AddContent(18, LocalizationHelper.Localize(this, "Step1_Description", null));
                builder.CloseElement();
                break;
            case 2:
                builder.OpenElement(19, "p");
                builder.AddAttribute(20, "class", CaptionClass);
                builder.AddAttribute(21, "style", "font-size: 0.95rem;");
                builder.AddContent(22, LocalizationHelper.Localize(this, "Enter the recovery code", null));
                builder.CloseElement();
                break;
            case 3:
                builder.OpenElement(23, "p");
                builder.AddAttribute(24, "class", CaptionClass);
                builder.AddAttribute(25, "style", "font-size: 0.95rem;");
                builder.AddContent(26, LocalizationHelper.Localize(this, "Please enter a new password", null));
                builder.CloseElement();
                break;
        }

        builder.CloseElement();
    };

    /// <summary>
    /// Returns null for an empty message, so no empty alert box is rendered.
    /// </summary>
    private static RenderFragment? RenderAlert(string? message, string cssClass)
    {
        if (string.IsNullOrEmpty(message))
        {
            return null;
        }

        return builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "style", "font-size: 0.88rem; border-radius: 8px;");
            builder.AddContent(3, message);
            builder.CloseElement();
        };
    }

    private RenderFragment RenderResolvingToken() => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center");
        builder.AddAttribute(2, "style", "padding: 1.5rem 0;");
        builder.OpenComponent<Spinner>(3);
        builder.CloseComponent();
        builder.CloseElement();
    };

    private RenderFragment RenderUserStep() => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "style", "font-size: 0.88rem; font-weight: 500;");
        builder.AddContent(5, Loc["User"].Value);
        builder.CloseElement();
        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "id", "inputUser");
        builder.AddAttribute(8, "type", "text");
        builder.AddAttribute(9, "class", "form-control");
        builder.AddAttribute(10, "style", "border-radius: 8px; padding: 0.6rem 0.85rem;");
        builder.AddAttribute(11, "placeholder", Loc["Login"].Value);
        // Key-up on the input submits through UserKeyHandler when Enter is pressed.
        builder.AddAttribute(12, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, UserKeyHandler));
        builder.AddAttribute(13, "disabled", IsLoading);
        // Together with the binder on onchange and SetUpdatesAttributeName, this binds User to the
        // input's value in both directions.
        builder.AddAttribute(14, "value", BindConverter.FormatValue(User));
        builder.AddAttribute(15, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => User = value, User));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.AddContent(16, RenderRecaptcha());
        builder.AddContent(17, RenderSubmitButton(RestoreClick, IsLoading, Loc["Reset"].Value));
        builder.AddContent(18, RenderBackLink("form-group text-center", RestoreCancelClick, IsLoading, Loc["BackToLogin"].Value));
    };

    private RenderFragment RenderRestoreTypeStep() => builder =>
    {
        // The captcha sits above the channel buttons because SendCode demands a token whenever the
        // widget is shown.
        builder.AddContent(0, RenderRecaptcha());

        // RestoreTypes is unset before the first lookup, so null is treated as no channels.
        foreach (var item in RestoreTypes ?? Array.Empty<DropDownItem>())
        {
            var (icon, title, description) = GetRestoreTypeUi(item);
            // The handler lambda captures this item's value, so each button sends its own channel.
            var itemValue = item.Value;

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group");
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "class", "btn btn-outline-primary btn-lg w-100");
            builder.AddAttribute(5, "style", ButtonStyle);
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectRestoreTypeAndSend(itemValue)));
            builder.AddAttribute(7, "disabled", IsLoading);

            // Only the button whose send is running swaps its icon for a spinner, but all buttons
            // are disabled while loading.
            if (IsLoading && _loadingType == itemValue)
            {
                builder.OpenComponent<Spinner>(8);
                builder.AddComponentParameter(9, "Class", "mr-2");
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(10, "i");
                builder.AddAttribute(11, "class", "fal " + icon + " mr-2");
                builder.CloseElement();
            }

            builder.AddContent(12, title);
            builder.CloseElement();
            builder.OpenElement(13, "p");
            builder.AddAttribute(14, "class", "text-muted text-center mt-1 mb-0");
            builder.AddAttribute(15, "style", "font-size: 0.8rem;");
            builder.AddContent(16, description);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.AddContent(17, RenderChatHint("0.5rem", "ChatHint"));
        builder.AddContent(18, RenderBackLink("form-group text-center mt-3", SendCodeCancelClick, IsLoading, Loc["Back"].Value));
    };

    private RenderFragment RenderCodeStep() => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group text-center");
        // MfaEditor's OnCompleted is wired to VerifyCodeClick, so verification can start without
        // pressing Verify.
        builder.OpenComponent<MfaEditor>(2);
        builder.AddComponentParameter(3, "Disabled", IsLoading || IsResendLoading);
        builder.AddComponentParameter(4, "OnCompleted", EventCallback.Factory.Create(this, VerifyCodeClick));
        builder.AddComponentParameter(5, "Value", Code);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Code = value));
        builder.AddComponentReferenceCapture(7, reference => _mfaEditor = (MfaEditor)reference);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddContent(8, RenderRecaptcha());
        builder.AddContent(9, RenderSubmitButton(VerifyCodeClick, IsLoading || IsResendLoading, Loc["Verify"].Value));

        // No Resend button is rendered for the OneTimePassword channel.
        if (RestoreType != "OneTimePassword")
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "form-group");
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "class", "btn btn-outline-secondary btn-lg w-100");
            builder.AddAttribute(14, "style", ButtonStyle);
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResendCodeClick));
            // Resend stays disabled while any request runs or while this channel's countdown is
            // above zero.
            builder.AddAttribute(16, "disabled", IsLoading || IsResendLoading || CurrentResendCooldown > 0);

            if (IsResendLoading || CurrentResendCooldown > 0)
            {
                builder.OpenComponent<Spinner>(17);
                builder.AddComponentParameter(18, "Class", "mr-2");
                builder.CloseComponent();
            }

            if (CurrentResendCooldown > 0)
            {
                // Shows the seconds left. For example, 18 ticks after a countdown starts at 60,
                // the label reads Resend (42).
                builder.AddContent(19, $"{Loc["Resend"]} ({CurrentResendCooldown})");
            }
            else
            {
                builder.AddContent(20, Loc["Resend"].Value);
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(21, "p");
        builder.AddAttribute(22, "class", "text-muted text-center mt-2 mb-0");
        builder.AddAttribute(23, "style", "font-size: 0.82rem;");
        builder.AddContent(24, LocalizationHelper.Localize(this, "CodeExpiryNotice", null));
        builder.CloseElement();

        builder.AddContent(25, RenderChatHint("1rem", "CodeChatHint"));
        builder.AddContent(26, RenderBackLink("form-group text-center mt-3", VerifyCodeCancelClick, IsLoading || IsResendLoading, Loc["Back"].Value));
    };

    private RenderFragment RenderPasswordStep() => builder =>
    {
        builder.OpenComponent<PasswordBlock>(0);
        builder.AddComponentParameter(1, "Disabled", IsLoading);
        // Each limit is passed as null when no policy has been loaded.
        builder.AddComponentParameter(2, "MinLength", PasswordPolicy?.MinLength);
        builder.AddComponentParameter(3, "MaxLength", PasswordPolicy?.MaxLength);
        builder.AddComponentParameter(4, "MinUpperCase", PasswordPolicy?.MinUpperCase);
        builder.AddComponentParameter(5, "MinSymbols", PasswordPolicy?.MinSymbols);
        builder.AddComponentParameter(6, "MinNumbers", PasswordPolicy?.MinNumbers);
        // PasswordBlock calls back here to check a candidate password against the breach
        // tolerance.
        builder.AddComponentParameter(7, "IsCompromised", new Func<string, Task<bool>>(IsCompromised));
        builder.AddComponentParameter(8, "Value", Password);
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Password = value));
        // Captured so ChangePasswordClick can focus the block and GenerateRandomPassword can set
        // its value.
        builder.AddComponentReferenceCapture(10, reference => _passwordRef = (PasswordBlock)reference);
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(11);
        builder.AddComponentParameter(12, "Class", "text-right");
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(groupBuilder =>
        {
            groupBuilder.OpenComponent<LinkButton>(0);
            groupBuilder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, GenerateRandomPassword));
            groupBuilder.AddComponentParameter(2, "Disabled", IsLoading);
            groupBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)(linkBuilder =>
                linkBuilder.AddContent(0, LocalizationHelper.Localize(this, "GenerateRandomPassword", null))));
            groupBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddContent(14, RenderRecaptcha());
        builder.AddContent(15, RenderSubmitButton(ChangePasswordClick, IsLoading, Loc["ChangePassword"].Value));
        builder.AddContent(16, RenderBackLink("form-group text-center", ChangePasswordCancelClick, IsLoading, Loc["Back"].Value));
    };

    /// <summary>
    /// Returns null while the widget is hidden, so every step shows it only when ShowRecaptcha is
    /// set.
    /// </summary>
    private RenderFragment? RenderRecaptcha()
    {
        if (!ShowRecaptcha)
        {
            return null;
        }

        return builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group");
            builder.OpenComponent<Recaptcha>(2);
            builder.AddComponentParameter(3, "Value", Recaptcha);
            // The widget writes its token back to Recaptcha, and the next request reads it through
            // GetRecaptcha.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Recaptcha = value));
            builder.CloseComponent();
            builder.CloseElement();
        };
    }

    /// <summary>
    /// The spinner follows IsLoading rather than the disabled argument. During a resend, the Verify
    /// button is disabled but shows no spinner.
    /// </summary>
    private RenderFragment RenderSubmitButton(Func<Task> onClick, bool disabled, string text) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group");
        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "class", "btn btn-primary btn-lg w-100");
        builder.AddAttribute(4, "style", ButtonStyle);
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(6, "disabled", disabled);

        if (IsLoading)
        {
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "Class", "mr-2");
            builder.CloseComponent();
        }

        builder.AddContent(9, text);
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Back and cancel actions render as a link-style button inside a wrapper with the given class.
    /// </summary>
    private RenderFragment RenderBackLink(string cssClass, Func<Task> onClick, bool disabled, string text) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenComponent<LinkButton>(2);
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddComponentParameter(4, "Disabled", disabled);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseElement();
    };

    /// <summary>
    /// Renders a hint with a chat icon below a hairline divider. The key argument names the
    /// localization entry to show.
    /// </summary>
    private RenderFragment RenderChatHint(string marginTop, string key) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "border-top: 1px solid var(--hairline, rgba(0,0,0,0.08)); padding-top: 1rem; margin-top: " + marginTop + ";");
        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "text-muted text-center mb-0");
        builder.AddAttribute(4, "style", "font-size: 0.82rem;");
        builder.AddMarkupContent(5, "<i class=\"fal fa-comment-dots mr-1\"></i>");
        builder.AddContent(6, LocalizationHelper.Localize(this, key, null));
        builder.CloseElement();
        builder.CloseElement();
    };
}
