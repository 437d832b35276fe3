/*
 * Shows a ShowcaseSection holding one HtmlPreview fed with a constant HTML snippet. The component
 * keeps no state, and its render tree never changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class HtmlPreviewShowcase : ComponentBase
{
    /// <summary>
    /// A raw string literal whose closing quotes sit at column zero, so no indentation is stripped
    /// and the markup, inline style included, reaches HtmlPreview exactly as written.
    /// </summary>
    private const string _html = """
<h2 style="color:#ed5d23;margin:0 0 8px 0">Welcome</h2>
<p>This block is rendered inside an isolated iframe.</p>
<ul>
    <li>List item one</li>
    <li>List item two</li>
</ul>
<p><strong>Bold</strong> and <em>italic</em> are supported.</p>
""";

    protected override void BuildRenderTree (RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "html-preview");
        builder.AddComponentParameter(2, "Title", "HtmlPreview");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddMarkupContent(5, "Sandboxed iframe preview of arbitrary HTML — sanitized before render")));
        builder.AddAttribute(6, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "class", "demo-section");
            body.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\n<span>Html=\"...\"</span></div>\n");
            body.OpenComponent<HtmlPreview>(10);
            // The same const string is passed on every render, and strings count as immutable for
            // Blazor's change detection, so the parameter is seen as unchanged.
            body.AddComponentParameter(11, "Html", _html);
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
