/*
 * Event payload for a changed date range: owner, ticket type, ticket ids, optional start and end
 * dates, and the chosen range period.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Events;

public class SlaDetailsDatesChangedEvent
{
    public string Owner { get; set; }

    public string TicketsType { get; set; }

    public IList<int> TicketIds { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }
    
    public DateRangePeriod Period { get; set; }
}
