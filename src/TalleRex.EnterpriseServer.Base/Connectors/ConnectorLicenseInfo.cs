namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A license (SKU) on a connection: seats in total, assigned and available.
/// </summary>
public class ConnectorLicenseInfo
{
    public int ConnectionId { get; set; }
    public string? ConnectionName { get; set; }
    public string? ConnectorKey { get; set; }
    public string? Sku { get; set; }
    public string? Name { get; set; }
    public int Total { get; set; }
    public int Assigned { get; set; }
    public int Available { get; set; }
    public decimal? UnitCostMonthly { get; set; }
    public string? Currency { get; set; }
}
