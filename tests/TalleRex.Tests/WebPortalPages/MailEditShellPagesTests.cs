using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Server;
using MailForwardingEdit = TalleRex.Core.WebPortal.Client.Pages.Mail.Forwardings.Edit.Edit;
using MailGroupEdit = TalleRex.Core.WebPortal.Client.Pages.Mail.Groups.Edit.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The mail edit pages in their shell (073): an item that the server does not find shows the shell's error
/// panel with the page's not-found message and no form; Retry asks again and shows the form once the item is there.</summary>
public class MailEditShellPagesTests
{
	[Fact]
	public async Task AMissingGroup_ShowsNotFound_AndRetryShowsTheForm()
	{
		MailGroupUi? group = null;
		var (mail, fake) = ControllerFake.Create<IMailController>((name, _) => name == nameof(IMailController.GetMailGroup)
			? Task.FromResult(group!)
			: throw new InvalidOperationException(name));
		await using var context = NewContext(mail);

		var cut = context.Render<MailGroupEdit>();

		cut.WaitForAssertion(() => Assert.Equal("NotFound", cut.Find(".mail-edit-error p").TextContent));
		Assert.Empty(cut.FindAll("form"));

		group = new MailGroupUi { Id = 8, PackageId = 2 };
		cut.FindAll(".mail-edit-error button").First(b => b.TextContent.Contains("Retry")).Click();

		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("form")));
		Assert.Empty(cut.FindAll(".mail-edit-error"));
		Assert.Equal(2, fake.Calls.Count(c => c.Name == nameof(IMailController.GetMailGroup) && (int)c.Args[0]! == 8));
	}

	[Fact]
	public async Task AMissingForwarding_ShowsNotFound()
	{
		await using var context = NewContext(ControllerFake.Create<IMailController>((name, _) => name == nameof(IMailController.GetMailForwarding)
			? Task.FromResult<MailAliasUi>(null!)
			: throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<MailForwardingEdit>();

		cut.WaitForAssertion(() => Assert.Equal("NotFound", cut.Find(".mail-edit-error p").TextContent));
		Assert.Empty(cut.FindAll("form"));
	}

	/// <summary>The client's services with the given mail controller, the page container and address pickers as
	/// stubs, a space with no mail editor, and the address of item 8 of space 2.</summary>
	private static BunitContext NewContext(IMailController mail)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<EmailAddress>();
		context.ComponentFactories.AddStub<EmailsList>();
		context.Services.AddSingleton(mail);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((_, _) => Task.FromResult(new ProviderInfoUi())).Controller);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?packageId=2&id=8");
		return context;
	}
}
