using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;

/// <summary>
/// A page of the IP address list: the pool shown and, optionally, only the addresses of one server.
/// </summary>
public class IpAddressesTablePagedFilter : TableSearchPagedFilter
{
    public IpAddressPoolFilter Pool { get; set; }
    public int? ServerId { get; set; }
}
