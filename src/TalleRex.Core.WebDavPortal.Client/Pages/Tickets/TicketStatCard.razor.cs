/*
 * Renders a count card whose outer element depends on whether OnClick has a delegate: a
 * toggle-style button with is-active and aria-pressed state, or a plain div. Both branches show
 * the same content through the Body fragment, which reads Label, IconClass, ColorClass and Count
 * when it runs during render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets;

/// <summary>
/// Dashboard count card. Compact label + icon header, big color-coded
/// number underneath. Clickable ones become real filter buttons with
/// an active/inactive state.
/// </summary>
public class TicketStatCard : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder
        __builder)
    {
        // HasDelegate is false for a default EventCallback, so a card with no handler is never a
        // button, and IsActive and Disabled have no effect.
        if (OnClick.HasDelegate)
        {
            __builder.OpenElement(0, "button");
            __builder.AddAttribute(1, "type", "button");
            // An inactive card leaves a trailing space in the class string, which the browser
            // ignores.
            __builder.AddAttribute(2, "class", "stat-card stat-card-selectable " + (
                IsActive ? "is-active" : ""));
            __builder.AddAttribute(3, "aria-pressed", IsActive ? "true" : "false");
            // Blazor leaves out a boolean attribute whose value is false, so disabled appears only
            // when Disabled is true.
            __builder.AddAttribute(4, "disabled", Disabled);
            __builder.AddAttribute(5, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClick));
            __builder.AddAttribute(6, "b-z605x9ea96");
            __builder.AddContent(7, Body);
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "stat-card");
            __builder.AddAttribute(10, "b-z605x9ea96");
            __builder.AddContent(11, Body);
            __builder.CloseElement();
        }
    }

    [Parameter]
    public string Label { get; set; } = "";

    [Parameter]
    public string IconClass { get; set; } = "";

    /// <summary>Color class applied to the count number.</summary>
    [Parameter]
    public string ColorClass { get; set; } = "";

    [Parameter]
    public int Count { get; set; }

    /// <summary>Click handler — when set, the card is a selectable filter button.</summary>
    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public bool IsActive { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// The count is written as its integer value. ColorClass is appended to stat-card-count after a
    /// space, so an empty ColorClass leaves only a trailing space.
    /// </summary>
    private RenderFragment Body =>
        __builder =>
        {
            __builder.AddMarkupContent(12, "\r\n        ");
            __builder.OpenElement(13, "div");
            __builder.AddAttribute(14, "class", "stat-card-top");
            __builder.AddAttribute(15, "b-z605x9ea96");
            __builder.OpenElement(16, "span");
            __builder.AddAttribute(17, "class", "eyebrow stat-card-label");
            __builder.AddAttribute(18, "b-z605x9ea96");
            __builder.AddContent(19, Label);
            __builder.CloseElement();
            __builder.AddMarkupContent(20, "\r\n            ");
            __builder.OpenElement(21, "i");
            __builder.AddAttribute(22, "class", IconClass + " stat-icon");
            __builder.AddAttribute(23, "b-z605x9ea96");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(24, "\r\n        ");
            __builder.OpenElement(25, "div");
            __builder.AddAttribute(26, "class", "stat-card-count " + ColorClass);
            __builder.AddAttribute(27, "b-z605x9ea96");
            __builder.AddContent(28, Count);
            __builder.CloseElement();
            __builder.AddMarkupContent(29, "\r\n    ");
        };
}
