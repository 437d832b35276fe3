namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// A saving or clean-up the connectors recommend (e.g. an unused license), with the money it recovers.
/// </summary>
public class ConnectorRecommendationUi
{
    public ConnectorRecommendationTypeUi Type { get; set; }
    public int ConnectionId { get; set; }
    public string ConnectorKey { get; set; } = string.Empty;
    public string ConnectionName { get; set; } = string.Empty;
    public string? Sku { get; set; }
    public string? LicenseName { get; set; }
    public int Quantity { get; set; }
    public decimal MonthlyCostRecoverable { get; set; }
    public string? Currency { get; set; }
    public string? Detail { get; set; }
    public string? UserEmail { get; set; }
    public int? CynedexAccountId { get; set; }
}
