using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An e-mail route's destinations (part 053): an edited route's "host:port" list is read back into rows, a
/// host and port already listed (trimmed, in any case) is not added twice, and a new pair is written back into the
/// route's comma-separated list.</summary>
public class EmailRouteDestinationsTests
{
	[Fact]
	public async Task ADuplicatePairIsIgnored_AndANewOneJoinsTheRoute()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var route = new EmailRouteUi { Id = 3, Route = "mail.local:2525" };

		var cut = context.Render<EmailRouteDestinations>(p => p.Add(x => x.RouteId, 3).Add(x => x.EmailRouteModel, route));
		cut.WaitForAssertion(() => Assert.Contains("mail.local", cut.Find(".ere-table").TextContent));
		async Task Add(string host, string? port)
		{
			cut.Find(".erd-add-form input:not([type=number])").Change(host);
			if (port is not null)
			{
				cut.Find(".erd-add-form input[type=number]").Change(port);
			}
			await cut.Find("form.erd-add-form").SubmitAsync();
		}

		await Add(" MAIL.local ", "2525");
		Assert.Equal("mail.local:2525", route.Route);

		await Add("relay.local", null);
		cut.WaitForAssertion(() => Assert.Equal("mail.local:2525,relay.local:25", route.Route));
		cut.WaitForAssertion(() => Assert.Contains("relay.local", cut.Find(".ere-table").TextContent));
	}
}
