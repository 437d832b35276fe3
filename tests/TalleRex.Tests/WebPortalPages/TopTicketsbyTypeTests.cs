using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's top tickets by type widget (053): it lists as many ticket types as the stored page size
/// says, and a size picked in the widget is stored in the widget settings, which are then saved; picking the same
/// size again saves nothing.</summary>
public class TopTicketsbyTypeTests
{
	[Fact]
	public async Task TheStoredSizeIsShown_AndANewSizeIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		IEnumerable<TicketTypeUi> types = Enumerable.Range(1, 12).Select(i => new TicketTypeUi { Type = $"Type {i}", SubType = "Sub", Item = "Item", Count = 30 - i }).ToArray();
		var (connectWise, fake) = ControllerFake.Create<IConnectWiseController>((name, _) =>
			name == nameof(IConnectWiseController.GetOpenTicketTypes) ? Task.FromResult(types) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(connectWise);
		var settings = new WidgetSettingsUi { TicketSettings = new TicketSettingsUi { TopTicketsByTypePageSize = 2 } };
		int saves = 0;

		var cut = context.Render<TopTicketsbyType>(p => p.Add(x => x.UserId, 7).Add(x => x.Settings, settings).Add(x => x.OnSettingsChanged, () => saves++));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("li.widget-list__li").Count));
		Assert.Equal([7], fake.Calls.Single().Args);

		var size = cut.FindComponent<SizeSelector>().Instance.CurrentValueChanged;
		await cut.InvokeAsync(() => size.InvokeAsync(2));
		Assert.Equal(0, saves);
		await cut.InvokeAsync(() => size.InvokeAsync(10));

		cut.WaitForAssertion(() => Assert.Equal(1, saves));
		Assert.Equal(10, settings.TicketSettings.TopTicketsByTypePageSize);
		Assert.Equal(10, cut.FindAll("li.widget-list__li").Count);
	}
}
