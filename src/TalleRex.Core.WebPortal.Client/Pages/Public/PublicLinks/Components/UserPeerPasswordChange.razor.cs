/*
 * Renders and drives a page where someone with a public link code sets a new password, shown as a
 * user or a peer variant depending on IsPeer. The first load runs Next(isInit: true) while a
 * spinner shows, and only then clears IsInitializing so the real markup renders. Step selects the
 * card body: step 0 offers Next and Cancel, and step 1 shows the user name, a policy-bound
 * password editor, a random-password button and the change button. Some work is deferred to
 * OnAfterRenderAsync: a stored exception is toasted and the password field is focused once it
 * exists. ChangePasswordClick posts the link, password and captcha, then either demands a captcha
 * or navigates to the login success page.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;

public partial class UserPeerPasswordChange : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Link code taken from the route or parent; ChangePasswordClick refuses to call the server
    /// when it is null or empty.
    /// </summary>
    [Parameter]
    public string Link { get; set; } = string.Empty;

    /// <summary>
    /// Shown in the red alert inside the main card; the error-card branch instead reads
    /// _errorMessage, so the two are independent values.
    /// </summary>
    private string ErrorMessage { get; set; }
    private string _errorMessage = string.Empty;
    private string SuccessMessage { get; set; }
    private string UserName { get; set; }
    /// <summary>
    /// Null until the link type is known, which selects the generic "Title" heading; true and false
    /// pick the peer and user headings.
    /// </summary>
    private bool? IsPeer { get; set; } // Изначально не определен
    /// <summary>
    /// Starts true so the very first render shows only the spinner, before any step markup that
    /// depends on loaded state.
    /// </summary>
    private bool IsInitializing { get; set; } = true;
    private bool IsLoading { get; set; }
    /// <summary>
    /// Request flag consumed by OnAfterRenderAsync, because the password field can only be focused
    /// after it has been rendered.
    /// </summary>
    private bool IsSetFocus { get; set; }
    /// <summary>
    /// Once true, both primary buttons (Next and Change password) stay disabled, so a bad link
    /// cannot be resubmitted from this page.
    /// </summary>
    private bool IsInvalidCode { get; set; }
    /// <summary>
    /// Holds an exception until after rendering, where OnAfterRenderAsync toasts it once and clears
    /// it.
    /// </summary>
    private Exception _exceptionToShow; // Поле для исключения

    /// <summary>
    /// Set from the server response's IsRecaptchaRequired; when true the captcha widget is rendered
    /// in whichever step is active and its value is bound to Recaptcha.
    /// </summary>
    private bool ShowRecaptcha { get; set; }
    private string Recaptcha { get; set; }

    /// <summary>
    /// Card body selector: 0 renders the Next/Cancel step, 1 renders the password form; any other
    /// value renders only the alerts.
    /// </summary>
    private int Step { get; set; }
    private string Password { get; set; } = "";

    [Inject] private PasswordGenerator PasswordGenerator { get; set; }
    /// <summary>
    /// May be null; every use goes through ?. so the editor then receives null limits and
    /// IsCompromised skips the breach check.
    /// </summary>
    private TalleRex.Core.WebPortal.Dto.Shared.PasswordPolicy PasswordPolicy { get; set; }

    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IStringLocalizer<UserPeerPasswordChange> Loc { get; set; }
    [Inject] private TalleRex.Core.WebPortal.Components.IInnerJS<Auth.Login> Js { get; set; }

    [Inject] private TalleRex.Core.WebPortal.Controllers.IAuthInvitationController AuthInvitationController { get; set; }
    [Inject] private TalleRex.Core.WebPortal.Controllers.IAuthController AuthController { get; set; }

    [Inject] private TalleRex.Core.WebPortal.Components.CommonJS CommonJs { get; set; }

    /// <summary>
    /// Filled by the reference capture in step 1 only; it stays null while Step is 0, which
    /// OnAfterRenderAsync checks before focusing.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock _passwordRef;

    /// <summary>
    /// Hand-written render tree: each sequence number is a fixed constant tied to its source
    /// position, which the renderer uses for diffing, so new elements need new unique numbers
    /// rather than renumbered existing ones. The three early branches are exclusive: spinner, error
    /// card, then the normal titled card.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsInitializing)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-xl-6 ml-auto mr-auto d-flex align-items-center");
            builder.AddAttribute(2, "style", "height: calc(100vh - 300px)");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "fs-xl text-white text-center col-xl-12");
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(5);
            builder.AddComponentParameter(6, "CustomLabel", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<UserPeerPasswordChange>(this, "PleaseWait", null));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // Error card replaces the whole form; the empty heading keeps the vertical layout of the
        // normal page, and the message comes from _errorMessage, not ErrorMessage.
        if (_hasError)
        {
            builder.AddMarkupContent(7, "<div class=\"col-xl-12\"><h2 class=\"fs-xxl fw-500 text-white text-center\">\r\n            &nbsp;\r\n        </h2></div>\r\n    ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-xl-6 ml-auto mr-auto");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card p-4 rounded-plus bg-faded");
            builder.OpenElement(12, "div");
            builder.AddMarkupContent(13, "<h1 class=\"text-center mt-5\"><i class=\"fal fa-check-circle fa-2x\" style=\"color: #ff8040;\"></i></h1>\r\n                ");
            builder.OpenElement(14, "p");
            builder.AddAttribute(15, "class", "text-center mt-2 mb-5 paragraph-style");
            builder.AddContent(16, _errorMessage);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "col-xl-12");
        builder.OpenElement(19, "h2");
        builder.AddAttribute(20, "class", "fs-xxl fw-500 text-white text-center");
        // Three-way heading on the nullable flag: null gives "Title", true gives "TitlePeer",
        // false gives "TitleUser".
        if (IsPeer == null)
        {
            builder.AddContent(21, (string)Loc["Title"]);
        }
        else if (IsPeer.Value)
        {
            builder.AddContent(22, (string)Loc["TitlePeer"]);
        }
        else
        {
            builder.AddContent(23, (string)Loc["TitleUser"]);
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "col-xl-6 ml-auto mr-auto");
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "card p-4 rounded-plus bg-faded");
        builder.OpenElement(28, "div");

        // Both alerts can appear together; ChangePasswordClick clears both before each attempt so
        // stale text does not linger.
        if (!string.IsNullOrEmpty(ErrorMessage))
        {
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "alert alert-danger text-danger");
            builder.AddContent(31, ErrorMessage);
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(SuccessMessage))
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "alert alert-success text-success");
            builder.AddContent(34, SuccessMessage);
            builder.CloseElement();
        }

        switch (Step)
        {
            case 0:
                if (ShowRecaptcha)
                {
                    builder.OpenElement(35, "div");
                    builder.AddAttribute(36, "class", "row no-gutters mb-3");
                    builder.OpenComponent<Auth.Recaptcha>(37);
                    builder.AddComponentParameter(38, "Value", Recaptcha);
                    // Two-way binding: the widget pushes its token through this callback, and that
                    // token is what ChangePasswordClick sends.
                    builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Recaptcha = value));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "row no-gutters");
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(42);
                builder.AddComponentParameter(43, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary);
                builder.AddComponentParameter(44, "Class", "mr-2");
                builder.AddComponentParameter(45, "IsLoading", IsLoading);
                // Primary button disabled by IsInvalidCode, while Cancel (below) is disabled only
                // while loading, so the user can always leave a dead link.
                builder.AddComponentParameter(46, "Disabled", IsInvalidCode);
                builder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create(this, NextClick));
                builder.AddAttribute(48, "ChildContent", (RenderFragment)(b => b.AddContent(49, (string)Loc["Next"])));
                builder.CloseComponent();
                builder.AddMarkupContent(50, "\r\n                            ");
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(51);
                builder.AddComponentParameter(52, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Light);
                builder.AddComponentParameter(53, "Class", "mr-2");
                builder.AddComponentParameter(54, "Disabled", IsLoading);
                builder.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create(this, Cancel));
                builder.AddAttribute(56, "ChildContent", (RenderFragment)(b => b.AddContent(57, (string)Loc["Cancel"])));
                builder.CloseComponent();
                builder.CloseElement();
                break;

            case 1:
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(58);
                builder.AddComponentParameter(59, "Label", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<UserPeerPasswordChange>(this, "Username", null));
                builder.AddComponentParameter(60, "Class", "mb-3");
                builder.AddAttribute(61, "Body", (RenderFragment)(b => b.AddContent(62, UserName)));
                builder.CloseComponent();
                builder.AddMarkupContent(63, "\r\n                        ");
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock>(64);
                builder.AddComponentParameter(65, "Disabled", IsLoading);
                // Policy limits are passed as nullable values; with no policy loaded every limit
                // is null.
                builder.AddComponentParameter(66, "MinLength", PasswordPolicy?.MinLength);
                builder.AddComponentParameter(67, "MaxLength", PasswordPolicy?.MaxLength);
                builder.AddComponentParameter(68, "MinUpperCase", PasswordPolicy?.MinUpperCase);
                builder.AddComponentParameter(69, "MinSymbols", PasswordPolicy?.MinSymbols);
                builder.AddComponentParameter(70, "MinNumbers", PasswordPolicy?.MinNumbers);
                // The editor calls back into IsCompromised to ask whether a typed password is
                // breached.
                builder.AddComponentParameter(71, "IsCompromised", new Func<string, Task<bool>>(IsCompromised));
                builder.AddComponentParameter(72, "Value", Password);
                builder.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Password = value));
                // Captures the rendered editor so focus and generated passwords can be pushed into
                // it from code.
                builder.AddComponentReferenceCapture(74, value => _passwordRef = (TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock)value);
                builder.CloseComponent();
                builder.AddMarkupContent(75, "\r\n                        ");
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(76);
                builder.AddAttribute(77, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(78);
                    b.AddComponentParameter(79, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary);
                    b.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create(this, GenerateRandomPassword));
                    b.AddComponentParameter(81, "Disabled", IsLoading);
                    b.AddAttribute(82, "ChildContent", (RenderFragment)(c => c.AddContent(83, (string)Loc["GenerateRandomPassword"])));
                    b.CloseComponent();
                }));
                builder.CloseComponent();
                // In step 1 the captcha sits below the generator button, before the submit row.
                if (ShowRecaptcha)
                {
                    builder.OpenElement(84, "div");
                    builder.AddAttribute(85, "class", "row no-gutters");
                    builder.OpenComponent<Auth.Recaptcha>(86);
                    builder.AddComponentParameter(87, "Value", Recaptcha);
                    builder.AddComponentParameter(88, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Recaptcha = value));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "row no-gutters");
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(91);
                builder.AddComponentParameter(92, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary);
                builder.AddComponentParameter(93, "Class", "mr-2");
                builder.AddComponentParameter(94, "IsLoading", IsLoading);
                builder.AddComponentParameter(95, "Disabled", IsInvalidCode);
                builder.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create(this, ChangePasswordClick));
                builder.AddAttribute(97, "ChildContent", (RenderFragment)(b => b.AddContent(98, (string)Loc["ChangePassword"])));
                builder.CloseComponent();
                builder.AddMarkupContent(99, "\r\n                            ");
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(100);
                builder.AddComponentParameter(101, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Light);
                builder.AddComponentParameter(102, "Class", "mr-2");
                builder.AddComponentParameter(103, "Disabled", IsLoading);
                builder.AddComponentParameter(104, "OnClick", EventCallback.Factory.Create(this, Cancel));
                builder.AddAttribute(105, "ChildContent", (RenderFragment)(b => b.AddContent(106, (string)Loc["Cancel"])));
                builder.CloseComponent();
                builder.CloseElement();
                break;
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The base call runs first, then Next loads link state; IsInitializing is cleared only after
    /// that await completes without throwing, so until then the spinner stays.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await Next(isInit: true);
        IsInitializing = false;
    }

    /// <summary>
    /// Deferred UI effects that need rendered DOM or the JS interop.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        
        // Показываем ошибку через toast после рендеринга
        if (_exceptionToShow != null)
        {
            await Client.Helpers.ErrorHelper.ToastError(Js, _exceptionToShow);
            // Cleared after toasting so later renders do not show the same error again.
            _exceptionToShow = null;
        }
        
        if (IsSetFocus && _passwordRef != null)
        {
            await Focus(_passwordRef.Id);
            // Reset after focusing so each request focuses once instead of on every render.
            IsSetFocus = false;
        }
    }
    
    private async Task NextClick()
    {
        await Next(isInit: false);
    }
    
    private bool _hasError = false;

    /// <summary>
    /// Without a policy or a BreachTolerance this returns false immediately and makes no server
    /// call; for example, a policy whose BreachTolerance is 3 forwards the password with 3 to
    /// AuthController.IsPasswordCompromised.
    /// </summary>
    private Task<bool> IsCompromised(string password)
    {
        return PasswordPolicy?.BreachTolerance == null
            ? Task.FromResult(false)
            : AuthController.IsPasswordCompromised(password, PasswordPolicy.BreachTolerance.Value);
    }

    private async Task ChangePasswordClick()
    {
        // An empty password only moves focus to the editor and returns before IsLoading is set, so
        // no request and no spinner happen.
        if (string.IsNullOrEmpty(Password))
        {
            await _passwordRef.FocusAsync();
            return;
        }

        IsLoading = true;
        try
        {
            // Messages are reset before the request so a new attempt starts from a clean alert
            // area.
            ErrorMessage = null;
            SuccessMessage = null;
            // Проверка Link перед использованием
            if (string.IsNullOrEmpty(Link))
            {
                // Marks the code invalid (disabling the primary buttons), then throws so the
                // shared catch toasts the localized message.
                IsInvalidCode = true;
                throw new TalleRex.Core.WebPortal.Shared.Exceptions.ApiException((string)Loc["InvalidInviteCode"]);
            }
            var response = await AuthInvitationController.ChangePasswordByLinkCode(Link, Password, Recaptcha);
            // The server can ask for a captcha; then the widget appears and the user must resubmit
            // with the token filled in.
            ShowRecaptcha = response.IsRecaptchaRequired;
            if (ShowRecaptcha)
            {
                ErrorMessage = Loc["RecaptchaRequired"];
            }
            else
            {
                SuccessMessage = Loc["PasswordChanged"];
                // Success navigates away, so the success alert set just above may be visible only
                // briefly.
                Navigation.NavigateTo(TalleRex.Core.WebPortal.Shared.Helpers.UrlInfoAddressHelper.LoginPasswordSuccessfullyChanged);
            }
        }
        catch (Exception ex)
        {
            // Any failure, including the thrown invalid-code exception, is reported as a toast
            // rather than through ErrorMessage.
            await Client.Helpers.ErrorHelper.ToastError(Js, ex, null);
        }
        finally
        {
            // Always re-enables the controls, whether the request succeeded, asked for a captcha
            // or threw.
            IsLoading = false;
        }
    }

    public async Task Focus(string elementId)
    {
        await CommonJs.Focus(elementId);
    }

    private async Task GenerateRandomPassword()
    {
        // The button lives in step 1, so _passwordRef has been captured before this runs; the
        // generator gets the current, possibly null, policy, and the editor receives the result.
        await _passwordRef.SetGeneratedPassword(PasswordGenerator.GeneratePassword(PasswordPolicy));
    }

    /// <summary>
    /// Leaves the flow without any server call by navigating to the login page.
    /// </summary>
    private void Cancel()
    {
        Navigation.NavigateTo(TalleRex.Core.WebPortal.Shared.Helpers.UrlInfoAddressHelper.Login);
    }

    /// <summary>
    /// Disposes both injected JS interop helpers when the component is torn down.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await Js.DisposeAsync();
        await CommonJs.DisposeAsync();
    }
}
