using TalleRex.EnterpriseServer.Base.Servers;

namespace TalleRex.EnterpriseServer.Base.Virtualization;

/// <summary>
/// An IP address allotted to a space, with the location it serves and where it is.
/// </summary>
public class PackageIPAddress
{
    public int PackageAddressID { get; set; }
    public int AddressID { get; set; }
    public string ExternalIP { get; set; }
    public string InternalIP { get; set; }
    public string SubnetMask { get; set; }
    public string DefaultGateway { get; set; }
    public string Comments { get; set; }
    public int LocationId { get; set; }
    public string LocationName { get; set; }
    public IpGeolocationDataDbModel? GeolocationData { get; set; }
    public bool Default { get; set; }
    public int ItemTypeId { get; set; }
    public int NumberOfUsed { get; set; }
}
