using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A password with no name is refused by the portal server's model validation (the password create action is an API
/// controller's) with the required-field message, not the bare resource key "ErrorMessage".
/// </summary>
public class DocPasswordValidationTests
{
	[Fact]
	public void A_password_with_no_name_is_refused_with_the_required_field_message()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		var context = new ActionContext(new DefaultHttpContext { RequestServices = factory.Services }, new RouteData(), new ActionDescriptor());

		factory.Services.GetRequiredService<IObjectModelValidator>().Validate(context, null, "", new DocPasswordEditionModel { Description = "", Password = "S3cret" });

		Assert.Equal("'Description' must not be empty.", Assert.Single(Assert.Single(context.ModelState).Value!.Errors).ErrorMessage);
	}
}
