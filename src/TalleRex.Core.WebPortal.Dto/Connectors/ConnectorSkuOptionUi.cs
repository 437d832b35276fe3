namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Written from its callers: a licence of a connected SaaS service that can be given to a user being
/// created, with how many seats are still available.
/// </summary>
public class ConnectorSkuOptionUi
{
    public int ConnectionId { get; set; }
    public string? ConnectorKey { get; set; }
    public string? ConnectionName { get; set; }
    public string? Sku { get; set; }
    public string? Name { get; set; }
    public int Available { get; set; }
}
