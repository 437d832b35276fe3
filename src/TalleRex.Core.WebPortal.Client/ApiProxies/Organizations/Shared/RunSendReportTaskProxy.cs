/*
 * Implements the run-send-report-task controller interface on the client by turning each call into
 * a POST to a fixed relative route, with ProxyBase doing the HTTP work. Every operation comes as a
 * pair of overloads: one without and one with a cancellation token and timeout, which are handed
 * to Post unchanged. Arguments are bundled into an anonymous object whose property names follow
 * the parameter names, so renaming a parameter changes the posted body.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Shared;

/// <summary>
/// Both constructor parameters go straight to ProxyBase, and this class keeps no state of its own.
/// </summary>
public class RunSendReportTaskProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
    ProxyBase<IRunSendReportTaskController>(httpClientFactory, navigationManager), IRunSendReportTaskController
{
    /// <summary>
    /// Sends the caller's model together with the three identifiers and returns the model that Post
    /// yields for the response.
    /// </summary>
    public async Task<RunSendReportTaskUiModel> GetModel(RunSendReportTaskUiModel model, int orgItemId, int packageId, string taskId)
    {
        return await Post<RunSendReportTaskUiModel>(
            "Organizations/Shared/RunSendReportTask/GetModel",
            new { model, orgItemId, packageId, taskId }
        );
    }

    public async Task<RunSendReportTaskUiModel> GetModel(RunSendReportTaskUiModel model, int orgItemId, int packageId, string taskId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RunSendReportTaskUiModel>(
            "Organizations/Shared/RunSendReportTask/GetModel",
            new { model, orgItemId, packageId, taskId }, cancellationToken, timeout
        );
    }

    /// <summary>
    /// Both SaveSchedule overloads post the same body to the same route, and that route string has
    /// to keep matching the server's.
    /// </summary>
    public async Task<RunSendReportTaskUiModel> SaveSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName)
    {
        return await Post<RunSendReportTaskUiModel>(
            "Organizations/Shared/RunSendReportTask/SaveSchedule",
            new { model, taskId, reportTaskName }
        );
    }

    public async Task<RunSendReportTaskUiModel> SaveSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RunSendReportTaskUiModel>(
            "Organizations/Shared/RunSendReportTask/SaveSchedule",
            new { model, taskId, reportTaskName }, cancellationToken, timeout
        );
    }

    public async Task<RunSendReportTaskUiModel> EnableSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName)
    {
        return await Post<RunSendReportTaskUiModel>(
            "Organizations/Shared/RunSendReportTask/EnableSchedule",
            new { model, taskId, reportTaskName }
        );
    }

    public async Task<RunSendReportTaskUiModel> EnableSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RunSendReportTaskUiModel>(
            "Organizations/Shared/RunSendReportTask/EnableSchedule",
            new { model, taskId, reportTaskName }, cancellationToken, timeout
        );
    }

    /// <summary>
    /// Awaits the non-generic Post, so this operation returns no model to the caller.
    /// </summary>
    public async Task SendNow(RunSendReportTaskUiModel model, string taskId, string reportTaskName)
    {
        await Post(
            "Organizations/Shared/RunSendReportTask/SendNow",
            new { model, taskId, reportTaskName }
        );
    }

    /// <summary>
    /// Differs from the overload above only by forwarding cancellationToken and timeout, and either
    /// of them may be null.
    /// </summary>
    public async Task SendNow(RunSendReportTaskUiModel model, string taskId, string reportTaskName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Organizations/Shared/RunSendReportTask/SendNow",
            new { model, taskId, reportTaskName }, cancellationToken, timeout
        );
    }
}
