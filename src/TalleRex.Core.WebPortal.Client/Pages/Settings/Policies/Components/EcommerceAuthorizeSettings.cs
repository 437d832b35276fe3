/*
 * Renders a settings form for Authorize payments, built directly with RenderTreeBuilder rather
 * than Razor markup. A top checkbox controls everything else. Only while AuthorizeEnabled is true
 * does the form show the profile-import toggle, the environment selector, the production and
 * sandbox credential panels, the two day-count inputs and the payment-method toggles. Each input
 * writes straight back into the Model parameter through its ValueChanged callback, so the parent
 * holds the edited state. Each credential panel has a test button that calls ValidateSettings,
 * which asks the injected controller to verify that environment's credentials and reports the
 * result as a toast.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components
{
    public class EcommerceAuthorizeSettings : ComponentBase
    {
        [Inject]
        protected IEcommerceController Controller { get; set; } = null!;

        [Inject]
        protected IJSRuntime JS { get; set; } = null!;

        /// <summary>
        /// Set by the parent before the first render and changed in place by every input callback
        /// in this component.
        /// </summary>
        [Parameter]
        public SubscriptionAuthorizeSettingsUi Model { get; set; } = null!;

        /// <summary>
        /// Used only as the first argument of the verification call.
        /// </summary>
        [Parameter]
        public int UserId { get; set; }

        /// <summary>
        /// Sends the panel's LoginId, its key (null becomes an empty string), the use-existing flag
        /// and the environment name in upper case. For example, Sandbox is sent as "SANDBOX". A
        /// true result shows the success toast and false shows the failure toast. Any exception
        /// from the call is turned into the request-failed toast, so nothing escapes to the button
        /// handler.
        /// </summary>
        private async Task ValidateSettings(SubscriptionAuthorizeEnvironmentUi model, SubscriptionAuthorizeEnvironments environment)
        {
            try
            {
                // The spinner's scope is the try block. On success it stays visible while the
                // toast shows. On an exception it is disposed before the catch block's error toast
                // runs.
                await using var spinner = await JsHelper.ShowSpinner(JS);
                
                // ToUpperInvariant keeps the environment string the same under every UI culture.
                if (await Controller.VerifyAuthorizeSettings(UserId, model.LoginId, model.TransactionKey ?? string.Empty, model.UseExistingTransactionKey, environment.ToString().ToUpperInvariant()))
                {
                    await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<EcommerceAuthorizeSettings>(this, "Message_SettingTestSuccess"));
                }
                else
                {
                    await JsHelper.ToastError(JS, LocalizationHelper.Localize<EcommerceAuthorizeSettings>(this, "Message_SettingTestFail"));
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<EcommerceAuthorizeSettings>(this, "Message_RequestFailed"));
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals that rise in source order so the renderer's diff can
        /// match frames between renders. A new control needs new hard-coded numbers, never computed
        /// ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            // The For expression points the control at the property. Value plus ValueChanged is
            // the manual form of two-way binding.
            builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.AuthorizeEnabled));
            builder.AddComponentParameter(2, "Value", Model.AuthorizeEnabled);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.AuthorizeEnabled = value));
            builder.CloseComponent();

            // Turning the feature off only hides the controls below. The values already in Model
            // are kept, not cleared.
            if (Model.AuthorizeEnabled)
            {
                builder.OpenComponent<CheckBoxFor<bool>>(4);
                builder.AddComponentParameter(5, "For", (Expression<Func<bool>>)(() => Model.AllowExistingProfileImport));
                builder.AddComponentParameter(6, "Value", Model.AllowExistingProfileImport);
                builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.AllowExistingProfileImport = value));
                builder.CloseComponent();

                builder.OpenComponent<EditorWithLabelFor<SubscriptionAuthorizeEnvironments>>(8);
                builder.AddComponentParameter(9, "For", (Expression<Func<SubscriptionAuthorizeEnvironments>>)(() => Model.SelectedEnvironment));
                // The editor lambda is a separate RenderFragment with its own builder. It runs
                // when the label wrapper renders its child content.
                builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<Select2Enum<SubscriptionAuthorizeEnvironments>>(11);
                    // With clearing turned off, the select always holds one of the enum values and
                    // never has an empty state.
                    editor.AddComponentParameter(12, "AllowClear", false);
                    editor.AddComponentParameter(13, "SelectedValue", Model.SelectedEnvironment);
                    // The selected environment does not decide which environment a test button
                    // checks. Each panel passes its own fixed environment.
                    editor.AddComponentParameter(14, "SelectedValueChanged", EventCallback.Factory.Create<SubscriptionAuthorizeEnvironments>(this, value => Model.SelectedEnvironment = value));
                    editor.CloseComponent();
                }));
                builder.CloseComponent();

                // A row with two col-md-6 columns puts the production and sandbox panels side by
                // side on medium and wider screens, and stacks them below that.
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "row");
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "col-md-6");
                // The tuple bundles a title, one environment's credential object and its matching
                // enum value. The title is localized from the model type's resources, keyed by the
                // property name.
                builder.AddContent(19, RenderEnvironmentSettings((LocalizationHelper.Localize<SubscriptionAuthorizeSettingsUi>(nameof(Model.ProductionSettings)), Model.ProductionSettings, SubscriptionAuthorizeEnvironments.Production)));
                builder.CloseElement();
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "col-md-6");
                builder.AddContent(22, RenderEnvironmentSettings((LocalizationHelper.Localize<SubscriptionAuthorizeSettingsUi>(nameof(Model.SandboxSettings)), Model.SandboxSettings, SubscriptionAuthorizeEnvironments.Sandbox)));
                builder.CloseElement();
                builder.CloseElement();

                // No range check is made here, so zero or negative day counts pass into Model
                // unchanged.
                builder.OpenComponent<EditorWithLabelFor<int>>(23);
                builder.AddComponentParameter(24, "For", (Expression<Func<int>>)(() => Model.DaysOverdueBeforeSuspend));
                builder.AddComponentParameter(25, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<NumberInput<int>>(26);
                    editor.AddComponentParameter(27, "Value", Model.DaysOverdueBeforeSuspend);
                    editor.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.DaysOverdueBeforeSuspend = value));
                    editor.CloseComponent();
                }));
                builder.CloseComponent();

                // Same pattern as the overdue input, bound to the overdraft day count.
                builder.OpenComponent<EditorWithLabelFor<int>>(29);
                builder.AddComponentParameter(30, "For", (Expression<Func<int>>)(() => Model.DaysOverdraftBeforeSuspend));
                builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<NumberInput<int>>(32);
                    editor.AddComponentParameter(33, "Value", Model.DaysOverdraftBeforeSuspend);
                    editor.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.DaysOverdraftBeforeSuspend = value));
                    editor.CloseComponent();
                }));
                builder.CloseComponent();

                // The card and bank toggles are independent, so both can be on or both off.
                builder.OpenComponent<CheckBoxFor<bool>>(35);
                builder.AddComponentParameter(36, "For", (Expression<Func<bool>>)(() => Model.CreditCardEnabled));
                builder.AddComponentParameter(37, "Value", Model.CreditCardEnabled);
                builder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.CreditCardEnabled = value));
                builder.CloseComponent();

                builder.OpenComponent<CheckBoxFor<bool>>(39);
                builder.AddComponentParameter(40, "For", (Expression<Func<bool>>)(() => Model.BankAccountEnabled));
                builder.AddComponentParameter(41, "Value", Model.BankAccountEnabled);
                builder.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.BankAccountEnabled = value));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Each time this property is read it returns a fragment whose closures capture the
        /// settings tuple. Every callback inside writes through settings.Model. Sequence numbers
        /// restart at 0 because this is a separate fragment.
        /// </summary>
        private RenderFragment<(string SectionTitle, SubscriptionAuthorizeEnvironmentUi Model, SubscriptionAuthorizeEnvironments Environment)> RenderEnvironmentSettings => settings => builder =>
        {
            builder.OpenComponent<Panel>(0);
            builder.AddComponentParameter(1, "Title", settings.SectionTitle);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<EditorWithLabelFor<string>>(3);
                panel.AddComponentParameter(4, "For", (Expression<Func<string>>)(() => settings.Model.LoginId));
                panel.AddComponentParameter(5, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(6);
                    editor.AddComponentParameter(7, "Value", settings.Model.LoginId);
                    editor.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => settings.Model.LoginId = value));
                    editor.CloseComponent();
                }));
                panel.CloseComponent();

                // The secret input takes both the key and the use-existing flag, each with its own
                // callback. When the flag is true, a blank key is acceptable and the flag is
                // passed through to verification.
                panel.OpenComponent<SecretInputFor>(9);
                panel.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => settings.Model.TransactionKey));
                panel.AddComponentParameter(11, "Value", settings.Model.TransactionKey);
                panel.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => settings.Model.TransactionKey = value));
                panel.AddComponentParameter(13, "UseExisting", settings.Model.UseExistingTransactionKey);
                panel.AddComponentParameter(14, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => settings.Model.UseExistingTransactionKey = value));
                panel.CloseComponent();

                panel.OpenElement(15, "div");
                panel.AddAttribute(16, "class", "card-body text-center");
                panel.OpenComponent<Button>(17);
                panel.AddComponentParameter(18, "Style", ButtonStyle.Outline);
                // The button passes this panel's credential object and its fixed environment, not
                // the selected environment.
                panel.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, () => ValidateSettings(settings.Model, settings.Environment)));
                // The button is disabled when LoginId is blank, or when the key is blank and no
                // existing key is used. With LoginId "abc" and an empty key, UseExisting true
                // enables the button and false disables it. This is worked out at render time.
                // Callbacks created with this re-render the component, so the state stays current
                // as the user types.
                panel.AddComponentParameter(20, "Disabled", string.IsNullOrWhiteSpace(settings.Model.LoginId) || (string.IsNullOrWhiteSpace(settings.Model.TransactionKey) && !settings.Model.UseExistingTransactionKey));
                panel.AddComponentParameter(21, "ChildContent", (RenderFragment)(content =>
                {
                    // The button label comes from this component's own resources.
                    content.AddContent(22, LocalizationHelper.Localize<EcommerceAuthorizeSettings>(this, "Button_TestSettings"));
                }));
                panel.CloseComponent();
                panel.CloseElement();
            }));
            builder.CloseComponent();
        };
    }
}
