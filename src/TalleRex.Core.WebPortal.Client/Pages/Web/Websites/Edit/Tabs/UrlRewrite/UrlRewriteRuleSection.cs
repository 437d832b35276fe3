using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite;

/// <summary>
/// Section of the URL rewrite rule editor.
/// <br/>When <see cref="ModernLayout"/> is enabled, the section renders a modern container
/// with a title and content. <br/>Otherwise, it preserves the original <see cref="CollapsedPanel"/> behavior.
/// </summary>
public class UrlRewriteRuleSection : ComponentBase
{
    /// <summary>
    /// Text of the section header.
    /// </summary>
    [Parameter] public string Title { get; set; }
    
    /// <summary>
    /// Enables the new modern markup/style for the section.
    /// </summary>
    [Parameter] public bool ModernLayout { get; set; }
    
    /// <summary>
    /// Makes the modern section content ignore the default content padding.
    /// </summary>
    [Parameter] public bool FullBleed { get; set; }
    
    /// <summary>
    /// Additional class applied to the modern section host.
    /// </summary>
    [Parameter] public string Class { get; set; }

    /// <summary>
    /// Body of the section.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ModernLayout)
        {
            builder.OpenElement(0, "section");
            // FullBleed contributes null, which becomes an empty string. A null Class does the
            // same, so the value may contain extra spaces.
            builder.AddAttribute(1, "class", "url-rewrite-modal-section url-rewrite-modal-section--modern " + (FullBleed ? "url-rewrite-modal-section--full-bleed" : null) + " " + Class);

            builder.OpenElement(2, "h3");
            builder.AddAttribute(3, "class", "url-rewrite-modal-section-title");
            builder.AddContent(4, Title);
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "url-rewrite-modal-section-content");
            // The sequence numbers differ between the two branches so the diff treats the layouts
            // as distinct frames when ModernLayout changes.
            builder.AddContent(7, ChildContent);
            builder.CloseElement();

            builder.CloseElement();
            return;
        }

        // Class, FullBleed and the modern title markup are ignored in this branch, and the panel
        // always gets the fixed section class.
        builder.OpenComponent<CollapsedPanel>(8);
        builder.AddComponentParameter(9, "Class", "url-rewrite-modal-section");
        builder.AddAttribute(10, "Header", (RenderFragment)(headerBuilder => headerBuilder.AddContent(11, Title)));
        builder.AddAttribute(12, "Body", (RenderFragment)(bodyBuilder => bodyBuilder.AddContent(13, ChildContent)));
        builder.CloseComponent();
    }
}
