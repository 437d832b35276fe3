namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// An Azure Log Analytics workspace (Azure Monitor) that an organization's devices report to. The
/// primary key is write-only: UseExistingPrimaryKey keeps the stored key when none is typed.
/// </summary>
public class AzureLogAnalyticsWorkspaceUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string WorkspaceId { get; set; }
    public bool SyncSentinelWatchLists { get; set; }
    public string PrimaryKey { get; set; }
    public bool UseExistingPrimaryKey { get; set; }
}
