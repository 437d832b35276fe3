namespace TalleRex.EnterpriseServer.Code.Tasks
{
    /// <summary>
    /// esTasks takes this service beside the task manager; its interface holds no members, the task manager
    /// answers every task call.
    /// </summary>
    public class TaskController : ITaskController
    {
    }
}
