/*
 * Renders a priority badge: an outer span holding three bar spans and a localized label. Three
 * computed properties, each re-evaluated on every render, turn the Priority parameter into output:
 * Level sets how many bars get the "on" class, _css adds a modifier to the "priority" class, and
 * _label supplies the text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets;

public class TicketPriorityBadge : ComponentBase
{
    [Parameter] public TicketPriorityUi Priority { get; set; }

    /// <summary>
    /// Gives the number of lit bars, from 1 to 3. High and Critical both give 3, so only the css
    /// class and the label tell them apart. Any value outside the four named members falls back to
    /// 1.
    /// </summary>
    private int Level => Priority switch
    {
        TicketPriorityUi.Low => 1,
        TicketPriorityUi.Medium => 2,
        TicketPriorityUi.High => 3,
        TicketPriorityUi.Critical => 3,
        _ => 1
    };

    private string _css => Priority switch
    {
        TicketPriorityUi.Critical => "critical",
        TicketPriorityUi.High => "high",
        TicketPriorityUi.Medium => "medium",
        TicketPriorityUi.Low => "low",
        _ => "low"
    };

    /// <summary>
    /// Any value outside the four named members shows the enum's ToString result instead of a
    /// localized string.
    /// </summary>
    private string _label => Priority switch
    {
        TicketPriorityUi.Critical => LocalizationHelper.Localize(this, "PriorityCritical"),
        TicketPriorityUi.High => LocalizationHelper.Localize(this, "PriorityHigh"),
        TicketPriorityUi.Medium => LocalizationHelper.Localize(this, "PriorityMedium"),
        TicketPriorityUi.Low => LocalizationHelper.Localize(this, "PriorityLow"),
        _ => Priority.ToString()
    };

    /// <summary>
    /// Each sequence number passed to the builder stays fixed for its call site, so the renderer
    /// can match elements between successive trees.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "span");
        __builder.AddAttribute(1, "class", "priority " + _css);
        __builder.AddAttribute(2, "b-59gu0eyuc8");
        __builder.OpenElement(3, "span");
        __builder.AddAttribute(4, "class", "bars");
        __builder.AddAttribute(5, "b-59gu0eyuc8");
        __builder.OpenElement(6, "span");
        // Bar n is lit when Level >= n. For example, Medium (2) lights the first two bars and
        // gives the third an empty class.
        __builder.AddAttribute(7, "class", Level >= 1 ? "on" : "");
        __builder.AddAttribute(8, "b-59gu0eyuc8");
        __builder.CloseElement();
        __builder.AddMarkupContent(9, "\r\n        ");
        __builder.OpenElement(10, "span");
        __builder.AddAttribute(11, "class", Level >= 2 ? "on" : "");
        __builder.AddAttribute(12, "b-59gu0eyuc8");
        __builder.CloseElement();
        __builder.AddMarkupContent(13, "\r\n        ");
        __builder.OpenElement(14, "span");
        __builder.AddAttribute(15, "class", Level >= 3 ? "on" : "");
        __builder.AddAttribute(16, "b-59gu0eyuc8");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(17, "\r\n    ");
        __builder.AddContent(18, _label);
        __builder.CloseElement();
    }
}
