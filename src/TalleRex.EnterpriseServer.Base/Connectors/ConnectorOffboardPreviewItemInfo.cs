namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// What offboarding a user would recover on one connection, and whether the account there can be deleted.
/// </summary>
public class ConnectorOffboardPreviewItemInfo
{
    public int ConnectionId { get; set; }
    public string? ConnectorKey { get; set; }
    public string? ConnectionName { get; set; }
    public int LicenseCount { get; set; }
    public decimal MonthlyCostRecoverable { get; set; }
    public string? Currency { get; set; }
    public bool CanDeleteAccount { get; set; }
    public string? CannotDeleteReason { get; set; }
}
