namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// The members of the providers' ReplicationState, in its order: the server's mappers convert it by name and cast it by value.
/// </summary>
public enum ReplicationStateUi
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
