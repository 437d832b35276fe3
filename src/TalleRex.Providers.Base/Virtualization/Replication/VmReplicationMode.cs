namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>
/// Replication role of a virtual machine, as Hyper-V reports it (ReplicationDetailInfo.Mode).
/// </summary>
public enum VmReplicationMode
{
}
