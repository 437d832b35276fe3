namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// One page of IP addresses with the number of addresses that match the filter.
/// </summary>
public class IPAddressesPaged
{
    public int Count { get; set; }
    public IPAddressInfo[] Items { get; set; }
}
