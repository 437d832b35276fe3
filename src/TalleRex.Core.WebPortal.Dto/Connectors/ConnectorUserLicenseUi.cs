namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// A license a user holds in a connected service.
/// </summary>
public class ConnectorUserLicenseUi
{
    public int ConnectionId { get; set; }
    public string ConnectionName { get; set; } = string.Empty;
    public string ConnectorKey { get; set; } = string.Empty;
    public string ExternalUserId { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Sku { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public DateTime? AssignedDate { get; set; }
    public DateTime? LastActivityDate { get; set; }
    public string? Status { get; set; }
    public decimal? UnitCostMonthly { get; set; }
    public string? Currency { get; set; }
}
