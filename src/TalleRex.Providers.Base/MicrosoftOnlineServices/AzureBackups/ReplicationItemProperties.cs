namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Health of an item replicated by Azure Site Recovery; the error texts join those of its health errors.
/// </summary>
public class ReplicationItemProperties
{
    public DateTime? LastHeartbeat { get; set; }
    public AzureBackupReplicationHealth ReplicationHealth { get; set; }
    public int? RpoInSeconds { get; set; }
    public DateTime? LastRpoCalculatedTime { get; set; }
    public string ErrorMessage { get; set; }
    public string PossibleCauses { get; set; }
    public string RecommendedAction { get; set; }
}
