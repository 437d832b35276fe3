namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>
/// Replication state of a virtual machine; names as Hyper-V's VMReplicationState.
/// </summary>
public enum ReplicationState
{
    NotReplicated = 0,
    Disabled,
    ReadyForInitialReplication,
    InitialReplicationInProgress,
    Replicating,
    Resynchronizing,
    ResynchronizeSuspended,
    Suspended,
    Error,
    WaitingForStartResynchronize,
    FailedOver
}
