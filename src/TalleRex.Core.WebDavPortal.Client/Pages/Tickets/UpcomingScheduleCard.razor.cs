/*
 * Renders a card with a localized heading and then either an empty-state message or a list of at
 * most VisibleCount entries from Items. Each entry shows a month and day chip beside its summary,
 * time range and an optional technician. Entries are listed in the order given, with no sorting or
 * date filtering here. When Items holds more than VisibleCount entries, a localized note says how
 * many were left out.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets;

/// <summary>
/// Dashboard list card — shows the next up-to-3 upcoming schedule entries.
/// Each row is a date chip plus summary, time window, and (optional) tech
/// name. A note below the list counts the entries that were not shown.
/// </summary>
public class UpcomingScheduleCard : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder
        __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "stat-card upcoming-card");
        __builder.AddAttribute(2, "b-k0y3f34gu5");
        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "stat-card-top");
        __builder.AddAttribute(5, "b-k0y3f34gu5");
        __builder.OpenElement(6, "span");
        __builder.AddAttribute(7, "class", "eyebrow");
        __builder.AddAttribute(8, "b-k0y3f34gu5");
        __builder.AddContent(9, LocalizationHelper.Localize<UpcomingScheduleCard>(this, "UpcomingSchedule"));
        __builder.CloseElement();
        __builder.AddMarkupContent(10, "\r\n        <i class=\"fal fa-calendar stat-icon\" b-k0y3f34gu5></i>");
        __builder.CloseElement();
        // Any() on the taken sequence is false only when Items is empty, so the empty message and
        // the list never appear together.
        if (!System.Linq.Enumerable.Any(_items))
        {
            __builder.OpenElement(11, "p");
            __builder.AddAttribute(12, "class", "upcoming-empty");
            __builder.AddAttribute(13, "b-k0y3f34gu5");
            __builder.AddContent(14, LocalizationHelper.Localize<UpcomingScheduleCard>(this, "NoScheduledTickets"));
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(15, "ul");
            __builder.AddAttribute(16, "class", "upcoming-list");
            __builder.AddAttribute(17, "b-k0y3f34gu5");
            foreach (UpcomingScheduleUi e in _items)
            {
                __builder.OpenElement(18, "li");
                __builder.AddAttribute(19, "class", "upcoming-item");
                __builder.AddAttribute(20, "b-k0y3f34gu5");
                __builder.OpenElement(21, "div");
                __builder.AddAttribute(22, "class", "upcoming-date");
                __builder.AddAttribute(23, "b-k0y3f34gu5");
                __builder.OpenElement(24, "span");
                __builder.AddAttribute(25, "class", "upcoming-month");
                __builder.AddAttribute(26, "b-k0y3f34gu5");
                // The month uses the current culture's abbreviated name, uppercased invariantly;
                // for example, March 14 under en-US shows MAR above 14.
                __builder.AddContent(27, e.Date.ToString("MMM").ToUpperInvariant());
                __builder.CloseElement();
                __builder.AddMarkupContent(28, "\r\n                        ");
                __builder.OpenElement(29, "span");
                __builder.AddAttribute(30, "class", "upcoming-day");
                __builder.AddAttribute(31, "b-k0y3f34gu5");
                __builder.AddContent(32, e.Date.Day);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(33, "\r\n                    ");
                __builder.OpenElement(34, "div");
                __builder.AddAttribute(35, "class", "upcoming-info");
                __builder.AddAttribute(36, "b-k0y3f34gu5");
                __builder.OpenElement(37, "div");
                __builder.AddAttribute(38, "class", "upcoming-title");
                __builder.AddAttribute(39, "b-k0y3f34gu5");
                __builder.AddContent(40, e.Summary);
                __builder.CloseElement();
                __builder.AddMarkupContent(41, "\r\n                        ");
                __builder.OpenElement(42, "div");
                __builder.AddAttribute(43, "class", "upcoming-meta");
                __builder.AddAttribute(44, "b-k0y3f34gu5");
                // Start and End are written as they are, joined by an em dash with no spaces;
                // their text comes from their own string form.
                __builder.AddContent(45, e.Start);
                __builder.AddContent(46, "—");
                __builder.AddContent(47, e.End);
                // A null or empty Tech leaves out both the separator dot and the name; a
                // whitespace-only name is still shown.
                if (!string.IsNullOrEmpty(e.Tech))
                {
                    __builder.AddMarkupContent(48, "<span class=\"dot-sep\" b-k0y3f34gu5>·</span>");
                    __builder.AddContent(49, e.Tech);
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            // With 5 items, 3 are listed and _moreCount is 2; with 3 or fewer it is 0 and no note
            // appears.
            if (_moreCount > 0)
            {
                __builder.OpenElement(50, "p");
                __builder.AddAttribute(51, "class", "upcoming-more");
                __builder.AddAttribute(52, "b-k0y3f34gu5");
                __builder.AddContent(53, LocalizationHelper.LocalizeFormat<UpcomingScheduleCard>(
                    this, "MoreScheduled", _moreCount));
                __builder.CloseElement();
            }
        }
        __builder.CloseElement();
    }

    /// <summary>
    /// Must not be null: both _items and _moreCount read it directly.
    /// </summary>
    [Parameter]
    public UpcomingScheduleUi[] Items { get; set; } = Array.Empty<UpcomingScheduleUi>();

    /// <summary>
    /// The lazy Take is enumerated each time it is read, once for Any and once for the loop.
    /// </summary>
    private IEnumerable<UpcomingScheduleUi> _items => Items.Take(VisibleCount);

    /// <summary>
    /// Math.Max keeps the result at zero when Items has fewer than VisibleCount entries.
    /// </summary>
    private int _moreCount => Math.Max(0, Items.Length - VisibleCount);

    /// <summary>
    /// This one value sets both how many rows are listed and how the hidden-entry count is worked
    /// out.
    /// </summary>
    private const int VisibleCount = 3;
}
