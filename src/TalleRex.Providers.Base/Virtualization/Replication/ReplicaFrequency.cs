namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>
/// How often changes are sent to the replica server (VmReplication.ReplicaFrequency).
/// </summary>
public enum ReplicaFrequency
{
    Seconds30 = 30
}
