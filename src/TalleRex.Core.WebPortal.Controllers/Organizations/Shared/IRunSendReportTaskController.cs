namespace TalleRex.Core.WebPortal.Controllers.Organizations.Shared
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Shared;

    /// <summary>
    /// Actions of the WebPortal server's RunSendReportTaskController, called by the client through its proxy.
    /// </summary>
    public interface IRunSendReportTaskController
    {
        Task<RunSendReportTaskUiModel> GetModel(RunSendReportTaskUiModel model, int orgItemId, int packageId, string taskId);

        Task<RunSendReportTaskUiModel> SaveSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName);

        Task<RunSendReportTaskUiModel> EnableSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName);

        Task SendNow(RunSendReportTaskUiModel model, string taskId, string reportTaskName);
    }
}
