using BlazorComponentBus;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's widgets dialog: the header's widget grid button opens it while it is on the page, and
/// once it is gone the button no longer calls it.</summary>
public class WidgetControlsTests
{
	[Fact]
	public async Task ADisposedWidgetsDialog_NoLongerOpensOnTheGridButton()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var settings = new WidgetSettingsUi { DisplaySettings = new DisplaySettingsUi { Mail = true } };
		var cut = context.Render<WidgetControls>(p => p.Add(x => x.Data, new List<string> { "Mail" }).Add(x => x.Settings, settings));
		var bus = context.Services.GetRequiredService<ComponentBus>();

		await cut.InvokeAsync(() => bus.Publish(new BtnWidgetGridPushedEvent()));
		Assert.Single(context.JSInterop.Invocations, i => i.Identifier == "Open");

		await context.DisposeComponentsAsync();
		// With an already cancelled press, the bus throws as soon as it finds anyone still listening.
		Assert.Null(await Record.ExceptionAsync(() => bus.Publish(new BtnWidgetGridPushedEvent(), new CancellationToken(true))));
	}
}
