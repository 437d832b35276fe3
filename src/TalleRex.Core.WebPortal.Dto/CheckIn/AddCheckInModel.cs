/*
 * Carries the form input for recording check-in time: AddCheckInModel holds a whole check-in with
 * an optional lunch break, and AddPointModel holds one time entry point of a given type; both
 * default to no tickets and an on-site location.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.CheckIn;

public class AddCheckInModel
{
    public CustomerUi Customer { get; set; }

    public int[] Tickets { get; set; } = [];

    public string Comment { get; set; }

    /// <summary>
    /// The default is OnSite, but the type is nullable, so a binder or caller can still clear it to
    /// null.
    /// </summary>
    public SiteUi? Site { get; set; } = SiteUi.OnSite;

    public DateTimeOffset StartDate { get; set; }

    public DateTimeOffset? LunchStartDate { get; set; }

    public DateTimeOffset? LunchEndDate { get; set; }

    public bool EditMode { get; set; }
}

public class AddPointModel
{
    public CustomerUi Customer { get; set; }

    public int[] Tickets { get; set; } = [];

    /// <summary>
    /// DateTimeOffset.Now is evaluated each time an instance is constructed, so an unset Date holds
    /// the local time of construction.
    /// </summary>
    public DateTimeOffset Date { get; set; } = DateTimeOffset.Now;

    public TimeEntryPointTypeUi Type { get; set; }

    public SiteUi? Site { get; set; } = SiteUi.OnSite;

    public string Comment { get; set; }

    public bool UseCurrentTime { get; set; }
}
