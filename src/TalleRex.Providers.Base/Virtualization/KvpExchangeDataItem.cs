namespace TalleRex.Providers.Base.Virtualization;

/// <summary>A key/value pair exchanged with the guest through the Hyper-V KVP integration service.</summary>
public class KvpExchangeDataItem
{
    public string Name { get; set; }
    public string Data { get; set; }
}
