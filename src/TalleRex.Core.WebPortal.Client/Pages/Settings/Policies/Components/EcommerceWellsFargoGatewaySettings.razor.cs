/*
 * Renders a settings form for a payment gateway. It shows an enable checkbox and, only while that
 * is ticked, an environment selector, a company id, production and test credential panels, and a
 * bank-details panel. Every input writes straight back into the Model parameter through its
 * ValueChanged callback, so the parent that owns Model sees edits as they happen. The test buttons
 * call ValidateSettings, which sends one credentials object with an environment to the injected
 * controller and reports the outcome as a toast. The credential fields come from the shared
 * RenderEnvironmentSettings fragment, and MissingSecret feeds the buttons' Disabled state.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

/// <summary>
/// The render tree is built by hand in BuildRenderTree, so changes to the layout go there rather
/// than into markup.
/// </summary>
public class EcommerceWellsFargoGatewaySettings : ComponentBase
{
    [Inject]
    protected IEcommerceController Controller { get; set; }

    [Inject]
    protected IJSRuntime JS { get; set; }

    /// <summary>
    /// Must be non-null. Once WellsFargoGwEnabled is true, ProdutionSettings, TestSettings,
    /// BankSettings and BankSettings.Address are also dereferenced on every render and must be set.
    /// </summary>
    [Parameter]
    public WellsFargoGatewaySettingsUi Model { get; set; }

    /// <summary>
    /// Used only as the first argument of the verification call in ValidateSettings.
    /// </summary>
    [Parameter]
    public int UserId { get; set; }
    
    /// <summary>
    /// Static, so every instance of the component shares this one list. Each entry serves both as
    /// the select value and as the localization key for its display text in GetPaymentIdsForTest.
    /// </summary>
    private static List<string> PaymentIdsForTest = new List<string> { "100000001", "100000002", "100000004" };

    
    /// <summary>
    /// Called from the three test buttons, each passing one credentials object and the environment
    /// to check it against. Company id comes from the shared Model, not from the credentials
    /// object.
    /// </summary>
    private async Task ValidateSettings(WellsFargoGatewayEnvironmentCredentialsUi model, WellsFargoGatewayEnvironments environment)
    {
        try
        {
            // The spinner is disposed when the try block exits, normally or by exception, so it is
            // already gone before the catch shows its error toast.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            // Sandbox never sends a thumbprint: if one is typed into the test panel, a Sandbox
            // check still sends an empty string. Production and Validation send the thumbprint as
            // entered, which is why only their buttons require it.
            var cert = environment == WellsFargoGatewayEnvironments.Sandbox
                ? string.Empty
                : model.CertificateThumbprint;

            // A null secret is sent as an empty string, as happens when "use existing" is ticked
            // and nothing is typed. The flag travels alongside it, and the environment goes as the
            // enum member's name, for example "Sandbox". A true result shows the success toast;
            // false shows the failure toast.
            if (await Controller.VerifyWellsFargoSettings(UserId,
                    Model.CompanyId,
                    model.ConsumerKey,
                    model.ConsumerSecret ?? string.Empty,
                    model.UseExistingConsumerSecret,
                    cert,
                    environment.ToString()))
                await JsHelper.ToastSuccess(JS, this.Localize("Message_SettingTestSuccess"));
            else
                await JsHelper.ToastError(JS, this.Localize("Message_SettingTestFail"));
        }
        catch (Exception e)
        {
            // Catches every exception from the spinner, the controller or the toasts, so nothing
            // escapes the button's click callback; the user sees a request-failed toast instead.
            await WebPortal.Client.Helpers.ErrorHelper.ToastError(JS, e, this.Localize("Message_RequestFailed"));
        }
    }

    /// <summary>
    /// The numeric arguments are sequence numbers that the Blazor diff uses to match frames between
    /// renders. They must stay literal and unique within each builder, so any new frame needs an
    /// unused number. Handlers made with EventCallback.Factory.Create(this, ...) make this
    /// component re-render after they run.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CheckBoxFor<bool>>(0);
        // For passes an expression naming the bound property; Value and ValueChanged together form
        // the two-way binding.
        __builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.WellsFargoGwEnabled));
        __builder.AddComponentParameter(2, "Value", Model.WellsFargoGwEnabled);
        __builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.WellsFargoGwEnabled = __value));
        __builder.CloseComponent();

        // When the gateway is disabled, nothing else renders, but the values already in Model are
        // kept and reappear when it is ticked again.
        if (!Model.WellsFargoGwEnabled)
            return;

        __builder.OpenComponent<EditorWithLabelFor<WellsFargoGatewayEnvironments>>(4);
        __builder.AddComponentParameter(5, "For", (Expression<Func<WellsFargoGatewayEnvironments>>)(() => Model.SelectedEnvironment));
        // The child fragment reads Model when it is rendered, so it always shows the current
        // selection.
        __builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<Select2Enum<WellsFargoGatewayEnvironments>>(7);
            __builder2.AddComponentParameter(8, "AllowClear", false);
            __builder2.AddComponentParameter(9, "SelectedValue", Model.SelectedEnvironment);
            __builder2.AddComponentParameter(10, "SelectedValueChanged", EventCallback.Factory.Create<WellsFargoGatewayEnvironments>(this, __value => Model.SelectedEnvironment = __value));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<EditorWithLabelFor<string>>(11);
        __builder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => Model.CompanyId));
        __builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(14);
            __builder2.AddComponentParameter(15, "Value", Model.CompanyId);
            __builder2.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Model.CompanyId = __value));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenElement(17, "div");
        __builder.AddAttribute(18, "class", "row");

        __builder.OpenElement(19, "div");
        __builder.AddAttribute(20, "class", "col-md-6");
        __builder.OpenComponent<Panel>(21);
        // The localization key is the model property's name spelled exactly as the property is.
        __builder.AddComponentParameter(22, "Title", LocalizationHelper.Localize<WellsFargoGatewaySettingsUi>("ProdutionSettings"));
        __builder.AddAttribute(23, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // The returned fragment binds its three fields to ProdutionSettings, so edits land in
            // that object.
            __builder2.AddContent(24, RenderEnvironmentSettings(Model.ProdutionSettings));
            __builder2.OpenElement(26, "div");
            __builder2.AddAttribute(27, "class", "card-body text-center");
            __builder2.OpenComponent<Button>(28);
            __builder2.AddComponentParameter(29, "Style", ButtonStyle.Primary);
            __builder2.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, () => ValidateSettings(Model.ProdutionSettings, WellsFargoGatewayEnvironments.Production)));
            // Production needs the company id, a key, a secret or the "use existing" flag, and a
            // thumbprint. For example, key "k" with an empty secret and the flag off makes
            // MissingSecret true, so the button is disabled.
            __builder2.AddComponentParameter(31, "Disabled", string.IsNullOrWhiteSpace(Model.CompanyId)
                || string.IsNullOrWhiteSpace(Model.ProdutionSettings.ConsumerKey)
                || MissingSecret(Model.ProdutionSettings)
                || string.IsNullOrWhiteSpace(Model.ProdutionSettings.CertificateThumbprint));
            __builder2.AddAttribute(32, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(33, this.Localize("Button_TestSettings"))));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();

        __builder.OpenElement(35, "div");
        __builder.AddAttribute(36, "class", "col-md-6");
        __builder.OpenComponent<Panel>(37);
        __builder.AddComponentParameter(38, "Title", LocalizationHelper.Localize<WellsFargoGatewaySettingsUi>("TestSettings"));
        __builder.AddAttribute(39, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // The same three-field fragment, now bound to TestSettings. Both the Sandbox and the
            // Validation buttons below check these same credentials.
            __builder2.AddContent(40, RenderEnvironmentSettings(Model.TestSettings));

            __builder2.OpenComponent<EditorWithLabelFor<string>>(42);
            __builder2.AddComponentParameter(43, "For", (Expression<Func<string>>)(() => Model.PaymentIdForTest));
            __builder2.AddComponentParameter(44, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<Select2<Select2Item, string>>(45);
                // A new item array is built on every render from the static list.
                __builder3.AddComponentParameter(46, "Items", GetPaymentIdsForTest());
                __builder3.AddComponentParameter(47, "AllowClear", false);
                // The chosen id is only stored on Model; ValidateSettings does not send it.
                __builder3.AddComponentParameter(48, "SelectedValue", Model.PaymentIdForTest);
                __builder3.AddComponentParameter(49, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, __value => Model.PaymentIdForTest = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();

            __builder2.OpenElement(51, "div");
            __builder2.AddAttribute(52, "class", "card-body text-center");

            __builder2.OpenComponent<Button>(53);
            __builder2.AddComponentParameter(54, "Style", ButtonStyle.Primary);
            // Sandbox requires no thumbprint, matching ValidateSettings, which sends an empty one
            // for this environment.
            __builder2.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create(this, () => ValidateSettings(Model.TestSettings, WellsFargoGatewayEnvironments.Sandbox)));
            __builder2.AddComponentParameter(56, "Disabled", string.IsNullOrWhiteSpace(Model.CompanyId)
                || string.IsNullOrWhiteSpace(Model.TestSettings.ConsumerKey)
                || MissingSecret(Model.TestSettings));
            __builder2.AddAttribute(57, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(58, this.Localize("Button_TestSandboxSettings"))));
            __builder2.CloseComponent();

            __builder2.OpenComponent<Button>(60);
            __builder2.AddComponentParameter(61, "Style", ButtonStyle.Primary);
            // Validation uses the same TestSettings as Sandbox but does send the thumbprint, so it
            // is required here.
            __builder2.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create(this, () => ValidateSettings(Model.TestSettings, WellsFargoGatewayEnvironments.Validation)));
            __builder2.AddComponentParameter(63, "Disabled", string.IsNullOrWhiteSpace(Model.CompanyId)
                || string.IsNullOrWhiteSpace(Model.TestSettings.ConsumerKey)
                || MissingSecret(Model.TestSettings)
                || string.IsNullOrWhiteSpace(Model.TestSettings.CertificateThumbprint));
            __builder2.AddAttribute(64, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(65, this.Localize("Button_TestValidationSettings"))));
            __builder2.CloseComponent();

            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();

        // Closes the "row" div opened before the two credential columns.
        __builder.CloseElement();

        __builder.OpenComponent<Panel>(66);
        __builder.AddComponentParameter(67, "Title", LocalizationHelper.Localize<WellsFargoGatewaySettingsUi>("BankSettings"));
        __builder.AddAttribute(68, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<EditorWithLabelFor<string>>(69);
            __builder2.AddComponentParameter(70, "For", (Expression<Func<string>>)(() => Model.BankSettings.BankName));
            __builder2.AddComponentParameter(71, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<TextInput<string>>(72);
                __builder3.AddComponentParameter(73, "Value", Model.BankSettings.BankName);
                __builder3.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Model.BankSettings.BankName = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();

            __builder2.OpenComponent<AddressEditor>(76);
            // Only the Address object is passed, with no change callback, so any edits reach Model
            // through that shared object alone.
            __builder2.AddComponentParameter(77, "Model", Model.BankSettings.Address);
            // The bit flags are combined with | to pick the five address fields this editor shows.
            __builder2.AddComponentParameter(78, "VisibleFields", AddressFields.Address1 | AddressFields.City | AddressFields.State | AddressFields.PostalCode | AddressFields.Country);
            __builder2.CloseComponent();

            __builder2.OpenComponent<EditorWithLabelFor<string>>(80);
            __builder2.AddComponentParameter(81, "For", (Expression<Func<string>>)(() => Model.BankSettings.BankId));
            __builder2.AddComponentParameter(82, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<TextInput<string>>(83);
                __builder3.AddComponentParameter(84, "Value", Model.BankSettings.BankId);
                __builder3.AddComponentParameter(85, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Model.BankSettings.BankId = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();

            __builder2.OpenComponent<EditorWithLabelFor<string>>(87);
            __builder2.AddComponentParameter(88, "For", (Expression<Func<string>>)(() => Model.BankSettings.BankAccountNumber));
            __builder2.AddComponentParameter(89, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<TextInput<string>>(90);
                __builder3.AddComponentParameter(91, "Value", Model.BankSettings.BankAccountNumber);
                __builder3.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Model.BankSettings.BankAccountNumber = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();

            __builder2.OpenComponent<EditorWithLabelFor<BankAccountType>>(94);
            __builder2.AddComponentParameter(95, "For", (Expression<Func<BankAccountType>>)(() => Model.BankSettings.BankAccountType));
            __builder2.AddComponentParameter(96, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<Select2Enum<BankAccountType>>(97);
                __builder3.AddComponentParameter(98, "AllowClear", false);
                __builder3.AddComponentParameter(99, "SelectedValue", Model.BankSettings.BankAccountType);
                __builder3.AddComponentParameter(100, "SelectedValueChanged", EventCallback.Factory.Create<BankAccountType>(this, __value => Model.BankSettings.BankAccountType = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();

            __builder2.OpenComponent<EditorWithLabelFor<PaymentFormat>>(102);
            __builder2.AddComponentParameter(103, "For", (Expression<Func<PaymentFormat>>)(() => Model.BankSettings.PaymentFormat));
            __builder2.AddComponentParameter(104, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<Select2Enum<PaymentFormat>>(105);
                __builder3.AddComponentParameter(106, "AllowClear", false);
                __builder3.AddComponentParameter(107, "SelectedValue", Model.BankSettings.PaymentFormat);
                __builder3.AddComponentParameter(108, "SelectedValueChanged", EventCallback.Factory.Create<PaymentFormat>(this, __value => Model.BankSettings.PaymentFormat = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// True only when no usable secret is typed and the stored one is not reused. ("", false) gives
    /// true; ("", true) gives false; ("s", false) gives false. Whitespace counts as empty.
    /// </summary>
    private static bool MissingSecret(WellsFargoGatewayEnvironmentCredentialsUi settings) => string.IsNullOrWhiteSpace(settings.ConsumerSecret) == true && settings.UseExistingConsumerSecret == false;

    /// <summary>
    /// Each id becomes both Value and, after localization, Text, so every entry in
    /// PaymentIdsForTest needs a matching resource key for readable text.
    /// </summary>
    private Select2Item[] GetPaymentIdsForTest() => PaymentIdsForTest.Select(x => new Select2Item { Value = x, Text = this.Localize(x) }).ToArray();


    /// <summary>
    /// A curried lambda: given a credentials object, it returns a fragment whose inputs write back
    /// into that same object. This lets one definition serve both the production and the test
    /// panels. Each read of the property creates a new delegate.
    /// </summary>
    private RenderFragment<WellsFargoGatewayEnvironmentCredentialsUi> RenderEnvironmentSettings => settings => __builder =>
    {
        // Sequence numbers here belong to this fragment's own builder, so they do not clash with
        // those used in BuildRenderTree.
        __builder.OpenComponent<EditorWithLabelFor<string>>(109);
        __builder.AddComponentParameter(110, "For", (Expression<Func<string>>)(() => settings.ConsumerKey));
        __builder.AddComponentParameter(111, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(112);
            __builder2.AddComponentParameter(113, "Value", settings.ConsumerKey);
            __builder2.AddComponentParameter(114, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => settings.ConsumerKey = __value));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        // Two bindings: the secret text and the "use existing" flag. Together they decide
        // MissingSecret and what ValidateSettings sends.
        __builder.OpenComponent<SecretInputFor>(115);
        __builder.AddComponentParameter(116, "For", (Expression<Func<string>>)(() => settings.ConsumerSecret));
        __builder.AddComponentParameter(117, "Value", settings.ConsumerSecret);
        __builder.AddComponentParameter(118, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => settings.ConsumerSecret = __value));
        __builder.AddComponentParameter(119, "UseExisting", settings.UseExistingConsumerSecret);
        __builder.AddComponentParameter(120, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, __value => settings.UseExistingConsumerSecret = __value));
        __builder.CloseComponent();

        // Shown for test credentials too. Sandbox ignores the thumbprint, while Validation
        // requires and sends it.
        __builder.OpenComponent<EditorWithLabelFor<string>>(121);
        __builder.AddComponentParameter(122, "For", (Expression<Func<string>>)(() => settings.CertificateThumbprint));
        __builder.AddComponentParameter(123, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(124);
            __builder2.AddComponentParameter(125, "Value", settings.CertificateThumbprint);
            __builder2.AddComponentParameter(126, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => settings.CertificateThumbprint = __value));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    };

}
