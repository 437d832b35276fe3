using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The setup instructions tab of an Exchange Server mailbox (part 061): a failed load leaves the tabs without
/// the form, and a failed send gives the send button back.</summary>
public class ExchangeServerMailboxSetupInstructionsTests
{
	private static (BunitContext Context, ControllerFake Fake) Page(Func<string, object?> answer)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var (mailboxes, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => answer(name));
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<EditMailboxTabs>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-server/mailboxes/setup?orgItemId=3&packageId=2&accountId=12");
		return (context, fake);
	}

	[Fact]
	public async Task AFailedLoad_ShowsTheTabsWithoutTheForm()
	{
		var (context, _) = Page(name => name == nameof(IExchangeServerMailboxController.GetMailboxSetupInstructions)
			? Task.FromException<MailboxSetupInstructionsUi>(new HttpRequestException("Server down"))
			: throw new InvalidOperationException(name));
		await using var _ = context;
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<SetupInstructions>(p => p.AddCascadingValue(actions));

		cut.WaitForAssertion(() => Assert.True(cut.HasComponent<Stub<EditMailboxTabs>>()));
		Assert.Empty(cut.FindAll("form"));
	}

	[Fact]
	public async Task AFailedSend_GivesTheSendButtonBack()
	{
		var (context, fake) = Page(name => name switch
		{
			nameof(IExchangeServerMailboxController.GetMailboxSetupInstructions) => Task.FromResult(new MailboxSetupInstructionsUi { To = "ann@contoso.test", EmailContent = "<p>Setup</p>" }),
			nameof(IExchangeServerMailboxController.SendMailboxSetupInstructions) => Task.FromException(new HttpRequestException("Server down")),
			_ => throw new InvalidOperationException(name)
		});
		await using var _ = context;
		var actions = context.Render<BackgroundActions>().Instance;
		var cut = context.Render<SetupInstructions>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("form")));

		await cut.Find("form").SubmitAsync();

		Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerMailboxController.SendMailboxSetupInstructions));
		cut.WaitForAssertion(() => Assert.DoesNotContain("btn-loading", cut.Find("button[type=submit]").ClassName));
	}
}
