namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// Where a background task stands in the task queue.
/// </summary>
public enum BackgroundTaskStatus
{
    Queued,
    Running,
    Terminating,
    WaitingForResources,
}
