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
}
