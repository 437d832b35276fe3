namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// Heartbeat of the guest's integration services; names as Hyper-V's VMHeartbeatStatus.
/// </summary>
public enum OperationalStatus
{
    None = 0,
    Ok,
    Error,
    NoContact,
    LostCommunication,
    Paused
}
