namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// An IP address of a pool, with the server, space and item it is allotted to.
/// </summary>
public class IPAddressInfo
{
    public int AddressId { get; set; }
    public int ServerId { get; set; }
    public string ServerName { get; set; }
    public string ExternalIP { get; set; }
    public string InternalIP { get; set; }
    public string SubnetMask { get; set; }
    public string DefaultGateway { get; set; }
    public string Comments { get; set; }
    public string Username { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public int LocationId { get; set; }
    public string LocationName { get; set; }
    public int PoolId { get; set; }
}
