namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Written from its callers: a licence (SKU) of one connection chosen for a user being created.
/// </summary>
public class ConnectorSkuRefUi
{
    public int ConnectionId { get; set; }
    public string? Sku { get; set; }
}
