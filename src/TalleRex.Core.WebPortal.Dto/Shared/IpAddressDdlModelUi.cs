/*
 * Pairs an external IP string and an address id string with an IpAddressDdlTypeUi type.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared;
public class IpAddressDdlModelUi
{
    public string ExternalIp { get; set; }
    public string AddressId { get; set; }
    public IpAddressDdlTypeUi Type { get; set; }
}
