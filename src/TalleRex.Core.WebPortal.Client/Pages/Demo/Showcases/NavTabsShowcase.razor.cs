/*
 * Renders a NavTabs demo over a fixed array of four items and keeps the active flag on those items
 * in step with the tab the component reports as selected. The same array instance is passed on
 * every render, so the flags that OnTabSelected changes appear on the next render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.NavTabs;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class NavTabsShowcase : ComponentBase
{
    private NavTabItem[] _items = new[]
    {
        new NavTabItem { Text = "Overview", Url = "javascript:void(0)", IsActive = true },
        new NavTabItem { Text = "Members",  Url = "javascript:void(0)" },
        new NavTabItem { Text = "Settings", Url = "javascript:void(0)" },
        new NavTabItem { Text = "Logs",     Url = "javascript:void(0)" },
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "nav-tabs");
        builder.AddComponentParameter(2, "Title", "NavTabs");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddMarkupContent(5, "Horizontal nav links — pure markup, navigation handled by Url")));
        builder.AddAttribute(6, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "class", "demo-section");
            body.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Items[].IsActive marks the active tab</span></div>\r\n            ");
            body.OpenComponent<NavTabs>(10);
            body.AddComponentParameter(11, "Items", _items);
            body.AddComponentParameter(12, "OnTabSelected", EventCallback.Factory.Create<NavTabItem>(this, OnTabSelected));
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Clears IsActive on every item first and then sets it on the chosen one; in the other order
    /// the loop would also clear the chosen item. For example, selecting Logs leaves Overview,
    /// Members and Settings false and Logs true.
    /// </summary>
    private void OnTabSelected(NavTabItem item)
    {
        foreach (var t in _items)
            t.IsActive = false;
        item.IsActive = true;
    }
}
