/*
 * Renders the wizard step that sets the first user's username and password and then signs in with
 * them. OnInitializedAsync asks the auth controller for the current user. If nobody is signed in,
 * it disables the panel's next button, pre-fills a default username and loads the password policy
 * that drives the password block's limits. Otherwise, it shows the signed-in user's name.
 * HandleSubmit changes the credentials, logs in with them and enables the next button only after a
 * successful login.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Steps;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.FirstSetup;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup
{
    /// <summary>
    /// Step component with a username field, a policy-aware password block and a submit button
    /// inside one EditForm. The _currentUser value, captured once during initialization, decides
    /// whether a submit does anything.
    /// </summary>
    public class LoginStep : ComponentBase
    {
        [Inject] private IFirstSetupController FirstSetupController { get; set; }

        [Inject] private IAuthController AuthController { get; set; }

        [Inject] private IJSRuntime Js { get; set; }

        private bool _isLoading;
        private LoginStepModel _model = new LoginStepModel();
        /// <summary>
        /// Null until GetPasswordPolicy succeeds, so the password block first receives null limits
        /// and keeps them if the call fails.
        /// </summary>
        private PasswordPolicy _passwordPolicy;
        private AuthUser _currentUser;

        /// <summary>
        /// The step panel hosting this step, used to enable or disable its next button.
        /// </summary>
        [CascadingParameter(Name = "CurrentStepPanel")]
        public StepPanel<string> StepPanelRef { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", _model);
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenElement(4, "div");
                form.AddAttribute(5, "class", "mb-2");
                form.AddContent(6, LocalizationHelper.Localize<LoginStep>(this, "lblInfo"));
                form.CloseElement();

                form.OpenComponent<EditorWithLabelFor<string>>(8);
                form.AddComponentParameter(9, "For", (Expression<Func<string>>)(() => _model.Username));
                form.AddComponentParameter(10, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(11);
                    editor.AddComponentParameter(12, "Value", _model.Username);
                    editor.AddComponentParameter(13, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => _model.Username = value));
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<PasswordBlock>(15);
                form.AddComponentParameter(16, "MinLength", _passwordPolicy?.MinLength);
                form.AddComponentParameter(17, "MaxLength", _passwordPolicy?.MaxLength);
                form.AddComponentParameter(18, "MinUpperCase", _passwordPolicy?.MinUpperCase);
                form.AddComponentParameter(19, "MinSymbols", _passwordPolicy?.MinSymbols);
                form.AddComponentParameter(20, "MinNumbers", _passwordPolicy?.MinNumbers);
                form.AddComponentParameter(21, "Value", _model.Password);
                form.AddComponentParameter(22, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _model.Password = value));
                form.CloseComponent();

                form.OpenComponent<Button>(24);
                form.AddComponentParameter(25, "Type", ButtonType.Submit);
                form.AddComponentParameter(26, "Style", ButtonStyle.Primary);
                form.AddComponentParameter(27, "IconClass", "fas fa-check");
                form.AddComponentParameter(28, "IsLoading", _isLoading);
                form.AddAttribute(29, "ChildContent", (RenderFragment)(button =>
                    button.AddContent(30, LocalizationHelper.Localize<LoginStep>(this, "btnCreateUser"))));
                form.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            _currentUser = await AuthController.CurrentUserInfo();

            if (!IsUserAuth())
            {
                // Disabled here so the wizard cannot advance until HandleSubmit has logged the new
                // user in.
                StepPanelRef?.DisableNextButton();

                // Fills in the default only when the field is blank, so a username already in the
                // model is kept.
                if (string.IsNullOrWhiteSpace(_model.Username))
                {
                    _model.Username = "serveradmin";
                }

                try
                {
                    _passwordPolicy =
                        await FirstSetupController.GetPasswordPolicy(1);
                }
                catch (Exception e)
                {
                    // A failed policy load is only toasted. The form still renders, with no policy
                    // limits on the password block.
                    await ErrorHelper.ToastError(Js, e);
                }
            }
            else
            {
                // An authenticated user sees their own name, and the next button is left in
                // whatever state the panel has it.
                _model.Username = _currentUser.UserName;
            }

            await base.OnInitializedAsync();
        }

        private bool IsUserAuth()
        {
            // A missing user-info result counts as not authenticated.
            return _currentUser != null && _currentUser.IsAuthenticated;
        }

        /// <summary>
        /// Handles the submit operation. The admin password will be changed as soon as this method has been called. If
        /// the process fails, the user will be notified with a corresponding message.
        /// </summary>
        public async Task HandleSubmit()
        {
            // Raised before the first await so the re-render at that await shows the button's
            // loading state.
            _isLoading = true;

            try
            {
                // Stays null when the user is already authenticated. In that case a submit only
                // toggles the loading flag.
                string username = null;

                // If the user is not authenticated, try to create the first user and login.
                // Else skip and go to the next step.
                if (_model != null && !IsUserAuth())
                {
                    // The same trimmed name is used for both the change and the login so they
                    // match, while the password is passed as typed. A null username throws here
                    // and ends in the generic catch.
                    username = _model.Username.Trim();
                    // This must succeed before the login, because the login uses the new
                    // credentials. Any exception here skips the login entirely.
                    await FirstSetupController.ChangeUserFirstUsernameAndPassword(username, _model.Password);

                    string password = _model.Password;
                    AuthLoginUi loginUi = new AuthLoginUi
                    {
                        Login = username,
                        Password = password,
                        IsExternal = false
                    };

                    AuthResultUi loginResult = await AuthController.Login(loginUi);

                    // A null result or any code other than Success shows the login-failure toast
                    // and leaves the next button disabled. The finally block still clears the
                    // loading flag after this return.
                    if (loginResult == null || loginResult.Result != AuthResultCodeUi.Success)
                    {
                        await JsHelper.ToastError(Js, LocalizationHelper.Localize<LoginStep>(this, "FIRST_USER_SETUP_LOGIN"));
                        return;
                    }

                    StepPanelRef?.EnableNextButton();
                }
            }
            catch
            {
                // Catches every exception from the change or the login alike, so both surface as
                // the same username-and-password message.
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<LoginStep>(this, "FIRST_USER_SETUP_CHANGE_USERNAME_AND_PASSWORD"));
            }
            finally
            {
                _isLoading = false;
            }
        }
    }
}
