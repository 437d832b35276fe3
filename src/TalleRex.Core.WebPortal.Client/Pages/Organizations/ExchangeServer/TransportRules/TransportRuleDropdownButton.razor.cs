/*
 * Wraps a DropDownButton with a plus icon inside a div. When the user picks an item, the item's
 * value is forwarded to the parent through the Show callback.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// T is limited to value types so that T? is a Nullable&lt;T&gt; with HasValue.
/// </summary>
public class TransportRuleDropdownButton<T> : ComponentBase where T : struct
{
    [Parameter] public DropdownItem<T>[] Items { get; set; }
    [Parameter] public EventCallback<T> Show { get; set; }

    /// <summary>
    /// When no item is chosen, this returns without raising Show.
    /// </summary>
    private async Task OnShown(T? item)
    {
        if (!item.HasValue)
        {
            return;
        }

        await Show.InvokeAsync(item.Value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenComponent<DropDownButton<T>>(1);
        builder.AddComponentParameter(2, "Class", "mb-2 mt-2");
        builder.AddComponentParameter(3, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(4, "Items", Items);
        // The lambda receives a T and passes it to OnShown, which takes a T?.
        builder.AddComponentParameter(5, "ValueSelected",
            EventCallback.Factory.Create<T>(this, new Func<T, Task>(item => OnShown(item))));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
