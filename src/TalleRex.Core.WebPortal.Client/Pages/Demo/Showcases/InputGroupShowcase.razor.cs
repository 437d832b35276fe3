/*
 * Shows InputGroup with an Appender in two forms: a text search box with a trailing icon, and a
 * number box with a trailing currency label. Both inputs use manual two-way binding. The value
 * attribute is written from a field, and the onchange binder writes the browser's value back into
 * that field. The binder's receiver then re-renders the component, so the Amount line reflects the
 * new amount.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.InputGroup;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class InputGroupShowcase : ComponentBase
{
    /// <summary>
    /// Null until the user changes the box, and formatting null yields no value, so the search
    /// input starts empty.
    /// </summary>
    private string _text;
    private decimal _amount = 9999.99m;

    protected override void BuildRenderTree (RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "input-group");
        builder.AddComponentParameter(2, "Title", "InputGroup + Appender");
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(4, "Input wrapper with prepended/appended adornments")));
        builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "demo-section");
            body.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Trailing icon</h3>\n<span></span></div>\n");
            body.OpenComponent<InputGroup>(9);
            body.AddAttribute(10, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenElement(11, "input");
                group.AddAttribute(12, "class", "form-control");
                group.AddAttribute(13, "placeholder", "Search...");
                group.AddAttribute(14, "value", BindConverter.FormatValue(_text));
                // onchange fires when the edit is committed, typically on blur or Enter, not on
                // each keystroke, so _text lags the box while the user types.
                group.AddAttribute(15, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _text = value, _text));
                // Tells the renderer that the onchange handler updates the element's value, so the
                // diff compares against what the user typed instead of writing a stale value back
                // over it.
                group.SetUpdatesAttributeName("value");
                group.CloseElement();
                group.AddMarkupContent(16, "\n");
                group.OpenComponent<Appender>(17);
                group.AddAttribute(18, "ChildContent", (RenderFragment)(appender =>
                    appender.AddMarkupContent(19, "<i class=\"fas fa-search\"></i>")));
                group.CloseComponent();
            }));
            body.CloseComponent();
            body.CloseElement();
            body.AddMarkupContent(20, "\n");

            body.OpenElement(21, "div");
            body.AddAttribute(22, "class", "demo-section");
            body.AddMarkupContent(23, "<div class=\"demo-section-header\"><h3>Trailing text</h3>\n<span></span></div>\n");
            body.OpenComponent<InputGroup>(24);
            body.AddAttribute(25, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenElement(26, "input");
                group.AddAttribute(27, "class", "form-control");
                group.AddAttribute(28, "type", "number");
                group.AddAttribute(29, "value", BindConverter.FormatValue(_amount, CultureInfo.InvariantCulture));
                // Formatting and parsing both use the invariant culture, so 9999.99 is written and
                // read with a period, which is what a number input expects in any locale.
                group.AddAttribute(30, "onchange", EventCallback.Factory.CreateBinder(this, (decimal value) => _amount = value, _amount, CultureInfo.InvariantCulture));
                group.SetUpdatesAttributeName("value");
                group.CloseElement();
                group.AddMarkupContent(31, "\n");
                group.OpenComponent<Appender>(32);
                group.AddAttribute(33, "ChildContent", (RenderFragment)(appender =>
                    appender.AddContent(34, "USD")));
                group.CloseComponent();
            }));
            body.CloseComponent();
            body.AddMarkupContent(35, "\n");
            body.OpenElement(36, "div");
            body.AddAttribute(37, "class", "mt-2");
            body.AddContent(38, "Amount: ");
            // This goes through ToString with the current culture. Under a culture with a comma
            // decimal separator, the line reads 9999,99 while the input shows 9999.99.
            body.AddContent(39, _amount);
            body.CloseElement();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
