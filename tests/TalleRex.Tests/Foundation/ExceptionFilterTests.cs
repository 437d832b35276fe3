using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.MvcWebApi;

namespace TalleRex.Tests.Foundation;

/// <summary>040 HttpResponseExceptionFilter: the status, headers and body a failed action answers with.</summary>
public class ExceptionFilterTests
{
	private sealed class Policy(FailureDisclosure disclosure) : IFailureResponsePolicy
	{
		public FailureDisclosure Evaluate(HttpContext context, Exception exception, string action) => disclosure;
	}

	private static (ObjectResult Result, FailedApiResponse Body, HttpContext Http) Fail(Exception exception, IFailureResponsePolicy? policy = null)
	{
		var services = new ServiceCollection();
		if (policy != null)
		{
			services.AddSingleton(policy);
		}

		var http = new DefaultHttpContext { RequestServices = services.BuildServiceProvider() };
		var context = new ActionExecutedContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), new List<IFilterMetadata>(), null!)
		{
			Exception = exception
		};

		new HttpResponseExceptionFilter().OnActionExecuted(context);

		Assert.True(context.ExceptionHandled);
		var result = Assert.IsType<ObjectResult>(context.Result);
		return (result, Assert.IsType<FailedApiResponse>(result.Value), http);
	}

	private static Exception Thrown(Exception exception)
	{
		try { throw exception; } catch (Exception e) { return e; }
	}

	[Fact]
	public void UnmarkedFailure_Answers500WithTheFullDetail()
	{
		var (result, body, http) = Fail(Thrown(new InvalidOperationException("boom", new ArgumentException("inner"))));

		Assert.Equal(500, result.StatusCode);
		Assert.Equal("Internal Server Error", body.Message);
		Assert.Equal("boom", body.ExceptionMessage);
		Assert.NotNull(body.StackTrace);
		Assert.Contains("inner", body.InnerException);
		Assert.False(http.Response.Headers.ContainsKey("Retry-After"));
	}

	[Fact]
	public void TransientFailure_Answers503WithRetryAfter_EvenWhenMarked()
	{
		var failure = CallerFacingError.Mark(new TimeoutException("slow"), CallerFacingError.BadRequest);
		var (result, body, http) = Fail(failure);

		Assert.Equal(503, result.StatusCode);
		Assert.Equal("Service Unavailable", body.Message);
		Assert.Equal("5", http.Response.Headers["Retry-After"]);
	}

	[Fact]
	public void MarkedFailure_AnswersItsStatus_AndThrottlingCarriesItsRetryHint()
	{
		var (forbidden, body, _) = Fail(CallerFacingError.Mark(new Exception("no"), CallerFacingError.NotAvailable));
		Assert.Equal(403, forbidden.StatusCode);
		Assert.Equal("Forbidden", body.Message);

		var (throttled, _, http) = Fail(CallerFacingError.Mark(new Exception("later"), CallerFacingError.Throttled, 30));
		Assert.Equal(429, throttled.StatusCode);
		Assert.Equal("30", http.Response.Headers["Retry-After"]);

		Assert.Throws<ArgumentOutOfRangeException>(() => CallerFacingError.Mark(new Exception(), 404));
	}

	[Fact]
	public void Disclosure_HidesTheDetail_AndAddsTheAuditReference()
	{
		var hidden = new Policy(new FailureDisclosure { ShowDetails = false, ShowMessage = false, AuditReference = "A1" });
		var (result, body, _) = Fail(Thrown(new InvalidOperationException("secret")), hidden);

		Assert.Equal(500, result.StatusCode);
		Assert.Equal("Internal Server Error. Audit log reference: A1", body.Message);
		Assert.Null(body.ExceptionMessage);
		Assert.Null(body.StackTrace);
		Assert.Equal("A1", body.AuditReference);

		var messageOnly = new Policy(new FailureDisclosure { ShowMessage = true, Message = "Try again" });
		Assert.Equal("Try again", Fail(new Exception("secret"), messageOnly).Body.ExceptionMessage);
	}

	[Fact]
	public void TransientFailures_AreTimeoutsConnectionFailuresAndUpstreamOverload()
	{
		Assert.True(HttpResponseExceptionFilter.IsTransientException(new HttpRequestException("no connection")));
		Assert.True(HttpResponseExceptionFilter.IsTransientException(new Exception("wrap", new HttpRequestException("x", null, HttpStatusCode.BadGateway))));
		Assert.True(HttpResponseExceptionFilter.IsTransientException(new TaskCanceledException("t", new TimeoutException())));
		// A 500 upstream ends the walk: the timeout inside it is not looked at.
		Assert.False(HttpResponseExceptionFilter.IsTransientException(new HttpRequestException("x", new TimeoutException(), HttpStatusCode.InternalServerError)));
		Assert.False(HttpResponseExceptionFilter.IsTransientException(new TaskCanceledException("cancelled")));
	}
}
