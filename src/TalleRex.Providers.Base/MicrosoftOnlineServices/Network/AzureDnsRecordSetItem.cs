namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// A record set of an Azure DNS zone; Type names the record type (Microsoft.Network/dnszones/A, ...).
/// </summary>
public class AzureDnsRecordSetItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
}
