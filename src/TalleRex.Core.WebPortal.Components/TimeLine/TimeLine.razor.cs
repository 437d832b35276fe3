/*
 * Wraps RadzenTimeline, passing on its Orientation (vertical unless set) and CSS class, and
 * handing the caller's Items fragment to it inside a new fragment.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using Radzen;
using Radzen.Blazor;

namespace TalleRex.Core.WebPortal.Components.TimeLine;

public class TimeLine : RadzenBase
{
    [Parameter]
    public RenderFragment Items { get; set; }

    [Parameter]
    public Orientation Orientation { get; set; } = Orientation.Vertical;

    [Parameter]
    public string Class { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenTimeline>(0);
        builder.AddAttribute(1, "Orientation", Orientation);
        builder.AddAttribute(2, "class", Class);
        // Sequence 4 numbers a frame inside the nested fragment's own builder, so it cannot clash
        // with the outer sequence numbers.
        builder.AddAttribute(3, "Items", (RenderFragment)(itemsBuilder => itemsBuilder.AddContent(4, Items)));
        builder.CloseComponent();
    }
}
