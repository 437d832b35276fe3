/*
 * Shows four identity-protection rules as one form and writes every edit straight into the Model
 * object that the parent passed in. When the component initialises, OnInitializedAsync fetches the
 * global administrators for OrgItemId, turns them into dropdown items, sets _isLoaded and then
 * invokes OnLoaded. Until _isLoaded is set, BuildRenderTree shows only a spinner. After that, each
 * render reads Model to decide which sub-fields appear. Every change callback has this component
 * as its receiver, so a change sets one Model property and then re-renders this panel with the new
 * visibility. The parent shares Model by reference and can read the new values, but these
 * callbacks do not re-render the parent.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components
{
    /// <summary>
    /// Edits the identity-protection part of AzureSecuritySettingsUi in place. There are four
    /// rules, each with an on switch, an all-or-selected-locations scope, and excluded global
    /// administrators. Every change writes straight into Model, and no copy is kept for cancelling.
    /// Render sequence numbers must stay unique and fixed per call site so Blazor can diff renders
    /// correctly.
    /// </summary>
    public class IdentityProtectionSettings : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Builds the whole panel on every render. Its output depends only on _isLoaded, ReadOnly,
        /// UserId, Model, the localizer and _globalAdministratorItems, so a change to any of them
        /// shows on the next render. The four rule sections repeat one layout and differ only in
        /// the Model properties they bind, the label ids a to d and their sequence numbers. The
        /// fieldset takes 0 and 1, the sections take 2 to 47, 48 to 93, 94 to 139 and 140 to 185,
        /// and the spinner takes 186 to 190. A new field needs numbers that are not used anywhere
        /// else in this method.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Nothing editable is shown until OnInitializedAsync has finished. This keeps the
            // exclusion dropdowns from rendering before their items exist.
            if (_isLoaded)
            {
                // The fieldset wraps all four sections and is closed only at the end of the loaded
                // branch, so the disabled attribute below covers every rule at once.
                __builder.OpenElement(0, "fieldset");
                // A null value leaves the attribute off entirely, so the fieldset is only disabled
                // when ReadOnly is true. A disabled fieldset disables the native form controls
                // inside it. Controls that do not render native inputs may still accept clicks.
                __builder.AddAttribute(1, "disabled", ReadOnly ? "disabled" : null);
                // Wrapper for the first rule's on switch. Within the loaded branch it renders
                // whatever the switch's value, so the rule can be turned on from any state.
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "asec-checkbox-field");
                // Binds the first rule's on switch. Value supplies the current bool, ValueChanged
                // writes the new one back, and For points at the same Model property. All three
                // must name the same member, or the checkbox would show one property while
                // updating another.
                __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<global::System.Boolean>>(4);
                __builder.AddComponentParameter(5, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.Boolean>>)(() => Model.IdentityProtectionLowRiskySignInRequireMfaEnabled));
                __builder.AddComponentParameter(6, "ShowLabel", true);
                __builder.AddComponentParameter(7, "Value", Model.IdentityProtectionLowRiskySignInRequireMfaEnabled);
                // The receiver passed to the factory is this component, so after the setter runs
                // Blazor re-renders this panel and the if below is evaluated again. For example,
                // ticking the box turns the property from false to true, and the next render adds
                // the scope, locations and exclusion fields under sequence numbers 9 to 47. The
                // last argument to CreateInferredEventCallback is the current value and serves
                // only to fix the callback's value type.
                __builder.AddComponentParameter(8, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskySignInRequireMfaEnabled = __value, Model.IdentityProtectionLowRiskySignInRequireMfaEnabled)));
                __builder.CloseComponent();
                // Closes the checkbox wrapper before the conditional block, so the sub-fields
                // become siblings that follow it rather than children inside it.
                __builder.CloseElement();
                // The scope and exclusion fields appear only while the rule is on. Turning the
                // rule off hides them but leaves their values in Model, so they reappear unchanged
                // when it is turned back on.
                if (Model.IdentityProtectionLowRiskySignInRequireMfaEnabled)
                {
                    // Indents the scope editor under its checkbox. All three sub-field wrappers of
                    // a section use this same class.
                    __builder.OpenElement(9, "div");
                    __builder.AddAttribute(10, "class", "asec-field asec-field--indent");
                    // Labelled wrapper for the scope field. It receives only the For expression, a
                    // class and its child content. The hint and the radio group inside it come
                    // from the fragment given below.
                    __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>(11);
                    __builder.AddComponentParameter(12, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>)(() => Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType));
                    // Only the scope editors get the mb-0 class. The exclusions editors get a
                    // ForAttr id instead.
                    __builder.AddComponentParameter(13, "Class", "mb-0");
                    // The fragment is a lambda that runs whenever the editor renders its child
                    // content. It therefore reads Model and the localized text at that moment, not
                    // when this render began.
                    __builder.AddComponentParameter(14, "ChildContent", new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenElement(15, "p");
                        __builder2.AddAttribute(16, "class", "asec-field-hint");
                        // All four rules show the same help text key.
                        __builder2.AddContent(17, this.Localize("IdentityProtectionSettings_HelpText"));
                        __builder2.CloseElement();
                        // Only whitespace between the hint and the radio group.
                        __builder2.AddMarkupContent(18, "\r\n                    ");
                        // Radio group with one option per dictionary entry, All first and then
                        // Selected. Picking an option writes the enum value into the first rule's
                        // include type.
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Radio<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>(19);
                        // The property builds a new SortedDictionary on each read, so every render
                        // hands the radio group a fresh instance, and Blazor cannot treat this
                        // parameter as unchanged between renders.
                        __builder2.AddComponentParameter(20, "Items", IdentityProtectionIncludeUsersTypesDictionary);
                        __builder2.AddComponentParameter(21, "Inline", false);
                        __builder2.AddComponentParameter(22, "Class", "asec-radio-group");
                        __builder2.AddComponentParameter(23, "SelectedItem", Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType);
                        // Because the receiver is this component, the choice is written into Model
                        // and then this panel re-renders. That re-render is what makes the
                        // locations picker below appear or disappear right after a click.
                        __builder2.AddComponentParameter(24, "SelectedItemChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType = __value, Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType)));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseComponent();
                    // Closes the scope editor and its wrapper before the optional locations block,
                    // so the picker sits after the scope field as a sibling, not inside its label
                    // wrapper.
                    __builder.CloseElement();
                    // The locations picker appears only for the Selected scope. Switching back to
                    // All keeps the chosen locations in Model rather than clearing them.
                    if (Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType == TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi.Selected)
                    {
                        // Wrapper for the first rule's locations picker. It renders only while the
                        // rule is on and its scope is Selected, so sequence numbers 25 to 30 are
                        // absent from every other render.
                        __builder.OpenElement(25, "div");
                        __builder.AddAttribute(26, "class", "asec-field asec-field--indent");
                        // The picker works with location ids as an int array, unlike the exclusion
                        // fields, which use string object ids.
                        __builder.OpenComponent<LocationsPicker>(27);
                        // The picker receives the user id, not the organisation id.
                        __builder.AddComponentParameter(28, "UserId", (global::System.Object)(UserId));
                        // Passes the array currently stored in Model, so the picker's shown
                        // selection comes from Model on each render.
                        __builder.AddComponentParameter(29, "SelectedValues", (global::System.Object)(Model.IdentityProtectionLowRiskySignInRequireMfaSelectedLocations));
                        // The picker's new array is stored as it arrives, without a copy, so Model
                        // and the picker may afterwards refer to the same array instance. The
                        // exclusion fields below convert and copy instead.
                        __builder.AddComponentParameter(30, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskySignInRequireMfaSelectedLocations = __value, Model.IdentityProtectionLowRiskySignInRequireMfaSelectedLocations))));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    // Exclusions wrapper. It renders whenever the rule is on, whichever scope is
                    // chosen, so the exclusions can be edited under both All and Selected.
                    __builder.OpenElement(31, "div");
                    __builder.AddAttribute(32, "class", "asec-field asec-field--indent");
                    // Labelled wrapper typed to string[], matching the Model property that its For
                    // expression names.
                    __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<global::System.String[]>>(33);
                    __builder.AddComponentParameter(34, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String[]>>)(() => Model.IdentityProtectionLowRiskySignInRequireMfaExcludeUsers));
                    __builder.AddComponentParameter(35, "ForAttr", "asec-ip-a-exclude");
                    __builder.AddComponentParameter(36, "ChildContent", new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        // Multi-select over _globalAdministratorItems. The values it reports are
                        // the Azure object ids set in OnInitializedAsync, and those ids are what
                        // the exclude array stores. The display text is only shown to the user.
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.String>>(37);
                        __builder2.AddComponentParameter(38, "Id", (global::System.Object)("asec-ip-a-exclude"));
                        __builder2.AddComponentParameter(39, "Class", (global::System.Object)("styled-as-input"));
                        // All four exclusion dropdowns share one item array, so they always offer
                        // the same administrators.
                        __builder2.AddComponentParameter(40, "Items", (global::System.Object)(_globalAdministratorItems));
                        // Multiple is on, so a selection is a list, and the change handler below
                        // takes an IReadOnlyList to match.
                        __builder2.AddComponentParameter(41, "Multiple", (global::System.Object)(true));
                        __builder2.AddComponentParameter(42, "ShowSearch", (global::System.Object)(true));
                        __builder2.AddComponentParameter(43, "ShowTags", (global::System.Object)(true));
                        __builder2.AddComponentParameter(44, "ShowTagsBelow", (global::System.Object)(true));
                        // The ids given to the label editor and to the dropdown must stay equal so
                        // the label points at the dropdown. Each rule uses its own id so labels do
                        // not collide.
                        __builder2.AddComponentParameter(45, "SelectedValues", (global::System.Object)(Model.IdentityProtectionLowRiskySignInRequireMfaExcludeUsers));
                        // An explicit lambda is needed here instead of an inferred callback,
                        // because the dropdown reports IReadOnlyList<string> while the Model
                        // property is string[]. Removing every tag gives an empty list, which
                        // becomes an empty array rather than null.
                        __builder2.AddComponentParameter(46, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IReadOnlyList<global::System.String>>(this, (global::System.Collections.Generic.IReadOnlyList<global::System.String> v) =>
                        {
                            // The selection list is copied into a new array, so Model never holds
                            // the dropdown's own list instance.
                            Model.IdentityProtectionLowRiskySignInRequireMfaExcludeUsers = v.ToArray();
                        }
                        )));
                        // Shown when no administrator is excluded.
                        __builder2.AddComponentParameter(47, "DefaultLabel", (global::System.Object)(L["PlaceHolder.GlobalAdministrators"].Value));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseComponent();
                    // End of the first rule's sub-fields. The second section's checkbox wrapper
                    // follows directly inside the fieldset.
                    __builder.CloseElement();
                }
                // Second rule, the password change for low-risk users. It follows the same
                // pattern: checkbox, then scope, optional locations and exclusions while enabled.
                __builder.OpenElement(48, "div");
                __builder.AddAttribute(49, "class", "asec-checkbox-field");
                // Second rule's on switch, with sequence numbers 50 to 54. For, Value and
                // ValueChanged all bind the PwChange Enabled property.
                __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<global::System.Boolean>>(50);
                __builder.AddComponentParameter(51, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.Boolean>>)(() => Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled));
                __builder.AddComponentParameter(52, "ShowLabel", true);
                __builder.AddComponentParameter(53, "Value", Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled);
                // Follows the same re-render path as the first checkbox. Ticking it sets the
                // property and re-renders this panel, and the block numbered 55 to 93 appears
                // below.
                __builder.AddComponentParameter(54, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled = __value, Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled)));
                __builder.CloseComponent();
                __builder.CloseElement();
                // Same rule as the first section: sub-fields only while enabled, and hidden values
                // kept in Model.
                if (Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled)
                {
                    // The second rule's sub-fields take sequence numbers 55 to 93. When the first
                    // rule is off, its numbers 9 to 47 are simply absent and this block keeps its
                    // own numbers, so Blazor still matches it to the same block from the previous
                    // render.
                    __builder.OpenElement(55, "div");
                    __builder.AddAttribute(56, "class", "asec-field asec-field--indent");
                    __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>(57);
                    __builder.AddComponentParameter(58, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>)(() => Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType));
                    __builder.AddComponentParameter(59, "Class", "mb-0");
                    __builder.AddComponentParameter(60, "ChildContent", new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenElement(61, "p");
                        __builder2.AddAttribute(62, "class", "asec-field-hint");
                        __builder2.AddContent(63, this.Localize("IdentityProtectionSettings_HelpText"));
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(64, "\r\n                    ");
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Radio<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>(65);
                        // Gets the same freshly built dictionary as the first section. All four
                        // radio groups show the same labels, but each one binds its own include
                        // type.
                        __builder2.AddComponentParameter(66, "Items", IdentityProtectionIncludeUsersTypesDictionary);
                        __builder2.AddComponentParameter(67, "Inline", false);
                        __builder2.AddComponentParameter(68, "Class", "asec-radio-group");
                        __builder2.AddComponentParameter(69, "SelectedItem", Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType);
                        // Writes only the second rule's include type, so the four rules keep
                        // independent scopes.
                        __builder2.AddComponentParameter(70, "SelectedItemChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType = __value, Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType)));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    // Locations only for the Selected scope. Stored locations survive a switch to
                    // All.
                    if (Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType == TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi.Selected)
                    {
                        __builder.OpenElement(71, "div");
                        __builder.AddAttribute(72, "class", "asec-field asec-field--indent");
                        // Second rule's locations picker, inside the block numbered 71 to 76. It
                        // gets the same UserId as the other three pickers.
                        __builder.OpenComponent<LocationsPicker>(73);
                        __builder.AddComponentParameter(74, "UserId", (global::System.Object)(UserId));
                        __builder.AddComponentParameter(75, "SelectedValues", (global::System.Object)(Model.IdentityProtectionLowRiskyUserRequirePwChangeSelectedLocations));
                        // Stores the picker's array directly, as in the first section.
                        __builder.AddComponentParameter(76, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskyUserRequirePwChangeSelectedLocations = __value, Model.IdentityProtectionLowRiskyUserRequirePwChangeSelectedLocations))));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(77, "div");
                    __builder.AddAttribute(78, "class", "asec-field asec-field--indent");
                    __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<global::System.String[]>>(79);
                    __builder.AddComponentParameter(80, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String[]>>)(() => Model.IdentityProtectionLowRiskyUserRequirePwChangeExcludeUsers));
                    __builder.AddComponentParameter(81, "ForAttr", "asec-ip-b-exclude");
                    __builder.AddComponentParameter(82, "ChildContent", new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.String>>(83);
                        __builder2.AddComponentParameter(84, "Id", (global::System.Object)("asec-ip-b-exclude"));
                        __builder2.AddComponentParameter(85, "Class", (global::System.Object)("styled-as-input"));
                        // The same shared array as the other sections. Excluding an administrator
                        // here changes only this rule's exclude array, and that administrator
                        // stays on offer in the other three dropdowns.
                        __builder2.AddComponentParameter(86, "Items", (global::System.Object)(_globalAdministratorItems));
                        __builder2.AddComponentParameter(87, "Multiple", (global::System.Object)(true));
                        __builder2.AddComponentParameter(88, "ShowSearch", (global::System.Object)(true));
                        __builder2.AddComponentParameter(89, "ShowTags", (global::System.Object)(true));
                        __builder2.AddComponentParameter(90, "ShowTagsBelow", (global::System.Object)(true));
                        __builder2.AddComponentParameter(91, "SelectedValues", (global::System.Object)(Model.IdentityProtectionLowRiskyUserRequirePwChangeExcludeUsers));
                        // Replaces only the second rule's exclude array. Choices made in one
                        // section leave the other sections' exclusions untouched.
                        __builder2.AddComponentParameter(92, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IReadOnlyList<global::System.String>>(this, (global::System.Collections.Generic.IReadOnlyList<global::System.String> v) =>
                        {
                            // Copied into a new array, as in the first section.
                            Model.IdentityProtectionLowRiskyUserRequirePwChangeExcludeUsers = v.ToArray();
                        }
                        )));
                        // Placeholder for the second exclusions dropdown. All four sections look
                        // up the same key.
                        __builder2.AddComponentParameter(93, "DefaultLabel", (global::System.Object)(L["PlaceHolder.GlobalAdministrators"].Value));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
                // Third rule, blocking medium- and high-risk sign-ins, built like the sections
                // above.
                __builder.OpenElement(94, "div");
                __builder.AddAttribute(95, "class", "asec-checkbox-field");
                // Third rule's on switch, with sequence numbers 96 to 100.
                __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<global::System.Boolean>>(96);
                __builder.AddComponentParameter(97, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.Boolean>>)(() => Model.IdentityProtectionMedHighRiskySignInBlockEnabled));
                __builder.AddComponentParameter(98, "ShowLabel", true);
                __builder.AddComponentParameter(99, "Value", Model.IdentityProtectionMedHighRiskySignInBlockEnabled);
                __builder.AddComponentParameter(100, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskySignInBlockEnabled = __value, Model.IdentityProtectionMedHighRiskySignInBlockEnabled)));
                __builder.CloseComponent();
                __builder.CloseElement();
                // This flag alone decides whether the third rule's sub-fields render. Its scope
                // value is checked separately further down to decide on the locations picker.
                if (Model.IdentityProtectionMedHighRiskySignInBlockEnabled)
                {
                    __builder.OpenElement(101, "div");
                    __builder.AddAttribute(102, "class", "asec-field asec-field--indent");
                    // Scope editor for the third rule. With its wrapper and child content it uses
                    // numbers 101 to 116.
                    __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>(103);
                    __builder.AddComponentParameter(104, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>)(() => Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType));
                    __builder.AddComponentParameter(105, "Class", "mb-0");
                    __builder.AddComponentParameter(106, "ChildContent", new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenElement(107, "p");
                        __builder2.AddAttribute(108, "class", "asec-field-hint");
                        __builder2.AddContent(109, this.Localize("IdentityProtectionSettings_HelpText"));
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(110, "\r\n                    ");
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Radio<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>(111);
                        // A fresh dictionary again, built once more on this read.
                        __builder2.AddComponentParameter(112, "Items", IdentityProtectionIncludeUsersTypesDictionary);
                        __builder2.AddComponentParameter(113, "Inline", false);
                        __builder2.AddComponentParameter(114, "Class", "asec-radio-group");
                        __builder2.AddComponentParameter(115, "SelectedItem", Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType);
                        __builder2.AddComponentParameter(116, "SelectedItemChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType = __value, Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType)));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    // Locations only for the Selected scope. Stored locations survive a switch to
                    // All.
                    if (Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType == TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi.Selected)
                    {
                        __builder.OpenElement(117, "div");
                        __builder.AddAttribute(118, "class", "asec-field asec-field--indent");
                        __builder.OpenComponent<LocationsPicker>(119);
                        __builder.AddComponentParameter(120, "UserId", (global::System.Object)(UserId));
                        __builder.AddComponentParameter(121, "SelectedValues", (global::System.Object)(Model.IdentityProtectionMedHighRiskySignInBlockSelectedLocations));
                        // Stores the third rule's locations array directly, without a copy.
                        __builder.AddComponentParameter(122, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskySignInBlockSelectedLocations = __value, Model.IdentityProtectionMedHighRiskySignInBlockSelectedLocations))));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(123, "div");
                    __builder.AddAttribute(124, "class", "asec-field asec-field--indent");
                    __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<global::System.String[]>>(125);
                    __builder.AddComponentParameter(126, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String[]>>)(() => Model.IdentityProtectionMedHighRiskySignInBlockExcludeUsers));
                    // Id c. It must equal the dropdown Id a few lines below. The sections use a,
                    // b, c and d in order.
                    __builder.AddComponentParameter(127, "ForAttr", "asec-ip-c-exclude");
                    __builder.AddComponentParameter(128, "ChildContent", new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.String>>(129);
                        __builder2.AddComponentParameter(130, "Id", (global::System.Object)("asec-ip-c-exclude"));
                        __builder2.AddComponentParameter(131, "Class", (global::System.Object)("styled-as-input"));
                        // Shared administrator list. This section cannot render until
                        // OnInitializedAsync has finished, so the dropdown sees the initial empty
                        // array only when loading failed.
                        __builder2.AddComponentParameter(132, "Items", (global::System.Object)(_globalAdministratorItems));
                        __builder2.AddComponentParameter(133, "Multiple", (global::System.Object)(true));
                        __builder2.AddComponentParameter(134, "ShowSearch", (global::System.Object)(true));
                        __builder2.AddComponentParameter(135, "ShowTags", (global::System.Object)(true));
                        __builder2.AddComponentParameter(136, "ShowTagsBelow", (global::System.Object)(true));
                        __builder2.AddComponentParameter(137, "SelectedValues", (global::System.Object)(Model.IdentityProtectionMedHighRiskySignInBlockExcludeUsers));
                        // Copies the selection into the third rule's exclude array.
                        __builder2.AddComponentParameter(138, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IReadOnlyList<global::System.String>>(this, (global::System.Collections.Generic.IReadOnlyList<global::System.String> v) =>
                        {
                            // Copied into a new array, as in the first section.
                            Model.IdentityProtectionMedHighRiskySignInBlockExcludeUsers = v.ToArray();
                        }
                        )));
                        __builder2.AddComponentParameter(139, "DefaultLabel", (global::System.Object)(L["PlaceHolder.GlobalAdministrators"].Value));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
                // Fourth rule, blocking medium- and high-risk users, built like the sections
                // above.
                __builder.OpenElement(140, "div");
                __builder.AddAttribute(141, "class", "asec-checkbox-field");
                // Fourth rule's on switch, with sequence numbers 142 to 146.
                __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<global::System.Boolean>>(142);
                __builder.AddComponentParameter(143, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.Boolean>>)(() => Model.IdentityProtectionMedHighRiskyUserBlockEnabled));
                __builder.AddComponentParameter(144, "ShowLabel", true);
                __builder.AddComponentParameter(145, "Value", Model.IdentityProtectionMedHighRiskyUserBlockEnabled);
                __builder.AddComponentParameter(146, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskyUserBlockEnabled = __value, Model.IdentityProtectionMedHighRiskyUserBlockEnabled)));
                __builder.CloseComponent();
                __builder.CloseElement();
                // The fourth rule's sub-fields take numbers 147 to 185. Nothing else follows them
                // inside the fieldset.
                if (Model.IdentityProtectionMedHighRiskyUserBlockEnabled)
                {
                    __builder.OpenElement(147, "div");
                    __builder.AddAttribute(148, "class", "asec-field asec-field--indent");
                    __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>(149);
                    __builder.AddComponentParameter(150, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>)(() => Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType));
                    __builder.AddComponentParameter(151, "Class", "mb-0");
                    __builder.AddComponentParameter(152, "ChildContent", new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenElement(153, "p");
                        __builder2.AddAttribute(154, "class", "asec-field-hint");
                        __builder2.AddContent(155, this.Localize("IdentityProtectionSettings_HelpText"));
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(156, "\r\n                    ");
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Radio<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>>(157);
                        // Each radio group reads the property separately, so a render with all
                        // four rules on builds four dictionaries.
                        __builder2.AddComponentParameter(158, "Items", IdentityProtectionIncludeUsersTypesDictionary);
                        __builder2.AddComponentParameter(159, "Inline", false);
                        __builder2.AddComponentParameter(160, "Class", "asec-radio-group");
                        __builder2.AddComponentParameter(161, "SelectedItem", Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType);
                        __builder2.AddComponentParameter(162, "SelectedItemChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType = __value, Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType)));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    // Locations only for the Selected scope. Stored locations survive a switch to
                    // All.
                    if (Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType == TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi.Selected)
                    {
                        __builder.OpenElement(163, "div");
                        __builder.AddAttribute(164, "class", "asec-field asec-field--indent");
                        // Fourth locations picker. It gets the same UserId as the others.
                        __builder.OpenComponent<LocationsPicker>(165);
                        __builder.AddComponentParameter(166, "UserId", (global::System.Object)(UserId));
                        __builder.AddComponentParameter(167, "SelectedValues", (global::System.Object)(Model.IdentityProtectionMedHighRiskyUserBlockSelectedLocations));
                        __builder.AddComponentParameter(168, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskyUserBlockSelectedLocations = __value, Model.IdentityProtectionMedHighRiskyUserBlockSelectedLocations))));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(169, "div");
                    __builder.AddAttribute(170, "class", "asec-field asec-field--indent");
                    __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<global::System.String[]>>(171);
                    __builder.AddComponentParameter(172, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String[]>>)(() => Model.IdentityProtectionMedHighRiskyUserBlockExcludeUsers));
                    // Id d, paired with the dropdown Id below.
                    __builder.AddComponentParameter(173, "ForAttr", "asec-ip-d-exclude");
                    __builder.AddComponentParameter(174, "ChildContent", new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.String>>(175);
                        __builder2.AddComponentParameter(176, "Id", (global::System.Object)("asec-ip-d-exclude"));
                        __builder2.AddComponentParameter(177, "Class", (global::System.Object)("styled-as-input"));
                        __builder2.AddComponentParameter(178, "Items", (global::System.Object)(_globalAdministratorItems));
                        __builder2.AddComponentParameter(179, "Multiple", (global::System.Object)(true));
                        __builder2.AddComponentParameter(180, "ShowSearch", (global::System.Object)(true));
                        __builder2.AddComponentParameter(181, "ShowTags", (global::System.Object)(true));
                        __builder2.AddComponentParameter(182, "ShowTagsBelow", (global::System.Object)(true));
                        __builder2.AddComponentParameter(183, "SelectedValues", (global::System.Object)(Model.IdentityProtectionMedHighRiskyUserBlockExcludeUsers));
                        // Copies the selection into the fourth rule's exclude array. In every
                        // section, each change replaces the whole exclude array rather than
                        // editing it item by item.
                        __builder2.AddComponentParameter(184, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IReadOnlyList<global::System.String>>(this, (global::System.Collections.Generic.IReadOnlyList<global::System.String> v) =>
                        {
                            // Copied into a new array, as in the first section.
                            Model.IdentityProtectionMedHighRiskyUserBlockExcludeUsers = v.ToArray();
                        }
                        )));
                        __builder2.AddComponentParameter(185, "DefaultLabel", (global::System.Object)(L["PlaceHolder.GlobalAdministrators"].Value));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
                // Closes the fieldset opened with sequence number 0. Everything between them falls
                // under its disabled attribute.
                __builder.CloseElement();
            }
            else
            {
                // role status with polite aria-live lets screen readers announce the loading state
                // without interrupting.
                __builder.OpenElement(186, "div");
                // The loading branch uses sequence numbers 186 to 190, none shared with the loaded
                // branch. When loading finishes, Blazor therefore removes this markup and inserts
                // the form instead of patching one into the other.
                __builder.AddAttribute(187, "class", "asec-inline-loading");
                __builder.AddAttribute(188, "role", "status");
                __builder.AddAttribute(189, "aria-live", "polite");
                // Spinner with no parameters. It shows while the administrator request is in
                // flight, because Blazor renders once when OnInitializedAsync first awaits an
                // unfinished task.
                __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(190);
                __builder.CloseComponent();
                __builder.CloseElement();
            }
        }

    /// <summary>
    /// Set only in the finally block of OnInitializedAsync and never reset. Once the panel has
    /// loaded it stays loaded for the component's lifetime.
    /// </summary>
    private bool _isLoaded;

    /// <summary>
    /// A new dictionary is built on every read, so labels follow the current culture of L.
    /// SortedDictionary orders the options by the enum's underlying values, which fixes the radio
    /// order regardless of insertion order.
    /// </summary>
    private SortedDictionary<IdentityProtectionIncludeUsersTypeUi, string> IdentityProtectionIncludeUsersTypesDictionary => new()
    {
        {
            IdentityProtectionIncludeUsersTypeUi.All,
            L["IdentityProtectionIncludeUsersType.All"]
        },
        {
            IdentityProtectionIncludeUsersTypeUi.Selected,
            L["IdentityProtectionIncludeUsersType.Selected"]
        }
    };

    // ReSharper disable once MemberCanBePrivate.Global
    [Parameter, EditorRequired]
    public required AzureSecuritySettingsUi Model { get; set; }

    // ReSharper disable once MemberCanBePrivate.Global
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    // ReSharper disable once MemberCanBePrivate.Global
    [Parameter, EditorRequired]
    public int UserId { get; set; }

    /// <summary>
    /// Localizer scoped to this component's type. Its indexer supplies the radio labels and the
    /// dropdown placeholders, while the help text goes through the Localize helper instead.
    /// </summary>
    [Inject]
    private IStringLocalizer<IdentityProtectionSettings> L { get; set; } = null!;

    // ReSharper disable once MemberCanBePrivate.Global
    [Parameter]
    public EventCallback<bool> OnLoaded { get; set; }

    /// <summary>
    /// Supplies the administrator list for the organisation. It is used only during initialisation.
    /// </summary>
    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    /// <summary>
    /// Starts empty so the dropdowns have a non-null list if loading fails.
    /// </summary>
    private DropdownSelectorItem<string>[] _globalAdministratorItems = [];

    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    [Parameter]
    public bool ReadOnly { get; set; }

    /// <summary>
    /// Loads the global administrators for OrgItemId once, turns them into dropdown items, then
    /// marks the panel loaded and notifies the parent.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // The fetch and the mapping both sit inside the try, and the field is assigned only after
        // ToArray completes. A failure in either step therefore leaves _globalAdministratorItems
        // as it was, which is the empty array on first initialisation. For example, an
        // administrator with display name Ops and principal name ops-upn becomes an item labelled
        // "Ops (ops-upn)" whose value is its object id. With no principal name, the label is "Ops"
        // followed by the separating space.
        try
        {
            // OrgItemId is read only here, during initialisation. If the parent later passes a
            // different organisation, the administrator list is not refetched.
            var users = await OrganizationSharedController.GetOrganizationGlobalAdministratorUsers(OrgItemId);

            // Each administrator's Azure object id is the item value, so the exclude arrays in
            // Model hold object ids, not display text.
            _globalAdministratorItems = users
                .Select(item => new DropdownSelectorItem<string>(
                    item.AzureObjectId,
                    $"{item.DisplayName} {(string.IsNullOrEmpty(item.UserPrincipalName) ? string.Empty : $"({item.UserPrincipalName})")}"))
                .ToArray();
        }
        finally
        {
            // Runs in finally so the panel always leaves the spinner and the parent is always
            // told, even when fetching administrators throws. In that case the exclusion dropdowns
            // show an empty list, and the exception still propagates after OnLoaded has run.
            _isLoaded = true;
            // Invoking an unset callback is skipped, so the parent may leave OnLoaded unbound.
            if (OnLoaded.HasDelegate)
            {
                // Awaited, so the parent's handler finishes before base.OnInitializedAsync runs.
                // _isLoaded is already true by then, so a render the handler causes shows the
                // form. If the handler throws, its exception leaves this method in place of any
                // exception from the fetch, because an exception thrown in a finally block
                // replaces the one already in flight.
                await OnLoaded.InvokeAsync();
            }
        }

        // Runs only after the load and the notification, and only if neither threw.
        await base.OnInitializedAsync();
    }
    }
}
#pragma warning restore 1591
