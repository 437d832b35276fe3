/*
 * Renders the MaskedInput demo inside a ShowcaseSection, with one input shaped by an explicit
 * pattern and one by a preset alias. Each input reads its current text from a field and writes
 * edits back through ValueChanged, which binds it both ways by hand. Only the phone value is
 * echoed below its input; the alias value is stored but not displayed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.MaskedInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class MaskedInputShowcase : ComponentBase
{
    /// <summary>
    /// Both fields start null and change only through the ValueChanged callbacks below.
    /// </summary>
    private string _phone;
    private string _ip;

    /// <summary>
    /// Sequence numbers are fixed literals that rise through the method, including inside the
    /// nested fragments. Blazor's diff matches frames by them, so when the markup is edited they
    /// must not be computed or reused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "masked-input");
        builder.AddComponentParameter(2, "Title", "MaskedInput");
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(4, "Inputmask-based masked text field")));
        builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "demo-section");
            body.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Phone mask</h3>\r\n                <span>Mask=\"(999) 999-9999\"</span></div>\r\n            ");
            body.OpenComponent<MaskedInput>(9);
            body.AddComponentParameter(10, "Mask", "(999) 999-9999");
            body.AddComponentParameter(11, "Value", _phone);
            // The callback is created with this as receiver. After it stores the new text, this
            // component re-renders and the Value line shows the new phone.
            body.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _phone = value));
            body.CloseComponent();
            body.AddMarkupContent(13, "\r\n            ");
            body.OpenElement(14, "div");
            body.AddAttribute(15, "class", "mt-2");
            body.AddContent(16, "Value: ");
            body.AddContent(17, _phone);
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(18, "\r\n\r\n        ");

            body.OpenElement(19, "div");
            body.AddAttribute(20, "class", "demo-section");
            body.AddMarkupContent(21, "<div class=\"demo-section-header\"><h3>IP alias</h3>\r\n                <span>Alias preset</span></div>\r\n            ");
            body.OpenComponent<MaskedInput>(22);
            // This input receives Alias instead of Mask, so its format comes from the preset
            // rather than from a pattern string.
            body.AddComponentParameter(23, "Alias", (MaskedInputAlias?)MaskedInputAlias.IP);
            body.AddComponentParameter(24, "Value", _ip);
            body.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _ip = value));
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
