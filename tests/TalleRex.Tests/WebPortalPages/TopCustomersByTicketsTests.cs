using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's top customers by tickets widget (053): with no stored page size it lists the first
/// five customers, each leading to the ConnectWise service board of the policy's API address.</summary>
public class TopCustomersByTicketsTests
{
	[Fact]
	public async Task WithoutAStoredSize_FiveCustomersShow_LinkedToTheServiceBoard()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		IDictionary<string, int> counts = Enumerable.Range(1, 7).ToDictionary(i => $"Customer {i}", i => 20 - i);
		var (connectWise, fake) = ControllerFake.Create<IConnectWiseController>((name, _) =>
			name == nameof(IConnectWiseController.GetTicketsCountByClients) ? Task.FromResult(counts) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(connectWise);
		var settings = new WidgetSettingsUi { TicketSettings = new TicketSettingsUi { TopCustomersPageSize = 0, RefreshTimeCustomers = 600 } };
		var policy = new ConnectWisePolicyUi { ApiUrl = "https://cw.example.test/v4_6_release/apis/3.0" };

		var cut = context.Render<TopCustomersByTickets>(p => p.Add(x => x.UserId, 7).Add(x => x.Settings, settings).Add(x => x.ConnectWisePolicy, policy));

		cut.WaitForAssertion(() => Assert.Equal(5, cut.FindAll("li.widget-list__li").Count));
		Assert.Equal(["Customer 1", "Customer 5"], new[] { 0, 4 }.Select(i => cut.FindAll("a.widget-list__title")[i].TextContent.Trim()));
		Assert.Equal("https://cw.example.test/v4_6_release/connectwise.aspx?fullscreen=false&locale=en_US#startscreen=sr200", cut.Find("a.widget-list__title").GetAttribute("href"));
		Assert.Equal([7, false], fake.Calls.Single().Args);
	}
}
