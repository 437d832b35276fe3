/*
 * Adds the target device id to the shared table search paging filter.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Common;

public class DeviceLocalGroupsPagedFilter : TableSearchPagedFilter
{
    public int DeviceId { get; set; }
}
