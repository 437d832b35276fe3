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
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Nothing editable is shown until OnInitializedAsync has finished. This keeps the
            // exclusion dropdowns from rendering before their items exist.
            if (_isLoaded)
            {
                __builder.OpenElement(0, "fieldset");
                // A null value leaves the attribute off entirely, so the fieldset is only disabled
                // when ReadOnly is true. A disabled fieldset disables the native form controls
                // inside it. Controls that do not render native inputs may still accept clicks.
                __builder.AddAttribute(1, "disabled", ReadOnly ? "disabled" : null);
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "asec-checkbox-field");
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateCheckBoxFor_0(__builder, 4, 5,
                    () => Model.IdentityProtectionLowRiskySignInRequireMfaEnabled,
                    6, true,
                    7, Model.IdentityProtectionLowRiskySignInRequireMfaEnabled,
                    8, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskySignInRequireMfaEnabled = __value, Model.IdentityProtectionLowRiskySignInRequireMfaEnabled)));
                __builder.CloseElement();
                // The scope and exclusion fields appear only while the rule is on. Turning the
                // rule off hides them but leaves their values in Model, so they reappear unchanged
                // when it is turned back on.
                if (Model.IdentityProtectionLowRiskySignInRequireMfaEnabled)
                {
                    __builder.OpenElement(9, "div");
                    __builder.AddAttribute(10, "class", "asec-field asec-field--indent");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateEditorWithLabelFor_1(__builder, 11, 12,
                        () => Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType,
                        13, "mb-0", 14, new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenElement(15, "p");
                        __builder2.AddAttribute(16, "class", "asec-field-hint");
                        // All four rules show the same help text key.
                        __builder2.AddContent(17, this.Localize("IdentityProtectionSettings_HelpText"));
                        __builder2.CloseElement();
                        // Only whitespace between the hint and the radio group.
                        __builder2.AddMarkupContent(18, "\r\n                    ");
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateRadio_2(__builder2, 19, 20,
                            IdentityProtectionIncludeUsersTypesDictionary,
                            21, false,
                            22, "asec-radio-group", 23,
                            Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType,
                            24, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType = __value, Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType)));
                        return ;
                    }
                    ));
                    __builder.CloseElement();
                    // The locations picker appears only for the Selected scope. Switching back to
                    // All keeps the chosen locations in Model rather than clearing them.
                    if (Model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType == TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi.Selected)
                    {
                        __builder.OpenElement(25, "div");
                        __builder.AddAttribute(26, "class", "asec-field asec-field--indent");
                        __builder.OpenComponent<LocationsPicker>(27);
                        // The picker receives the user id, not the organisation id.
                        __builder.AddComponentParameter(28, "UserId", (global::System.Object)(UserId));
                        __builder.AddComponentParameter(29, "SelectedValues", (global::System.Object)(Model.IdentityProtectionLowRiskySignInRequireMfaSelectedLocations));
                        __builder.AddComponentParameter(30, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskySignInRequireMfaSelectedLocations = __value, Model.IdentityProtectionLowRiskySignInRequireMfaSelectedLocations))));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(31, "div");
                    __builder.AddAttribute(32, "class", "asec-field asec-field--indent");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateEditorWithLabelFor_3(__builder, 33, 34,
                        () => Model.IdentityProtectionLowRiskySignInRequireMfaExcludeUsers,
                        35, "asec-ip-a-exclude", 36, new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.String>>(37);
                        __builder2.AddComponentParameter(38, "Id", (global::System.Object)("asec-ip-a-exclude"));
                        __builder2.AddComponentParameter(39, "Class", (global::System.Object)("styled-as-input"));
                        // All four exclusion dropdowns share one item array, so they always offer
                        // the same administrators.
                        __builder2.AddComponentParameter(40, "Items", (global::System.Object)(_globalAdministratorItems));
                        __builder2.AddComponentParameter(41, "Multiple", (global::System.Object)(true));
                        __builder2.AddComponentParameter(42, "ShowSearch", (global::System.Object)(true));
                        __builder2.AddComponentParameter(43, "ShowTags", (global::System.Object)(true));
                        __builder2.AddComponentParameter(44, "ShowTagsBelow", (global::System.Object)(true));
                        // The ids given to the label editor and to the dropdown must stay equal so
                        // the label points at the dropdown. Each rule uses its own id so labels do
                        // not collide.
                        __builder2.AddComponentParameter(45, "SelectedValues", (global::System.Object)(Model.IdentityProtectionLowRiskySignInRequireMfaExcludeUsers));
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
                    __builder.CloseElement();
                }
                // Second rule, the password change for low-risk users. It follows the same
                // pattern: checkbox, then scope, optional locations and exclusions while enabled.
                __builder.OpenElement(48, "div");
                __builder.AddAttribute(49, "class", "asec-checkbox-field");
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateCheckBoxFor_4(__builder, 50, 51,
                    () => Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled,
                    52, true,
                    53, Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled,
                    54, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled = __value, Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled)));
                __builder.CloseElement();
                // Same rule as the first section: sub-fields only while enabled, and hidden values
                // kept in Model.
                if (Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled)
                {
                    __builder.OpenElement(55, "div");
                    __builder.AddAttribute(56, "class", "asec-field asec-field--indent");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateEditorWithLabelFor_5(__builder, 57, 58,
                        () => Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType,
                        59, "mb-0", 60, new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenElement(61, "p");
                        __builder2.AddAttribute(62, "class", "asec-field-hint");
                        __builder2.AddContent(63, this.Localize("IdentityProtectionSettings_HelpText"));
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(64, "\r\n                    ");
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateRadio_6(__builder2, 65, 66,
                            IdentityProtectionIncludeUsersTypesDictionary,
                            67, false,
                            68, "asec-radio-group", 69,
                            Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType,
                            70, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType = __value, Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType)));
                        return ;
                    }
                    ));
                    __builder.CloseElement();
                    // Locations only for the Selected scope. Stored locations survive a switch to
                    // All.
                    if (Model.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType == TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi.Selected)
                    {
                        __builder.OpenElement(71, "div");
                        __builder.AddAttribute(72, "class", "asec-field asec-field--indent");
                        __builder.OpenComponent<LocationsPicker>(73);
                        __builder.AddComponentParameter(74, "UserId", (global::System.Object)(UserId));
                        __builder.AddComponentParameter(75, "SelectedValues", (global::System.Object)(Model.IdentityProtectionLowRiskyUserRequirePwChangeSelectedLocations));
                        __builder.AddComponentParameter(76, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionLowRiskyUserRequirePwChangeSelectedLocations = __value, Model.IdentityProtectionLowRiskyUserRequirePwChangeSelectedLocations))));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(77, "div");
                    __builder.AddAttribute(78, "class", "asec-field asec-field--indent");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateEditorWithLabelFor_7(__builder, 79, 80,
                        () => Model.IdentityProtectionLowRiskyUserRequirePwChangeExcludeUsers,
                        81, "asec-ip-b-exclude", 82, new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.String>>(83);
                        __builder2.AddComponentParameter(84, "Id", (global::System.Object)("asec-ip-b-exclude"));
                        __builder2.AddComponentParameter(85, "Class", (global::System.Object)("styled-as-input"));
                        __builder2.AddComponentParameter(86, "Items", (global::System.Object)(_globalAdministratorItems));
                        __builder2.AddComponentParameter(87, "Multiple", (global::System.Object)(true));
                        __builder2.AddComponentParameter(88, "ShowSearch", (global::System.Object)(true));
                        __builder2.AddComponentParameter(89, "ShowTags", (global::System.Object)(true));
                        __builder2.AddComponentParameter(90, "ShowTagsBelow", (global::System.Object)(true));
                        __builder2.AddComponentParameter(91, "SelectedValues", (global::System.Object)(Model.IdentityProtectionLowRiskyUserRequirePwChangeExcludeUsers));
                        __builder2.AddComponentParameter(92, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IReadOnlyList<global::System.String>>(this, (global::System.Collections.Generic.IReadOnlyList<global::System.String> v) =>
                        {
                            // Copied into a new array, as in the first section.
                            Model.IdentityProtectionLowRiskyUserRequirePwChangeExcludeUsers = v.ToArray();
                        }
                        )));
                        __builder2.AddComponentParameter(93, "DefaultLabel", (global::System.Object)(L["PlaceHolder.GlobalAdministrators"].Value));
                        __builder2.CloseComponent();
                        return ;
                    }
                    ));
                    __builder.CloseElement();
                }
                // Third rule, blocking medium- and high-risk sign-ins, built like the sections
                // above.
                __builder.OpenElement(94, "div");
                __builder.AddAttribute(95, "class", "asec-checkbox-field");
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateCheckBoxFor_8(__builder, 96, 97,
                    () => Model.IdentityProtectionMedHighRiskySignInBlockEnabled,
                    98, true,
                    99, Model.IdentityProtectionMedHighRiskySignInBlockEnabled,
                    100, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskySignInBlockEnabled = __value, Model.IdentityProtectionMedHighRiskySignInBlockEnabled)));
                __builder.CloseElement();
                if (Model.IdentityProtectionMedHighRiskySignInBlockEnabled)
                {
                    __builder.OpenElement(101, "div");
                    __builder.AddAttribute(102, "class", "asec-field asec-field--indent");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateEditorWithLabelFor_9(__builder, 103, 104,
                        () => Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType,
                        105, "mb-0", 106, new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenElement(107, "p");
                        __builder2.AddAttribute(108, "class", "asec-field-hint");
                        __builder2.AddContent(109, this.Localize("IdentityProtectionSettings_HelpText"));
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(110, "\r\n                    ");
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateRadio_10(__builder2, 111, 112,
                            IdentityProtectionIncludeUsersTypesDictionary,
                            113, false,
                            114, "asec-radio-group", 115,
                            Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType,
                            116, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType = __value, Model.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType)));
                        return ;
                    }
                    ));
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
                        __builder.AddComponentParameter(122, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskySignInBlockSelectedLocations = __value, Model.IdentityProtectionMedHighRiskySignInBlockSelectedLocations))));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(123, "div");
                    __builder.AddAttribute(124, "class", "asec-field asec-field--indent");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateEditorWithLabelFor_11(__builder, 125, 126,
                        () => Model.IdentityProtectionMedHighRiskySignInBlockExcludeUsers,
                        127, "asec-ip-c-exclude", 128, new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.String>>(129);
                        __builder2.AddComponentParameter(130, "Id", (global::System.Object)("asec-ip-c-exclude"));
                        __builder2.AddComponentParameter(131, "Class", (global::System.Object)("styled-as-input"));
                        __builder2.AddComponentParameter(132, "Items", (global::System.Object)(_globalAdministratorItems));
                        __builder2.AddComponentParameter(133, "Multiple", (global::System.Object)(true));
                        __builder2.AddComponentParameter(134, "ShowSearch", (global::System.Object)(true));
                        __builder2.AddComponentParameter(135, "ShowTags", (global::System.Object)(true));
                        __builder2.AddComponentParameter(136, "ShowTagsBelow", (global::System.Object)(true));
                        __builder2.AddComponentParameter(137, "SelectedValues", (global::System.Object)(Model.IdentityProtectionMedHighRiskySignInBlockExcludeUsers));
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
                    __builder.CloseElement();
                }
                // Fourth rule, blocking medium- and high-risk users, built like the sections
                // above.
                __builder.OpenElement(140, "div");
                __builder.AddAttribute(141, "class", "asec-checkbox-field");
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateCheckBoxFor_12(__builder, 142, 143,
                    () => Model.IdentityProtectionMedHighRiskyUserBlockEnabled,
                    144, true,
                    145, Model.IdentityProtectionMedHighRiskyUserBlockEnabled,
                    146, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskyUserBlockEnabled = __value, Model.IdentityProtectionMedHighRiskyUserBlockEnabled)));
                __builder.CloseElement();
                if (Model.IdentityProtectionMedHighRiskyUserBlockEnabled)
                {
                    __builder.OpenElement(147, "div");
                    __builder.AddAttribute(148, "class", "asec-field asec-field--indent");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateEditorWithLabelFor_13(__builder, 149, 150,
                        () => Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType,
                        151, "mb-0", 152, new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenElement(153, "p");
                        __builder2.AddAttribute(154, "class", "asec-field-hint");
                        __builder2.AddContent(155, this.Localize("IdentityProtectionSettings_HelpText"));
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(156, "\r\n                    ");
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateRadio_14(__builder2, 157, 158,
                            IdentityProtectionIncludeUsersTypesDictionary,
                            159, false,
                            160, "asec-radio-group", 161,
                            Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType,
                            162, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType = __value, Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType)));
                        return ;
                    }
                    ));
                    __builder.CloseElement();
                    // Locations only for the Selected scope. Stored locations survive a switch to
                    // All.
                    if (Model.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType == TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi.Selected)
                    {
                        __builder.OpenElement(163, "div");
                        __builder.AddAttribute(164, "class", "asec-field asec-field--indent");
                        __builder.OpenComponent<LocationsPicker>(165);
                        __builder.AddComponentParameter(166, "UserId", (global::System.Object)(UserId));
                        __builder.AddComponentParameter(167, "SelectedValues", (global::System.Object)(Model.IdentityProtectionMedHighRiskyUserBlockSelectedLocations));
                        __builder.AddComponentParameter(168, "SelectedValuesChanged", (global::System.Object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.IdentityProtectionMedHighRiskyUserBlockSelectedLocations = __value, Model.IdentityProtectionMedHighRiskyUserBlockSelectedLocations))));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(169, "div");
                    __builder.AddAttribute(170, "class", "asec-field asec-field--indent");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components.IdentityProtectionSettings.TypeInference.CreateEditorWithLabelFor_15(__builder, 171, 172,
                        () => Model.IdentityProtectionMedHighRiskyUserBlockExcludeUsers,
                        173, "asec-ip-d-exclude", 174, new global::Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.String>>(175);
                        __builder2.AddComponentParameter(176, "Id", (global::System.Object)("asec-ip-d-exclude"));
                        __builder2.AddComponentParameter(177, "Class", (global::System.Object)("styled-as-input"));
                        __builder2.AddComponentParameter(178, "Items", (global::System.Object)(_globalAdministratorItems));
                        __builder2.AddComponentParameter(179, "Multiple", (global::System.Object)(true));
                        __builder2.AddComponentParameter(180, "ShowSearch", (global::System.Object)(true));
                        __builder2.AddComponentParameter(181, "ShowTags", (global::System.Object)(true));
                        __builder2.AddComponentParameter(182, "ShowTagsBelow", (global::System.Object)(true));
                        __builder2.AddComponentParameter(183, "SelectedValues", (global::System.Object)(Model.IdentityProtectionMedHighRiskyUserBlockExcludeUsers));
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
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            else
            {
                // role status with polite aria-live lets screen readers announce the loading state
                // without interrupting.
                __builder.OpenElement(186, "div");
                __builder.AddAttribute(187, "class", "asec-inline-loading");
                __builder.AddAttribute(188, "role", "status");
                __builder.AddAttribute(189, "aria-live", "polite");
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
                await OnLoaded.InvokeAsync();
            }
        }

        // Runs only after the load and the notification, and only if neither threw.
        await base.OnInitializedAsync();
    }
    }
}
#pragma warning restore 1591
