/*
 * Renders one linked heading card: an anchor pointing at Url, with a span showing Name, nested
 * inside accordion, card and card-header divs. The parent must set both parameters; nothing else
 * is drawn.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.MailTemplates.Components;

public class PanelCard : ComponentBase
{
    [Parameter]
    public String Url { get; set; } = null!;
    [Parameter]
    public String Name { get; set; } = null!;

    /// <summary>
    /// The five CloseElement calls close the span, the anchor and the three divs, innermost first.
    /// Each OpenElement needs a matching close, or the render tree is left unbalanced.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "accordion mb-1");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card overflow-visible-card");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-header color-info-500");
        builder.OpenElement(6, "a");
        builder.AddAttribute(7, "class", "card-title pt-1 pb-1");
        builder.AddAttribute(8, "href", Url);
        builder.OpenElement(9, "span");
        builder.AddAttribute(10, "class", "mr-1");
        builder.AddContent(11, Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
