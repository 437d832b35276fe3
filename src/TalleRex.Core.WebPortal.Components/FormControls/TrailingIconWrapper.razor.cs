/*
 * Wraps any input content in a container and appends an icon after it; the icon can act as a
 * button when a click handler is supplied.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class TrailingIconWrapper : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "input-with-trailing-icon " + Class);
        __builder.AddContent(2, ChildContent);
        __builder.AddMarkupContent(3, "\r\n    ");
        __builder.OpenElement(4, "span");
        // Without an OnClick handler the icon gets the static class, but the click handler is
        // still attached; invoking an EventCallback that has no delegate does nothing.
        __builder.AddAttribute(5, "class", "input-trailing-icon " + (OnClick.HasDelegate ? "" : "input-trailing-icon-static"));
        __builder.AddAttribute<MouseEventArgs>(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        __builder.OpenElement(7, "i");
        __builder.AddAttribute(8, "class", IconClass);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    [Parameter]
    [EditorRequired]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    [EditorRequired]
    public string IconClass { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public EventCallback<MouseEventArgs> OnClick { get; set; }
}
