/*
 * Request to allocate website IP addresses for a package from a pool, carrying both a count of
 * random addresses and explicit address ids, with AllocateMethod alongside them.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Packages.IpAddress;

public class AllocateWebsiteIpAddressesUi
{
    public string ResourceGroup { get; set; } = string.Empty;
    public IPAddressPoolUi? Pool { get; set; }
    public IpAddressAllocateMethodUi AllocateMethod { get; set; }
    public int AmountOfRandomAddresses { get; set; }
    public string[] SelectedAddressIds { get; set; } = [];
    public int PackageId { get; set; }
}
