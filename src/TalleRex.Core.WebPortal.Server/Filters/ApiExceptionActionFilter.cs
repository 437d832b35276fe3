/*
 * Converts an exception from a controller action into a response holding an error list and an
 * audit reference id. Unauthorized failures skip the audit log, and business errors become
 * numbered ApiError entries. Authenticated callers see raw messages, while anonymous ones see only
 * ApiException errors or a generic localized text. The status is 401, 403 or 500, and the
 * exception is marked handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base.Access;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.Exceptions;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace TalleRex.Core.WebPortal.Server.Filters;

public class ApiExceptionActionFilter : IActionFilter, IOrderedFilter
{
	private readonly IProxyProvider _proxies;

	public ApiExceptionActionFilter(IProxyProvider proxies)
	{
		_proxies = proxies;
	}

	/// <summary>
	/// Order has no setter and is not assigned here, so it keeps its default of 0.
	/// </summary>
	public int Order { get; }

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
		BusinessErrorException brilalinError = exception as BusinessErrorException;
		// Maps each business error code to an integer index; this is null when the exception is
		// not a BusinessErrorException or has no Errors.
		int[] int32Errors = brilalinError?.Errors?.Select((BusinessError err) => BusinessErrorCodes.GetIndex(err.Code)).ToArray();
		// The token case is detected by the full type name of InvalidTokenException appearing in
		// the message text, not by the exception's own type.
		bool isUnauthorizedException = exception is UnauthorizedAccessException || exception.Message.Contains((typeof(InvalidTokenException).FullName ?? "InvalidTokenException")) || (int32Errors?.Any(BusinessErrorCodes.IsAccountNotActive)).GetValueOrDefault();
		// Unauthorized failures get no audit entry and a null RefId; others are logged, with the
		// Enterprise Server reference prepended when one is found in the exception chain.
		string refId = (isUnauthorizedException ? null : _proxies.WriteAuditLogError(FindEnterpriseServerReference(exception) == null ? exception.ToString() : ($"Enterprise Server audit log reference: {FindEnterpriseServerReference(exception)}{System.Environment.NewLine}{exception}")));
		bool isForbiddenAccessException = exception is ForbiddenAccessException;
		if (brilalinError != null)
		{
			// All returns true for an empty array, so a business exception with an empty Errors
			// list also goes through CreateApiException.
			if (int32Errors != null && int32Errors.All((int code) => code == 0))
			{
				exception = ApiExceptionHelper.CreateApiException(brilalinError);
			}
			else
			{
				ApiError[] array = int32Errors?.Select((int code) => new ApiError
				{
					Code = code,
					Message = BusinessErrorCodes.Localize(code),
					Kind = ResolveAccessKind(code),
				}).ToArray() ?? new ApiError[0];
				exception = new ApiException(array);
				// Any access-denied code among the errors raises the response to 403, even though
				// the exception is not a ForbiddenAccessException.
				if ((int32Errors?.Any(BusinessErrorCodes.IsAccessDenied)).GetValueOrDefault())
				{
					isForbiddenAccessException = true;
				}
			}
		}
		ApiError[] retVal;
		if ((context.HttpContext.User?.Identity?.IsAuthenticated) ?? false)
		{
			retVal = (exception as ApiException)?.Errors ?? new ApiError[1]
			{
				new ApiError
				{
					Message = exception.Message,
				},
			};
		}
		else if (exception is ApiException apiException)
		{
			retVal = apiException.Errors ?? new ApiError[1]
			{
				new ApiError
				{
					Message = exception.Message,
				},
			};
		}
		else
		{
			retVal = new ApiError[1]
			{
				new ApiError
				{
					Message = LocalizationHelper.Localize(this, "A Server Error Occurred. Please Contact the Administrator.", null),
				},
			};
		}
		// Tag the first error with the resolved Kind, unless a Kind was already set above.
		string resolvedKind = UserErrorKindResolver.Resolve(exception);
		// A Kind already set by ResolveAccessKind is kept, for example Access.ResourceDenied for
		// code -55; only an empty first entry takes the resolver's value.
		if (resolvedKind != null && retVal.Length != 0 && string.IsNullOrEmpty(retVal[0].Kind))
		{
			retVal[0].Kind = resolvedKind;
		}
		context.Result = new ObjectResult(new
		{
			Errors = retVal,
			RefId = refId,
		})
		{
			// Unauthorized takes precedence, so an exception that is both unauthorized and
			// forbidden yields 401, not 403.
			StatusCode = (isUnauthorizedException ? 401 : (isForbiddenAccessException ? 403 : 500)),
		};
		context.ExceptionHandled = true;
	}

	/// <summary>
	/// Walks the exception chain looking for an "AuditReference" data entry.
	/// Returns the first non-empty reference found, or null.
	/// </summary>
	private static string FindEnterpriseServerReference(Exception exception)
	{
		for (Exception current = exception; current != null; current = current.InnerException)
		{
			if (current.Data["AuditReference"] is string reference && !string.IsNullOrEmpty(reference))
			{
				return reference;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns a Kind tag for specific numeric access-error codes, or null for any other code.
	/// </summary>
	private static string ResolveAccessKind(int code)
	{
		switch (code)
		{
		case -52:
			return "Access.PeerPermissionMissing";
		case -53:
			return "Access.ScopeInsufficient";
		case -54:
			return "Access.ScopeInsufficient";
		case -55:
			return "Access.ResourceDenied";
		case -57:
			return "Access.ChannelNotAllowed";
		default:
			return null;
		}
	}
}
