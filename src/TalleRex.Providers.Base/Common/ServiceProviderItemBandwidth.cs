namespace TalleRex.Providers.Base.Common;

/// <summary>
/// Traffic of one service item since a given date.
/// </summary>
public class ServiceProviderItemBandwidth
{
    public int ItemId { get; set; }
    public long BytesSent { get; set; }
    public long BytesReceived { get; set; }
}
