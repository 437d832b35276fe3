/*
 * Renders three NumberInput examples in a ShowcaseSection: an int input with range and step bound
 * to _int, a decimal input bound to _dec, and a disabled int input with a fixed value. The bound
 * inputs pass their current field as Value and store edits through ValueChanged, whose callback
 * re-renders this component. Only the integer value is echoed below its input. Each example picks
 * its type argument in OpenComponent, and the numbers passed to it are boxed as that same type.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class NumberInputShowcase : ComponentBase
{
    /// <summary>
    /// These are the values shown before any edit. 10 lies inside the 0 to 100 range given to the
    /// integer input, and 12.5 lies inside the 0 to 1000 range of the decimal one.
    /// </summary>
    private int _int = 10;
    private decimal _dec = 12.5m;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "number-input");
        builder.AddComponentParameter(2, "Title", "NumberInput");
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(4, "Generic numeric input NumberInput<T>")));
        builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "demo-section");
            body.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Integer</h3>\r\n                <span>Min / Max / Step</span></div>\r\n            ");
            body.OpenComponent<NumberInput<int>>(9);
            body.AddComponentParameter(10, "Min", 0);
            body.AddComponentParameter(11, "Max", 100);
            body.AddComponentParameter(12, "Step", 1);
            body.AddComponentParameter(13, "Value", _int);
            // With this as receiver, storing the new int re-renders the showcase, which updates
            // the Value line below.
            body.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _int = value));
            body.CloseComponent();
            body.AddMarkupContent(15, "\r\n            ");
            body.OpenElement(16, "div");
            body.AddAttribute(17, "class", "mt-2");
            body.AddContent(18, "Value: ");
            body.AddContent(19, _int);
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(20, "\r\n\r\n        ");

            body.OpenElement(21, "div");
            body.AddAttribute(22, "class", "demo-section");
            body.AddMarkupContent(23, "<div class=\"demo-section-header\"><h3>Decimal</h3>\r\n                <span></span></div>\r\n            ");
            body.OpenComponent<NumberInput<decimal>>(24);
            // The m suffix keeps these boxed as decimal, matching NumberInput<decimal>. A bare 0
            // or 1000 would box as int instead.
            body.AddComponentParameter(25, "Min", 0m);
            body.AddComponentParameter(26, "Max", 1000m);
            body.AddComponentParameter(27, "Step", 0.5m);
            body.AddComponentParameter(28, "Hint", "Up to 2 decimals");
            body.AddComponentParameter(29, "Value", _dec);
            body.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _dec = value));
            body.CloseComponent();
            body.CloseElement();
            body.AddMarkupContent(31, "\r\n\r\n        ");

            body.OpenElement(32, "div");
            body.AddAttribute(33, "class", "demo-section");
            body.AddMarkupContent(34, "<div class=\"demo-section-header\"><h3>Disabled</h3>\r\n                <span></span></div>\r\n            ");
            // Value is the literal 42 and no ValueChanged is supplied, so this input shows 42
            // after every render of the showcase.
            body.OpenComponent<NumberInput<int>>(35);
            body.AddComponentParameter(36, "Value", 42);
            body.AddComponentParameter(37, "Disabled", true);
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
