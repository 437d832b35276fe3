/*
 * Renders one tab of a tab strip as an li holding an anchor, and marks it active when the cascaded
 * selected id equals its own id. On initialization it reports its id to the cascaded Tabs<T>
 * parent. On click it first runs the caller's Clicked callback and then asks that parent to select
 * it. Without an enclosing Tabs<T> the tab still renders and raises Clicked, but nothing selects
 * it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.Tabs;

public class Tab<T> : ComponentBase
{
    [Parameter]
    public T TabId { get; set; }

    /// <summary>The markup callers name the tab id <c>Id</c>; the same value as TabId.</summary>
    [Parameter] public T Id { get => TabId; set => TabId = value; }

    [Parameter]
    public string NavigateUrl { get; set; }

    [Parameter]
    public EventCallback<MouseEventArgs> Clicked { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public bool Visible { get; set; } = true;

    [Parameter]
    public string NavItemClass { get; set; } = "nav-item";

    [Parameter]
    public string NavLinkClass { get; set; } = "nav-link";

    [CascadingParameter]
    protected T SelectedTabId { get; set; }

    [CascadingParameter]
    protected Tabs<T> ParentTabs { get; set; }

    protected override void OnInitialized()
    {
        // Runs once per component instance, using the TabId set at the first parameter assignment.
        ParentTabs?.NotifyTabInitialized(TabId);
        base.OnInitialized();
    }

    private async Task ClickHandler(MouseEventArgs eventArgs)
    {
        await Clicked.InvokeAsync(eventArgs);

        if (ParentTabs != null)
        {
            await ParentTabs.SelectTab(TabId);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The default comparer compares value types and strings by value, and two null ids count
        // as equal.
        var isActive = EqualityComparer<T>.Default.Equals(SelectedTabId, TabId);

        builder.OpenElement(0, "li");
        builder.AddAttribute(1, "class", NavItemClass);
        // A hidden tab stays in the DOM and stays reported to the parent; only the CSS hides it.
        builder.AddAttribute(2, "style", Visible ? string.Empty : "display: none");

        builder.OpenElement(3, "a");
        builder.AddAttribute(4, "class", NavLinkClass + " " + (isActive ? "active" : string.Empty));
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickHandler));
        // Without a NavigateUrl the href does nothing, so a click only runs the handler.
        builder.AddAttribute(6, "href", string.IsNullOrEmpty(NavigateUrl) ? "javascript: void(0);" : NavigateUrl);

        builder.OpenElement(7, "span");
        builder.AddContent(8, ChildContent);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
