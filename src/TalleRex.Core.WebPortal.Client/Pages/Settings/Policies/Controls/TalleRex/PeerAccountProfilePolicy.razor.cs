/*
 * A Blazor component that loads a peer account profile policy for the current user, lets it be
 * edited, and saves it back through the injected controller. Initialization fetches the settings
 * into Model, with IsLoading set around the call and a toast shown on failure. BuildRenderTree
 * passes Model, the loading flag and a submit callback to a generic form component whose content
 * is a collapsible panel. That panel holds a checkbox, a grid of required/optional switches for
 * each profile field, and editors for default values. Each editor writes its changes straight into
 * Model through an event callback, and submitting replaces Model with whatever the save call
 * returns.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public class PeerAccountProfilePolicy : ControlBase<PeerAccountProfilePolicyUi>
{
    /// <summary>
    /// Added by hand to the grid container and to each label div, because this render tree is built
    /// in code; styles scoped to this attribute only match elements that carry exactly this string.
    /// </summary>
    private const string ScopeAttribute = "b-wo423z30us";

    [Inject]
    protected ITalleRexAccountProfilePoliciesController Controller { get; set; } = null!;

    [Inject]
    private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // Set before the first await so that the render Blazor performs while the fetch is pending
        // already sees the loading state.
        IsLoading = true;
        try
        {
            Model = await Controller.GetPeerAccountProfilePolicySettings(UserId);
            // Runs only after Model is assigned; if the fetch throws, the base initialization is
            // skipped.
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // The exception is not rethrown, so Model keeps its previous value (null on a first
            // load) and the form body renders nothing.
            await ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            // Cleared on both success and failure, so the form never stays stuck in the loading
            // state.
            IsLoading = false;
        }
    }

    /// <summary>
    /// Model is replaced by the returned settings, so the form shows the saved state. Nothing is
    /// caught here, so a failed save leaves the user's edits in Model.
    /// </summary>
    protected override async Task HandleSubmit() =>
        Model = await Controller.SavePeerAccountProfilePolicySettings(UserId, Model);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literal constants, so Blazor's diff can match frames by source
        // position between renders.
        builder.OpenComponent<FormBase<PeerAccountProfilePolicyUi>>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "IsLoading", IsLoading);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext passed in is ignored; every render uses the same RenderForm method.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
        builder.CloseComponent();
    }

    private string L(string key) => LocalizationHelper.Localize(this, key, null);

    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(6);
        builder.AddAttribute(7, "Header", (RenderFragment)(header => header.AddContent(8, L("Section_Header"))));
        builder.AddAttribute(9, "Body", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        // Model is null before loading finishes or after it fails. The field and default editors
        // below dereference Model without checks and are reached only through fragments built
        // after this guard.
        if (Model == null)
            return;

        builder.OpenComponent<EditorWithLabel>(10);
        builder.AddComponentParameter(11, "Label", L("HideBuildInCustomerAdminPeerRole"));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CheckBox>(13);
            content.AddComponentParameter(14, "Checked", Model.HideBuildInCustomerAdminPeerRole);
            content.AddComponentParameter(15, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.HideBuildInCustomerAdminPeerRole = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Panel>(16);
        builder.AddComponentParameter(17, "Title", L("Section_FieldsType"));
        builder.AddAttribute(18, "ChildContent", (RenderFragment)RenderFieldTypes);
        builder.CloseComponent();

        // Sequence numbers jump to 118 here. They only need to keep a stable order within this
        // builder, not to be consecutive.
        builder.OpenComponent<Panel>(118);
        builder.AddComponentParameter(119, "Title", L("Section_DefaultFields"));
        builder.AddAttribute(120, "ChildContent", (RenderFragment)RenderDefaultFields);
        builder.CloseComponent();
    }

    private void RenderFieldTypes(RenderTreeBuilder builder)
    {
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "fields-type-grid-container");
        builder.AddAttribute(21, ScopeAttribute);
        // Each label key is also the localization key, and each lambda writes the switch's new
        // value into the matching Model property.
        RenderRequiredSwitch(builder, "FirstName", Model.FirstNameRequired, value => Model.FirstNameRequired = value);
        RenderRequiredSwitch(builder, "LastName", Model.LastNameRequired, value => Model.LastNameRequired = value);
        RenderRequiredSwitch(builder, "CompanyName", Model.CompanyNameRequired, value => Model.CompanyNameRequired = value);
        RenderRequiredSwitch(builder, "SecondaryEmail", Model.SecondaryEmailRequired, value => Model.SecondaryEmailRequired = value);
        RenderRequiredSwitch(builder, "Address", Model.AddressRequired, value => Model.AddressRequired = value);
        RenderRequiredSwitch(builder, "City", Model.CityRequired, value => Model.CityRequired = value);
        RenderRequiredSwitch(builder, "Country", Model.CountryRequired, value => Model.CountryRequired = value);
        RenderRequiredSwitch(builder, "State", Model.StateRequired, value => Model.StateRequired = value);
        RenderRequiredSwitch(builder, "Zip", Model.ZipRequired, value => Model.ZipRequired = value);
        RenderRequiredSwitch(builder, "PrimaryPhone", Model.PrimaryPhoneRequired, value => Model.PrimaryPhoneRequired = value);
        RenderRequiredSwitch(builder, "MobilePhone", Model.MobilePhoneRequired, value => Model.MobilePhoneRequired = value);
        RenderRequiredSwitch(builder, "Fax", Model.FaxRequired, value => Model.FaxRequired = value);
        builder.CloseElement();
    }

    private void RenderRequiredSwitch(RenderTreeBuilder builder, string labelKey, bool required, Action<bool> requiredChanged)
    {
        // Every call reuses sequence numbers 22–28, as a loop body would; the twelve calls in
        // RenderFieldTypes are told apart by their order.
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, ScopeAttribute);
        builder.AddContent(24, L(labelKey));
        builder.CloseElement();
        // The label div, a space text node and the switch are emitted as siblings with no wrapper,
        // so each field adds three direct children to the grid container.
        builder.AddContent(25, " ");
        builder.OpenComponent<OptionalMandatorySwitch>(26);
        builder.AddComponentParameter(27, "Value", required);
        builder.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<bool>(this, requiredChanged));
        builder.CloseComponent();
    }

    private void RenderDefaultFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(121);
        builder.AddComponentParameter(122, "Label", L("MailFormat"));
        builder.AddAttribute(123, "ChildContent", (RenderFragment)(content =>
            RenderSelectInput(content, _mailFormatList, Model.DefaultMailFormat, value => Model.DefaultMailFormat = value)));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(129);
        builder.AddComponentParameter(130, "Label", L("Status"));
        builder.AddAttribute(131, "ChildContent", (RenderFragment)(content =>
            RenderSelectInput<UserLoginStatusUi>(content, _statusList, Model.DefaultLoginStatus ?? default, value => Model.DefaultLoginStatus = value)));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(137);
        builder.AddAttribute(138, "Header", (RenderFragment)(header => header.AddContent(139, L("TwoFactorAuthentication"))));
        // The two-factor provider editor sits inside its own collapsible panel, so its content
        // only appears when the panel is expanded.
        builder.AddAttribute(140, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<EditorWithLabel>(141);
            body.AddComponentParameter(142, "Label", L("TwoFactorProvider"));
            body.AddAttribute(143, "ChildContent", (RenderFragment)(content =>
                RenderSelectInput(content, _twoFactorProviderList, Model.DefaultTwoFactorProvider, value => Model.DefaultTwoFactorProvider = value)));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(149);
        builder.AddComponentParameter(150, "Label", L("Country"));
        builder.AddAttribute(151, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CountrySelector>(152);
            content.AddComponentParameter(153, "Country", Model.DefaultCountry);
            // The CountryUi chosen in the selector is stored directly as the policy's default
            // country.
            content.AddComponentParameter(154, "CountryChanged", EventCallback.Factory.Create<CountryUi>(this, value => Model.DefaultCountry = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Limited to enum types, so all three dropdowns share one helper. Sequence numbers 124–127 are
    /// the same whichever fragment calls it.
    /// </summary>
    private void RenderSelectInput<TValue>(RenderTreeBuilder builder, DropdownItem<TValue>[] items, TValue value, Action<TValue> valueChanged)
        where TValue : struct, Enum
    {
        builder.OpenComponent<SelectInput<TValue>>(124);
        builder.AddComponentParameter(125, "Items", items);
        builder.AddComponentParameter(126, "Value", value);
        builder.AddComponentParameter(127, "ValueChanged", EventCallback.Factory.Create<TValue>(this, valueChanged));
        builder.CloseComponent();
    }

    /// <summary>
    /// These lists are built once per component instance from the enum members and reused on every
    /// render, so the same array reference is passed as Items each time.
    /// </summary>
    private readonly DropdownItem<MailFormatUi>[] _mailFormatList = EnumExtensions.GetDropdownItems<MailFormatUi>();
    private readonly DropdownItem<UserLoginStatusUi>[] _statusList = EnumExtensions.GetDropdownItems<UserLoginStatusUi>();
    private readonly DropdownItem<TwoFactorProviderUi>[] _twoFactorProviderList = EnumExtensions.GetDropdownItems<TwoFactorProviderUi>();
}
