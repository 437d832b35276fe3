/*
 * Renders two color picker demos in one section. The first is bound two-way to _color and echoes
 * the stored string beneath it. The second gets a literal value, has Disabled set and has no
 * change callback. The bound picker's ValueChanged writes into _color, and because the callback's
 * receiver is this component, the component re-renders and both the picker's Value and the Stored
 * line update.
 */
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// Showcase for <c>ColorPicker</c>.
/// </summary>
public class ColorPickerShowcase : ComponentBase
{
    /// <summary>
    /// Hex digits without a leading # sign, the form the section header says the picker stores.
    /// </summary>
    private string _color = "ed5d23";

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ShowcaseSection>(0);
        __builder.AddComponentParameter(1, nameof(ShowcaseSection.Id), "color-picker");
        __builder.AddComponentParameter(2, nameof(ShowcaseSection.Title), "ColorPicker");
        __builder.AddAttribute(3, nameof(ShowcaseSection.Subtitle), (RenderFragment)((__builder2) => {
            __builder2.AddContent(4, "Native color picker with hex text label");
        }));
        __builder.AddAttribute(5, nameof(ShowcaseSection.Body), (RenderFragment)((__builder2) => {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "demo-section");
            __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Stored as hex without leading #</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.ColorPicker>(9);
            // Parameter names here are plain strings, unlike the nameof checks used for
            // ShowcaseSection, so they must match the picker's parameter names exactly.
            __builder2.AddComponentParameter(10, "Class", "w-25");
            __builder2.AddComponentParameter(11, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(this._color));
            // The setter lambda is the only writer of _color; the trailing _color argument only
            // fixes the callback's value type.
            __builder2.AddComponentParameter(12, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, (__value) => _color = __value, _color))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(13, "\r\n            ");
            __builder2.OpenElement(14, "div");
            __builder2.AddAttribute(15, "class", "mt-2");
            __builder2.AddContent(16, "Stored: ");
            // Shows the raw stored string, so the absence of a # sign is visible to the viewer.
            __builder2.AddContent(17, _color);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(18, "\r\n\r\n        ");
            __builder2.OpenElement(19, "div");
            __builder2.AddAttribute(20, "class", "demo-section");
            __builder2.AddMarkupContent(21, "<div class=\"demo-section-header\"><h3>Disabled</h3>\r\n                <span></span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.ColorPicker>(22);
            // Same literal as the initial _color but not linked to it: this picker has no
            // ValueChanged and gets the constant on every render, so edits made in the first
            // picker never reach it.
            __builder2.AddComponentParameter(23, "Value", "ed5d23");
            __builder2.AddComponentParameter(24, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddComponentParameter(25, "Class", "w-25");
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
