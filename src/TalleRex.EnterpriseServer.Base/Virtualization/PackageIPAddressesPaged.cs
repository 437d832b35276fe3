namespace TalleRex.EnterpriseServer.Base.Virtualization;

/// <summary>
/// One page of a space's IP addresses with the number of addresses that match the filter.
/// </summary>
public class PackageIPAddressesPaged
{
    public int Count { get; set; }
    public PackageIPAddress[] Items { get; set; }
}
