/*
 * Builds, by hand, a Blazor editor for a branding view-mode model: a div holding four labelled
 * controls, a checkbox for IsVw and enum dropdowns for font size, theme and skin. Each control is
 * wrapped by AddEditorWithLabel in an EditorWithLabelFor component keyed by a property expression.
 * Each control's change callback writes the new value straight back into Model. Sequence numbers
 * are fixed constants at each call site, as Blazor expects for manually built trees.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using System;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
public class BrandingDefaultViewModeEditor : ComponentBase
{
    /// <summary>
    /// Model is read during rendering and inside every callback, so it must be set before the first
    /// render.
    /// </summary>
    [Parameter] public BrandingViewModeUi Model { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "view-mode-container");

        // The helper uses sequence, sequence + 1 and sequence + 2, here 3, 4 and 5, so the inner
        // checkbox starts at 6 and the next call starts at 11 after the markup at 10.
        AddEditorWithLabel(builder, 3, () => Model.IsVw, editor =>
        {
            editor.OpenComponent<CheckBox>(6);
            editor.AddComponentParameter(7, "Class", "d-block");
            editor.AddComponentParameter(8, "Checked", Model.IsVw);
            editor.AddComponentParameter(9, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, value => Model.IsVw = value));
            editor.CloseComponent();
        });
        builder.AddMarkupContent(10, "\r\n    ");

        AddEditorWithLabel(builder, 11, () => Model.FontSize, editor =>
        {
            editor.OpenComponent<DropdownEnum<BrandingFondSizeUi>>(14);
            editor.AddComponentParameter(15, "Class", "d-block");
            // The dropdown works with the nullable enum type, so the value is cast to it here and
            // the callback unwraps it with .Value before storing it.
            editor.AddComponentParameter(16, "Value", (BrandingFondSizeUi?)Model.FontSize);
            editor.AddComponentParameter(17, "ValueChanged",
                EventCallback.Factory.Create<BrandingFondSizeUi?>(this, x => Model.FontSize = x.Value));
            editor.CloseComponent();
        });
        builder.AddMarkupContent(18, "\r\n    ");

        AddEditorWithLabel(builder, 19, () => Model.Theme, editor =>
        {
            editor.OpenComponent<DropdownEnum<BrandingViewModeThemeUi>>(22);
            editor.AddComponentParameter(23, "Class", "d-block");
            editor.AddComponentParameter(24, "Value", (BrandingViewModeThemeUi?)Model.Theme);
            editor.AddComponentParameter(25, "ValueChanged",
                EventCallback.Factory.Create<BrandingViewModeThemeUi?>(this, x => Model.Theme = x.Value));
            // The item template draws each theme entry as a colour swatch followed by the entry's
            // label.
            editor.AddAttribute(26, "ItemTemplate", (RenderFragment<DropdownItem<BrandingViewModeThemeUi?>>)(context => item =>
            {
                item.OpenElement(27, "div");
                item.AddAttribute(28, "class", "d-flex");

                item.OpenElement(30, "span");
                item.AddAttribute(31, "class", "color-label");
                // The swatch colour is the enum member's description; an entry with a null Key
                // gets "transparent", so it shows no colour.
                var color = context.Key?.GetDescription() ?? "transparent";
                item.AddAttribute(32, "style", "background: " + color + ";");
                item.CloseElement();
                item.AddMarkupContent(34, "\r\n                    ");

                item.OpenElement(35, "span");
                item.AddAttribute(36, "class", "d-block mr-2");
                item.AddContent(38, context.Label);
                item.CloseElement();

                item.CloseElement();
            }));
            editor.CloseComponent();
        });
        builder.AddMarkupContent(39, "\r\n    ");

        AddEditorWithLabel(builder, 40, () => Model.Skin, editor =>
        {
            editor.OpenComponent<DropdownEnum<BrandingViewModeSkinUi>>(43);
            editor.AddComponentParameter(44, "Class", "d-block");
            editor.AddComponentParameter(45, "Value", (BrandingViewModeSkinUi?)Model.Skin);
            editor.AddComponentParameter(46, "ValueChanged",
                EventCallback.Factory.Create<BrandingViewModeSkinUi?>(this, x => Model.Skin = x.Value));
            editor.CloseComponent();
        });

        // Closes the container div opened at the start of the method.
        builder.CloseElement();
    }

    /// <summary>
    /// The For expression lets EditorWithLabelFor tie its label to the edited property, while the
    /// content fragment supplies the actual input control.
    /// </summary>
    private static void AddEditorWithLabel<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", content);
        builder.CloseComponent();
    }
}
