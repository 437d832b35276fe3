/*
 * Describes one row of check-in approval history, with who asked, the request type, status,
 * approval details and the entry's customer, site and tickets as display strings.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.CheckIn;

public sealed class CheckInApprovalHistoryItemUi
{
    public int Id { get; set; }

    public string Username { get; set; }

    public string Email { get; set; }

    public CheckInApprovalRequestTypeUi Type { get; set; }

    /// <summary>
    /// DateTimeEntry, HoursFrom, HoursTo and the week range are all nullable, so a row may carry
    /// any subset of them.
    /// </summary>
    public DateTimeOffset? DateTimeEntry { get; set; }

    public double? HoursFrom { get; set; }

    public double? HoursTo { get; set; }

    public DateTime? WeekRangeStart { get; set; }

    public DateTime? WeekRangeEnd { get; set; }

    public string Status { get; set; }

    public DateTimeOffset CreatedDate { get; set; }

    public DateTimeOffset UpdatedAt { get; set; }

    public string ApprovedBy { get; set; }

    public DateTime? ApprovalDate { get; set; }

    /// <summary>
    /// Customer, Site and Tickets are single strings here, while the entry-point type holds tickets
    /// as a list.
    /// </summary>
    public string Customer { get; set; }

    public string Site { get; set; }

    public string Tickets { get; set; }

    public string Reason { get; set; }
}
