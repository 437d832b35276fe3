namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// A network adapter of an RDS server and its IP configuration.
/// </summary>
public class RdsNetworkAdapterInfoUi
{
    public string Description { get; set; }
    public string IpAddress { get; set; }
    public string SubnetMask { get; set; }
    public string DefaultGateway { get; set; }
    public string Dns { get; set; }
    public string MacAddress { get; set; }
}
