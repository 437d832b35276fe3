using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An e-mail route's mail connectors (part 052): the connectors are asked for the menu's organization when
/// none is given, and the skip addresses of all connectors are handed on as one list without blank entries.</summary>
public class EmailRoutesMailConnectorsTests
{
	[Fact]
	public async Task TheSkipAddressesOfAllConnectors_AreHandedOnAsOneList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name switch
		{
			nameof(IMenuController.GetDefaults) => Task.FromResult(new MenuDefaults { UserId = 1, OrgId = 4 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (routes, fake) = ControllerFake.Create<IEmailRoutesController>((name, _) => name switch
		{
			nameof(IEmailRoutesController.GetEmailConnectors) => Task.FromResult(new[]
			{
				new InboudMailConnectorUI { Identity = "c1", Name = "Gateway", EFSkipIPs = "10.0.0.1,,10.0.0.2" },
				new InboudMailConnectorUI { Identity = "c2", Name = "Backup MX", EFSkipIPs = "10.0.0.3" },
				new InboudMailConnectorUI { Identity = "c3", Name = "Partner" },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(routes);
		List<string>? skipped = null;

		var cut = context.Render<MailConnectors>(ps => ps
			.Add(x => x.EmailRouteId, 6)
			.Add(x => x.ConnectorsLoaded, EventCallback.Factory.Create<List<string>>(new object(), ips => skipped = ips)));

		cut.WaitForAssertion(() => Assert.NotNull(skipped));
		Assert.Equal(["10.0.0.1", "10.0.0.2", "10.0.0.3"], skipped);
		Assert.Equal(new object?[] { 4, 6 }, fake.Calls.First(c => c.Name == nameof(IEmailRoutesController.GetEmailConnectors)).Args);
	}

	[Fact]
	public void TheGatewayIpsOfARoute_AreTakenWithoutTheirPorts_AnIpv6OneWhole()
	{
		Assert.Equal(["10.0.0.1", "2001:db8::5"], MailConnectorGatewayIps.ExtractGatewayIps("10.0.0.1:25,mail.local:25,2001:db8::5:25"));
	}
}
