/*
 * Gives the full detail of one check-in approval request: requester, type, status, approval data,
 * hour range and week range, weekly totals, and the entry points both per day and as a flat list.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.CheckIn;

public sealed class CheckInApprovalRequestDetailUi
{
    public int Id { get; set; }

    public string Username { get; set; }

    public string Email { get; set; }

    public CheckInApprovalRequestTypeUi Type { get; set; }

    public string Status { get; set; }

    public DateTimeOffset CreatedDate { get; set; }

    public DateTimeOffset UpdatedAt { get; set; }

    public DateTime? ApprovalDate { get; set; }

    public string ApprovedBy { get; set; }

    public double? HoursFrom { get; set; }

    public double? HoursTo { get; set; }

    public DateTime? WeekRangeStart { get; set; }

    public DateTime? WeekRangeEnd { get; set; }

    /// <summary>
    /// FinalWeeklyTotal and OvertimeTotal are non-nullable doubles, so an unset value reads as 0
    /// rather than as missing.
    /// </summary>
    public double FinalWeeklyTotal { get; set; }

    public double OvertimeTotal { get; set; }

    /// <summary>
    /// Both lists start empty, never null, so callers can enumerate them without a null check.
    /// </summary>
    public List<CheckInApprovalDaySummaryUi> DaySummaries { get; set; } = [];

    public List<CheckInApprovalRequestEntryPointUi> EntryPoints { get; set; } = [];
}
