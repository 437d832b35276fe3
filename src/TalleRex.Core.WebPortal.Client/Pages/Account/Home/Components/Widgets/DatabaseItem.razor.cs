/*
 * Renders one resource-usage row: a link with a title and a "used of allocated" caption, followed
 * either by an infinity icon or by a rounded percentage. When the allocation is non-negative, a
 * progress bar scaled to 100 follows. An AllocatedValue of -1, the default, means unlimited;
 * GetUsedValue and the icon branch in BuildRenderTree both test for it, while GetPercentage
 * returns 0 for zero or negative allocations.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class DatabaseItem : ComponentBase
{
    private const string ScopeAttribute = "b-l85nprk8qh";

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string LinkUrl { get; set; } = "#";

    [Parameter]
    public string IconClass { get; set; } = "brilalin-database";

    [Parameter]
    public int UsedValue { get; set; }

    /// <summary>
    /// -1 is the unlimited sentinel; any other negative value is shown as a number, renders as 0%
    /// and gets no progress bar.
    /// </summary>
    [Parameter]
    public int AllocatedValue { get; set; } = -1;

    private string GetUsedValue(int usedValue, int allocatedValue)
    {
        // For example, used 3 and allocated 8 gives "3 Of 8 Used" in localized words, while -1
        // puts the localized Unlimited in place of the number; the object cast lets the
        // conditional mix string and int.
        return $"{usedValue} " +
               $"{LocalizationHelper.Localize(this, "Of")} " +
               $"{(allocatedValue == -1 ? LocalizationHelper.Localize(this, "Unlimited") : (object)allocatedValue)} " +
               $"{LocalizationHelper.Localize(this, "Used")}";
    }

    private int GetPercentage()
    {
        // Avoids dividing by zero: an allocation of 0 yields 0%, and negative allocations also
        // yield 0.
        if (AllocatedValue <= 0)
            return 0;

        // Math.Round uses banker's rounding, so 3 of 8 is 37.5 and becomes 38, while 1 of 8 is
        // 12.5 and becomes 12. Usage above the allocation exceeds 100, for example 150 of 100
        // gives 150.
        return (int)Math.Round((double)UsedValue / AllocatedValue * 100);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "databases-item");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "databases-item-container");
        builder.AddAttribute(5, ScopeAttribute);
        builder.OpenComponent<LinkButton>(6);
        builder.AddComponentParameter(7, "Url", LinkUrl);
        builder.AddComponentParameter(8, "IconClass", IconClass);
        builder.AddComponentParameter(9, "Class", "databases-item-link");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(11, "span");
            content.AddAttribute(12, "class", "databases-item-link-content");
            content.AddAttribute(13, ScopeAttribute);
            content.OpenElement(14, "span");
            content.AddAttribute(15, "class", "databases-item-link-title");
            content.AddAttribute(16, ScopeAttribute);
            content.AddContent(17, Title);
            content.CloseElement();
            content.AddMarkupContent(18, "\r\n                ");
            content.OpenElement(19, "span");
            content.AddAttribute(20, "class", "databases-item-link-count");
            content.AddAttribute(21, ScopeAttribute);
            content.AddContent(22, GetUsedValue(UsedValue, AllocatedValue));
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();

        if (AllocatedValue == -1)
        {
            builder.AddMarkupContent(23, "<i class=\"brilalin-infinity\" " + ScopeAttribute + "></i>");
        }
        else
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "databases-item-value");
            builder.AddAttribute(26, ScopeAttribute);
            builder.AddContent(27, GetPercentage());
            builder.AddContent(28, "%");
            builder.CloseElement();
        }

        builder.CloseElement();

        // Differs from the -1 test above: with 0 allocated the bar shows at 0, while any negative
        // allocation leaves it out.
        if (AllocatedValue >= 0)
        {
            builder.OpenComponent<ProgressBar>(29);
            builder.AddComponentParameter(30, "ProgressBarVisible", true);
            // ValueMax is fixed at 100, so the bar receives the percentage from GetPercentage
            // instead of raw counts.
            builder.AddComponentParameter(31, "ValueMax", 100L);
            builder.AddComponentParameter(32, "ValueNow", (long)GetPercentage());
            builder.AddComponentParameter(33, "ProgressBarType", ProgressBarType.Default);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
