using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Server.Filters;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Common;

namespace TalleRex.Tests.WebPortalServer;

public class ExceptionFilterTests
{
	[Fact]
	public void An_inactive_account_error_reaches_the_client_as_401_with_its_code()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		using IServiceScope scope = factory.Services.CreateScope();
		IFilterFactory registered = factory.Services.GetRequiredService<IOptions<MvcOptions>>().Value.Filters
			.OfType<TypeFilterAttribute>().Single(f => f.ImplementationType == typeof(ApiExceptionActionFilter));
		var filter = (IActionFilter)registered.CreateInstance(scope.ServiceProvider);
		var http = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, "user")], "test")) };
		var context = new ActionExecutedContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), [], new object())
		{
			Exception = BusinessErrorCodes.Exception(-56),
		};

		filter.OnActionExecuted(context);

		var result = Assert.IsType<ObjectResult>(context.Result);
		Assert.Equal(401, result.StatusCode);
		Assert.True(context.ExceptionHandled);
		var errors = (ApiError[])result.Value!.GetType().GetProperty("Errors")!.GetValue(result.Value)!;
		Assert.Equal(-56, Assert.Single(errors).Code);
	}
}
