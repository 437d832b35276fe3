/*
 * Carries nullable plan, seat, envelope, period-end and price values, plus a factory for a
 * placeholder snapshot holding one note.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Connectors.DocuSign.Api;

/// <summary>
/// Minimal billing / seat / envelope view.
/// </summary>
internal sealed record DocuSignBillingSnapshot(
    string? PlanName,
    int? SeatsAllowed,
    int? SeatsInUse,
    int? EnvelopesAllowed,
    int? EnvelopesSent,
    DateTime? BillingPeriodEndDate,
    decimal? PerSeatPriceMonthly,
    string Currency,
    IReadOnlyList<string> Notes)
{
    /// <summary>
    /// A null or zero allowance both give false, because the pattern matches only positive values.
    /// </summary>
    public bool HasEnvelopeAllowance => EnvelopesAllowed is > 0;

    /// <summary>
    /// Every nullable field is null, the currency is "USD", and the given note is the only entry in
    /// Notes.
    /// </summary>
    public static DocuSignBillingSnapshot Empty(string note) =>
        new(null, null, null, null, null, null, null, "USD", [note]);
}
