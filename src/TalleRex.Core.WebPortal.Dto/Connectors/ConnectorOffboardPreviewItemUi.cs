namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// What offboarding a user frees in one connection, and whether its account there can be deleted.
/// </summary>
public class ConnectorOffboardPreviewItemUi
{
    public int ConnectionId { get; set; }
    public string ConnectorKey { get; set; } = string.Empty;
    public string ConnectionName { get; set; } = string.Empty;
    public int LicenseCount { get; set; }
    public decimal? MonthlyCostRecoverable { get; set; }
    public string? Currency { get; set; }
    public bool CanDeleteAccount { get; set; }
    public string? CannotDeleteReason { get; set; }
}
