namespace TalleRex.Core.WebPortal.Dto.Shared.Tasks;

/// <summary>
/// Written from its callers: the states that the task pages name, and the server's task states, which the
/// server converts to this enum by name.
/// </summary>
public enum BackgroundTaskStatusUi
{
    Planned,
    Queued,
    WaitingForResources,
    Starting,
    Running,
    Pausing,
    Paused,
    Resuming,
    Suspending,
    Suspended,
    Stopping,
    Stopped,
    Terminating,
    Aborting,
    Restarting,
    Interrupted,
    Failed,
    Complete
}
