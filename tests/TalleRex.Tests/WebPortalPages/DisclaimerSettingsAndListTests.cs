using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Disclaimers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Disclaimer management (part 065, hosted by the Exchange Server disclaimers pages of 061): the edit form
/// (EditDisclaimer) saves the disclaimer and leaves for the list on save-and-exit only once the save went through;
/// the list (DisclaimersList) leaves its page spinner once loaded and saves the organization's default disclaimer
/// with the choice to give it to the accounts that have none.</summary>
public class DisclaimerSettingsAndListTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task AnEditedDisclaimerIsSaved_AndTheListOpensOnlyAfterASave(bool refused)
	{
		await using var context = NewContext();
		var (controller, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => name switch
		{
			nameof(IExchangeServerMailboxController.GetDisclaimer) => Task.FromResult(new ExchangeDisclaimerUi { ExchangeDisclaimerId = 6, ItemId = 4, DisclaimerName = "Legal", DisclaimerText = "<p>Confidential</p>" }),
			nameof(IExchangeServerMailboxController.UpdateDisclaimer) => refused ? Task.FromException(new InvalidOperationException("refused")) : Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		var page = navigation.ToAbsoluteUri("organizations/exchange-server/disclaimers/settings?id=6&orgItemId=4&packageId=2").ToString();
		navigation.NavigateTo(page);
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<Edit>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => cut.Find("form input"));
		cut.Find("form input").Change("Legal footer");
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "SaveAndExit").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerMailboxController.UpdateDisclaimer)));
		var update = fake.Calls.Single(c => c.Name == nameof(IExchangeServerMailboxController.UpdateDisclaimer)).Args;
		Assert.Equal((4, 6, "Legal footer", false), ((int)update[0]!, ((ExchangeDisclaimerUi)update[1]!).ExchangeDisclaimerId, ((ExchangeDisclaimerUi)update[1]!).DisclaimerName, (bool)update[2]!));
		var list = navigation.ToAbsoluteUri(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Disclaimers, 0, 2, 4)).ToString();
		cut.WaitForAssertion(() => Assert.Equal(refused ? page : list, navigation.Uri));
		Assert.Equal(refused, context.JSInterop.Invocations.Any(i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error"));
	}

	[Fact]
	public async Task TheDefaultDisclaimerIsSavedWithTheChoiceForAccountsWithoutOne()
	{
		await using var context = NewContext();
		context.ComponentFactories.AddStub<DisclaimerSelector>();
		context.ComponentFactories.AddStub<QuotaViewer>();
		var (controller, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => name switch
		{
			nameof(IExchangeServerMailboxController.GetOrganizationEmailDisclaimerSettings) => Task.FromResult(new ExchangeDisclaimerSettingsUi { DefaultDisclaimerId = 6 }),
			nameof(IExchangeServerMailboxController.GetDisclaimers) => Task.FromResult(new[] { new ExchangeDisclaimerUi { ExchangeDisclaimerId = 6, DisclaimerName = "Legal" }, new ExchangeDisclaimerUi { ExchangeDisclaimerId = 8, DisclaimerName = "Sales" } }),
			nameof(IExchangeServerMailboxController.UpdateOrganizationDisclaimerSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("organizations/exchange-server/disclaimers/index?orgItemId=4&packageId=2&userId=3");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Disclaimers.Index>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => cut.FindComponent<Stub<DisclaimerSelector>>());
		Assert.False(cut.FindComponent<Stub<PageContainerExt>>().Instance.Parameters.Get(x => x.ShowSpinner));
		var pick = cut.FindComponent<Stub<DisclaimerSelector>>().Instance.Parameters.Get(x => x.SelectedValueChanged);
		await cut.InvokeAsync(() => pick.InvokeAsync(8));
		cut.Find("form input[type=checkbox]").Change(true);
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "SaveAndExit").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerMailboxController.UpdateOrganizationDisclaimerSettings)));
		var update = fake.Calls.Single(c => c.Name == nameof(IExchangeServerMailboxController.UpdateOrganizationDisclaimerSettings)).Args;
		Assert.Equal((4, 8, true), ((int)update[0]!, ((ExchangeDisclaimerSettingsUi)update[1]!).DefaultDisclaimerId, (bool)update[2]!));
		Assert.Equal(navigation.ToAbsoluteUri(UrlInfo.BuildUrl(Control.Home_Index, 3, 2)).ToString(), navigation.Uri);
	}

	private static BunitContext NewContext()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<CustomizedHtmlEditor>();
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		return context;
	}
}
