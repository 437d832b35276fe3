/*
 * Builds the render fragment for two collapsible sections of the global Exchange Online security
 * policy form. The first holds the Safe Links do-not-rewrite URL list. The second holds a reapply
 * button plus anti-malware, anti-phish and anti-spam panels. BeforeHeaderContent returns a
 * delegate that Blazor runs on each render, so it reads Model and the other members of the partial
 * class at render time, not when the method is called. Each input pairs a current value from Model
 * with a callback that writes the new value back into Model. The re-render that follows shows or
 * hides dependent fields by the new values, and a sub-policy panel appears only while that
 * sub-policy object is non-null.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization
{
    using Components.FormControls;
    using Components.FormControls.Button;
    using Components.FormControls.ControlGroups;
    using Components.FormControls.Dropdown;
    using Components.FormControls.Select2;
    using Components.FormGroups;
    using Dto.Common;
    using Dto.Organizations.Microsoft365.Microsoft365Security;
    using Dto.Settings.Policies.HostedOrganization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using global::TalleRex.Core.WebPortal.Shared.Helpers;
    using System;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    /// <summary>
    /// The Global Exchange Online Security Policy component class.
    /// </summary>
    public partial class GlobalExchangeOnlineSecurityPolicy
    {
        #region private

        /// <summary>
        /// Returns the markup as a delegate instead of rendering directly, so the caller can place
        /// it wherever it hosts a RenderFragment. The EditContext parameter is accepted but not
        /// read in this body. Every field shown here binds to Model, which belongs to the rest of
        /// the partial class, so the form edits that object in place instead of a copy.
        /// </summary>
        private RenderFragment BeforeHeaderContent(EditContext context)
        {
            // The lambda runs each time Blazor renders the host, so every `Model` read and every
            // `if` below is evaluated again on each pass. A toggle that changes a flag therefore
            // takes effect on the next render, not at the moment the value is written.
            return builder =>
            {
                // The integers passed to the builder are sequence numbers that Blazor's diffing
                // uses to match nodes between renders. They must stay fixed for a given call site
                // and grow in source order. Numbers skipped by untaken branches are fine. If a
                // call is inserted, give it a number that keeps the order increasing instead of
                // reusing one from another site.
                builder.OpenComponent<CollapsedPanel>(6);

                // Header and Body are passed as nested RenderFragment delegates, so CollapsedPanel
                // decides when, and whether, to run them. Nothing inside Body executes until
                // CollapsedPanel renders it.
                builder.AddAttribute(7, nameof(CollapsedPanel.Header), (RenderFragment)(builder =>
                {
                    // The header text comes from a resource key resolved by LocalizationHelper
                    // with this component's type as the lookup context. Renaming the key here
                    // without updating the resources leaves the header text unresolved.
                    builder.AddContent(8, LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SafeLinksSettings"));
                }));

                // The Body fragment is built even when Model is null. That lets the collapsed
                // panel and its header render before data loads, while the body stays empty.
                builder.AddAttribute(9, nameof(CollapsedPanel.Body), (RenderFragment)(builder =>
                {
                    // This is the only guard before `Model.SafeLinksDoNotRewriteUrls` is read.
                    // With a null Model the Safe Links body renders nothing instead of throwing,
                    // and it fills in on the first render after Model is assigned.
                    if (Model != null)
                    {
                        // The inner Panel groups the URL list under its own localized title inside
                        // the collapsed body.
                        builder.OpenComponent<Panel>(10);
                        // The title is localized on every render, so a change of culture shows up
                        // without rebuilding the component.
                        builder.AddComponentParameter(11, nameof(Panel.Title), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SafeLinksSettings_DoNotRewriteUrls"));

                        // The panel's child content is another deferred fragment, and the URL
                        // editor is created only when Panel chooses to render it.
                        builder.AddAttribute(12, nameof(Panel.ChildContent), (RenderFragment)(builder =>
                        {
                            // The URL list editor is qualified with Shared.Organization because it
                            // sits in a different namespace from the imports above.
                            builder.OpenComponent<Shared.Organization.Microsoft365SecuritySafeLinksUrls>(13);
                            // The list object itself is handed over with no change callback. Edits
                            // made by Microsoft365SecuritySafeLinksUrls reach the policy only by
                            // mutating that same object, and replacing the property on Model is
                            // not reported back here.
                            builder.AddComponentParameter(14, nameof(Shared.Organization.Microsoft365SecuritySafeLinksUrls.Model), Model.SafeLinksDoNotRewriteUrls);
                            builder.CloseComponent();
                        }));
                    
                        // This closes the inner Panel and must stay paired with its OpenComponent.
                        // Unbalanced open and close calls corrupt the render tree.
                        builder.CloseComponent();
                    }
                }));

                // This closes the Safe Links CollapsedPanel; its Header and Body attributes have
                // to be added before this close.
                builder.CloseComponent();

                // Adds a literal whitespace text node between the two collapsed panels. It only
                // affects spacing in the emitted markup and can be dropped without changing
                // behaviour.
                builder.AddMarkupContent(15, "\r\n\r\n    ");

                // The second collapsed section holds all spam-related settings. Unlike the first,
                // its body renders the reapply control even when Model is null.
                builder.OpenComponent<CollapsedPanel>(16);

                builder.AddAttribute(17, nameof(CollapsedPanel.Header), (RenderFragment)(builder =>
                {
                    // The spam section header uses its own resource key, separate from the Safe
                    // Links one, so the two sections can be named independently.
                    builder.AddContent(18, LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SpamFilteringSettings"));
                }));

                // The body builds the reapply button first and then one Panel per non-null
                // sub-policy, in the fixed order anti-malware, anti-phish, anti-spam.
                builder.AddAttribute(19, nameof(CollapsedPanel.Body), (RenderFragment)(builder =>
                {
                    // The FormGroup with the reapply button sits outside any Model check. The
                    // button is therefore present and clickable before the policy data exists.
                    builder.OpenComponent<FormGroup>(20);

                    builder.AddAttribute(21, nameof(FormGroup.ChildContent), (RenderFragment)(builder =>
                    {
                        // A plain `label` element with muted styling describes the reapply action.
                        // It is not tied to an input, because the control below is a button.
                        builder.OpenElement(22, "label");
                        builder.AddAttribute(23, "class", "form-label text-muted");
                        builder.AddContent(24, LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Label_ReapplyGlobalSpamFilteringPolicy"));
                        builder.CloseElement();

                        // Whitespace text node between the label and the button container, kept
                        // only for markup spacing.
                        builder.AddMarkupContent(25, "\r\n                ");

                        // The div wraps the Button so it sits on its own line below the label. The
                        // div is closed only after the Button component, preserving correct
                        // nesting.
                        builder.OpenElement(26, "div");
                        builder.OpenComponent<Button>(27);
                        // ButtonStyle.Primary is passed as a typed parameter, so a renamed enum
                        // member fails at compile time instead of at render time.
                        builder.AddComponentParameter(28, nameof(Button.Style), ButtonStyle.Primary);
                        // The icon CSS class comes from the helper `I.Class`, which here combines
                        // the icon identifier with size IconSize.One. Its output format is decided
                        // by that helper.
                        builder.AddComponentParameter(29, nameof(Button.IconClass), I.Class(IconUi.ReapplyGlobalSpamFilteringPolicy, IconSize.One));
                        // The explicit Func<Task> cast selects the asynchronous EventCallback
                        // overload, so the callback awaits ReapplyGlobalSpamFilteringPolicy
                        // instead of discarding its task. Because the receiver is this component,
                        // the component handles the event; for a ComponentBase-derived component
                        // that means a re-render once the task completes.
                        builder.AddComponentParameter(30, nameof(Button.OnClick), EventCallback.Factory.Create(this, (Func<Task>)(() => ReapplyGlobalSpamFilteringPolicy())));
                        // IsLoading reads `_isReapplying` at render time. The button's loading
                        // state only changes when the component re-renders after that field is
                        // updated.
                        builder.AddComponentParameter(31, nameof(Button.IsLoading), _isReapplying);

                        // The button label is supplied as child content, so Button renders
                        // whatever fragment is given here alongside its icon.
                        builder.AddAttribute(32, nameof(Button.ChildContent), (RenderFragment)(builder =>
                        {
                            builder.AddContent(33, LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Button_ReapplyGlobalSpamFilteringPolicy"));
                        }));

                        // This closes the Button first and then the div opened around it;
                        // reversing the two calls would break element nesting.
                        builder.CloseComponent();
                        builder.CloseElement();
                    }));

                    // This closes the FormGroup that holds the reapply label and button. The
                    // policy panels that follow are siblings of it.
                    builder.CloseComponent();

                    // The null-conditional operator covers both a null Model and a null
                    // AntiMalwarePolicy. Either case skips the whole anti-malware panel, so none
                    // of the later `Model.AntiMalwarePolicy` reads in this block can run against a
                    // null policy during this render.
                    if (Model?.AntiMalwarePolicy != null)
                    {
                        // The anti-malware panel groups every AntiMalwarePolicy field under one
                        // localized title.
                        builder.OpenComponent<Panel>(34);
                        builder.AddComponentParameter(35, nameof(Panel.Title), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SpamFilteringSettings_AntiMalwarePolicy"));

                        builder.AddAttribute(36, nameof(Panel.ChildContent), (RenderFragment)(builder =>
                        {
                            // Each checkbox follows the same three-part binding: For names the
                            // property, Value carries its current value, and ValueChanged writes
                            // the new value back. Leaving out ValueChanged would render the box
                            // but never update Model.
                            builder.OpenComponent<CheckBoxFor<bool>>(37);
                            // For receives an expression tree of the property access, not its
                            // value. The component can inspect which member is bound, and the cast
                            // fixes the delegate type the parameter expects.
                            builder.AddComponentParameter(38, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiMalwarePolicy.ZapEnabled));
                            // The "mb-4" class list is passed to the checkbox component; how it is
                            // applied is up to CheckBoxFor.
                            builder.AddComponentParameter(39, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            // Value is read from Model now and is a snapshot for this render. It
                            // only updates when the host renders again.
                            builder.AddComponentParameter(40, nameof(CheckBoxFor<bool>.Value), Model.AntiMalwarePolicy.ZapEnabled);
                            // The setter lambda captures `this`, not the policy object, so it
                            // writes to whatever `Model.AntiMalwarePolicy` refers to when the
                            // change fires.
                            builder.AddComponentParameter(41, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiMalwarePolicy.ZapEnabled = value));
                            builder.CloseComponent();

                            builder.AddMarkupContent(42, "\r\n\r\n                    ");

                            // This flag gates the file-type action and file-type list below.
                            // Ticking it makes them appear on the next render.
                            builder.OpenComponent<CheckBoxFor<bool>>(43);
                            builder.AddComponentParameter(44, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiMalwarePolicy.EnableFileFilter));
                            builder.AddComponentParameter(45, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(46, nameof(CheckBoxFor<bool>.Value), Model.AntiMalwarePolicy.EnableFileFilter);
                            builder.AddComponentParameter(47, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiMalwarePolicy.EnableFileFilter = value));
                            builder.CloseComponent();

                            // Example: with EnableFileFilter false, neither the FileTypeAction
                            // radios nor the file-type list render, but both properties keep their
                            // current values in Model because nothing here clears them.
                            if (Model.AntiMalwarePolicy.EnableFileFilter)
                            {
                                // EditorWithLabelFor wraps the radio list and is given the
                                // FileTypeAction expression through For. The inner Radio does its
                                // own value binding.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>>(48);
                                builder.AddComponentParameter(49, nameof(EditorWithLabelFor<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>.For), (Expression<Func<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>>)(() => Model.AntiMalwarePolicy.FileTypeAction));
                                // ControlClass "mb-0" goes to the wrapper's control area, matching
                                // the "mb-0" CustomClass on the Radio inside it.
                                builder.AddComponentParameter(50, nameof(EditorWithLabelFor<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>.ControlClass), "mb-0");

                                // ChildContent is set through a string name here instead of
                                // nameof; renaming that parameter on EditorWithLabelFor would not
                                // be caught at compile time.
                                builder.AddAttribute(51, "ChildContent", (RenderFragment)(builder =>
                                {
                                    // The file-type action uses a radio group instead of a
                                    // dropdown, with options taken from FileTypeActionDictionary.
                                    builder.OpenComponent<Radio<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>>(52);
                                    // FileTypeActionDictionary is a member of the partial class,
                                    // evaluated each render; the radio choices are whatever it
                                    // holds at that time.
                                    builder.AddComponentParameter(53, nameof(Radio<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>.Data), FileTypeActionDictionary);
                                    // Horizontal is set to false, a layout flag on the radio
                                    // group; the two class parameters that follow style it and
                                    // each option.
                                    builder.AddComponentParameter(54, nameof(Radio<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>.Horizontal), false);
                                    builder.AddComponentParameter(55, nameof(Radio<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>.CustomClass), "mb-0");
                                    builder.AddComponentParameter(56, nameof(Radio<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>.ItemClassList), "my-2");
                                    // SelectedValue mirrors FileTypeAction on every render, so a
                                    // change made elsewhere in Model shows up as the checked radio
                                    // after the next render.
                                    builder.AddComponentParameter(57, nameof(Radio<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>.SelectedValue), Model.AntiMalwarePolicy.FileTypeAction);
                                    // The radio reports changes through OnItemChecked instead of a
                                    // ValueChanged parameter, and the callback assigns the chosen
                                    // enum value directly to FileTypeAction.
                                    builder.AddComponentParameter(58, nameof(Radio<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>.OnItemChecked), EventCallback.Factory.Create<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>(this, value => Model.AntiMalwarePolicy.FileTypeAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // EditorWithLabel, unlike EditorWithLabelFor, takes a plain
                                // localized label and no For expression, since the file-type list
                                // is a collection, not a single bound field.
                                builder.OpenComponent<EditorWithLabel>(59);
                                builder.AddComponentParameter(60, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Label_FileTypes"));

                                builder.AddAttribute(61, "ChildContent", (RenderFragment)(builder =>
                                {
                                    // The file-type editor receives the FileTypes object directly
                                    // with no change callback. As with the Safe Links URLs, edits
                                    // land only by mutating that object.
                                    builder.OpenComponent<Shared.Organization.Microsoft365SecurityAntiMalwareFileTypes>(62);
                                    builder.AddComponentParameter(63, nameof(Shared.Organization.Microsoft365SecurityAntiMalwareFileTypes.Model), Model.AntiMalwarePolicy.FileTypes);
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();
                            }

                            // The quarantine tag editor is outside the EnableFileFilter check, so
                            // it is always shown while the anti-malware panel is present.
                            builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(64);
                            builder.AddComponentParameter(65, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiMalwarePolicy.QuarantineTag));

                            builder.AddAttribute(66, "ChildContent", (RenderFragment)(builder =>
                            {
                                // Dropdown is generic over the enum type, so SelectedKey and
                                // SelectedKeyChanged carry typed enum values instead of strings.
                                builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(67);
                                // QuarantineTagDropdownItems is the item set used by every
                                // quarantine-tag dropdown in this form, including the anti-phish
                                // and anti-spam ones; changing it changes all of them.
                                builder.AddComponentParameter(68, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                // SelectedKey shows the tag stored in Model; if that value is
                                // missing from the item list, what the dropdown displays depends
                                // on the Dropdown component.
                                builder.AddComponentParameter(69, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiMalwarePolicy.QuarantineTag);
                                // Assigns the picked tag straight into
                                // AntiMalwarePolicy.QuarantineTag; no other field depends on it,
                                // so the re-render changes nothing else in this panel.
                                builder.AddComponentParameter(70, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiMalwarePolicy.QuarantineTag = value));
                                builder.CloseComponent();
                            }));

                            builder.CloseComponent();

                            // Whitespace text node separating the quarantine tag editor from the
                            // notification checkboxes.
                            builder.AddMarkupContent(71, "\r\n\r\n                    ");

                            // This flag gates the internal admin address here and, further down,
                            // the custom internal subject and body.
                            builder.OpenComponent<CheckBoxFor<bool>>(72);
                            builder.AddComponentParameter(73, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications));
                            builder.AddComponentParameter(74, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(75, nameof(CheckBoxFor<bool>.Value), Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications);
                            builder.AddComponentParameter(76, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications = value));
                            builder.CloseComponent();

                            // Example: ticking EnableInternalSenderAdminNotifications shows the
                            // internal admin address field, and if CustomNotifications is also
                            // ticked it also shows the custom internal subject and body fields.
                            if (Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications)
                            {
                                builder.OpenComponent<EditorWithLabelFor<string>>(77);
                                builder.AddComponentParameter(78, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiMalwarePolicy.InternalSenderAdminAddress));

                                builder.AddAttribute(79, "ChildContent", (RenderFragment)(builder =>
                                {
                                    // TrailingIconWrapper places a mail icon next to the text box;
                                    // it only decorates the input and does not affect binding.
                                    builder.OpenComponent<TrailingIconWrapper>(80);
                                    builder.AddComponentParameter(81, nameof(TrailingIconWrapper.IconClass), I.Class(IconUi.Mail, IconSize.One));

                                    builder.AddAttribute(82, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        // TextInput receives the address as a string and returns
                                        // edits through ValueChanged. The input itself does no
                                        // address validation, and any rule on the value would come
                                        // from outside this fragment.
                                        builder.OpenComponent<TextInput<string>>(83);
                                        builder.AddComponentParameter(84, nameof(TextInput<string>.Value), Model.AntiMalwarePolicy.InternalSenderAdminAddress);
                                        // Each edit reported by TextInput overwrites
                                        // InternalSenderAdminAddress in full; an empty string is
                                        // stored as given.
                                        builder.AddComponentParameter(85, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiMalwarePolicy.InternalSenderAdminAddress = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();
                            }

                            // The external notification flag mirrors the internal one, gating its
                            // own address field and the custom external subject and body.
                            builder.OpenComponent<CheckBoxFor<bool>>(86);
                            builder.AddComponentParameter(87, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications));
                            builder.AddComponentParameter(88, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(89, nameof(CheckBoxFor<bool>.Value), Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications);
                            builder.AddComponentParameter(90, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications = value));
                            builder.CloseComponent();

                            // With the external flag false, ExternalSenderAdminAddress stays in
                            // Model with its last value even though its field is hidden.
                            if (Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications)
                            {
                                builder.OpenComponent<EditorWithLabelFor<string>>(91);
                                builder.AddComponentParameter(92, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiMalwarePolicy.ExternalSenderAdminAddress));

                                builder.AddAttribute(93, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<TrailingIconWrapper>(94);
                                    builder.AddComponentParameter(95, nameof(TrailingIconWrapper.IconClass), I.Class(IconUi.Mail, IconSize.One));

                                    builder.AddAttribute(96, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<TextInput<string>>(97);
                                        builder.AddComponentParameter(98, nameof(TextInput<string>.Value), Model.AntiMalwarePolicy.ExternalSenderAdminAddress);
                                        builder.AddComponentParameter(99, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiMalwarePolicy.ExternalSenderAdminAddress = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();
                            }

                            // CustomNotifications gates the sender name and address and forms the
                            // outer condition for both subject/body pairs below.
                            builder.OpenComponent<CheckBoxFor<bool>>(100);
                            builder.AddComponentParameter(101, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiMalwarePolicy.CustomNotifications));
                            builder.AddComponentParameter(102, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(103, nameof(CheckBoxFor<bool>.Value), Model.AntiMalwarePolicy.CustomNotifications);
                            builder.AddComponentParameter(104, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiMalwarePolicy.CustomNotifications = value));
                            builder.CloseComponent();

                            // Example: CustomNotifications on, internal on, external off shows
                            // from-name, from-address and the internal subject and body, but no
                            // external subject or body.
                            if (Model.AntiMalwarePolicy.CustomNotifications)
                            {
                                // The custom from-name uses a bare TextInput without the mail
                                // icon, since it holds a display name, not an address.
                                builder.OpenComponent<EditorWithLabelFor<string>>(105);
                                builder.AddComponentParameter(106, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiMalwarePolicy.CustomFromName));

                                builder.AddAttribute(107, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<TextInput<string>>(108);
                                    builder.AddComponentParameter(109, nameof(TextInput<string>.Value), Model.AntiMalwarePolicy.CustomFromName);
                                    builder.AddComponentParameter(110, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiMalwarePolicy.CustomFromName = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // The custom from-address gets the same mail-icon wrapper as the
                                // admin address fields.
                                builder.OpenComponent<EditorWithLabelFor<string>>(111);
                                builder.AddComponentParameter(112, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiMalwarePolicy.CustomFromAddress));

                                builder.AddAttribute(113, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<TrailingIconWrapper>(114);
                                    builder.AddComponentParameter(115, nameof(TrailingIconWrapper.IconClass), I.Class(IconUi.Mail, IconSize.One));

                                    builder.AddAttribute(116, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<TextInput<string>>(117);
                                        builder.AddComponentParameter(118, nameof(TextInput<string>.Value), Model.AntiMalwarePolicy.CustomFromAddress);
                                        builder.AddComponentParameter(119, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiMalwarePolicy.CustomFromAddress = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // The custom internal subject and body need both
                                // CustomNotifications (outer check) and
                                // EnableInternalSenderAdminNotifications (this check). Unticking
                                // either hides them.
                                if (Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<string>>(120);
                                    builder.AddComponentParameter(121, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiMalwarePolicy.CustomInternalSubject));

                                    builder.AddAttribute(122, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<TextInput<string>>(123);
                                        builder.AddComponentParameter(124, nameof(TextInput<string>.Value), Model.AntiMalwarePolicy.CustomInternalSubject);
                                        builder.AddComponentParameter(125, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiMalwarePolicy.CustomInternalSubject = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();

                                    builder.OpenComponent<EditorWithLabelFor<string>>(126);
                                    builder.AddComponentParameter(127, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiMalwarePolicy.CustomInternalBody));

                                    builder.AddAttribute(128, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        // The body uses TextAreaInput, a non-generic input, for
                                        // multi-line text; its ValueChanged callback is still
                                        // typed as string.
                                        builder.OpenComponent<TextAreaInput>(129);
                                        builder.AddComponentParameter(130, nameof(TextAreaInput.Value), Model.AntiMalwarePolicy.CustomInternalBody);
                                        builder.AddComponentParameter(131, nameof(TextAreaInput.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiMalwarePolicy.CustomInternalBody = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // The custom external subject and body follow the same double
                                // condition with EnableExternalSenderAdminNotifications, and this
                                // check is independent of the internal one.
                                if (Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<string>>(132);
                                    builder.AddComponentParameter(133, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiMalwarePolicy.CustomExternalSubject));

                                    builder.AddAttribute(134, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<TextInput<string>>(135);
                                        builder.AddComponentParameter(136, nameof(TextInput<string>.Value), Model.AntiMalwarePolicy.CustomExternalSubject);
                                        builder.AddComponentParameter(137, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiMalwarePolicy.CustomExternalSubject = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();

                                    builder.OpenComponent<EditorWithLabelFor<string>>(138);
                                    builder.AddComponentParameter(139, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiMalwarePolicy.CustomExternalBody));

                                    builder.AddAttribute(140, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<TextAreaInput>(141);
                                        builder.AddComponentParameter(142, nameof(TextAreaInput.Value), Model.AntiMalwarePolicy.CustomExternalBody);
                                        builder.AddComponentParameter(143, nameof(TextAreaInput.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiMalwarePolicy.CustomExternalBody = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }
                            }
                        }));

                        builder.CloseComponent();
                    }

                    // The anti-phish panel is skipped entirely when Model or AntiPhishPolicy is
                    // null, using the same null-conditional guard as the anti-malware panel.
                    if (Model?.AntiPhishPolicy != null)
                    {
                        builder.OpenComponent<Panel>(144);
                        builder.AddComponentParameter(145, nameof(Panel.Title), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SpamFilteringSettings_AntiPhishPolicy"));

                        builder.AddAttribute(146, nameof(Panel.ChildContent), (RenderFragment)(builder =>
                        {
                            // The phishing threshold dropdown is always shown while the panel
                            // exists and gates nothing else in this fragment.
                            builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiPhishThresholdLevelUi>>(147);
                            builder.AddComponentParameter(148, nameof(EditorWithLabelFor<Microsoft365SecurityAntiPhishThresholdLevelUi>.For), (Expression<Func<Microsoft365SecurityAntiPhishThresholdLevelUi>>)(() => Model.AntiPhishPolicy.PhishThresholdLevel));

                            builder.AddAttribute(149, "ChildContent", (RenderFragment)(builder =>
                            {
                                builder.OpenComponent<Dropdown<Microsoft365SecurityAntiPhishThresholdLevelUi>>(150);
                                builder.AddComponentParameter(151, nameof(Dropdown<Microsoft365SecurityAntiPhishThresholdLevelUi>.Items), PhishThresholdLevelDropdownItems);
                                builder.AddComponentParameter(152, nameof(Dropdown<Microsoft365SecurityAntiPhishThresholdLevelUi>.SelectedKey), Model.AntiPhishPolicy.PhishThresholdLevel);
                                builder.AddComponentParameter(153, nameof(Dropdown<Microsoft365SecurityAntiPhishThresholdLevelUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiPhishThresholdLevelUi>(this, value => Model.AntiPhishPolicy.PhishThresholdLevel = value));
                                builder.CloseComponent();
                            }));

                            builder.CloseComponent();

                            builder.AddMarkupContent(154, "\r\n\r\n                    ");

                            // EnableTargetedUserProtection gates the user protection action
                            // dropdown and, through it, the targeted-user quarantine tag.
                            builder.OpenComponent<CheckBoxFor<bool>>(155);
                            builder.AddComponentParameter(156, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableTargetedUserProtection));
                            builder.AddComponentParameter(157, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(158, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableTargetedUserProtection);
                            builder.AddComponentParameter(159, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableTargetedUserProtection = value));
                            builder.CloseComponent();

                            // With protection off, both TargetedUserProtectionAction and
                            // TargetedUserQuarantineTag are hidden but keep their stored values.
                            if (Model.AntiPhishPolicy.EnableTargetedUserProtection)
                            {
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>>(160);
                                builder.AddComponentParameter(161, nameof(EditorWithLabelFor<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>.For), (Expression<Func<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>>)(() => Model.AntiPhishPolicy.TargetedUserProtectionAction));

                                builder.AddAttribute(162, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>>(163);
                                    builder.AddComponentParameter(164, nameof(Dropdown<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>.Items), TargetedUserProtectionActionDropdownItems);
                                    builder.AddComponentParameter(165, nameof(Dropdown<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>.SelectedKey), Model.AntiPhishPolicy.TargetedUserProtectionAction);
                                    builder.AddComponentParameter(166, nameof(Dropdown<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>(this, value => Model.AntiPhishPolicy.TargetedUserProtectionAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // Example: protection on and action Quarantine shows the tag
                                // dropdown; switching the action to any other value hides it on
                                // the next render without resetting TargetedUserQuarantineTag.
                                if (Model.AntiPhishPolicy.TargetedUserProtectionAction == Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Quarantine)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(167);
                                    builder.AddComponentParameter(168, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiPhishPolicy.TargetedUserQuarantineTag));

                                    builder.AddAttribute(169, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(170);
                                        // This dropdown uses the shared
                                        // QuarantineTagDropdownItems, so every quarantine tag
                                        // choice in this form comes from the same list.
                                        builder.AddComponentParameter(171, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                        builder.AddComponentParameter(172, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiPhishPolicy.TargetedUserQuarantineTag);
                                        builder.AddComponentParameter(173, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiPhishPolicy.TargetedUserQuarantineTag = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }
                            }

                            // EnableTargetedDomainsProtection gates three controls: the
                            // organization-domains checkbox, the domain protection action, and the
                            // domain quarantine tag.
                            builder.OpenComponent<CheckBoxFor<bool>>(174);
                            builder.AddComponentParameter(175, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableTargetedDomainsProtection));
                            builder.AddComponentParameter(176, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(177, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableTargetedDomainsProtection);
                            builder.AddComponentParameter(178, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableTargetedDomainsProtection = value));
                            builder.CloseComponent();

                            // The organization-domains checkbox renders only inside this check, so
                            // it cannot be edited while targeted domain protection is off.
                            if (Model.AntiPhishPolicy.EnableTargetedDomainsProtection)
                            {
                                // EnableOrganizationDomainsProtection is shown beside the domain
                                // action but does not gate it; the action dropdown appears
                                // whenever targeted domain protection is on.
                                builder.OpenComponent<CheckBoxFor<bool>>(179);
                                builder.AddComponentParameter(180, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableOrganizationDomainsProtection));
                                builder.AddComponentParameter(181, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(182, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableOrganizationDomainsProtection);
                                builder.AddComponentParameter(183, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableOrganizationDomainsProtection = value));
                                builder.CloseComponent();

                                // The domain protection action has its own enum and item list,
                                // separate from the user protection action, even though both
                                // branch on a Quarantine value.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>>(184);
                                builder.AddComponentParameter(185, nameof(EditorWithLabelFor<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>.For), (Expression<Func<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>>)(() => Model.AntiPhishPolicy.TargetedDomainProtectionAction));

                                builder.AddAttribute(186, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>>(187);
                                    builder.AddComponentParameter(188, nameof(Dropdown<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>.Items), TargetedDomainProtectionActionDropdownItems);
                                    builder.AddComponentParameter(189, nameof(Dropdown<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>.SelectedKey), Model.AntiPhishPolicy.TargetedDomainProtectionAction);
                                    builder.AddComponentParameter(190, nameof(Dropdown<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>(this, value => Model.AntiPhishPolicy.TargetedDomainProtectionAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // This applies the same Quarantine-then-tag rule as the user case,
                                // using TargetedDomainQuarantineTag.
                                if (Model.AntiPhishPolicy.TargetedDomainProtectionAction == Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Quarantine)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(191);
                                    builder.AddComponentParameter(192, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiPhishPolicy.TargetedDomainQuarantineTag));

                                    builder.AddAttribute(193, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(194);
                                        builder.AddComponentParameter(195, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                        builder.AddComponentParameter(196, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiPhishPolicy.TargetedDomainQuarantineTag);
                                        builder.AddComponentParameter(197, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiPhishPolicy.TargetedDomainQuarantineTag = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }
                            }

                            // The impersonation protection state dropdown sits outside every
                            // condition and shows whenever the anti-phish panel does.
                            builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>>(198);
                            builder.AddComponentParameter(199, nameof(EditorWithLabelFor<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>.For), (Expression<Func<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>>)(() => Model.AntiPhishPolicy.ImpersonationProtectionState));

                            builder.AddAttribute(200, "ChildContent", (RenderFragment)(builder =>
                            {
                                builder.OpenComponent<Dropdown<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>>(201);
                                builder.AddComponentParameter(202, nameof(Dropdown<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>.Items), ImpersonationProtectionStateDropdownItems);
                                builder.AddComponentParameter(203, nameof(Dropdown<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>.SelectedKey), Model.AntiPhishPolicy.ImpersonationProtectionState);
                                builder.AddComponentParameter(204, nameof(Dropdown<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>(this, value => Model.AntiPhishPolicy.ImpersonationProtectionState = value));
                                builder.CloseComponent();
                            }));

                            builder.CloseComponent();

                            // Whitespace text node before the mailbox intelligence group.
                            builder.AddMarkupContent(205, "\r\n\r\n                    ");

                            // Mailbox intelligence is a three-level chain: this flag, then the
                            // protection flag, then the action, which shows a tag only for
                            // Quarantine.
                            builder.OpenComponent<CheckBoxFor<bool>>(206);
                            builder.AddComponentParameter(207, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableMailboxIntelligence));
                            builder.AddComponentParameter(208, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(209, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableMailboxIntelligence);
                            builder.AddComponentParameter(210, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableMailboxIntelligence = value));
                            builder.CloseComponent();

                            // With EnableMailboxIntelligence off, the protection checkbox, action
                            // and tag below are all hidden whatever their stored values.
                            if (Model.AntiPhishPolicy.EnableMailboxIntelligence)
                            {
                                builder.OpenComponent<CheckBoxFor<bool>>(211);
                                builder.AddComponentParameter(212, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableMailboxIntelligenceProtection));
                                builder.AddComponentParameter(213, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(214, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableMailboxIntelligenceProtection);
                                builder.AddComponentParameter(215, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableMailboxIntelligenceProtection = value));
                                builder.CloseComponent();

                                // Example: both mailbox flags on and
                                // MailboxIntelligenceProtectionAction Quarantine shows four
                                // controls in this group; turning the first flag off hides the
                                // other three.
                                if (Model.AntiPhishPolicy.EnableMailboxIntelligenceProtection)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>>(216);
                                    builder.AddComponentParameter(217, nameof(EditorWithLabelFor<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>.For), (Expression<Func<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>>)(() => Model.AntiPhishPolicy.MailboxIntelligenceProtectionAction));

                                    builder.AddAttribute(218, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<Dropdown<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>>(219);
                                        builder.AddComponentParameter(220, nameof(Dropdown<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>.Items), MailboxIntelligenceProtectionActionDropdownItems);
                                        builder.AddComponentParameter(221, nameof(Dropdown<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>.SelectedKey), Model.AntiPhishPolicy.MailboxIntelligenceProtectionAction);
                                        builder.AddComponentParameter(222, nameof(Dropdown<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>(this, value => Model.AntiPhishPolicy.MailboxIntelligenceProtectionAction = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();

                                    // This is the deepest condition in the anti-phish panel,
                                    // reached only when all three enclosing checks hold.
                                    if (Model.AntiPhishPolicy.MailboxIntelligenceProtectionAction == Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Quarantine)
                                    {
                                        builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(223);
                                        builder.AddComponentParameter(224, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiPhishPolicy.MailboxIntelligenceQuarantineTag));

                                        builder.AddAttribute(225, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(226);
                                            builder.AddComponentParameter(227, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                            builder.AddComponentParameter(228, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiPhishPolicy.MailboxIntelligenceQuarantineTag);
                                            builder.AddComponentParameter(229, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiPhishPolicy.MailboxIntelligenceQuarantineTag = value));
                                            builder.CloseComponent();
                                        }));

                                        builder.CloseComponent();
                                    }
                                }
                            }

                            // EnableSpoofIntelligence gates the authentication fail action, which
                            // in turn gates the spoof quarantine tag.
                            builder.OpenComponent<CheckBoxFor<bool>>(230);
                            builder.AddComponentParameter(231, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableSpoofIntelligence));
                            builder.AddComponentParameter(232, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(233, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableSpoofIntelligence);
                            builder.AddComponentParameter(234, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableSpoofIntelligence = value));
                            builder.CloseComponent();

                            // The authentication fail action dropdown and its tag exist only while
                            // spoof intelligence is on.
                            if (Model.AntiPhishPolicy.EnableSpoofIntelligence)
                            {
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>>(235);
                                builder.AddComponentParameter(236, nameof(EditorWithLabelFor<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>.For), (Expression<Func<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>>)(() => Model.AntiPhishPolicy.AuthenticationFailAction));

                                builder.AddAttribute(237, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>>(238);
                                    builder.AddComponentParameter(239, nameof(Dropdown<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>.Items), AuthenticationFailActionDropdownItems);
                                    builder.AddComponentParameter(240, nameof(Dropdown<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>.SelectedKey), Model.AntiPhishPolicy.AuthenticationFailAction);
                                    builder.AddComponentParameter(241, nameof(Dropdown<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>(this, value => Model.AntiPhishPolicy.AuthenticationFailAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // The tag dropdown binds SpoofQuarantineTag, not a property named
                                // after the fail action, so renaming either side needs care.
                                if (Model.AntiPhishPolicy.AuthenticationFailAction == Microsoft365SecurityAntiPhishAuthenticationFailActionUi.Quarantine)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(242);
                                    builder.AddComponentParameter(243, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiPhishPolicy.SpoofQuarantineTag));

                                    builder.AddAttribute(244, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(245);
                                        builder.AddComponentParameter(246, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                        builder.AddComponentParameter(247, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiPhishPolicy.SpoofQuarantineTag);
                                        builder.AddComponentParameter(248, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiPhishPolicy.SpoofQuarantineTag = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }
                            }

                            // HonorDmarcPolicy gates the two DMARC action dropdowns below, which
                            // have separate enum types.
                            builder.OpenComponent<CheckBoxFor<bool>>(249);
                            builder.AddComponentParameter(250, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.HonorDmarcPolicy));
                            builder.AddComponentParameter(251, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                            builder.AddComponentParameter(252, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.HonorDmarcPolicy);
                            builder.AddComponentParameter(253, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.HonorDmarcPolicy = value));
                            builder.CloseComponent();

                            // With HonorDmarcPolicy on, both the quarantine and reject action
                            // dropdowns show; neither has a follow-up tag dropdown here.
                            if (Model.AntiPhishPolicy.HonorDmarcPolicy)
                            {
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>>(254);
                                builder.AddComponentParameter(255, nameof(EditorWithLabelFor<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>.For), (Expression<Func<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>>)(() => Model.AntiPhishPolicy.DmarcQuarantineAction));

                                builder.AddAttribute(256, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>>(257);
                                    builder.AddComponentParameter(258, nameof(Dropdown<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>.Items), DmarcQuarantineActionDropdownItems);
                                    builder.AddComponentParameter(259, nameof(Dropdown<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>.SelectedKey), Model.AntiPhishPolicy.DmarcQuarantineAction);
                                    builder.AddComponentParameter(260, nameof(Dropdown<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>(this, value => Model.AntiPhishPolicy.DmarcQuarantineAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // DmarcRejectAction is edited right after DmarcQuarantineAction
                                // and is independent of it; each has its own item list.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiPhishDmarcRejectActionUi>>(261);
                                builder.AddComponentParameter(262, nameof(EditorWithLabelFor<Microsoft365SecurityAntiPhishDmarcRejectActionUi>.For), (Expression<Func<Microsoft365SecurityAntiPhishDmarcRejectActionUi>>)(() => Model.AntiPhishPolicy.DmarcRejectAction));

                                builder.AddAttribute(263, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiPhishDmarcRejectActionUi>>(264);
                                    builder.AddComponentParameter(265, nameof(Dropdown<Microsoft365SecurityAntiPhishDmarcRejectActionUi>.Items), DmarcRejectActionDropdownItems);
                                    builder.AddComponentParameter(266, nameof(Dropdown<Microsoft365SecurityAntiPhishDmarcRejectActionUi>.SelectedKey), Model.AntiPhishPolicy.DmarcRejectAction);
                                    builder.AddComponentParameter(267, nameof(Dropdown<Microsoft365SecurityAntiPhishDmarcRejectActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiPhishDmarcRejectActionUi>(this, value => Model.AntiPhishPolicy.DmarcRejectAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();
                            }

                            // The safety tips sit in a Panel nested inside the anti-phish Panel,
                            // so they inherit its null guard and its close order.
                            builder.OpenComponent<Panel>(268);
                            builder.AddComponentParameter(269, nameof(Panel.Title), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SpamFilteringSettings_AntiPhishPolicy_SafetyTips"));

                            builder.AddAttribute(270, nameof(Panel.ChildContent), (RenderFragment)(builder =>
                            {
                                // The safety-tip checkboxes have no conditions; each is shown
                                // whenever the anti-phish panel is.
                                builder.OpenComponent<CheckBoxFor<bool>>(271);
                                builder.AddComponentParameter(272, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableFirstContactSafetyTips));
                                builder.AddComponentParameter(273, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(274, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableFirstContactSafetyTips);
                                builder.AddComponentParameter(275, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableFirstContactSafetyTips = value));
                                builder.CloseComponent();

                                // Whitespace text nodes separate the stacked safety-tip checkboxes
                                // in the markup.
                                builder.AddMarkupContent(276, "\r\n\r\n                        ");

                                builder.OpenComponent<CheckBoxFor<bool>>(277);
                                builder.AddComponentParameter(278, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableSimilarUsersSafetyTips));
                                builder.AddComponentParameter(279, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(280, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableSimilarUsersSafetyTips);
                                builder.AddComponentParameter(281, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableSimilarUsersSafetyTips = value));
                                builder.CloseComponent();

                                builder.AddMarkupContent(282, "\r\n\r\n                        ");

                                builder.OpenComponent<CheckBoxFor<bool>>(283);
                                builder.AddComponentParameter(284, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableSimilarDomainsSafetyTips));
                                builder.AddComponentParameter(285, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(286, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableSimilarDomainsSafetyTips);
                                builder.AddComponentParameter(287, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableSimilarDomainsSafetyTips = value));
                                builder.CloseComponent();

                                builder.AddMarkupContent(288, "\r\n\r\n                        ");

                                builder.OpenComponent<CheckBoxFor<bool>>(289);
                                builder.AddComponentParameter(290, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableUnusualCharactersSafetyTips));
                                builder.AddComponentParameter(291, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(292, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableUnusualCharactersSafetyTips);
                                builder.AddComponentParameter(293, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableUnusualCharactersSafetyTips = value));
                                builder.CloseComponent();

                                builder.AddMarkupContent(294, "\r\n\r\n                        ");

                                // EnableUnauthenticatedSender is bound the same way as the tip
                                // flags and shares their nested panel.
                                builder.OpenComponent<CheckBoxFor<bool>>(295);
                                builder.AddComponentParameter(296, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableUnauthenticatedSender));
                                builder.AddComponentParameter(297, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(298, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableUnauthenticatedSender);
                                builder.AddComponentParameter(299, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableUnauthenticatedSender = value));
                                builder.CloseComponent();
                        
                                builder.AddMarkupContent(300, "\r\n        \r\n                        ");

                                // EnableViaTag is passed no ClassList, unlike the checkboxes
                                // above, so it gets whatever spacing CheckBoxFor uses by default.
                                builder.OpenComponent<CheckBoxFor<bool>>(301);
                                builder.AddComponentParameter(302, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiPhishPolicy.EnableViaTag));
                                builder.AddComponentParameter(303, nameof(CheckBoxFor<bool>.Value), Model.AntiPhishPolicy.EnableViaTag);
                                builder.AddComponentParameter(304, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiPhishPolicy.EnableViaTag = value));
                                builder.CloseComponent();
                            }));

                            // This closes the safety tips Panel first and then, two calls later,
                            // the outer anti-phish Panel; the two closes must stay in this order.
                            builder.CloseComponent();
                        }));
        
                        builder.CloseComponent();
                    }

                    // The anti-spam panel uses the same combined null guard and contains two
                    // nested panels: bulk threshold and filtering options, then actions.
                    if (Model?.AntiSpamPolicy != null)
                    {
                        builder.OpenComponent<Panel>(305);
                        builder.AddComponentParameter(306, nameof(Panel.Title), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SpamFilteringSettings_AntiSpamPolicy"));

                        builder.AddAttribute(307, nameof(Panel.ChildContent), (RenderFragment)(builder =>
                        {
                            // The first nested panel groups the bulk threshold with the
                            // increase-score and mark-as-spam options and the language, region and
                            // test-mode settings.
                            builder.OpenComponent<Panel>(308);
                            builder.AddComponentParameter(309, nameof(Panel.Title), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SpamFilteringSettings_AntiSpamPolicy_BulkThreshold"));

                            builder.AddAttribute(310, nameof(Panel.ChildContent), (RenderFragment)(builder =>
                            {
                                // EditorWithLabelFor is generic over int here, matching the type
                                // of the expression passed in For.
                                builder.OpenComponent<EditorWithLabelFor<int>>(311);
                                builder.AddComponentParameter(312, nameof(EditorWithLabelFor<int>.For), (Expression<Func<int>>)(() => Model.AntiSpamPolicy.BulkThreshold));

                                builder.AddAttribute(313, "ChildContent", (RenderFragment)(builder =>
                                {
                                    // NumberInput<int> binds BulkThreshold. Typed values come back
                                    // as int through ValueChanged, so non-integer input never
                                    // reaches Model from this control.
                                    builder.OpenComponent<NumberInput<int>>(314);
                                    // Passes 1 and 9 as Min and Max. Whether a typed value outside
                                    // 1–9 is clamped, rejected or stored is decided inside
                                    // NumberInput, not here.
                                    builder.AddComponentParameter(315, nameof(NumberInput<int>.Min), 1);
                                    builder.AddComponentParameter(316, nameof(NumberInput<int>.Max), 9);
                                    builder.AddComponentParameter(317, nameof(NumberInput<int>.Value), Model.AntiSpamPolicy.BulkThreshold);
                                    // The new threshold is stored directly and nothing else in
                                    // this fragment depends on it, so the re-render changes no
                                    // visibility.
                                    builder.AddComponentParameter(318, nameof(NumberInput<int>.ValueChanged), EventCallback.Factory.Create<int>(this, value => Model.AntiSpamPolicy.BulkThreshold = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(319, "\r\n\r\n                        ");

                                // A run of AntiSpamFilteringOptionUi dropdowns follows, one per
                                // filtering property, all built the same way and differing only in
                                // the bound property.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(320);
                                builder.AddComponentParameter(321, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.IncreaseScoreWithBizOrInfoUrls));

                                builder.AddAttribute(322, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(323);
                                    // Every filtering-option dropdown shares
                                    // AntiSpamFilteringOptionDropdownItems, so they all offer the
                                    // same choices.
                                    builder.AddComponentParameter(324, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(325, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.IncreaseScoreWithBizOrInfoUrls);
                                    builder.AddComponentParameter(326, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.IncreaseScoreWithBizOrInfoUrls = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(327, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(328);
                                builder.AddComponentParameter(329, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.IncreaseScoreWithImageLinks));

                                builder.AddAttribute(330, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(331);
                                    builder.AddComponentParameter(332, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(333, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.IncreaseScoreWithImageLinks);
                                    builder.AddComponentParameter(334, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.IncreaseScoreWithImageLinks = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(335, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(336);
                                builder.AddComponentParameter(337, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.IncreaseScoreWithNumericIps));

                                builder.AddAttribute(338, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(339);
                                    builder.AddComponentParameter(340, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(341, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.IncreaseScoreWithNumericIps);
                                    builder.AddComponentParameter(342, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.IncreaseScoreWithNumericIps = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(343, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(344);
                                builder.AddComponentParameter(345, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.IncreaseScoreWithRedirectToOtherPort));

                                builder.AddAttribute(346, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(347);
                                    builder.AddComponentParameter(348, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(349, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.IncreaseScoreWithRedirectToOtherPort);
                                    builder.AddComponentParameter(350, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.IncreaseScoreWithRedirectToOtherPort = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(351, "\r\n\r\n                        ");

                                // The mark-as-spam dropdowns reuse the same enum and item list as
                                // the increase-score ones, so they offer identical options.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(352);
                                builder.AddComponentParameter(353, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamEmptyMessages));

                                builder.AddAttribute(354, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(355);
                                    builder.AddComponentParameter(356, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(357, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamEmptyMessages);
                                    builder.AddComponentParameter(358, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamEmptyMessages = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(359, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(360);
                                builder.AddComponentParameter(361, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamJavaScriptInHtml));

                                builder.AddAttribute(362, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(363);
                                    builder.AddComponentParameter(364, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(365, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamJavaScriptInHtml);
                                    builder.AddComponentParameter(366, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamJavaScriptInHtml = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(367, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(368);
                                builder.AddComponentParameter(369, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamObjectTagsInHtml));

                                builder.AddAttribute(370, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(371);
                                    builder.AddComponentParameter(372, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(373, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamObjectTagsInHtml);
                                    builder.AddComponentParameter(374, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamObjectTagsInHtml = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(375, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(376);
                                builder.AddComponentParameter(377, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamFramesInHtml));

                                builder.AddAttribute(378, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(379);
                                    builder.AddComponentParameter(380, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(381, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamFramesInHtml);
                                    builder.AddComponentParameter(382, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamFramesInHtml = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(383, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(384);
                                builder.AddComponentParameter(385, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamEmbedTagsInHtml));

                                builder.AddAttribute(386, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(387);
                                    builder.AddComponentParameter(388, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(389, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamEmbedTagsInHtml);
                                    builder.AddComponentParameter(390, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamEmbedTagsInHtml = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // This whitespace node carries an extra blank line; like the
                                // others, it is markup spacing only.
                                builder.AddMarkupContent(391, "\r\n                        \r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(392);
                                builder.AddComponentParameter(393, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamFormTagsInHtml));

                                builder.AddAttribute(394, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(395);
                                    builder.AddComponentParameter(396, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(397, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamFormTagsInHtml);
                                    builder.AddComponentParameter(398, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamFormTagsInHtml = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(399, "\r\n \r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(400);
                                builder.AddComponentParameter(401, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamWebBugsInHtml));

                                builder.AddAttribute(402, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(403);
                                    builder.AddComponentParameter(404, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(405, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamWebBugsInHtml);
                                    builder.AddComponentParameter(406, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamWebBugsInHtml = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(407, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(408);
                                builder.AddComponentParameter(409, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamSensitiveWordList));

                                builder.AddAttribute(410, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(411);
                                    builder.AddComponentParameter(412, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(413, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamSensitiveWordList);
                                    builder.AddComponentParameter(414, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamSensitiveWordList = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(415, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(416);
                                // MarkAsSpamSpfRecordHardFail is bound the same way as its
                                // neighbours; no other control reads it.
                                builder.AddComponentParameter(417, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamSpfRecordHardFail));

                                builder.AddAttribute(418, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(419);
                                    builder.AddComponentParameter(420, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(421, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamSpfRecordHardFail);
                                    builder.AddComponentParameter(422, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamSpfRecordHardFail = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(423, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(424);
                                builder.AddComponentParameter(425, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamFromAddressAuthFail));

                                builder.AddAttribute(426, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(427);
                                    builder.AddComponentParameter(428, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(429, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamFromAddressAuthFail);
                                    builder.AddComponentParameter(430, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamFromAddressAuthFail = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(431, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(432);
                                builder.AddComponentParameter(433, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamNdrBackscatter));

                                builder.AddAttribute(434, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(435);
                                    builder.AddComponentParameter(436, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(437, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamNdrBackscatter);
                                    builder.AddComponentParameter(438, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamNdrBackscatter = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(439, "\r\n\r\n                        ");

                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>>(440);
                                // MarkAsSpamBulkMail is the last of the filtering-option
                                // dropdowns; the language and region block lists follow.
                                builder.AddComponentParameter(441, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamFilteringOptionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamFilteringOptionUi>>)(() => Model.AntiSpamPolicy.MarkAsSpamBulkMail));

                                builder.AddAttribute(442, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>>(443);
                                    builder.AddComponentParameter(444, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.Items), AntiSpamFilteringOptionDropdownItems);
                                    builder.AddComponentParameter(445, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKey), Model.AntiSpamPolicy.MarkAsSpamBulkMail);
                                    builder.AddComponentParameter(446, nameof(Dropdown<Microsoft365SecurityAntiSpamFilteringOptionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamFilteringOptionUi>(this, value => Model.AntiSpamPolicy.MarkAsSpamBulkMail = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(447, "\r\n\r\n                        ");

                                // EnableLanguageBlockList gates the multi-select of language codes
                                // below.
                                builder.OpenComponent<CheckBoxFor<bool>>(448);
                                builder.AddComponentParameter(449, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiSpamPolicy.EnableLanguageBlockList));
                                builder.AddComponentParameter(450, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(451, nameof(CheckBoxFor<bool>.Value), Model.AntiSpamPolicy.EnableLanguageBlockList);
                                builder.AddComponentParameter(452, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiSpamPolicy.EnableLanguageBlockList = value));
                                builder.CloseComponent();
                            
                                // With the flag off, LanguageBlockList keeps its array in Model
                                // but cannot be edited or cleared here.
                                if (Model.AntiSpamPolicy.EnableLanguageBlockList)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<string[]>>(453);
                                    builder.AddComponentParameter(454, nameof(EditorWithLabelFor<string[]>.For), (Expression<Func<string[]>>)(() => Model.AntiSpamPolicy.LanguageBlockList));

                                    builder.AddAttribute(455, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        // Select2 is generic over the item type and the value
                                        // type; here values are strings and the bound property is
                                        // string[].
                                        builder.OpenComponent<Select2<Select2Item, string>>(456);
                                        // The language options come from
                                        // `_antiSpamLanguageCodeItems`, a field of the partial
                                        // class read at each render.
                                        builder.AddComponentParameter(457, nameof(Select2<Select2Item, string>.Items), _antiSpamLanguageCodeItems);
                                        // Multiple and AllowClear are both true, so several
                                        // languages can be picked and the whole selection can be
                                        // cleared in one step.
                                        builder.AddComponentParameter(458, nameof(Select2<Select2Item, string>.Multiple), true);
                                        builder.AddComponentParameter(459, nameof(Select2<Select2Item, string>.AllowClear), true);
                                        // The placeholder key uses a dotted name, unlike the
                                        // underscore keys elsewhere; it must match the resource
                                        // entry exactly.
                                        builder.AddComponentParameter(460, nameof(Select2<Select2Item, string>.PlaceHolder), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "PlaceHolder.AntiSpamLanguageBlockList"));
                                        // SelectedValues passes the current array; the component
                                        // reports a new array rather than editing this one, going
                                        // by the callback type.
                                        builder.AddComponentParameter(461, nameof(Select2<Select2Item, string>.SelectedValues), Model.AntiSpamPolicy.LanguageBlockList);
                                        // The callback replaces LanguageBlockList with the array
                                        // Select2 reports. A cleared selection stores whatever
                                        // array Select2 passes for that case.
                                        builder.AddComponentParameter(462, nameof(Select2<Select2Item, string>.SelectedValuesChanged), EventCallback.Factory.Create<string[]>(this, value => Model.AntiSpamPolicy.LanguageBlockList = value));
                                        builder.CloseComponent();
                                    }));
                
                                    builder.CloseComponent();
                                }

                                // The region block list mirrors the language one: a flag gating a
                                // multi-select bound to a string array.
                                builder.OpenComponent<CheckBoxFor<bool>>(463);
                                builder.AddComponentParameter(464, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiSpamPolicy.EnableRegionBlockList));
                                builder.AddComponentParameter(465, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(466, nameof(CheckBoxFor<bool>.Value), Model.AntiSpamPolicy.EnableRegionBlockList);
                                builder.AddComponentParameter(467, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiSpamPolicy.EnableRegionBlockList = value));
                                builder.CloseComponent();

                                if (Model.AntiSpamPolicy.EnableRegionBlockList)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<string[]>>(468);
                                    builder.AddComponentParameter(469, nameof(EditorWithLabelFor<string[]>.For), (Expression<Func<string[]>>)(() => Model.AntiSpamPolicy.RegionBlockList));

                                    builder.AddAttribute(470, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<Select2<Select2Item, string>>(471);
                                        // Region options come from `_antiSpamRegionCodeItems`,
                                        // kept separate from the language items.
                                        builder.AddComponentParameter(472, nameof(Select2<Select2Item, string>.Items), _antiSpamRegionCodeItems);
                                        builder.AddComponentParameter(473, nameof(Select2<Select2Item, string>.Multiple), true);
                                        builder.AddComponentParameter(474, nameof(Select2<Select2Item, string>.AllowClear), true);
                                        builder.AddComponentParameter(475, nameof(Select2<Select2Item, string>.PlaceHolder), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "PlaceHolder.AntiSpamRegionBlockList"));
                                        builder.AddComponentParameter(476, nameof(Select2<Select2Item, string>.SelectedValues), Model.AntiSpamPolicy.RegionBlockList);
                                        builder.AddComponentParameter(477, nameof(Select2<Select2Item, string>.SelectedValuesChanged), EventCallback.Factory.Create<string[]>(this, value => Model.AntiSpamPolicy.RegionBlockList = value));
                                        builder.CloseComponent();
                                    }));
                
                                    builder.CloseComponent();
                                }

                                // The test-mode action dropdown always shows in this panel; only
                                // its BccToRecipients value gates an extra field.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamTestModeActionUi>>(478);
                                builder.AddComponentParameter(479, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamTestModeActionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamTestModeActionUi>>)(() => Model.AntiSpamPolicy.TestModeAction));

                                builder.AddAttribute(480, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamTestModeActionUi>>(481);
                                    builder.AddComponentParameter(482, nameof(Dropdown<Microsoft365SecurityAntiSpamTestModeActionUi>.Items), AntiSpamTestModeActionDropdownItems);
                                    builder.AddComponentParameter(483, nameof(Dropdown<Microsoft365SecurityAntiSpamTestModeActionUi>.SelectedKey), Model.AntiSpamPolicy.TestModeAction);
                                    builder.AddComponentParameter(484, nameof(Dropdown<Microsoft365SecurityAntiSpamTestModeActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamTestModeActionUi>(this, value => Model.AntiSpamPolicy.TestModeAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // Example: TestModeAction BccToRecipients shows a recipient
                                // address box; any other action hides it but leaves
                                // TestModeBccToRecipients in Model.
                                if (Model.AntiSpamPolicy.TestModeAction == Microsoft365SecurityAntiSpamTestModeActionUi.BccToRecipients)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<string>>(485);
                                    builder.AddComponentParameter(486, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiSpamPolicy.TestModeBccToRecipients));

                                    builder.AddAttribute(487, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        // The mail icon wrapper marks the BCC field as an address,
                                        // like the other address inputs.
                                        builder.OpenComponent<TrailingIconWrapper>(488);
                                        builder.AddComponentParameter(489, nameof(TrailingIconWrapper.IconClass), I.Class(IconUi.Mail, IconSize.One));

                                        builder.AddAttribute(490, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<TextInput<string>>(491);
                                            builder.AddComponentParameter(492, nameof(TextInput<string>.Value), Model.AntiSpamPolicy.TestModeBccToRecipients);
                                            builder.AddComponentParameter(493, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiSpamPolicy.TestModeBccToRecipients = value));
                                            builder.CloseComponent();
                                        }));

                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }
                            }));

                            // This closes the bulk threshold and options Panel; the actions Panel
                            // below is its sibling inside the anti-spam Panel.
                            builder.CloseComponent();

                            // Whitespace text node between the two nested anti-spam panels.
                            builder.AddMarkupContent(494, "\r\n\r\n                    ");

                            // The actions panel holds the five action dropdowns, their quarantine
                            // tags, the derived extra-value fields, the retention period and the
                            // ZAP and safety-tip checkboxes.
                            builder.OpenComponent<Panel>(495);
                            builder.AddComponentParameter(496, nameof(Panel.Title), LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Section_SpamFilteringSettings_AntiSpamPolicy_Actions"));

                            builder.AddAttribute(497, nameof(Panel.ChildContent), (RenderFragment)(builder =>
                            {
                                // SpamAction takes part in three places: its own quarantine tag
                                // check and two of the three derived-field flags, plus the
                                // redirect flag.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamSpamActionUi>>(498);
                                builder.AddComponentParameter(499, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamSpamActionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamSpamActionUi>>)(() => Model.AntiSpamPolicy.SpamAction));

                                builder.AddAttribute(500, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamSpamActionUi>>(501);
                                    builder.AddComponentParameter(502, nameof(Dropdown<Microsoft365SecurityAntiSpamSpamActionUi>.Items), AntiSpamSpamActionDropdownItems);
                                    builder.AddComponentParameter(503, nameof(Dropdown<Microsoft365SecurityAntiSpamSpamActionUi>.SelectedKey), Model.AntiSpamPolicy.SpamAction);
                                    builder.AddComponentParameter(504, nameof(Dropdown<Microsoft365SecurityAntiSpamSpamActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamSpamActionUi>(this, value => Model.AntiSpamPolicy.SpamAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // This shows the spam quarantine tag only while SpamAction is
                                // Quarantine.
                                if (Model.AntiSpamPolicy.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.Quarantine)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(505);
                                    builder.AddComponentParameter(506, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiSpamPolicy.SpamQuarantineTag));

                                    builder.AddAttribute(507, "ChildContent", (RenderFragment)(builder =>
                                    {
                                    // The dropdown calls inside this fragment are not indented
                                    // further, but they still belong to the nested ChildContent
                                    // lambda.
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(508);
                                    builder.AddComponentParameter(509, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                    builder.AddComponentParameter(510, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiSpamPolicy.SpamQuarantineTag);
                                    builder.AddComponentParameter(511, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiSpamPolicy.SpamQuarantineTag = value));
                                    builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // HighConfidenceSpamAction follows the same action-then-tag
                                // pattern and also feeds all three derived flags.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>>(512);
                                builder.AddComponentParameter(513, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>>)(() => Model.AntiSpamPolicy.HighConfidenceSpamAction));

                                builder.AddAttribute(514, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>>(515);
                                    builder.AddComponentParameter(516, nameof(Dropdown<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>.Items), AntiSpamHighConfidenceSpamActionDropdownItems);
                                    builder.AddComponentParameter(517, nameof(Dropdown<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>.SelectedKey), Model.AntiSpamPolicy.HighConfidenceSpamAction);
                                    builder.AddComponentParameter(518, nameof(Dropdown<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>(this, value => Model.AntiSpamPolicy.HighConfidenceSpamAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // The tag dropdown appears only when HighConfidenceSpamAction is
                                // Quarantine.
                                if (Model.AntiSpamPolicy.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Quarantine)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(519);
                                    builder.AddComponentParameter(520, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiSpamPolicy.HighConfidenceSpamQuarantineTag));

                                    builder.AddAttribute(521, "ChildContent", (RenderFragment)(builder =>
                                    {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(522);
                                    builder.AddComponentParameter(523, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                    builder.AddComponentParameter(524, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiSpamPolicy.HighConfidenceSpamQuarantineTag);
                                    builder.AddComponentParameter(525, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiSpamPolicy.HighConfidenceSpamQuarantineTag = value));
                                    builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // PhishSpamAction follows the same pattern and feeds all three
                                // derived flags.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamPhishSpamActionUi>>(526);
                                builder.AddComponentParameter(527, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamPhishSpamActionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamPhishSpamActionUi>>)(() => Model.AntiSpamPolicy.PhishSpamAction));

                                builder.AddAttribute(528, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamPhishSpamActionUi>>(529);
                                    builder.AddComponentParameter(530, nameof(Dropdown<Microsoft365SecurityAntiSpamPhishSpamActionUi>.Items), AntiSpamPhishSpamActionDropdownItems);
                                    builder.AddComponentParameter(531, nameof(Dropdown<Microsoft365SecurityAntiSpamPhishSpamActionUi>.SelectedKey), Model.AntiSpamPolicy.PhishSpamAction);
                                    builder.AddComponentParameter(532, nameof(Dropdown<Microsoft365SecurityAntiSpamPhishSpamActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamPhishSpamActionUi>(this, value => Model.AntiSpamPolicy.PhishSpamAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // This shows PhishQuarantineTag only while PhishSpamAction is
                                // Quarantine.
                                if (Model.AntiSpamPolicy.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.Quarantine)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(533);
                                    builder.AddComponentParameter(534, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiSpamPolicy.PhishQuarantineTag));

                                    builder.AddAttribute(535, "ChildContent", (RenderFragment)(builder =>
                                    {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(536);
                                    builder.AddComponentParameter(537, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                    builder.AddComponentParameter(538, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiSpamPolicy.PhishQuarantineTag);
                                    builder.AddComponentParameter(539, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiSpamPolicy.PhishQuarantineTag = value));
                                    builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // HighConfidencePhishAction has its own quarantine tag check but
                                // feeds only the redirect flag, not the X-header or subject flags.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>>(540);
                                builder.AddComponentParameter(541, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>>)(() => Model.AntiSpamPolicy.HighConfidencePhishAction));

                                builder.AddAttribute(542, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>>(543);
                                    builder.AddComponentParameter(544, nameof(Dropdown<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>.Items), AntiSpamHighConfidencePhishActionDropdownItems);
                                    builder.AddComponentParameter(545, nameof(Dropdown<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>.SelectedKey), Model.AntiSpamPolicy.HighConfidencePhishAction);
                                    builder.AddComponentParameter(546, nameof(Dropdown<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>(this, value => Model.AntiSpamPolicy.HighConfidencePhishAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // The tag dropdown for high-confidence phish shows only when that
                                // action is Quarantine.
                                if (Model.AntiSpamPolicy.HighConfidencePhishAction == Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Quarantine)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(547);
                                    builder.AddComponentParameter(548, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiSpamPolicy.HighConfidencePhishQuarantineTag));

                                    builder.AddAttribute(549, "ChildContent", (RenderFragment)(builder =>
                                    {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(550);
                                    builder.AddComponentParameter(551, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                    builder.AddComponentParameter(552, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiSpamPolicy.HighConfidencePhishQuarantineTag);
                                    builder.AddComponentParameter(553, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiSpamPolicy.HighConfidencePhishQuarantineTag = value));
                                    builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // BulkSpamAction is the last action dropdown and feeds all three
                                // derived flags.
                                builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityAntiSpamBulkSpamActionUi>>(554);
                                builder.AddComponentParameter(555, nameof(EditorWithLabelFor<Microsoft365SecurityAntiSpamBulkSpamActionUi>.For), (Expression<Func<Microsoft365SecurityAntiSpamBulkSpamActionUi>>)(() => Model.AntiSpamPolicy.BulkSpamAction));

                                builder.AddAttribute(556, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityAntiSpamBulkSpamActionUi>>(557);
                                    builder.AddComponentParameter(558, nameof(Dropdown<Microsoft365SecurityAntiSpamBulkSpamActionUi>.Items), AntiSpamBulkSpamActionDropdownItems);
                                    builder.AddComponentParameter(559, nameof(Dropdown<Microsoft365SecurityAntiSpamBulkSpamActionUi>.SelectedKey), Model.AntiSpamPolicy.BulkSpamAction);
                                    builder.AddComponentParameter(560, nameof(Dropdown<Microsoft365SecurityAntiSpamBulkSpamActionUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityAntiSpamBulkSpamActionUi>(this, value => Model.AntiSpamPolicy.BulkSpamAction = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                // This shows BulkQuarantineTag only while BulkSpamAction is
                                // Quarantine.
                                if (Model.AntiSpamPolicy.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.Quarantine)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>>(561);
                                    builder.AddComponentParameter(562, nameof(EditorWithLabelFor<Microsoft365SecurityQuarantineTagUi>.For), (Expression<Func<Microsoft365SecurityQuarantineTagUi>>)(() => Model.AntiSpamPolicy.BulkQuarantineTag));

                                    builder.AddAttribute(563, "ChildContent", (RenderFragment)(builder =>
                                    {
                                    builder.OpenComponent<Dropdown<Microsoft365SecurityQuarantineTagUi>>(564);
                                    builder.AddComponentParameter(565, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.Items), QuarantineTagDropdownItems);
                                    builder.AddComponentParameter(566, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKey), Model.AntiSpamPolicy.BulkQuarantineTag);
                                    builder.AddComponentParameter(567, nameof(Dropdown<Microsoft365SecurityQuarantineTagUi>.SelectedKeyChanged), EventCallback.Factory.Create<Microsoft365SecurityQuarantineTagUi>(this, value => Model.AntiSpamPolicy.BulkQuarantineTag = value));
                                    builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // These flags are computed once per render of this fragment. This
                                // one is true if any of SpamAction, HighConfidenceSpamAction,
                                // PhishSpamAction or BulkSpamAction is AddXHeader. Example: only
                                // BulkSpamAction AddXHeader makes it true and shows the X-header
                                // value field.
                                var spamModificationActionsSelected = Model.AntiSpamPolicy.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.AddXHeader
                                    || Model.AntiSpamPolicy.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.AddXHeader
                                    || Model.AntiSpamPolicy.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.AddXHeader
                                    || Model.AntiSpamPolicy.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.AddXHeader;
                                // This flag checks the same four actions for ModifySubject.
                                // Example: SpamAction ModifySubject and BulkSpamAction AddXHeader
                                // make both this and the X-header flag true, so both text fields
                                // show.
                                var spamModificationActionsSelected2 = Model.AntiSpamPolicy.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.ModifySubject
                                    || Model.AntiSpamPolicy.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.ModifySubject
                                    || Model.AntiSpamPolicy.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.ModifySubject
                                    || Model.AntiSpamPolicy.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.ModifySubject;
                                // The redirect flag checks five actions, adding
                                // HighConfidencePhishAction. Example: only
                                // HighConfidencePhishAction set to RedirectToDifferentEmailAddress
                                // still shows the redirect recipients field.
                                var spamModificationActionsSelected3 = Model.AntiSpamPolicy.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.RedirectToDifferentEmailAddress
                                    || Model.AntiSpamPolicy.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.RedirectToDifferentEmailAddress
                                    || Model.AntiSpamPolicy.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.RedirectToDifferentEmailAddress
                                    || Model.AntiSpamPolicy.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.RedirectToDifferentEmailAddress
                                    || Model.AntiSpamPolicy.HighConfidencePhishAction == Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.RedirectToDifferentEmailAddress;

                                // AddXHeaderValue is one shared field, whichever action chose
                                // AddXHeader. Several actions choosing it still show a single box.
                                if (spamModificationActionsSelected)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<string>>(568);
                                    builder.AddComponentParameter(569, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiSpamPolicy.AddXHeaderValue));

                                    builder.AddAttribute(570, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<TextInput<string>>(571);
                                        builder.AddComponentParameter(572, nameof(TextInput<string>.Value), Model.AntiSpamPolicy.AddXHeaderValue);
                                        builder.AddComponentParameter(573, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiSpamPolicy.AddXHeaderValue = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // ModifySubjectValue is shared the same way. Changing the last
                                // ModifySubject action to something else hides the box without
                                // clearing its text.
                                if (spamModificationActionsSelected2)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<string>>(574);
                                    builder.AddComponentParameter(575, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiSpamPolicy.ModifySubjectValue));

                                    builder.AddAttribute(576, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<TextInput<string>>(577);
                                        builder.AddComponentParameter(578, nameof(TextInput<string>.Value), Model.AntiSpamPolicy.ModifySubjectValue);
                                        builder.AddComponentParameter(579, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiSpamPolicy.ModifySubjectValue = value));
                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // RedirectToRecipients is a single string shown with a mail icon;
                                // how several addresses are written in it is not enforced here.
                                if (spamModificationActionsSelected3)
                                {
                                    builder.OpenComponent<EditorWithLabelFor<string>>(580);
                                    builder.AddComponentParameter(581, nameof(EditorWithLabelFor<string>.For), (Expression<Func<string>>)(() => Model.AntiSpamPolicy.RedirectToRecipients));

                                    builder.AddAttribute(582, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<TrailingIconWrapper>(583);
                                        builder.AddComponentParameter(584, nameof(TrailingIconWrapper.IconClass), I.Class(IconUi.Mail, IconSize.One));

                                        builder.AddAttribute(585, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<TextInput<string>>(586);
                                            builder.AddComponentParameter(587, nameof(TextInput<string>.Value), Model.AntiSpamPolicy.RedirectToRecipients);
                                            builder.AddComponentParameter(588, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => Model.AntiSpamPolicy.RedirectToRecipients = value));
                                            builder.CloseComponent();
                                        }));

                                        builder.CloseComponent();
                                    }));

                                    builder.CloseComponent();
                                }

                                // The quarantine retention period is always shown in the actions
                                // panel, independent of which actions chose Quarantine.
                                builder.OpenComponent<EditorWithLabelFor<int>>(589);
                                builder.AddComponentParameter(590, nameof(EditorWithLabelFor<int>.For), (Expression<Func<int>>)(() => Model.AntiSpamPolicy.QuarantineRetentionPeriod));

                                builder.AddAttribute(591, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<NumberInput<int>>(592);
                                    // Passes 1 and 30 as the bounds for QuarantineRetentionPeriod;
                                    // enforcing them is up to NumberInput.
                                    builder.AddComponentParameter(593, nameof(NumberInput<int>.Min), 1);
                                    builder.AddComponentParameter(594, nameof(NumberInput<int>.Max), 30);
                                    builder.AddComponentParameter(595, nameof(NumberInput<int>.Value), Model.AntiSpamPolicy.QuarantineRetentionPeriod);
                                    builder.AddComponentParameter(596, nameof(NumberInput<int>.ValueChanged), EventCallback.Factory.Create<int>(this, value => Model.AntiSpamPolicy.QuarantineRetentionPeriod = value));
                                    builder.CloseComponent();
                                }));

                                builder.CloseComponent();

                                builder.AddMarkupContent(597, "\r\n\r\n                        ");

                                // SpamZapEnabled and PhishZapEnabled are plain unconditional
                                // checkboxes, separate from the anti-malware ZapEnabled flag.
                                builder.OpenComponent<CheckBoxFor<bool>>(598);
                                builder.AddComponentParameter(599, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiSpamPolicy.SpamZapEnabled));
                                builder.AddComponentParameter(600, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(601, nameof(CheckBoxFor<bool>.Value), Model.AntiSpamPolicy.SpamZapEnabled);
                                builder.AddComponentParameter(602, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiSpamPolicy.SpamZapEnabled = value));
                                builder.CloseComponent();

                                builder.AddMarkupContent(603, "\r\n\r\n                        ");

                                builder.OpenComponent<CheckBoxFor<bool>>(604);
                                builder.AddComponentParameter(605, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiSpamPolicy.PhishZapEnabled));
                                builder.AddComponentParameter(606, nameof(CheckBoxFor<bool>.ClassList), "mb-4");
                                builder.AddComponentParameter(607, nameof(CheckBoxFor<bool>.Value), Model.AntiSpamPolicy.PhishZapEnabled);
                                builder.AddComponentParameter(608, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiSpamPolicy.PhishZapEnabled = value));
                                builder.CloseComponent();
                        
                                builder.AddMarkupContent(609, "\r\n\r\n                        ");

                                // InlineSafetyTipsEnabled, like EnableViaTag, is passed no
                                // ClassList.
                                builder.OpenComponent<CheckBoxFor<bool>>(610);
                                builder.AddComponentParameter(611, nameof(CheckBoxFor<bool>.For), (Expression<Func<bool>>)(() => Model.AntiSpamPolicy.InlineSafetyTipsEnabled));
                                builder.AddComponentParameter(612, nameof(CheckBoxFor<bool>.Value), Model.AntiSpamPolicy.InlineSafetyTipsEnabled);
                                builder.AddComponentParameter(613, nameof(CheckBoxFor<bool>.ValueChanged), EventCallback.Factory.Create<bool>(this, value => Model.AntiSpamPolicy.InlineSafetyTipsEnabled = value));
                                builder.CloseComponent();
                            }));

                            // This closes the actions Panel first; the next close ends the
                            // anti-spam Panel.
                            builder.CloseComponent();
                        }));

                        // This closes the anti-spam Panel, the last sub-policy panel in the spam
                        // body.
                        builder.CloseComponent();
                    }
                }));

                // This closes the spam CollapsedPanel; every OpenComponent in the method is
                // matched by this point, so the fragment leaves the builder balanced.
                builder.CloseComponent();
            };
        }

        #endregion
    }
}
