/*
 * Wraps the parent's child content in one div classed "active-user" plus any extra CssClass.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class ActiveUserLayout : ComponentBase
{
    [Parameter]
    public string CssClass { get; set; } = "";

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // With the default empty CssClass the class value ends in a trailing space.
        __builder.AddAttribute(1, "class", "active-user " + CssClass);
        __builder.AddContent(3, ChildContent);
        __builder.CloseElement();
    }
}
