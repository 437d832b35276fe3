namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>The state and statistics of a virtual machine's replication (Measure-VMReplication).</summary>
public class ReplicationDetailInfo
{
    public string PrimaryServerName { get; set; }
    public string ReplicaServerName { get; set; }
    public DateTime LastSynhronizedAt { get; set; }
    public ReplicationHealth Health { get; set; }
    public ReplicationState State { get; set; }
    public VmReplicationMode Mode { get; set; }
    public string HealthDetails { get; set; }
    public DateTime FromTime { get; set; }
    public DateTime ToTime { get; set; }
    public string AverageSize { get; set; }
    public string MaximumSize { get; set; }
    public TimeSpan AverageLatency { get; set; }
    public int Errors { get; set; }
    public string PendingSize { get; set; }
    public int SuccessfulReplications { get; set; }
    public int MissedReplicationCount { get; set; }
}
