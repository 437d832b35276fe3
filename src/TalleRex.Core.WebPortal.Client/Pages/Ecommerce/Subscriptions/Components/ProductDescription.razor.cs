/*
 * Renders a product image followed by the product's description inside a single wrapper div. The
 * description is inserted through MarkupString, so its HTML is written as-is without encoding. A
 * null description renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;

public class ProductDescription : ComponentBase
{
    private const string CssScope = "b-kfh4thqiq9";

    [Parameter] public int ImageId { get; set; }
    [Parameter] public string? Description { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "product-description");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<ProductImage>(3);
        builder.AddComponentParameter(4, "ImageId", ImageId);
        builder.AddComponentParameter(5, "Class", "product-image");
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n    ");
        // Wrapping the text in MarkupString makes Blazor emit it as raw markup instead of escaped
        // text.
        builder.AddContent(7, new MarkupString(Description ?? string.Empty));
        builder.CloseElement();
    }
}
