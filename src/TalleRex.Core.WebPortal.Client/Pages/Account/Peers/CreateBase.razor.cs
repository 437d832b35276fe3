/*
 * Builds the create-peer page's markup by hand with RenderTreeBuilder, reading the model, lists
 * and flags that the other part of this class fills during initialization. BuildRenderTree wraps
 * the page in a container, BuildPageContent picks between a spinner and the form, and
 * BuildFormContent lays out the quota alert, the collapsible panels, the privileged-access
 * component, the contact panel and the action buttons. The small Add helpers each open a region,
 * so a caller spends one sequence number per field or panel. Every field is bound by three things:
 * a getter expression for the label and validation, the current value, and a setter that writes
 * into Model. Each setter is wrapped in an EventCallback whose receiver is this component, so
 * after every change the component re-renders and the form is rebuilt from the updated model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

public abstract partial class CreateBase
{
    /// <summary>
    /// Replaces the markup a .razor file would generate. Access is checked against the index
    /// control with Edit rights, while the create control is passed separately as the page's own
    /// control.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peer-create-page");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", UserPeersCreateControl);
        builder.AddComponentParameter(4, "ShowSpinner", false);
        builder.AddComponentParameter(5, "AccessControl", UserPeersIndexControl);
        builder.AddComponentParameter(6, "Access", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddComponentParameter(7, "ContainerClass", "");
        builder.AddComponentParameter(8, "BodyClass", "panel-content");
        // The method group has to be cast to RenderFragment because AddComponentParameter takes an
        // object. BuildPageContent then runs each time the container renders its child content, so
        // it always sees the current value of _isInitializing.
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // Until initialization finishes, only the spinner is rendered, so the form never appears
        // with policy defaults and the role list still unset.
        if (_isInitializing)
        {
            // The spinner branch uses sequence numbers 0–5 and the form starts at 6. Because the
            // numbers differ, the diff treats the spinner and the form as different frames when
            // initialization completes, rather than trying to match one against the other.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pc-loading");
            // These ARIA attributes let screen readers announce the loading state.
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-live", "polite");
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // This is the EditForm from the alias at the top of the file, not the framework's own
        // EditForm.
        builder.OpenComponent<EditForm>(6);
        builder.AddComponentParameter(7, "Model", Model);
        // HandleSubmit takes no arguments, so the overload that accepts a Func<Task> is used here.
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The edit context argument is ignored, and the form body is rebuilt from the current
        // field values on every render.
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // The warning only explains why saving is blocked; the Save button itself is left out
        // further down.
        if (_isGlobalPeersQuotaExceeded)
        {
            // The alert and its parameters use sequence numbers 0–3, which is why the first panel
            // starts at 4.
            builder.OpenComponent<Alert>(0);
            builder.AddComponentParameter(1, "Style", AlertStyle.Warning);
            builder.AddComponentParameter(2, "Class", "pc-quota-alert");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, this.Localize("GlobalPeersQuotaExceeded"))));
            builder.CloseComponent();
        }

        AddPanel(builder, 4, "ProfileSection", BuildProfileSection);
        AddPanel(builder, 5, "AccessSection", BuildAccessSection);
        AddPanel(builder, 6, "TwoFactorAuthentication", BuildTwoFactorSection);

        if (_isMsExternalLoginEnabled)
        {
            // This panel is shown only when Microsoft external login is enabled; otherwise
            // RequireExternalLogin keeps its initial value and is still sent on save.
            AddPanel(builder, 7, "ExternalLoginSettings", body =>
                AddCheckBox<CheckBoxFor<bool>>(body, 0, () => Model.RequireExternalLogin, Model.RequireExternalLogin, value => Model.RequireExternalLogin = value));
        }

        // Sequence numbers here go on from the panels above. Every call that uses its own
        // numbering inside is wrapped in a region by the helpers, so the 0, 1, 2 used inside them
        // do not clash with these numbers.
        builder.OpenComponent<PrivilegedAccessComponentFor>(8);
        // The model is bound through three parts: the value, a change callback that writes into
        // Model, and an expression that the component can use for validation messages. The same
        // pattern is repeated for the groups list.
        builder.AddComponentParameter(9, "UseDropdownSelector", true);
        builder.AddComponentParameter(10, "PAMIdentity", Model.PAMIdentity);
        builder.AddComponentParameter(11, "PAMIdentityChanged", EventCallback.Factory.Create<string>(this, value => Model.PAMIdentity = value));
        builder.AddComponentParameter(12, "PAMIdentityExpression", (Expression<Func<string>>)(() => Model.PAMIdentity));
        builder.AddComponentParameter(13, "PAMIdentityGroups", Model.PamAndPimIdentitiesIds);
        // The callback stores the list instance handed back by the component in place of the
        // model's previous list.
        builder.AddComponentParameter(14, "PAMIdentityGroupsChanged", EventCallback.Factory.Create<List<string>>(this, value => Model.PamAndPimIdentitiesIds = value));
        builder.CloseComponent();

        // Uses 15 because the privileged-access component above takes 8 through 14.
        AddPanel(builder, 15, "ContactInformation", BuildContactSection);

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "pc-submit-actions");

        builder.OpenComponent<Button>(18);
        // This is a plain button rather than a submit button. It leads back to the peers list for
        // the same owner (UserId) and does not submit the form.
        builder.AddComponentParameter(19, "Type", ButtonType.Button);
        builder.AddComponentParameter(20, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(21, "NavigateUrl", UrlInfo.BuildUrl(UserPeersIndexControl, UserId));
        // Cancel is disabled while a save is in progress, so the user cannot leave the page before
        // the result arrives.
        builder.AddComponentParameter(22, "Disabled", _isLoading);
        builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(content => content.AddContent(0, this.Localize("Cancel"))));
        builder.CloseComponent();

        // With the Save button missing, the form has no submit control at all, so HandleSubmit
        // cannot be reached from this page while the quota is exceeded.
        if (!_isGlobalPeersQuotaExceeded)
        {
            builder.OpenComponent<Button>(24);
            builder.AddComponentParameter(25, "Type", ButtonType.Submit);
            builder.AddComponentParameter(26, "Style", ButtonStyle.Primary);
            // Follows _isLoading, which HandleSubmit sets for the length of the AddPeer call and
            // clears in its finally block.
            builder.AddComponentParameter(27, "IsLoading", _isLoading);
            builder.AddComponentParameter(28, "Access", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddComponentParameter(29, "ChildContent", (RenderFragment)(content => content.AddContent(0, this.Localize("Save"))));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Order of fields: username, the invitation checkbox, the password pair (only when no
    /// invitation is sent), photo, names, company, the two emails and mail format. All of them sit
    /// in a single grid div.
    /// </summary>
    private void BuildProfileSection(RenderTreeBuilder builder)
    {
        AddSectionDescription(builder, 0, "ProfileSectionDescription");

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "pc-fields-grid");

        AddTextField(builder, 3, () => Model.Username, Model.Username, value => Model.Username = value);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "pc-field-wide");
        // Ticking the box runs its setter and re-renders, so the password block below appears or
        // disappears at once.
        AddCheckBox<CheckBoxWithValidatorFor<bool>>(builder, 6, () => Model.SendIntitation, Model.SendIntitation, value => Model.SendIntitation = value);
        builder.CloseElement();

        // The password fields are shown only when no invitation is sent. Any password typed
        // earlier stays in the model after the box is ticked, because hiding the fields does not
        // clear it.
        if (!Model.SendIntitation)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "pc-field-wide pc-password-field");
            builder.OpenComponent<PasswordComponentFor>(9);
            // This is the owner's id from the query string. The peer being created does not have
            // an id yet.
            builder.AddComponentParameter(10, "UserId", (int?)UserId);
            builder.AddComponentParameter(11, "PasswordPolicyType", PasswordPolicyType.Peer);
            builder.AddComponentParameter(12, "IsPasswordGenerate", true);
            builder.AddComponentParameter(13, "Password", Model.Password);
            builder.AddComponentParameter(14, "PasswordChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
            builder.AddComponentParameter(15, "PasswordExpression", (Expression<Func<string>>)(() => Model.Password));
            builder.AddComponentParameter(16, "ConfirmPassword", Model.PasswordConfirmation);
            builder.AddComponentParameter(17, "ConfirmPasswordChanged", EventCallback.Factory.Create<string>(this, value => Model.PasswordConfirmation = value));
            builder.AddComponentParameter(18, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => Model.PasswordConfirmation));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Sequence numbers 19–23 continue after the password block's 7–18. The block keeps its
        // numbers whether it is shown or not, so the fields that follow are diffed stably.
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "pc-field-wide");
        builder.OpenComponent<EditorWithLabelFor<int>>(21);
        builder.AddComponentParameter(22, "For", (Expression<Func<int>>)(() => Model.PhotoFileId));
        // Unlike the helper fragments, this lambda reads Model.PhotoFileId when it runs, not when
        // it is built. Note that the photo id is an int while the thumbnail id is an int?.
        builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<ImageUploadExt>(0);
            editor.AddComponentParameter(1, "IsSaveThumbnail", true);
            editor.AddComponentParameter(2, "FileId", Model.PhotoFileId);
            editor.AddComponentParameter(3, "FileIdChanged", EventCallback.Factory.Create<int>(this, value => Model.PhotoFileId = value));
            editor.AddComponentParameter(4, "ThumbnailFileId", Model.ThumbnailFileId);
            editor.AddComponentParameter(5, "ThumbnailFileIdChanged", EventCallback.Factory.Create<int?>(this, value => Model.ThumbnailFileId = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // The remaining profile fields continue from 24 to 29. Each helper call uses exactly one
        // number because the helper wraps its output in a region.
        AddTextField(builder, 24, () => Model.FirstName, Model.FirstName, value => Model.FirstName = value);
        AddTextField(builder, 25, () => Model.LastName, Model.LastName, value => Model.LastName = value);
        AddTextField(builder, 26, () => Model.CompanyName, Model.CompanyName, value => Model.CompanyName = value);
        AddTextField(builder, 27, () => Model.Email, Model.Email, value => Model.Email = value);
        AddTextField(builder, 28, () => Model.SecondaryEmail, Model.SecondaryEmail, value => Model.SecondaryEmail = value);
        // The mail format options come from the enum list built once per instance. The initial
        // value is the policy default set in InitializeModel.
        AddDropdownField(builder, 29, () => Model.MailFormat, Model.MailFormat, value => Model.MailFormat = value, _mailFormatList);

        builder.CloseElement();
    }

    private void BuildAccessSection(RenderTreeBuilder builder)
    {
        AddSectionDescription(builder, 0, "AccessSectionDescription");

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "pc-fields-grid");

        // The options use int keys, and an inserted built-in role always has key 0. If the list is
        // empty, PeerRole keeps its default value and the dropdown shows no options.
        AddDropdownField(builder, 3, () => Model.PeerRole, Model.PeerRole, value => Model.PeerRole = value, _roleList);
        // The starting value is the policy default when the policy has one; otherwise the model's
        // own initial status is kept.
        AddDropdownField(builder, 4, () => Model.LoginStatus, Model.LoginStatus, value => Model.LoginStatus = value, _statusList);

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "pc-checkbox-field");
        AddCheckBox<CheckBoxWithValidatorFor<bool>>(builder, 7, () => Model.PasswordNeverExpires, Model.PasswordNeverExpires, value => Model.PasswordNeverExpires = value);
        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildTwoFactorSection(RenderTreeBuilder builder)
    {
        AddSectionDescription(builder, 0, "TwoFactorSectionDescription");
        // Starts at the policy's default provider, copied into the model during initialization.
        AddDropdownField(builder, 1, () => Model.TwoFactorProvider, Model.TwoFactorProvider, value => Model.TwoFactorProvider = value, _twoFactorProviderList);
    }

    private void BuildContactSection(RenderTreeBuilder builder)
    {
        AddSectionDescription(builder, 0, "ContactSectionDescription");

        builder.OpenComponent<AddressEditor>(1);
        // The editor is passed the same address object cast to its base type, so edits go straight
        // into Model.UserAddress and no change callback is needed.
        builder.AddComponentParameter(2, "Model", (AddressUi)Model.UserAddress);
        // The eight flags are combined with a bitwise OR, so exactly these address and phone
        // fields are shown. These are the same fields that SetDefaultOrganizationLocation
        // prefills.
        builder.AddComponentParameter(3, "VisibleFields",
            AddressFields.Address | AddressFields.City | AddressFields.State | AddressFields.ZipCode
            | AddressFields.Country | AddressFields.PhoneNumber | AddressFields.SecondaryPhone | AddressFields.Fax);
        builder.CloseComponent();
    }

    /// <summary>
    /// The header text is localized from headerKey each time the panel renders. The body fragment
    /// is passed through unchanged, so it can contain its own sequence numbers starting at 0.
    /// </summary>
    private void AddPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
    {
        // The region gives the panel its own sequence scope, so the caller's sequence number
        // identifies the whole panel, and the panel can be present or missing from one render to
        // the next without affecting how its neighbours are diffed.
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", false);
        builder.AddComponentParameter(2, "BodyClass", "panel-body-content");
        builder.AddComponentParameter(3, "Header", (RenderFragment)(header => header.AddContent(0, this.Localize(headerKey))));
        builder.AddComponentParameter(4, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void AddSectionDescription(RenderTreeBuilder builder, int sequence, string key)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "pc-section-description");
        builder.AddContent(2, this.Localize(key));
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The value is passed in separately from the expression so the input receives a plain string.
    /// The expression is used only to pick the label and validation target.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(0);
            // The value is captured when the fragment is built. It stays current only because the
            // form content is rebuilt after each change callback re-renders this component.
            editor.AddComponentParameter(1, "Value", value);
            editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Any array of DropdownSelectorItem fits the IReadOnlyList parameter, so both the enum lists
    /// and the role list can be passed directly.
    /// </summary>
    private void AddDropdownField<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, T value, Action<T> setValue, IReadOnlyList<DropdownSelectorItem<T>> items)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<T>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<DropdownSelector<T>>(0);
            // Like the text field, this value is captured when the fragment is built and only
            // refreshed by the re-render that follows each selection.
            editor.AddComponentParameter(1, "SelectedValue", value);
            editor.AddComponentParameter(2, "SelectedValueChanged", EventCallback.Factory.Create<T>(this, setValue));
            editor.AddComponentParameter(3, "Items", items);
            // Every dropdown gets this class so it is drawn like a text input inside the grid.
            editor.AddComponentParameter(4, "Class", "styled-as-input");
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The IComponent constraint is required by OpenComponent&lt;T&gt;. Callers choose between
    /// CheckBoxFor and CheckBoxWithValidatorFor by the type argument alone.
    /// </summary>
    private void AddCheckBox<TCheckBox>(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
        where TCheckBox : Microsoft.AspNetCore.Components.IComponent
    {
        builder.OpenRegion(sequence);
        // Both checkbox components share the same parameter names, so one helper can add either of
        // them.
        builder.OpenComponent<TCheckBox>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Checked", value);
        builder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
