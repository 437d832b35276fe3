using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Backup;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The hosting space backup page (052): only a reseller is offered the choice to delete the backup
/// afterwards; for anyone else the checkbox is not shown.</summary>
public class SpaceBackupPageTests
{
	[Theory]
	[InlineData(UserRoleUi.Reseller, 1)]
	[InlineData(UserRoleUi.Customer, 0)]
	public async Task TheDeleteBackupCheckboxShowsForResellersOnly(UserRoleUi role, int checkboxes)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IBackupController>((_, _) => Task.FromResult(new BackupSummaryEntryUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((_, _) => Task.FromResult(new PackageDetailsUi { PackageName = "Space" })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { Role = role })).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<BackupLocations>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=2&packageId=3");
		var cut = context.Render<Backup>();

		cut.WaitForAssertion(() => cut.Find(".backup-fields"));
		Assert.Equal(checkboxes, cut.FindAll("input[type=checkbox]").Count);
	}

	[Fact]
	public async Task TheFormShowsWhenNoPackageIsFound()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IBackupController>((_, _) => Task.FromResult(new BackupSummaryEntryUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((_, _) => Task.FromResult<PackageDetailsUi>(null!)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { Role = UserRoleUi.Customer })).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<BackupLocations>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=2&packageId=-1");
		var cut = context.Render<Backup>();

		cut.WaitForAssertion(() => cut.Find(".backup-fields"));
	}
}
