using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft 365 backup restore page (part 044): it opens on the first policy that protects any unit and
/// asks for that policy's units under its own workload.</summary>
public class M365BackupRestorePageTests
{
	[Fact]
	public async Task ThePageOpensOnTheFirstPolicyThatProtectsAnyUnit()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name switch
		{
			nameof(IMenuController.GetDefaults) => Task.FromResult(new MenuDefaults { UserId = 1, PackageId = 2, OrgId = 4 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserId = 1, Role = UserRoleUi.Customer }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var overview = new M365BackupProtectionOverviewUi
		{
			Succeeded = true,
			Policies =
			[
				new() { Id = "p1", Workload = "Exchange", DisplayName = "Mail", UnitCount = 4, ProtectedUnitCount = 0 },
				new() { Id = "p2", Workload = "SharePoint", DisplayName = "Sites", UnitCount = 3, ProtectedUnitCount = 3 },
				new() { Id = "p3", Workload = "OneDriveForBusiness", DisplayName = "Files", UnitCount = 2, ProtectedUnitCount = 2 },
			]
		};
		var (backup, fake) = ControllerFake.Create<IMicrosoft365BackupController>((name, _) => name switch
		{
			nameof(IMicrosoft365BackupController.GetM365BackupProtectionOverview) => Task.FromResult<M365BackupProtectionOverviewUi?>(overview),
			nameof(IMicrosoft365BackupController.GetM365BackupProtectionUnits) => Task.FromResult<M365BackupProtectionUnitListUi?>(new M365BackupProtectionUnitListUi { Succeeded = true }),
			nameof(IMicrosoft365BackupController.GetM365BackupRestoreSessions) => Task.FromResult<M365BackupRestoreSessionListUi?>(new M365BackupRestoreSessionListUi { Succeeded = true }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(backup);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		var cut = context.Render<Restore>();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMicrosoft365BackupController.GetM365BackupProtectionUnits)));
		var units = Assert.Single(fake.Calls, c => c.Name == nameof(IMicrosoft365BackupController.GetM365BackupProtectionUnits));
		Assert.Equal(new object?[] { 4, "SharePoint", "p2" }, units.Args);
	}
}
