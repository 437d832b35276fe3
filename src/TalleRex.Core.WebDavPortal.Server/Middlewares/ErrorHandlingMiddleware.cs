/*
 * Wraps the rest of the pipeline so an unhandled exception is logged, written to the audit log,
 * and turned into a JSON body carrying the audit error id. Transient failures get 503 with a retry
 * hint; every other failure gets 500 and a generic message.
 */
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Server.Filters;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebDavPortal.Server.Common;

namespace TalleRex.Core.WebDavPortal.Server.Middlewares
{
	public class ErrorHandlingMiddleware
	{
		private readonly RequestDelegate _next;

		public ErrorHandlingMiddleware(RequestDelegate next)
		{
			this._next = next;
		}

		public async Task Invoke(HttpContext context)
		{
			try
			{
				await _next(context);
			}
			catch (Exception ex)
			{
				await HandleExceptionAsync(context, ex);
			}
		}

		private static async Task HandleExceptionAsync(HttpContext context, Exception ex)
		{
			Log.WriteError($"InternalError (ip: {context.Connection.RemoteIpAddress})", ex);
			string errorId = AuditLogHelper.WriteAuditLogError($"InternalError (ip: {context.Connection.RemoteIpAddress}): {ex}");
			// Once the response has started, status and headers can no longer change, so only the
			// logging above takes effect.
			if (context.Response.HasStarted)
				return;
			context.Response.ContentType = "application/json";
			// Both bodies carry the same error id, letting a client report be matched to its audit
			// entry.
			if (TransientErrors.IsTransient(ex))
			{
				object responseMsg3 = new { Message = "Service temporarily unavailable", ErrorId = errorId };
				string apiResponse3 = JsonConvert.SerializeObject(responseMsg3);
				context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
				// Retry-After is in seconds, so clients are told to wait 30 seconds.
				context.Response.Headers.RetryAfter = "30";
				await context.Response.WriteAsync(apiResponse3).ConfigureAwait(false);
			}
			else {
				object responseMsg = new { Message = "An error has occurred, please contact your administrator.", ErrorId = errorId };
				string apiResponse = JsonConvert.SerializeObject(responseMsg);
				context.Response.StatusCode = StatusCodes.Status500InternalServerError;
				await context.Response.WriteAsync(apiResponse).ConfigureAwait(false);
			}
		}
	}
}
