using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The email routes table (053): a route's destinations show trimmed, without blank entries, a route with
/// no MX hosts shows "not set", and in the general view a route opens the general edit page.</summary>
public class EmailRoutesTableTests
{
	[Fact]
	public async Task Destinations_AreTrimmedWithoutBlanks_AndTheRouteOpensTheGeneralEditPage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (routes, fake) = ControllerFake.Create<IEmailRoutesController>((name, _) =>
			name == nameof(IEmailRoutesController.GetEmailRoutes)
				? Task.FromResult(new[] { new EmailRouteUi { Id = 5, Name = "edge", Route = "a.com, ,b.com,", MxHosts = " " } })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(routes);

		var cut = context.Render<EmailRoutesTable>();

		cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));
		var row = cut.Find("tbody tr");
		var destinations = row.QuerySelector(".email-route-hosts")!;
		Assert.Equal("a.com, b.com", destinations.GetAttribute("title"));
		Assert.Equal("a.com", destinations.QuerySelector(".email-route-host")!.TextContent.Trim());
		Assert.Single(row.QuerySelectorAll(".email-route-hosts"));
		Assert.Contains("NotSet", row.TextContent);
		Assert.EndsWith("settings/email-routes/edit?id=5", row.QuerySelector("a.email-route-name")!.GetAttribute("href"), StringComparison.OrdinalIgnoreCase);
		Assert.Null(fake.Calls.Single().Args[0]);
	}
}
