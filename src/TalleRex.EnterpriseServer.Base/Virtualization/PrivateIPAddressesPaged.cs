namespace TalleRex.EnterpriseServer.Base.Virtualization;

/// <summary>
/// One page of PrivateIPAddress rows and the total count of rows matching the filter.
/// </summary>
public class PrivateIPAddressesPaged
{
    public int Count { get; set; }
    public PrivateIPAddress[] Items { get; set; }
}
