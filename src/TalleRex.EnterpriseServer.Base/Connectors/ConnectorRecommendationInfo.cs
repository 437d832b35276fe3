namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A saving or fix suggested for a connection; Type names a recommendation type.
/// </summary>
public class ConnectorRecommendationInfo
{
    public string? Type { get; set; }
    public int ConnectionId { get; set; }
    public string? ConnectorKey { get; set; }
    public string? ConnectionName { get; set; }
    public string? Sku { get; set; }
    public string? LicenseName { get; set; }
    public int Quantity { get; set; }
    public decimal MonthlyCostRecoverable { get; set; }
    public string? Currency { get; set; }
    public string? Detail { get; set; }
    public string? UserEmail { get; set; }
    public int? CynedexAccountId { get; set; }
}
