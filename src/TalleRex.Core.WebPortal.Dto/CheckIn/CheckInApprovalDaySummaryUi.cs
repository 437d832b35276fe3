/*
 * Summarises one day of a check-in approval: its date and weekday, hours, status, and the entry
 * points behind it.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.CheckIn;

public sealed class CheckInApprovalDaySummaryUi
{
    public DateTime Date { get; set; }

    public DayOfWeek DayOfWeek { get; set; }

    /// <summary>
    /// DayOfWeekName and Status start as empty strings, so they are never null unless assigned
    /// null.
    /// </summary>
    public string DayOfWeekName { get; set; } = string.Empty;

    public double TotalHours { get; set; }

    public string Status { get; set; } = string.Empty;

    public bool HasPendingApproval { get; set; }

    public int EntryCount { get; set; }

    public List<CheckInApprovalRequestEntryPointUi> EntryPoints { get; set; } = [];
}
