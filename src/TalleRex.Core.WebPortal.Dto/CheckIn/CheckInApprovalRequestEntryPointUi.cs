/*
 * Describes one check-in entry point with its date, type, site, comment, optional customer and
 * ticket labels.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.CheckIn;

public sealed class CheckInApprovalRequestEntryPointUi
{
    public int Id { get; set; }

    public DateTimeOffset Date { get; set; }

    public string Type { get; set; }

    public string Site { get; set; }

    public string Comment { get; set; }

    /// <summary>
    /// CustomerId is nullable, so an entry point can exist without a customer.
    /// </summary>
    public int? CustomerId { get; set; }

    public string CustomerName { get; set; }

    /// <summary>
    /// The ticket list starts empty.
    /// </summary>
    public List<string> Tickets { get; set; } = [];
}
