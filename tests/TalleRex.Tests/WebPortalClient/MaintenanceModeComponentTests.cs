using System.Net;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The layout's maintenance wrapper: what the page shows while the server reports maintenance.</summary>
public class MaintenanceModeComponentTests
{
	private static IRenderedComponent<MaintenanceModeComponent> Render(BunitContext context, string mode, Control page)
	{
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton<Core.WebPortal.Client.ApiProxies.IHttpClientFactory>(new FakeServer(HttpStatusCode.OK, mode));
		context.Services.GetRequiredService<NavigationManager>().NavigateTo(UrlInfo.BuildUrl(page));
		return context.Render<MaintenanceModeComponent>(p => p.AddChildContent("<p id=\"page-body\">page</p>"));
	}

	[Fact]
	public async Task MaintenanceOn_ReplacesAnOrdinaryPageWithTheNotice()
	{
		await using var context = new BunitContext();
		var cut = Render(context, "2", Control.Home_Index);

		cut.WaitForAssertion(() => Assert.Contains("Maintenance Mode", cut.Markup));
		Assert.Empty(cut.FindAll("#page-body"));
	}

	[Fact]
	public async Task MaintenanceOn_KeepsAPageOfTheWarningListUsable()
	{
		await using var context = new BunitContext();
		var cut = Render(context, "2", Control.ScheduledTasks_Index);

		cut.WaitForAssertion(() => Assert.DoesNotContain("<h1>Maintenance Mode</h1>", cut.Markup));
		Assert.NotNull(cut.Find("#page-body"));
		Assert.Contains("MaitenanceModeWarningMessage", cut.Markup);
	}

	[Fact]
	public async Task MaintenanceOff_ShowsThePage()
	{
		await using var context = new BunitContext();
		var cut = Render(context, "0", Control.Home_Index);

		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("#page-body")));
		Assert.DoesNotContain("Maintenance Mode", cut.Markup);
	}

	[Fact]
	public async Task MaintenanceEnded_ShowsThePageAgainAfterNavigating()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var modes = new Queue<MaintenanceModeUi>([MaintenanceModeUi.On, MaintenanceModeUi.Off]);
		context.Services.AddSingleton(ControllerFake.Create<ISystemController>((_, _) => Task.FromResult(modes.Dequeue())).Controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index));
		var cut = context.Render<MaintenanceModeComponent>(p => p.AddChildContent("<p id=\"page-body\">page</p>"));
		cut.WaitForAssertion(() => Assert.Contains("Maintenance Mode", cut.Markup));

		await cut.InvokeAsync(() => navigation.NavigateTo(UrlInfo.BuildUrl(Control.CheckIn_Current)));

		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("#page-body")));
		Assert.DoesNotContain("Maintenance Mode", cut.Markup);
	}
}
