/*
 * Renders the editor for one asset property value, picking the input component from the property's
 * data type. The input sits inside a validation editor that is given the For expression. Each
 * branch binds the same Val and ValChanged pair through AddValueBinding and passes Disabled. The
 * drop-down and multi-select branches also pass the property's list metadata. When the property
 * has tooltip text, a trailing info icon with a tooltip follows the input. A data type that
 * matches no branch leaves the body empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public class Value : ComponentBase
    {
        /// <summary>
        /// Read straight from Property, so Property must be set before the first render or
        /// rendering throws.
        /// </summary>
        public AssetManagerDataTypeUi ValueType => Property.Type;

        [Parameter]
        public AssetManagerAssetTypePropertyUi Property { get; set; }
        [Parameter]
        public Expression<Func<string>> For { get; set; }
        [Parameter]
        public string Val { get; set; }
        [Parameter]
        public EventCallback<string> ValChanged { get; set; }
        /// <summary>
        /// Only the drop-down branch uses Redesign.
        /// </summary>
        [Parameter]
        public bool Redesign { get; set; }
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// One sanitizer per component instance, used only for the tooltip text.
        /// </summary>
        private readonly DefaultHtmlSanitizer _defaultHtmlSanitizer = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithValidatiorFor<string>>(0);
            builder.AddComponentParameter(1, "For", For);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TrailingContentWrapper>(3);
                content.AddAttribute(4, "Body", (RenderFragment)(body =>
                {
                    // Each branch has its own sequence range, so TextField and Email, though both
                    // open TextInput<string>, are different frames, and a change of type replaces
                    // the input instead of reusing it.
                    if (ValueType == AssetManagerDataTypeUi.TextField)
                    {
                        body.OpenComponent<TextInput<string>>(5);
                        // AddValueBinding uses two sequence numbers, here 6 and 7, which is why
                        // Disabled comes at 8; every branch leaves the same gap.
                        AddValueBinding(body, 6);
                        body.AddComponentParameter(8, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.Email)
                    {
                        body.OpenComponent<TextInput<string>>(9);
                        AddValueBinding(body, 10);
                        body.AddComponentParameter(12, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.MultiLineTextField)
                    {
                        body.OpenComponent<TextAreaInput>(13);
                        AddValueBinding(body, 14);
                        body.AddComponentParameter(16, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.Date)
                    {
                        body.OpenComponent<ValueDate>(17);
                        AddValueBinding(body, 18);
                        body.AddComponentParameter(20, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.Number)
                    {
                        body.OpenComponent<ValueNumber>(21);
                        AddValueBinding(body, 22);
                        body.AddComponentParameter(24, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.CheckBox)
                    {
                        body.OpenComponent<ValueCheckBox>(25);
                        AddValueBinding(body, 26);
                        body.AddComponentParameter(28, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.DropDown)
                    {
                        body.OpenComponent<ValueDropDown>(29);
                        // Redesign is added before the binding, so the binding takes 31 and 32 and
                        // the metadata follows at 33.
                        body.AddComponentParameter(30, "Redesign", Redesign);
                        AddValueBinding(body, 31);
                        body.AddComponentParameter(33, "MetaData", Property.DropDownMetaData);
                        body.AddComponentParameter(34, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.MultiSelectList)
                    {
                        body.OpenComponent<ValueMultiSelectList>(35);
                        AddValueBinding(body, 36);
                        body.AddComponentParameter(38, "MetaData", Property.MultiSelectListMetaData);
                        body.AddComponentParameter(39, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.IpAddress)
                    {
                        body.OpenComponent<ValueIpAddress>(40);
                        AddValueBinding(body, 41);
                        body.AddComponentParameter(43, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.PhoneNumber)
                    {
                        body.OpenComponent<PhoneInputExt>(44);
                        AddValueBinding(body, 45);
                        // The phone input's drop-down is always enabled here, not controlled by a
                        // parameter of this component.
                        body.AddComponentParameter(47, "AllowDropdown", true);
                        body.AddComponentParameter(48, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                    else if (ValueType == AssetManagerDataTypeUi.Image)
                    {
                        body.OpenComponent<ValueImage>(49);
                        AddValueBinding(body, 50);
                        body.AddComponentParameter(52, "Disabled", Disabled);
                        body.CloseComponent();
                    }
                }));
                content.AddAttribute(53, "TrailingContent", (RenderFragment)(trailing =>
                {
                    // A null or empty tooltip renders no trailing content, so no info icon follows
                    // the input.
                    if (!string.IsNullOrEmpty(Property.Tooltip))
                    {
                        trailing.OpenComponent<Tooltip>(54);
                        // The text goes through the sanitizer because IsHtml makes the tooltip
                        // render it as markup; the icon markup below is a fixed literal.
                        trailing.AddComponentParameter(55, "Title", _defaultHtmlSanitizer.Sanitize(Property.Tooltip));
                        trailing.AddComponentParameter(56, "IsHtml", true);
                        trailing.AddAttribute(57, "ChildContent", (RenderFragment)(icon =>
                            icon.AddMarkupContent(58, "<div class=\"input-group-append\"><span class=\"input-group-text bg-info-500\"><i class=\"fas fa-info-circle\"></i></span></div>")));
                        trailing.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds Value at sequence and ValueChanged at sequence + 1, so callers must skip the next
        /// number. Changes from the child editor are passed on to ValChanged.
        /// </summary>
        private void AddValueBinding(RenderTreeBuilder builder, int sequence)
        {
            builder.AddComponentParameter(sequence, "Value", Val);
            builder.AddComponentParameter(sequence + 1, "ValueChanged", EventCallback.Factory.Create(this, ValChanged));
        }
    }
}
