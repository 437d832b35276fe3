/*
 * Renders the account edit page by hand-building its render tree: a padded card holds a localized
 * heading, then either a spinner while loading or an edit form bound to Model. The form body is
 * assembled from collapsible panels and labelled editors, whose helpers open a render region so
 * each can number its own frames from 0 without colliding with the caller's sequence numbers.
 * Every input reads its value from Model at render time and writes changes back to Model through
 * an EventCallback tied to this component, so each edit triggers a re-render. The loading, saving
 * and two-factor flags it reads are set by the page's lifecycle and submit code.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account;

public partial class Edit
{
    /// <summary>
    /// Added as a valueless attribute on the plain HTML elements built here, so styles scoped to
    /// this attribute match them; child components do not get it.
    /// </summary>
    private const string CssScope = "b-bwgs0qvq0s";

    /// <summary>
    /// The whole page sits inside one Card whose content is produced by BuildCardContent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Card>(0);
        builder.AddComponentParameter(1, "Padded", true);
        builder.AddComponentParameter(2, "Class", "w-100");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h1");
        builder.AddAttribute(1, "class", "h1 mb-4");
        builder.AddAttribute(2, CssScope);
        builder.AddContent(3, LocalizationHelper.Localize(this, "PersonalAccount", null));
        builder.CloseElement();

        // While loading, only the heading and a spinner are emitted; the early return keeps the
        // form out of the tree until the profile fetch has finished.
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        // Model stays null if loading failed, in which case the card shows just the heading and no
        // form.
        if (Model != null)
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(6);
            builder.AddComponentParameter(7, "Model", Model);
            // HandleSubmit is wired to the valid-submit event, so a save is only attempted once
            // form validation passes.
            builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext argument is ignored; the form body is always BuildFormContent, which
            // reads Model directly.
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            // Keeps a reference to the rendered form in _form; it is replaced whenever the form
            // component instance is recreated.
            builder.AddComponentReferenceCapture(10, value => _form = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)value);
            builder.CloseComponent();
        }
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // General information is the only panel passed collapsed = false, so it opens expanded
        // while the contact and address panels start collapsed.
        AddPanel(builder, 0, "GeneralInformation", false, BuildGeneralInformation);

        builder.OpenComponent<TwoFactorAuth>(1);
        // Both two-factor components read the same _hasAuthOtpSecret, so when TwoFactorQrCode
        // reports a change through HasAuthOtpSecretChanged, the re-render passes the new value to
        // TwoFactorAuth as well.
        builder.AddComponentParameter(2, "HasAuthOtpSecret", _hasAuthOtpSecret);
        builder.AddComponentParameter(3, "TwoFactor", Model.TwoFactorProvider);
        // The selected two-factor provider is written straight into Model, so it is sent along
        // with the rest of the profile on save.
        builder.AddComponentParameter(4, "TwoFactorChanged", EventCallback.Factory.Create<TwoFactorProviderUi?>(this, value => Model.TwoFactorProvider = value));
        builder.CloseComponent();

        builder.OpenComponent<TwoFactorQrCode>(5);
        builder.AddComponentParameter(6, "HasAuthOtpSecret", _hasAuthOtpSecret);
        builder.AddComponentParameter(7, "HasAuthOtpSecretChanged", EventCallback.Factory.Create<bool>(this, value => _hasAuthOtpSecret = value));
        builder.CloseComponent();

        builder.OpenComponent<VerifiedId>(8);
        builder.CloseComponent();

        AddPanel(builder, 9, "ContactInformation", true, BuildContactInformation);
        AddPanel(builder, 10, "AddressInformation", true, BuildAddressInformation);

        builder.OpenComponent<SubmitButtonsPanel>(11);
        builder.AddComponentParameter(12, "ShowSaveButton", true);
        builder.AddComponentParameter(13, "ShowCancelAndExitButton", true);
        // Cancel navigates away without calling the save path, so unsaved edits are dropped.
        builder.AddComponentParameter(14, "OnCancelAndExitClick", EventCallback.Factory.Create(this, (Action)OnExit));
        // The save button shows its loading state for as long as HandleSubmit has _isSaving set.
        builder.AddComponentParameter(15, "IsSaveLoading", _isSaving);
        builder.CloseComponent();
    }

    private void BuildGeneralInformation(RenderTreeBuilder builder)
    {
        AddEditor(builder, 0, () => Model.PrimaryEmailAddress, null,
            CreateTextInput(x => x.PrimaryEmailAddress, () => Model.PrimaryEmailAddress, value => Model.PrimaryEmailAddress = value));
        AddEditor(builder, 1, () => Model.DisplayName, null,
            CreateTextInput(x => x.DisplayName, () => Model.DisplayName, value => Model.DisplayName = value));

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "two-columns");
        builder.AddAttribute(4, CssScope);
        AddEditor(builder, 5, () => Model.FirstName, "column-1",
            CreateTextInput(x => x.FirstName, () => Model.FirstName, value => Model.FirstName = value));
        AddEditor(builder, 6, () => Model.Initials, "column-2",
            CreateTextInput(x => x.Initials, () => Model.Initials, value => Model.Initials = value));
        builder.CloseElement();

        AddEditor(builder, 7, () => Model.LastName, null,
            CreateTextInput(x => x.LastName, () => Model.LastName, value => Model.LastName = value));
        // Notes and password expiration use custom editor fragments instead of CreateTextInput,
        // because they need a text area and a button plus status text respectively.
        AddEditor(builder, 8, () => Model.Notes, null, BuildNotesInput);
        AddEditor(builder, 9, () => Model.PasswordExpirationDateTime, null, BuildPasswordExpiration);
        AddEditor(builder, 10, () => Model.ExternalEmail, null,
            CreateTextInput(x => x.ExternalEmail, () => Model.ExternalEmail, value => Model.ExternalEmail = value));
    }

    private void BuildNotesInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextAreaInput>(0);
        builder.AddComponentParameter(1, "Placeholder", LocalizationHelper.Localize(Model, x => x.Notes, null));
        builder.AddComponentParameter(2, "Value", Model.Notes);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Notes = value));
        builder.CloseComponent();
    }

    private void BuildPasswordExpiration(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(2, "Class", "align-self-start");
        builder.AddComponentParameter(3, "NavigateUrl", "/account/change-password");
        // The button navigates to the change-password page rather than editing the password
        // inline.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "ChangePassword", null))));
        builder.CloseComponent();

        // Either the explicit flag or one of the two DateTime extremes counts as "never expires";
        // for example a PasswordExpirationDateTime equal to DateTime.MinValue shows the
        // never-expires message even when PasswordNeverExpires is false.
        var neverExpires = Model.PasswordNeverExpires
            || Model.PasswordExpirationDateTime == DateTime.MaxValue
            || Model.PasswordExpirationDateTime == DateTime.MinValue;

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "mt-3");
        builder.AddAttribute(7, CssScope);
        // Otherwise the expiration date is passed as the single format argument of the localized
        // "PasswordExpiresAt" text.
        builder.AddContent(8, neverExpires
            ? LocalizationHelper.Localize(this, "PasswordNeverExpires", null)
            : LocalizationHelper.LocalizeFormat(this, "PasswordExpiresAt", new object[] { Model.PasswordExpirationDateTime }));
        builder.CloseElement();
    }

    private void BuildContactInformation(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "two-columns");
        builder.AddAttribute(2, CssScope);
        // Each two-columns div pairs a phone input in column-1 with its extension or a second
        // phone in column-2.
        AddEditor(builder, 3, () => Model.BusinessPhone, "column-1",
            CreatePhoneInput(x => x.BusinessPhone, () => Model.BusinessPhone, value => Model.BusinessPhone = value));
        AddEditor(builder, 4, () => Model.Extension1, "column-2",
            CreateTextInput(x => x.Extension1, () => Model.Extension1, value => Model.Extension1 = value));
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "two-columns");
        builder.AddAttribute(7, CssScope);
        AddEditor(builder, 8, () => Model.DirectPhone, "column-1",
            CreatePhoneInput(x => x.DirectPhone, () => Model.DirectPhone, value => Model.DirectPhone = value));
        AddEditor(builder, 9, () => Model.Extension2, "column-2",
            CreateTextInput(x => x.Extension2, () => Model.Extension2, value => Model.Extension2 = value));
        builder.CloseElement();

        AddEditor(builder, 10, () => Model.MobilePhone, null,
            CreatePhoneInput(x => x.MobilePhone, () => Model.MobilePhone, value => Model.MobilePhone = value));

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "two-columns");
        builder.AddAttribute(13, CssScope);
        AddEditor(builder, 14, () => Model.Fax, "column-1",
            CreatePhoneInput(x => x.Fax, () => Model.Fax, value => Model.Fax = value));
        AddEditor(builder, 15, () => Model.HomePhone, "column-2",
            CreatePhoneInput(x => x.HomePhone, () => Model.HomePhone, value => Model.HomePhone = value));
        builder.CloseElement();

        AddEditor(builder, 16, () => Model.Pager, null,
            CreatePhoneInput(x => x.Pager, () => Model.Pager, value => Model.Pager = value));
        AddEditor(builder, 17, () => Model.WebPage, null,
            CreateTextInput(x => x.WebPage, () => Model.WebPage, value => Model.WebPage = value));
    }

    private void BuildAddressInformation(RenderTreeBuilder builder)
    {
        AddEditor(builder, 0, () => Model.Address, null,
            CreateTextInput(x => x.Address, () => Model.Address, value => Model.Address = value));

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "two-columns");
        builder.AddAttribute(3, CssScope);
        AddEditor(builder, 4, () => Model.City, "column-1",
            CreateTextInput(x => x.City, () => Model.City, value => Model.City = value));
        // State uses a selector component instead of free text; it depends on the current country,
        // see BuildStateSelector.
        AddEditor(builder, 5, () => Model.State, "column-2", BuildStateSelector);
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "two-columns");
        builder.AddAttribute(8, CssScope);
        AddEditor(builder, 9, () => Model.Zip, "column-1",
            CreateTextInput(x => x.Zip, () => Model.Zip, value => Model.Zip = value));
        AddEditor(builder, 10, () => Model.Country, "column-2", BuildCountrySelector);
        builder.CloseElement();
    }

    private void BuildStateSelector(RenderTreeBuilder builder)
    {
        builder.OpenComponent<StateSelector>(0);
        // The state list is driven by Model.Country, so picking a new country in
        // BuildCountrySelector re-renders this selector with that country's code; the previously
        // chosen State is not cleared.
        builder.AddComponentParameter(1, "CountryCode", Model.Country);
        builder.AddComponentParameter(2, "SelectedValue", Model.State);
        builder.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.State = value));
        builder.CloseComponent();
    }

    private void BuildCountrySelector(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CountrySelector>(0);
        builder.AddComponentParameter(1, "SelectedValue", Model.Country);
        builder.AddComponentParameter(2, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Country = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a CollapsedPanel in a region opened at the caller's sequence number, so the panel's
    /// frames restart at 0 regardless of where it is placed; the header text is looked up by
    /// headerKey.
    /// </summary>
    private void AddPanel(RenderTreeBuilder builder, int sequence, string headerKey, bool collapsed, RenderFragment body)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        // Collapsed is only passed when true; otherwise the panel's own default applies.
        if (collapsed)
        {
            builder.AddComponentParameter(1, "Collapsed", true);
        }
        builder.AddComponentParameter(2, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize(this, headerKey, null))));
        builder.AddComponentParameter(3, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps one editor fragment in EditorWithLabelFor, giving it the field expression through For
    /// so the component can work out the label for that Model property; like AddPanel it opens its
    /// own region.
    /// </summary>
    private void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, string cssClass, RenderFragment editor)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        // A null cssClass leaves the Class parameter unset, which is how full-width editors differ
        // from the column-1/column-2 ones.
        if (cssClass != null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        builder.AddComponentParameter(3, "ChildContent", editor);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a fragment rather than rendering immediately: the property expression supplies the
    /// localized placeholder, getValue is called each time the fragment renders so the input always
    /// shows Model's current value, and setValue is wrapped in an EventCallback so typing updates
    /// Model and re-renders this page.
    /// </summary>
    private RenderFragment CreateTextInput(Expression<Func<AccountEdit, string>> property, Func<string> getValue, Action<string> setValue) => builder =>
    {
        builder.OpenComponent<TextInput<string>>(0);
        builder.AddComponentParameter(1, "Placeholder", LocalizationHelper.Localize(Model, property, null));
        builder.AddComponentParameter(2, "Value", getValue());
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    };

    /// <summary>
    /// Same pattern as CreateTextInput, plus a Country parameter from PhoneCountry, so phone inputs
    /// follow the country chosen in the address panel or fall back to the default country.
    /// </summary>
    private RenderFragment CreatePhoneInput(Expression<Func<AccountEdit, string>> property, Func<string> getValue, Action<string> setValue) => builder =>
    {
        builder.OpenComponent<PhoneInput>(0);
        builder.AddComponentParameter(1, "Placeholder", LocalizationHelper.Localize(Model, property, null));
        builder.AddComponentParameter(2, "Country", PhoneCountry);
        builder.AddComponentParameter(3, "Value", getValue());
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    };
}
