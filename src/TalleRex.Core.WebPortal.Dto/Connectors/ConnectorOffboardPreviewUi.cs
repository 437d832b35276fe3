namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// What offboarding a user frees across the organization's connections (shown before the user is deleted).
/// </summary>
public class ConnectorOffboardPreviewUi
{
    public bool HasConnections { get; set; }
    public int TotalLicenseCount { get; set; }
    public decimal TotalMonthlyCostRecoverable { get; set; }
    public string? Currency { get; set; }
    public bool AnyAccountDeletable { get; set; }
    public ConnectorOffboardPreviewItemUi[] Items { get; set; } = [];
}
