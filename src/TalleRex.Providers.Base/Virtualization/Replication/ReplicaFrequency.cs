namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>How often changes are sent to the replica; values in seconds as Hyper-V's ReplicationFrequencySec.</summary>
public enum ReplicaFrequency
{
    Seconds30 = 30,
    Minutes5 = 300,
    Minutes15 = 900
}
