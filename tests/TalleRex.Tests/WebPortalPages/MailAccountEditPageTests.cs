using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using MailAccountEdit = TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The mail account page (073): where the space's mailbox size quota applies, a new mailbox in a capped
/// space starts at the cap with no "unlimited" choice, while a space without a cap offers "unlimited" and starts there.</summary>
public class MailAccountEditPageTests : BunitContext, IAsyncLifetime
{
	Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

	// The password block holds a JS object that only disposes asynchronously.
	Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

	[Theory]
	[InlineData(500, "500", 0)]
	[InlineData(0, "0", 1)]
	public void ANewMailbox_StartsAtTheSpacesSizeCap(int cap, string size, int checkboxes)
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(Services, "http://portal.test/");
		ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		ComponentFactories.AddStub<EmailAddress>();
		Services.AddSingleton(ControllerFake.Create<IHomeController>((_, _) => Task.FromResult(new UserPeerEditDetailsModel { UserId = 3 })).Controller);
		Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new PasswordPolicy())).Controller);
		Services.AddSingleton(ControllerFake.Create<IMailController>((name, _) => throw new InvalidOperationException(name)).Controller);
		Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetPackageContext) => Task.FromResult(new PackageContextUi
			{
				QuotasArray = [new QuotaValueInfoUi { QuotaName = nameof(QuotaUi.Mail_DisableSizeEditing) }]
			}),
			nameof(IPackageController.GetPackageServiceProvider) => Task.FromResult(new ProviderInfoUi()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, args) => Task.FromResult(new QuotaValueInfoUi
		{
			QuotaName = args[1]!.ToString()!,
			QuotaAllocatedValue = (QuotaUi)args[1]! == QuotaUi.Mail_MaxMailBoxSizeMB ? cap : 0
		})).Controller);

		Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?packageId=2");
		var cut = Render<MailAccountEdit>();

		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("form")));
		Assert.Equal(size, cut.Find("input[type=number]").GetAttribute("value"));
		Assert.Equal(checkboxes, cut.FindAll("input[type=checkbox]").Count);
	}
}
