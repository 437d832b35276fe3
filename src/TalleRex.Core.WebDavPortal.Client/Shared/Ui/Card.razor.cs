/*
 * Wraps child content in a div with the "card" class. It adds "card-padded" when Padded is set,
 * then appends the caller's Class and Style.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebDavPortal.Client.Shared.Ui;

public class Card : ComponentBase
{
    [Parameter] public bool Padded { get; set; }
    [Parameter] public string Class { get; set; }
    [Parameter] public string Style { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With Padded false and Class null, the string is "card" followed by spaces, which still
        // applies only the card class.
        builder.AddAttribute(1, "class", $"card {(Padded ? "card-padded" : "")} {Class}");
        builder.AddAttribute(2, "style", Style);
        builder.AddContent(3, ChildContent);
        builder.CloseElement();
    }
}
