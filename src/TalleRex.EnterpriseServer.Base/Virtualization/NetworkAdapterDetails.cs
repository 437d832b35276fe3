namespace TalleRex.EnterpriseServer.Base.Virtualization;

public class NetworkAdapterDetails
{
    public string NetworkFormat { get; set; }
    public bool IsDHCP { get; set; }
    public string SubnetMask { get; set; }
    public NetworkAdapterIPAddress[] IPAddresses { get; set; }
}
