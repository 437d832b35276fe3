using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders.Tabs;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Exchange Server public folder tabs: when part of the folder's loading fails, the error is shown and the
/// settings that did load come up in the form.</summary>
public class PublicFolderTabsTests
{
	[Fact]
	public async Task AFailedLoad_ShowsAnErrorAndTheFormInsteadOfASpinner()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPublicFoldersController>((name, _) => name switch
		{
			nameof(IPublicFoldersController.GetGeneralSettings) => Task.FromResult(new PublicFolderUi { Name = "Sales", Accounts = [] }),
			nameof(IPublicFoldersController.MailEnabledVisible) => Task.FromException<bool>(new InvalidOperationException("unreachable")),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<ExchangeAccountList>();

		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-server/public-folder/settings?orgItemId=3&packageId=2&id=9");

		var cut = context.Render<General>();

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error")));
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("form input"), i => i.GetAttribute("value") == "Sales"));
	}
}
