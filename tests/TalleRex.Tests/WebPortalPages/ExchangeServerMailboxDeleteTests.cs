using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Deleting an Exchange Server mailbox (part 061): when the mailbox's delete options cannot be read, the page
/// still renders its text instead of failing on the missing options.</summary>
public class ExchangeServerMailboxDeleteTests
{
	[Fact]
	public async Task AFailedLoadStillRendersThePage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMailboxesController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IActiveUserDeleteController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/exchange-server/mailboxes/delete?orgItemId=3&packageId=2&accountId=12");

		var cut = context.Render<Delete>();

		cut.WaitForAssertion(() => Assert.Contains("Label.Delete", cut.Markup));
	}
}
