/*
 * Forwards each of its parameters unchanged to a single RadzenTimelineItem, so it renders one
 * timeline entry with a label, text and a styled point. PointContent is wrapped in a new fragment
 * before it is passed on.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using Radzen;
using Radzen.Blazor;

namespace TalleRex.Core.WebPortal.Components.TimeLine;

public class TimeLineItem : RadzenBase
{
    [Parameter]
    public RenderFragment PointContent { get; set; }

    [Parameter]
    public string Text { get; set; }

    [Parameter]
    public string Label { get; set; }

    [Parameter]
    public PointStyle PointStyle { get; set; }

    [Parameter]
    public Variant PointVariant { get; set; }

    [Parameter]
    public int PointShadow { get; set; }

    [Parameter]
    public PointSize PointSize { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenTimelineItem>(0);
        builder.AddAttribute(1, "PointVariant", PointVariant);
        builder.AddAttribute(2, "PointShadow", PointShadow);
        builder.AddAttribute(3, "PointSize", PointSize);
        builder.AddAttribute(4, "PointStyle", PointStyle);
        builder.AddAttribute(5, "Label", Label);
        builder.AddAttribute(6, "Text", Text);
        // The wrapper fragment is rebuilt on every render; when PointContent is null it adds
        // nothing and the point stays empty.
        builder.AddAttribute(7, "PointContent", (RenderFragment)(pointBuilder => pointBuilder.AddContent(8, PointContent)));
        builder.CloseComponent();
    }
}
