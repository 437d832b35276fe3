/*
 * Renders a setup-wizard step that either asks for a password to create the master encryption key
 * or, when the server reports that a key already exists, shows a notice instead. On
 * initialization, BindSecurity queries the first-setup controller and sets two opposite visibility
 * flags, which BuildRenderTree reads. A valid submit runs HandleSubmit, which sends the typed
 * password to the controller, toasts the outcome and calls BindSecurity again so the view follows
 * the server's new state. The _isLoading flag stays raised for the whole request, which puts the
 * submit button into its loading state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Steps;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.FirstSetup;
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
    /// Represents a setup step that prompts the administrator to create the master encryption key
    /// from a password. If a master key already exists, only an informational message is shown.
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    public class EnableEncryptionStep : ComponentBase
    {
        /// <summary>
        /// Form model bound by the EditForm. Its EncryptionRestorePassword is both the password
        /// editor's value and the argument passed to CreateMasterKey.
        /// </summary>
        private EnableEncryptionStepModel _model = new EnableEncryptionStepModel();
        /// <summary>
        /// Both flags start false, so until BindSecurity's server call returns, the form renders
        /// only its empty outer div. After that, BindSecurity always sets them to opposite values.
        /// </summary>
        private bool _securityCreateEncryptionVisible;
        private bool _securityConvertedEncryptionVisible;

        [Inject] private IFirstSetupController FirstSetupController { get; set; }

        [Inject] private IJSRuntime Js { get; set; }

        /// <summary>
        /// True only while HandleSubmit awaits the server. It is passed to the submit button as
        /// IsLoading.
        /// </summary>
        private bool _isLoading;

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position so Blazor's diff can match frames
            // between renders. Each conditional branch uses its own range, and gaps such as 19 and
            // 29 are harmless.
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", _model);
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext argument is not used by this content.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenElement(4, "div");
                form.AddAttribute(5, "class", "form-horizontal");

                if (_securityConvertedEncryptionVisible)
                {
                    form.OpenElement(6, "div");
                    form.AddAttribute(7, "class", "form-group");
                    form.AddAttribute(8, "id", "SecurityConvertedEncryption");
                    form.OpenElement(9, "div");
                    form.AddAttribute(10, "class", "col-xs-12");
                    form.AddContent(11, LocalizationHelper.Localize<EnableEncryptionStep>(this, "lblConvertedEncryption"));
                    form.CloseElement();
                    form.CloseElement();
                }

                if (_securityCreateEncryptionVisible)
                {
                    form.OpenElement(12, "div");
                    form.AddAttribute(13, "id", "SecurityCreateEncryption");

                    form.OpenElement(14, "div");
                    form.AddAttribute(15, "class", "form-group");
                    form.OpenElement(16, "div");
                    form.AddAttribute(17, "class", "col-xs-12");
                    form.AddContent(18, LocalizationHelper.Localize<EnableEncryptionStep>(this, "lblEncryptionIntroduction"));
                    form.CloseElement();
                    form.CloseElement();

                    form.OpenElement(20, "div");
                    form.AddAttribute(21, "class", "form-group");
                    form.OpenElement(22, "div");
                    form.AddAttribute(23, "class", "col-xs-12");

                    form.OpenComponent<PasswordComponentFor>(24);
                    form.AddComponentParameter(25, "PasswordPolicyType", PasswordPolicyType.Authentication);
                    // Password, PasswordChanged and PasswordExpression form a manual two-way
                    // binding. Each change writes back into the model, and the expression lets the
                    // component identify the model field it edits.
                    form.AddComponentParameter(26, "Password", _model.EncryptionRestorePassword);
                    form.AddComponentParameter(27, "PasswordChanged",
                        EventCallback.Factory.Create<string>(this, value => _model.EncryptionRestorePassword = value));
                    form.AddComponentParameter(28, "PasswordExpression",
                        (Expression<Func<string>>)(() => _model.EncryptionRestorePassword));
                    form.CloseComponent();

                    form.OpenElement(30, "div");
                    form.AddAttribute(31, "class", "margin-top-15 metro-margin-top-15");
                    form.OpenComponent<Button>(32);
                    form.AddComponentParameter(33, "Type", ButtonType.Submit);
                    form.AddComponentParameter(34, "Style", ButtonStyle.Primary);
                    form.AddComponentParameter(35, "IconClass", "fas fa-check");
                    form.AddComponentParameter(36, "IsLoading", _isLoading);
                    form.AddAttribute(37, "ChildContent", (RenderFragment)(button =>
                        button.AddContent(38, LocalizationHelper.Localize<EnableEncryptionStep>(this, "btnCreateMasterKey"))));
                    form.CloseComponent();
                    form.CloseElement();

                    form.CloseElement();
                    form.CloseElement();

                    form.CloseElement();
                }

                form.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // This await usually yields, so Blazor renders once with both sections hidden and
            // renders again when the key check completes.
            await BindSecurity();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Shows either the key creation form or the existing-key message, depending on whether a master key exists.
        /// </summary>
        public async Task BindSecurity()
        {
            bool masterKeyExists = await FirstSetupController.MasterKeyExists();

            _securityCreateEncryptionVisible = masterKeyExists == false;
            _securityConvertedEncryptionVisible = masterKeyExists;

        }

        /// <summary>
        /// The handler for a valid form submit. This calls the API to create the master key.
        /// </summary>
        /// <returns></returns>
        public async Task HandleSubmit()
        {
            // The flag is set before the first await because the component re-renders when the
            // handler yields. That render shows the button's loading state while the request runs.
            _isLoading = true;
            try
            {
                // If this throws, neither the success toast nor the rebind runs, so the form stays
                // visible for another attempt.
                await FirstSetupController.CreateMasterKey(_model.EncryptionRestorePassword);

                await JsHelper.ToastSuccess(Js,
                    LocalizationHelper.Localize<EnableEncryptionStep>(this, "FirstSetupWizard_Enabled_Encryption_Settings_Save_Success"));
                // Re-queries the server instead of flipping the flags locally. Once the key
                // exists, the form is replaced by the converted-encryption notice.
                await BindSecurity();

            }
            catch (ApiException ex)
            {
                // Each server-reported error gets its own toast, so one failed request can produce
                // several messages.
                foreach (ApiError apiError in ex.Errors)
                {
                    await JsHelper.ToastError(Js, apiError.Message);
                }
            }
            catch (Exception ex)
            {
                // Any other exception type is toasted through the generic error helper.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Reset in finally so the button leaves its loading state even after an error. The
                // re-render follows when the handler's callback completes.
                _isLoading = false;
            }
        }
    }
}
