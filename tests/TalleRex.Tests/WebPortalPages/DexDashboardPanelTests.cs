using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.DexDashboard;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The DEX dashboard panel (053): a score band card filters the customer's devices by that band, and the
/// "no score" card replaces the band filter, the two never sent together.</summary>
public class DexDashboardPanelTests
{
	[Fact]
	public async Task ABandCardFiltersByItsBand_AndTheNoScoreCardReplacesIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin" })).Controller);
		var (dashboard, fake) = ControllerFake.Create<IDexDashboardController>((name, _) => name switch
		{
			nameof(IDexDashboardController.GetDexAggregates) => Task.FromResult(new DexAggregatesUi { Total = 3, Caution = 2, NoScore = 1 }),
			nameof(IDexDashboardController.GetDexDevicesPaged) => Task.FromResult(new TablePagedDataUi<DexDeviceUi>()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(dashboard);
		var cut = context.Render<DexDashboardPanel>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.UserId, 1));
		cut.WaitForAssertion(() => Assert.Contains("StatCaution", cut.Markup));
		Task Card(string label) => cut.FindAll("div").Single(d => d.HasAttribute("blazor:onclick") && d.TextContent.Contains(label)).ClickAsync(new());
		DexAggregatesRequest LastRequest() => (DexAggregatesRequest)fake.Calls.Last(c => c.Name == nameof(IDexDashboardController.GetDexAggregates)).Args[0]!;

		await Card("StatCaution");
		Assert.Equal((4, (DexBandUi?)DexBandUi.Caution, false), (LastRequest().OrgItemId, LastRequest().FilterBand, LastRequest().FilterNoScore));

		await Card("StatNoScore");
		Assert.Equal((4, (DexBandUi?)null, true), (LastRequest().OrgItemId, LastRequest().FilterBand, LastRequest().FilterNoScore));
	}
}
