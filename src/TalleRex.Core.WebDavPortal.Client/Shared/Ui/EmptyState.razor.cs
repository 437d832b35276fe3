/*
 * Renders a placeholder block with an icon, a title, body text and an optional action area. A
 * fixed style block follows as a sibling after the block. Callers override the defaults through
 * parameters. The style block is emitted on every render of every instance, so several empty
 * states on one page each add the same style element.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebDavPortal.Client.Shared.Ui;

public class EmptyState : ComponentBase
{
    /// <summary>
    /// The raw string literal strips indentation up to the closing quotes. The colors come from the
    /// CSS custom properties --bg-soft, --text-faint and --text-muted, so the page's stylesheets
    /// have to define them.
    /// </summary>
    private const string StyleMarkup = """
        <style>
            .empty-state {
                padding: 20px 24px;
                text-align: center;
            }
            .empty-state-icon {
                width: 38px;
                height: 38px;
                border-radius: 10px;
                background: var(--bg-soft);
                display: inline-flex;
                align-items: center;
                justify-content: center;
                color: var(--text-faint);
                font-size: 20px;
                margin-bottom: 10px;
            }
            .empty-state-title { margin-bottom: 2px; }
            .empty-state-body {
                color: var(--text-muted);
                font-size: 13px;
                max-width: none;
                margin: 0 auto;
            }
            .empty-state-action { display: inline-flex; margin-top: 14px; }
        </style>
        """;

    [Parameter] public string Title { get; set; } = "Nothing here";
    [Parameter] public string Body { get; set; } = "";
    [Parameter] public string IconClass { get; set; } = "fal fa-inbox";
    [Parameter] public RenderFragment ActionContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "empty-state");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "empty-state-icon");
        builder.OpenElement(4, "i");
        // A null IconClass leaves the class attribute off, so the icon box stays empty.
        builder.AddAttribute(5, "class", IconClass);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(6, "div");
        // The h3 class gives the title the heading styles without using a heading element.
        builder.AddAttribute(7, "class", "h3 empty-state-title");
        builder.AddContent(8, Title);
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "empty-state-body");
        builder.AddContent(11, Body);
        builder.CloseElement();

        // Without ActionContent the action wrapper is omitted, so no extra top margin appears
        // below the body.
        if (ActionContent != null)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "empty-state-action");
            builder.AddContent(14, ActionContent);
            builder.CloseElement();
        }

        builder.CloseElement();
        // Added as raw markup after the outer div closes, so the style element is a sibling of the
        // block, not inside it.
        builder.AddMarkupContent(15, StyleMarkup);
    }
}
