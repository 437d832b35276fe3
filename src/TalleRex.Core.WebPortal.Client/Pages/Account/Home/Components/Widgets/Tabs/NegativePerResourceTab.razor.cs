/*
 * Renders a panel that lists each resource's name and its negative sentiment count, or a localized
 * empty message when there are no resources. The render tree is built by hand with fixed sequence
 * numbers. Every element opened here carries the same valueless scope attribute, and each name
 * sits inside a tooltip whose title repeats the full name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class NegativePerResourceTab : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element below; scoped style selectors match on this
    /// identifier, so changing it in only some places leaves those elements unstyled.
    /// </summary>
    private const string ScopeAttribute = "b-kddqtv39in";

    /// <summary>
    /// Starts as an empty list, but a parent can still pass null; the check before the list handles
    /// that.
    /// </summary>
    [Parameter]
    public List<ResourceSentimentSeriesUi> Resources { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sentiment-negative-resources");
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "sentiment-negative-resources__title");
        builder.AddAttribute(5, ScopeAttribute);
        builder.AddContent(6, LocalizationHelper.Localize<NegativePerResourceTab>(this, "Title", null));
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "sentiment-negative-resources__content");
        builder.AddAttribute(10, ScopeAttribute);

        // A null list and an empty list both fall through to the empty message.
        if (Resources?.Any() == true)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "sentiment-negative-resources__list");
            builder.AddAttribute(13, ScopeAttribute);

            foreach (var resource in Resources)
            {
                // Sequence numbers are tied to source position, not to the iteration, so every
                // item reuses 14 to 29 and the diff matches items by their order.
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "sentiment-negative-resources__item");
                builder.AddAttribute(16, ScopeAttribute);

                builder.OpenComponent<Tooltip>(17);
                builder.AddComponentParameter(18, "Title", resource.ResourceName);
                builder.AddComponentParameter(19, "Placement", TooltipPlacement.Top);
                // The lambda captures the per-iteration loop variable, so each tooltip renders its
                // own resource's name.
                builder.AddAttribute(20, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenElement(21, "span");
                    childBuilder.AddAttribute(22, "class", "sentiment-negative-resources__name");
                    childBuilder.AddAttribute(23, ScopeAttribute);
                    childBuilder.AddContent(24, resource.ResourceName);
                    childBuilder.CloseElement();
                }));
                builder.CloseComponent();

                builder.OpenElement(26, "span");
                builder.AddAttribute(27, "class", "sentiment-negative-resources__count");
                builder.AddAttribute(28, ScopeAttribute);
                // Math.Round uses banker's rounding, so a count of 2.5 shows "2" and 3.5 shows
                // "4"; F0 then drops the decimal part.
                builder.AddContent(29, Math.Round((double)resource.NegativeSentimentCount).ToString("F0"));
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "sentiment-negative-resources__empty");
            builder.AddAttribute(32, ScopeAttribute);
            builder.AddContent(33, LocalizationHelper.Localize<NegativePerResourceTab>(this, "NoDataFound", null));
            builder.CloseElement();
        }

        // Closes the content container first, then the outer panel.
        builder.CloseElement();
        builder.CloseElement();
    }
}
