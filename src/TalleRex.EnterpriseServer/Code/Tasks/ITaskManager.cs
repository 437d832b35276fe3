namespace TalleRex.EnterpriseServer.Code.Tasks;

/// <summary>
/// Runs and tracks the Enterprise Server's background tasks.
/// </summary>
public interface ITaskManager
{
}
