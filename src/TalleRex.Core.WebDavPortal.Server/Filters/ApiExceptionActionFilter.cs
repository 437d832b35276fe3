using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using TalleRex.Base.Access;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.WebDavPortal.Server.Filters;

/// <summary>
/// Turns an exception thrown by an API action into the JSON answer the client's ApiException reads
/// ({ Errors, RefId }): 401 for unauthorized / invalid-token / account-not-active errors, 403 for forbidden access or
/// access-denied business codes, 500 otherwise. Every error but an unauthorized one is written to the audit log,
/// and the log's reference id goes back as RefId. Anonymous callers see a generic message, not the exception text,
/// unless it is an ApiException.
/// </summary>
public class ApiExceptionActionFilter : IActionFilter
{
	public void OnActionExecuting(ActionExecutingContext context)
	{
	}

	public void OnActionExecuted(ActionExecutedContext context)
	{
		Exception exception = context.Exception;
		if (exception == null)
		{
			return;
		}

		var businessError = exception as BusinessErrorException;
		int[]? codes = businessError?.Errors?.Select(err => BusinessErrorCodes.GetIndex(err.Code)).ToArray();
		bool isUnauthorized = exception is UnauthorizedAccessException
			|| exception.Message.Contains(typeof(InvalidTokenException).FullName ?? nameof(InvalidTokenException))
			|| (codes?.Any(BusinessErrorCodes.IsAccountNotActive) ?? false);
		string? refId = isUnauthorized ? null : AuditLogHelper.WriteAuditLogError(exception.ToString());
		bool isForbidden = exception is ForbiddenAccessException;

		if (businessError != null)
		{
			if (codes != null && codes.All(code => code == 0))
			{
				exception = businessError.CreateApiException();
			}
			else
			{
				exception = (codes ?? []).CreateApiException();
				isForbidden |= codes?.Any(BusinessErrorCodes.IsAccessDenied) ?? false;
			}
		}

		ApiError[] errors;
		if (exception is ApiException apiException)
		{
			errors = apiException.Errors;
		}
		else if (context.HttpContext.User?.Identity?.IsAuthenticated ?? false)
		{
			errors = [new ApiError { Message = exception.Message }];
		}
		else
		{
			errors = [new ApiError { Message = "A Server Error Occurred. Please Contact the Administrator." }];
		}

		context.Result = new ObjectResult(new { Errors = errors, RefId = refId })
		{
			StatusCode = isUnauthorized ? 401 : isForbidden ? 403 : 500,
		};
		context.ExceptionHandled = true;
	}
}
