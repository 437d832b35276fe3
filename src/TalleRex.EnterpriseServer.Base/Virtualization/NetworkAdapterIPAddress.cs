namespace TalleRex.EnterpriseServer.Base.Virtualization;

public class NetworkAdapterIPAddress
{
    public int AddressId { get; set; }
    public string IPAddress { get; set; }
    public string NATAddress { get; set; }
    public bool IsPrimary { get; set; }
    public string SubnetMask { get; set; }
    public string SubnetMaskCidr { get; set; }
    public string DefaultGateway { get; set; }
}
