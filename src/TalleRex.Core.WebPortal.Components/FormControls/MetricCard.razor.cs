/*
 * Renders a metric card made of an icon span taken from IconClass, a value shown with a literal
 * "$" prefix, and a label taken from Title.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class MetricCard : ComponentBase
{
    #region Properties

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public string? Value { get; set; }

    [Parameter]
    public string? IconClass { get; set; }

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "metric-card");

        builder.OpenElement(3, "span");
        // A null IconClass still yields the class " metric-card-icon", so the span keeps its base
        // styling.
        builder.AddAttribute(4, "class", IconClass + " metric-card-icon");
        builder.CloseElement();

        builder.AddMarkupContent(6, "\r\n    ");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "metric-card-info");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "metric-card-value");
        builder.OpenElement(13, "span");
        // The dollar sign is always rendered, even when Value is null or empty, so every card
        // reads as a currency amount.
        builder.AddContent(15, "$");
        builder.AddContent(16, Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(17, "\r\n        ");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "metric-card-label");
        builder.AddContent(21, Title);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion
}
