using System.ComponentModel.DataAnnotations;
using FluentValidation;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Filters;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Validators.DependencyInjection;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Base.Tasks;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Action arguments are checked by their data annotations and fluent validators; any failure
/// answers 400 with the messages grouped by property and the reference of the audit entry written.
/// </summary>
public class ApiValidationFilterTests
{
	private class Model
	{
		[Required]
		public string Name { get; set; }

		public int Size { get; set; }
	}

	private class ModelValidator : AbstractValidator<Model>
	{
		public ModelValidator() => RuleFor(m => m.Size).GreaterThan(0).WithMessage("Size must be positive.");
	}

	private class Factory : IFluentValidatorFactory
	{
		public IValidator GetValidatorFor(Type type) => type == typeof(Model) ? new ModelValidator() : null;
	}

	private static async Task<(IActionResult, bool)> Run(ApiValidationFilter filter, object argument)
	{
		var context = new ActionExecutingContext(new ActionContext(new DefaultHttpContext(), new RouteData(), new ActionDescriptor()), [], new Dictionary<string, object> { ["model"] = argument }, new object());
		var ranNext = false;
		await filter.OnActionExecutionAsync(context, () => { ranNext = true; return Task.FromResult<ActionExecutedContext>(null); });
		return (context.Result, ranNext);
	}

	[Fact]
	public async Task Invalid_arguments_answer_400_with_their_failures_by_property_and_the_audit_reference()
	{
		// Records the audit log writes that reach the Enterprise Server's auth service.
		var server = new OrganizationServiceFakes();
		var services = new ServiceCollection()
			.AddSingleton<esAuth>(_ => new esAuth(server.Of<TalleRex.EnterpriseServer.Code.Auth.IAuthController>(), null, null))
			.BuildServiceProvider();
		var filter = new ApiValidationFilter(new Factory(), new ProxyProvider(new HttpContextAccessor(), services));

		// Valid: the action runs.
		var (_, ranNext) = await Run(filter, new Model { Name = "a", Size = 1 });
		Assert.True(ranNext);

		// Both kinds of failure: no action, 400 with each property's messages.
		var (result, ranNextInvalid) = await Run(filter, new Model { Size = 0 });
		Assert.False(ranNextInvalid);
		var objectResult = Assert.IsType<ObjectResult>(result);
		Assert.Equal(400, objectResult.StatusCode);
		var body = Assert.IsType<BadRequest>(objectResult.Value);
		Assert.Equal(new[] { "Name", "Size" }, body.Errors!.Keys.Order());
		Assert.Equal("Size must be positive.", Assert.Single(body.Errors["Size"]));

		// The reference answered is the one of the error entry written to the audit log.
		Assert.True(SpinWait.SpinUntil(() => { lock (server.Calls) return server.Calls.Any(c => c.Name == "WriteAuditLog"); }, TimeSpan.FromSeconds(5)));
		object[] write;
		lock (server.Calls) write = server.ArgsOf("WriteAuditLog");
		Assert.Equal(AuditLogSeverity.Error, write[0]);
		Assert.Equal(body.RefId, write[3]);
	}
}
