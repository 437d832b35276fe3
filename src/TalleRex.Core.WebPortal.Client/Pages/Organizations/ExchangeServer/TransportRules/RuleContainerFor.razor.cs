/*
 * Does the same as RuleContainer, rendering a styled div that holds caller content and a localized
 * delete link. Here the two are wrapped in EditorWithLabelFor<T> instead of a plain form group,
 * and the For expression is passed through untouched. T is the type that the For expression
 * returns.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public class RuleContainerFor<T> : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; } = null!;

    /// <summary>
    /// This defaults to null and is forwarded without any check, so a caller has to set it.
    /// </summary>
    [Parameter] public Expression<Func<T>> For { get; set; } = null!;

    [Parameter, EditorRequired] public EventCallback DeleteClicked { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rule p-3 mb-1");
        builder.OpenComponent<EditorWithLabelFor<T>>(3);
        builder.AddComponentParameter(4, "For", For);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(labelBuilder =>
        {
            labelBuilder.AddContent(6, ChildContent);
            labelBuilder.AddMarkupContent(7, "\r\n        ");
            labelBuilder.OpenComponent<LinkButton>(8);
            // The click is forwarded as in RuleContainer, running the parent's DeleteClicked
            // handler directly.
            labelBuilder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, DeleteClicked));
            labelBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(11, LocalizationHelper.Localize(this, "Button.Delete", null));
            }));
            labelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
