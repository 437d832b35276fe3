namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// A license (SKU) of one connection, with its seat counts and monthly unit cost.
/// </summary>
public class ConnectorLicenseUi
{
    public int ConnectionId { get; set; }
    public string ConnectionName { get; set; } = string.Empty;
    public string ConnectorKey { get; set; } = string.Empty;
    public string Sku { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public int? Total { get; set; }
    public int Assigned { get; set; }
    public int? Available { get; set; }
    public decimal? UnitCostMonthly { get; set; }
    public string? Currency { get; set; }
}
