/*
 * Plain settable holder with no behavior: owner and type strings, an optional ticket id list, an
 * optional from/to range with a DateRangePeriod, and two flags.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;

public sealed class OnOpenSlaDetails
{
    public string? Owner { get; set; }

    public string? Type { get; set; }

    public string? TicketsType { get; set; } 

    public IList<int>? TicketIds { get; set; }

    /// <summary>
    /// Starts as true, while every other property starts at its type's default: null, false, or the
    /// enum's zero value.
    /// </summary>
    public bool DisplayDateRange { get; set; } = true;

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public DateRangePeriod Period { get; set; }

    public bool IsReloadNeded { get; set; }
}
