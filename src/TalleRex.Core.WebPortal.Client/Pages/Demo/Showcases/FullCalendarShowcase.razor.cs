/*
 * Renders a wide frame holding a calendar whose events come from the FetchEvents delegate, which
 * takes a start and an end. This demo ignores that range and builds three events relative to the
 * current local day. The event set therefore moves forward each day and is the same for every
 * range requested.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FullCalendar;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// Showcase for the JS-backed <c>FullCalendar</c> component.
/// </summary>
public class FullCalendarShowcase : ComponentBase
{
    /// <summary>
    /// Completes synchronously through Task.FromResult. Backup runs from 02:00 to 04:00 today.
    /// Maintenance is an all-day event tomorrow with no End. Release runs from midnight to 02:00
    /// three days ahead.
    /// </summary>
    private Task<FullCalendarEvent[]> FetchEvents(DateTime start, DateTime end)
    {
        // Local midnight of the current day, read on every call, so the events are rebuilt each
        // time instead of cached.
        var today = DateTime.Today;
        return Task.FromResult(new[]
        {
            new FullCalendarEvent { Title = "Backup", Start = today.AddHours(2), End = today.AddHours(4), AllDay = false },
            new FullCalendarEvent { Title = "Maintenance", Start = today.AddDays(1), AllDay = true },
            new FullCalendarEvent { Title = "Release", Start = today.AddDays(3), End = today.AddDays(3).AddHours(2), AllDay = false },
        });
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ShowcaseSection>(0);
        __builder.AddComponentParameter(1, nameof(ShowcaseSection.Id), "full-calendar");
        __builder.AddComponentParameter(2, nameof(ShowcaseSection.Title), "FullCalendar");
        __builder.AddComponentParameter(3, nameof(ShowcaseSection.IsWip), global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(4, nameof(ShowcaseSection.Subtitle), (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(5, "Calendar widget powered by fullcalendar.js — events fetched via callback");
        }));
        __builder.AddAttribute(6, nameof(ShowcaseSection.Body), (RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "demo-section");
            __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Events=\"@FetchEvents\" — async callback returns events for the visible range</span></div>\r\n            ");
            __builder2.OpenElement(10, "div");
            __builder2.AddAttribute(11, "class", "demo-frame-wide");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FullCalendar.FullCalendar>(12);
            // A method group wrapped in a Func delegate rather than an EventCallback, so the
            // calendar invoking it does not by itself re-render this component.
            __builder2.AddComponentParameter(13, "Events", new Func<DateTime, DateTime, Task<FullCalendarEvent[]>>(FetchEvents));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
