namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

/// <summary>
/// The Site Recovery block of an Azure protected item: its health, its recovery point age and the
/// joined texts of its health errors.
/// </summary>
public class ReplicationItemPropertiesUi
{
    public DateTime? LastHeartbeat { get; set; }
    public AzureBackupReplicationHealthUi ReplicationHealth { get; set; }
    public int? RpoInSeconds { get; set; }
    public DateTime? LastRpoCalculatedTime { get; set; }
    public string ErrorMessage { get; set; }
    public string PossibleCauses { get; set; }
    public string RecommendedAction { get; set; }
}
