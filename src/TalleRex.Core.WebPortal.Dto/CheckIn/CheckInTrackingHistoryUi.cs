/*
 * Records one edit to a check-in as before and after values of duration, site, customers and
 * tickets, with who edited it and when.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.CheckIn;

public class CheckInTrackingHistoryUi
{
    public string CheckInUser { get; set; } = string.Empty;

    public CheckInType Type { get; set; }

    public DateTime? CheckInDate { get; set; }

    /// <summary>
    /// Each Before/After pair holds the value prior to and after the edit, and either side may be
    /// null or empty.
    /// </summary>
    public TimeSpan? DurationBefore { get; set; }

    public TimeSpan? DurationAfter { get; set; }

    public SiteUi? SiteBefore { get; set; }

    public SiteUi? SiteAfter { get; set; }

    /// <summary>
    /// The string pairs default to empty strings, so they are never null unless assigned null.
    /// </summary>
    public string CustomersBefore { get; set; } = string.Empty;

    public string CustomersAfter { get; set; } = string.Empty;

    public string TicketsBefore { get; set; } = string.Empty;

    public string TicketsAfter { get; set; } = string.Empty;

    public DateTime Date { get; set; }

    public string Editor { get; set; } = string.Empty;
}
