using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.JournalingRules;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Exchange journaling rule's settings page (part 061): the rule that the query names is read and its
/// name shown for editing; a size that is not a whole number of megabytes is saved back unchanged.</summary>
public class JournalingRuleSettingsTests
{
	[Fact]
	public async Task TheQueriedRuleIsReadAndItsNameShown()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IJournalingRulesController>((name, _) => name == nameof(IJournalingRulesController.GetJournaligRuleSettings)
			? Task.FromResult(new ExchangeJournalingRuleUi { DisplayName = "Legal journal", SendConnector = new ExchangeSendConnectorUi { MaxMessageSize = 10 * 1024 * 1024, SmartHosts = ["relay.contoso.com"] } })
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/exchange-server/journaling-rules/settings?packageId=2&orgItemId=4&id=7");

		var cut = context.Render<Settings>();

		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "Legal journal"));
		Assert.Equal([4, 7], fake.Calls.Single().Args);
	}

	[Fact]
	public async Task AnUneditedSizeIsSavedAsLoaded()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var (controller, fake) = ControllerFake.Create<IJournalingRulesController>((name, _) => name switch
		{
			nameof(IJournalingRulesController.GetJournaligRuleSettings) => Task.FromResult(new ExchangeJournalingRuleUi { DisplayName = "Legal journal", SendConnector = new ExchangeSendConnectorUi { MaxMessageSize = 1_572_864, SmartHosts = ["relay.contoso.com"] } }),
			nameof(IJournalingRulesController.UpdateJournalingRuleSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/exchange-server/journaling-rules/settings?packageId=2&orgItemId=4&id=7");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<Settings>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "Legal journal"));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IJournalingRulesController.UpdateJournalingRuleSettings)));
		var saved = (ExchangeJournalingRuleUi)fake.Calls.Single(c => c.Name == nameof(IJournalingRulesController.UpdateJournalingRuleSettings)).Args[2]!;
		Assert.Equal(1_572_864, saved.SendConnector!.MaxMessageSize);
	}
}
