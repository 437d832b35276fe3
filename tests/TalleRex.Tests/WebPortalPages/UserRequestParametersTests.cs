using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A user request's "send to" fields (part 053): with messaging off, the request can go by e-mail only, and a
/// request with no country code takes the system's region, while one that has a code keeps it.</summary>
public class UserRequestParametersTests
{
	[Fact]
	public async Task WithoutMessaging_OnlyEmailIsOffered_AndAMissingCountryIsTheSystemRegion()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (system, fake) = ControllerFake.Create<ISystemController>((name, _) => name switch
		{
			nameof(ISystemController.IsTwilioEnabled) => Task.FromResult(false),
			nameof(ISystemController.GetRegionalCountry) => Task.FromResult("NL"),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(system);
		var model = new UserRequestModel { Email = "ann@contoso.com" };

		var cut = context.Render<UserRequestParameters>(p => p.Add(x => x.Model, model));

		cut.WaitForAssertion(() => Assert.Single(cut.FindAll("input[type=radio]")));
		Assert.Equal("Email", cut.Find("input[type=radio]").GetAttribute("value"));
		Assert.Equal("NL", model.CountryCode);

		var kept = new UserRequestModel { CountryCode = "BE" };
		context.Render<UserRequestParameters>(p => p.Add(x => x.Model, kept));
		Assert.Equal("BE", kept.CountryCode);
		Assert.Single(fake.Calls, c => c.Name == nameof(ISystemController.GetRegionalCountry));
	}
}
