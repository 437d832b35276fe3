/*
 * Pairs a DNS record with an update type in one immutable, value-compared record.
 */
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;

public sealed record UpdateEventArgs(
    DnsRecordUi DnsRecord,
    UpdateType UpdateType
);
