/*
 * Lays out four IconWithPopover instances in one row, each bound to a prebuilt model that pairs an
 * icon value, a ColorStyle, a title and a list of messages. The models are static, so they are
 * built once when the class is first used. The same four objects are then handed to every instance
 * of this showcase on every render. The component itself keeps no state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class IconWithPopoverShowcase : ComponentBase
{
    /// <summary>
    /// Each model carries one message except the warning model, which holds two. Only the danger
    /// model sets IsDanger on its message, so the four cover single, multiple and flagged message
    /// lists.
    /// </summary>
    private static readonly IconWithPopoverModel _success = new()
    {
        Icon = "brilalin-check fa-2x",
        ColorStyle = ColorStyle.Success,
        Title = "All good",
        Messages =
        [
            new() { Message = "Everything is operational" }
        ]
    };

    private static readonly IconWithPopoverModel _warning = new()
    {
        Icon = "brilalin-attention fa-2x",
        ColorStyle = ColorStyle.Warning,
        Title = "Attention required",
        Messages =
        [
            new() { Message = "Disk usage above 80%" },
            new() { Message = "License expires soon" }
        ]
    };

    /// <summary>
    /// These objects are shared rather than built per render, so a change made to one at runtime
    /// would show everywhere it is rendered.
    /// </summary>
    private static readonly IconWithPopoverModel _danger = new()
    {
        Icon = "brilalin-circle-cross fa-2x",
        ColorStyle = ColorStyle.Danger,
        Title = "Errors",
        Messages =
        [
            new() { Message = "Service unreachable", IsDanger = true }
        ]
    };

    private static readonly IconWithPopoverModel _info = new()
    {
        Icon = "brilalin-info-circle fa-2x",
        ColorStyle = ColorStyle.Info,
        Title = "Information",
        Messages =
        [
            new() { Message = "Build version 1.2.3" }
        ]
    };

    protected override void BuildRenderTree (RenderTreeBuilder builder)
    {
        // Subtitle uses AddContent, so its text is encoded rather than parsed as markup.
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "icon-with-popover");
        builder.AddComponentParameter(2, "Title", "IconWithPopover");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(5, "Status icon that exposes a popover with detailed messages")));
        builder.AddAttribute(6, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "class", "demo-section");
            body.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>States</h3>\n<span>ColorStyle drives the icon color (Success, Warning, Danger, …)</span></div>\n");
            body.OpenElement(10, "div");
            body.AddAttribute(11, "class", "demo-button-row");
            body.OpenComponent<IconWithPopover>(12);
            // IconModel is a reference type, which Blazor's change detection treats as possibly
            // changed. Each IconWithPopover therefore gets its parameters set again whenever this
            // component re-renders.
            body.AddComponentParameter(13, "IconModel", _success);
            body.CloseComponent();
            // These newline text nodes become whitespace between the inline icons, so removing
            // them can change the spacing in the row.
            body.AddMarkupContent(14, "\n");
            body.OpenComponent<IconWithPopover>(15);
            body.AddComponentParameter(16, "IconModel", _warning);
            body.CloseComponent();
            body.AddMarkupContent(17, "\n");
            body.OpenComponent<IconWithPopover>(18);
            body.AddComponentParameter(19, "IconModel", _danger);
            body.CloseComponent();
            body.AddMarkupContent(20, "\n");
            body.OpenComponent<IconWithPopover>(21);
            body.AddComponentParameter(22, "IconModel", _info);
            body.CloseComponent();
            body.CloseElement();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
