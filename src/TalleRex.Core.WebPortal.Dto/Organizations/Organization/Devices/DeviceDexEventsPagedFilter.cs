using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Paged search of one device's DEX (negative experience) events between StartDate and EndDate;
/// a null EndDate means up to now.
/// </summary>
public class DeviceDexEventsPagedFilter : TableSearchPagedFilter
{
    public int DeviceId { get; set; }
    public DateTimeOffset StartDate { get; set; }
    public DateTimeOffset? EndDate { get; set; }
}
