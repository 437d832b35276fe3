namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// What offboarding a user would recover across the organization's connections.
/// </summary>
public class ConnectorOffboardPreviewInfo
{
    public bool HasConnections { get; set; }
    public int TotalLicenseCount { get; set; }
    public decimal TotalMonthlyCostRecoverable { get; set; }
    public string? Currency { get; set; }
    public bool AnyAccountDeletable { get; set; }
    public List<ConnectorOffboardPreviewItemInfo>? Items { get; set; }
}
