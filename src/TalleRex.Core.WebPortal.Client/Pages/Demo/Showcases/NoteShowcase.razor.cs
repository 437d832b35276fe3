/*
 * Renders two Note examples in a ShowcaseSection. One relies on the component's default form and
 * the other sets IsSmall to false. Neither example holds state or callbacks, so the output is the
 * same on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class NoteShowcase : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers continue from the outer builder into the Body fragment without repeats.
        // When markup is added, each literal must stay unique and in source order.
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "note");
        builder.AddComponentParameter(2, "Title", "Note");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddMarkupContent(5, "Muted helper text — small or full-paragraph")));
        builder.AddAttribute(6, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "class", "demo-section");
            // The &lt; and &gt; entities are needed because this string is inserted as raw markup;
            // bare angle brackets would create real small and p elements inside the header.
            body.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Small (default)</h3>\r\n                <span>IsSmall=\"true\" — renders &lt;small&gt;</span></div>\r\n            ");
            // No IsSmall is passed here, so Note uses its own default, which the header text above
            // labels as true.
            body.OpenComponent<Note>(10);
            body.AddComponentParameter(11, "Text", "This is a small inline note used as helper text below an input.");
            body.CloseComponent();
            body.CloseElement();
            body.AddMarkupContent(12, "\r\n\r\n        ");

            body.OpenElement(13, "div");
            body.AddAttribute(14, "class", "demo-section");
            body.AddMarkupContent(15, "<div class=\"demo-section-header\"><h3>Paragraph</h3>\r\n                <span>IsSmall=\"false\" — renders &lt;p&gt;</span></div>\r\n            ");
            body.OpenComponent<Note>(16);
            // Apart from the text, IsSmall is the only difference between the two Note instances,
            // so any difference in their output comes from that flag.
            body.AddComponentParameter(17, "IsSmall", false);
            body.AddComponentParameter(18, "Text", "This is a paragraph note used to describe a section of a page.");
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
