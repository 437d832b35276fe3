/*
 * Displays one JsonEditor inside a ShowcaseSection, initialized from a constant JSON document. The
 * component has no state, so it renders the same tree every time.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.JsonEditor;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class JsonEditorShowcase : ComponentBase
{
    /// <summary>
    /// The closing quotes at column zero keep the document unindented. Its values are a string, a
    /// number, an array and a boolean, one of each.
    /// </summary>
    private const string _json = """
{
  "name": "TalleRex",
  "version": 30,
  "modules": ["dns", "mail", "exchange", "pbx"],
  "active": true
}
""";

    protected override void BuildRenderTree (RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "json-editor");
        builder.AddComponentParameter(2, "Title", "JsonEditor");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddMarkupContent(5, "Embedded JSON editor (jsoneditor.js) — initialized from JsonData")));
        builder.AddAttribute(6, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "class", "demo-section");
            body.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\n<span>JsonData=\"...\"</span></div>\n");
            body.OpenComponent<JsonEditor>(10);
            // The same const string is passed on every render, so Blazor sees this string
            // parameter as unchanged and does not set it on the editor again when this component
            // re-renders.
            body.AddComponentParameter(11, "JsonData", _json);
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
