/*
 * Wraps caller-supplied content in a styled div with a form group and appends a localized delete
 * link whose click is forwarded to the parent's DeleteClicked callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public class RuleContainer : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; } = null!;

    /// <summary>
    /// This is marked EditorRequired because the delete link is always rendered and has no other
    /// action.
    /// </summary>
    [Parameter, EditorRequired] public EventCallback DeleteClicked { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rule p-3 mb-1");
        // Sequence number 2 is unused, and gaps like this are allowed as long as each number stays
        // fixed for its position.
        builder.OpenComponent<FormGroup>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(groupBuilder =>
        {
            groupBuilder.AddContent(5, ChildContent);
            groupBuilder.AddMarkupContent(6, "\r\n        ");
            groupBuilder.OpenComponent<LinkButton>(7);
            // The parent's callback is passed on as is, so a click runs the parent's handler and
            // re-renders the parent.
            groupBuilder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, DeleteClicked));
            groupBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(10, LocalizationHelper.Localize(this, "Button.Delete", null));
            }));
            groupBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
