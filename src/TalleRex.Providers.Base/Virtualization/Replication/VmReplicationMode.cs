namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>Role of a virtual machine in replication; names as Hyper-V's VMReplicationMode.</summary>
public enum VmReplicationMode
{
    None,
    Primary,
    Replica,
    TestReplica,
    ExtendedReplica
}
