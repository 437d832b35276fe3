namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A license a user holds on a connection.
/// </summary>
public class ConnectorUserLicenseInfo
{
    public int ConnectionId { get; set; }
    public string? ConnectionName { get; set; }
    public string? ConnectorKey { get; set; }
    public string? ExternalUserId { get; set; }
    public string? Email { get; set; }
    public string? Sku { get; set; }
    public string? Name { get; set; }
    public DateTime? AssignedDate { get; set; }
    public DateTime? LastActivityDate { get; set; }
    public string? Status { get; set; }
    public decimal? UnitCostMonthly { get; set; }
    public string? Currency { get; set; }
    // The account the connector's user maps back to (null while unmatched).
    public int? CynedexAccountId { get; set; }
}
