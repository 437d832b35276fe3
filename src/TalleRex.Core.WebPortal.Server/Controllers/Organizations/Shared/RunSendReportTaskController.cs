/*
 * Provides HTTP endpoints for loading, saving, enabling and immediately running a scheduled
 * send-report task. Each endpoint passes its arguments unchanged to RunSendReportTaskService and
 * returns the service's model, with no logic of its own. The proxy provider and authorized-user
 * provider go only to the ControllerBaseExt base class.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Shared;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Shared;

[Authorize]
[ApiController]
[Route("api/Organizations/Shared/[controller]/[action]")]
public class RunSendReportTaskController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, RunSendReportTaskService service)
	: ControllerBaseExt(proxies, authorizedUser), IRunSendReportTaskController
{
	[HttpPost]
	public async Task<RunSendReportTaskUiModel> GetModel(RunSendReportTaskUiModel model, int orgItemId, int packageId, string taskId)
	{
		RunSendReportTaskUiModel result = await service.GetModel(model, orgItemId, packageId, taskId);

		return result;
	}

	[HttpPost]
	public async Task<RunSendReportTaskUiModel> SaveSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName)
	{
		RunSendReportTaskUiModel result = await service.SaveSchedule(model, taskId, reportTaskName);

		return result;
	}

	[HttpPost]
	public async Task<RunSendReportTaskUiModel> EnableSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName)
	{
		RunSendReportTaskUiModel result = await service.EnableSchedule(model, taskId, reportTaskName);

		return result;
	}

	[HttpPost]
	public async Task SendNow(RunSendReportTaskUiModel model, string taskId, string reportTaskName)
	{
		await service.SendNow(model, taskId, reportTaskName);
	}
}
