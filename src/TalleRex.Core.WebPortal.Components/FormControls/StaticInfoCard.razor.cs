using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// Card displaying a monetary value with a title below it.
/// </summary>
public class StaticInfoCard : ComponentBase
{
    /// <summary>
    /// Gets or sets string of text that will display bolded at the center the component.
    /// </summary>
    [Parameter]
    public string Title { get; set; }

    /// <summary>
    /// Gets or sets string of text that will display the value of the card.
    /// </summary>
    [Parameter]
    public string Value { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "static-info-card");

        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "value");
        // The dollar sign is always prefixed, so Value should hold the number without a currency
        // symbol.
        builder.AddContent(4, "$");
        builder.AddContent(5, Value);
        builder.CloseElement();

        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "title");
        builder.AddContent(8, Title);
        builder.CloseElement();

        builder.CloseElement();
    }
}
