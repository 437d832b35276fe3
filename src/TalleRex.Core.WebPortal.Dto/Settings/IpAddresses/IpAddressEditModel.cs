namespace TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;

/// <summary>
/// An IP address (or, when adding, a range AddressFrom..AddressTo or a CIDR block in AddressFrom) of a
/// pool, bound to a server, with its internal address, mask, gateway and comments. A missing pool is
/// taken as the internal pool by the server.
/// </summary>
public class IpAddressEditModel
{
    public IpAddressPoolFilter? Pool { get; set; }
    public int ServerId { get; set; }
    public string AddressFrom { get; set; }
    public string AddressTo { get; set; }
    public string InternalIp { get; set; }
    public string SubnetMask { get; set; }
    public string DefaultGateway { get; set; }
    public string Comments { get; set; }
}
