using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The edit frame of an e-mail signature (part 065): its delete button removes only a signature that has
/// an id, so on a signature not saved yet it removes nothing and the page goes on working.</summary>
public class SignatureEditTests
{
	[Fact]
	public async Task DeletingASignatureNotSavedYet_RemovesNothing_AndDoesNotFail()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (signatures, fake) = ControllerFake.Create<IOrganizationSignatureController>((name, _) => name switch
		{
			nameof(IOrganizationSignatureController.RemoveEmailSignatureById) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(signatures);

		var cut = context.Render<Edit<EmailSignatureUi>>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2)
			.Add(x => x.Model, new EmailSignatureUi()).Add(x => x.CurrentTab, EditTabs.General)
			.Add(x => x.EditControl, Control.SpaceExchangeOnline_EditEmailSignature)
			.Add(x => x.RedirectControl, Control.SpaceExchangeOnline_EmailSignatureManagement));

		cut.WaitForAssertion(() => cut.FindAll("button").Single(b => b.TextContent.Trim() == "Delete"));
		await cut.FindAll("button").Single(b => b.TextContent.Trim() == "Delete").ClickAsync(new());

		Assert.Empty(fake.Calls);
		Assert.Single(cut.FindAll("button"), b => b.TextContent.Trim() == "Delete");
	}
}
