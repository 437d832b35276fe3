namespace TalleRex.EnterpriseServer.Code.Tasks
{
    /// <summary>
    /// The service of the stored background task records that esTasks takes beside the task
    /// manager.
    /// </summary>
    public interface ITaskController
    {
    }
}
