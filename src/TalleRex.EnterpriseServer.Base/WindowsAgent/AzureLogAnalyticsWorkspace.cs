namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: azure log analytics workspace.
/// </summary>
public class AzureLogAnalyticsWorkspace
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string WorkspaceId { get; set; }
    public bool SyncSentinelWatchlists { get; set; }
    public string PrimaryKey { get; set; }
    public bool UseExistingPrimaryKey { get; set; }
    /// <summary>The organization (service item) the workspace belongs to; the portal checks it before showing or changing one.</summary>
    public int ItemId { get; set; }
}
