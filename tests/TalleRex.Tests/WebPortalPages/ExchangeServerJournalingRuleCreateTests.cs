using Bunit;
using Microsoft.AspNetCore.Components;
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
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Creating an Exchange Server journaling rule (part 061): a rule without a name is not sent; a named one is
/// created for the organization of the query and the settings page of the new rule opens.</summary>
public class ExchangeServerJournalingRuleCreateTests
{
	[Fact]
	public async Task ANamelessRuleIsNotSent_ANamedOneOpensItsSettings()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (controller, fake) = ControllerFake.Create<IJournalingRulesController>((name, _) =>
			name == nameof(IJournalingRulesController.CreateJournaligRule) ? Task.FromResult(17) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("organizations/exchange-server/journaling-rules/create?orgItemId=4&packageId=2");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<Create>(p => p.AddCascadingValue(actions));
		await cut.Find("form").SubmitAsync();
		Assert.Empty(fake.Calls);

		cut.Find("input").Change("Legal hold");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		Assert.Equal([4, "Legal hold"], fake.Calls[0].Args);
		var settings = UrlInfo.BuildUrl(Control.SpaceExchangeServer_JrulesSettings, packageId: 2, orgItemId: 4,
			queryParams: new QueryParams { { QueryParam.Id, "17" } });
		cut.WaitForAssertion(() => Assert.Equal(navigation.ToAbsoluteUri(settings).ToString(), navigation.Uri));
	}
}
