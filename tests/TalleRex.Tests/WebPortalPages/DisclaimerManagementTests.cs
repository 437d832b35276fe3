using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Disclaimers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Disclaimer management (part 065, hosted by the Exchange Server disclaimers pages of 061): adding a
/// disclaimer sends it for the organization and returns to the disclaimers list; a refused create keeps the form
/// open.</summary>
public class DisclaimerManagementTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task ANewDisclaimerIsSentThenTheListOpens_OrTheFormStaysOnAFailure(bool refused)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<CustomizedHtmlEditor>();
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var (controller, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) =>
			name != nameof(IExchangeServerMailboxController.CreateDisclaimer) ? throw new InvalidOperationException(name)
			: refused ? Task.FromException(new InvalidOperationException("refused")) : Task.CompletedTask);
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		var page = navigation.ToAbsoluteUri("organizations/exchange-server/disclaimers/add?orgItemId=4&packageId=2").ToString();
		navigation.NavigateTo(page);
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<Add>(p => p.AddCascadingValue(actions));
		cut.Find("input").Change("Legal footer");
		var editor = cut.FindComponent<Stub<CustomizedHtmlEditor>>().Instance.Parameters.Get(x => x.ValueChanged);
		await cut.InvokeAsync(() => editor.InvokeAsync("<p>Confidential</p>"));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		var (orgItemId, sent, online) = ((int)fake.Calls[0].Args[0]!, (ExchangeDisclaimerUi)fake.Calls[0].Args[1]!, (bool)fake.Calls[0].Args[2]!);
		Assert.Equal((4, 4, "Legal footer", "<p>Confidential</p>", false), (orgItemId, sent.ItemId, sent.DisclaimerName, sent.DisclaimerText, online));
		var list = navigation.ToAbsoluteUri(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Disclaimers, 0, 2, 4)).ToString();
		Assert.Equal(refused ? page : list, navigation.Uri);
	}
}
