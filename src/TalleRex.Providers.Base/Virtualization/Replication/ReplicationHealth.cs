namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>
/// Replication health of a virtual machine, as Hyper-V reports it (ReplicationDetailInfo.Health).
/// </summary>
public enum ReplicationHealth
{
}
