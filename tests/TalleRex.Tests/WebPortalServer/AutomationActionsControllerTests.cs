using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.AutomationIntegration;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The automation API's answers to a queued user request: the request id on success, and on failure
/// the HTTP status of the first error's kind, with the first description as the message and every
/// description in the errors.
/// </summary>
public class AutomationActionsControllerTests
{
	private static async Task<IActionResult> Disable(Result<int> result)
	{
		var fakes = new OrganizationServiceFakes().On("AddDisableUserRequest", result);
		var controller = new AutomationActionsController(fakes.Provider, NullLogger<AutomationActionsController>.Instance)
		{
			ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() },
		};
		return await controller.AddDisableUserRequest(new DisableActiveUserRequestData());
	}

	private static Result<int> Failed(params ResultErrorType[] types) => new()
	{
		Errors = types.Select((type, i) => new ResultError { Type = type, Description = "error " + i }).ToList(),
	};

	[Fact]
	public async Task A_failure_answers_the_status_of_its_first_error_and_a_success_the_request_id()
	{
		var ok = Assert.IsType<OkObjectResult>(await Disable(new Result<int> { IsSuccess = true, Value = 31 }));
		Assert.Equal(31, ((ApiResponseDto<int>)ok.Value!).Data);

		// Only the first error decides the status; the body carries every description.
		var conflict = Assert.IsType<ConflictObjectResult>(await Disable(Failed(ResultErrorType.Conflict, ResultErrorType.NotFound)));
		var body = (ApiResponseDto<int>)conflict.Value!;
		Assert.False(body.IsSuccess);
		Assert.Equal("error 0", body.Message);
		Assert.Equal(["error 0", "error 1"], body.Errors);

		Assert.IsType<BadRequestObjectResult>(await Disable(Failed(ResultErrorType.BusinessRule)));
		Assert.IsType<NotFoundObjectResult>(await Disable(Failed(ResultErrorType.NotFound)));
		Assert.IsType<UnauthorizedObjectResult>(await Disable(Failed(ResultErrorType.NotAuthorized)));
		Assert.Equal(StatusCodes.Status403Forbidden, Assert.IsType<ObjectResult>(await Disable(Failed(ResultErrorType.Forbidden))).StatusCode);
		// A failure that names no error is a server error.
		Assert.Equal(StatusCodes.Status500InternalServerError, Assert.IsType<ObjectResult>(await Disable(Failed())).StatusCode);
	}
}
