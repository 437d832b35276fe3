using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An RDS server's application pages (016): the updates tab offers an upgrade only for an installed package
/// whose version differs from the feed's, and an upgrade is sent for that package on the page's server.</summary>
public class RdsServerApplicationsTests
{
	[Fact]
	public async Task OnlyOutdatedPackagesOfferAnUpgrade_WhichIsSentForThisServer()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (rds, fake) = ControllerFake.Create<IRdsController>((name, _) => name switch
		{
			nameof(IRdsController.GetRdsSrever) => Task.FromResult<RdsServerUi?>(new RdsServerUi { Id = 9 }),
			nameof(IRdsController.GetRDSCustomApplicationsUpgarde) => Task.FromResult(new[]
			{
				new ChocoApplicationUi { PackageId = 31, Name = "7zip", Version = "24.08", InstalledVersion = "23.01" },
				new ChocoApplicationUi { PackageId = 32, Name = "git", Version = "2.47.0", InstalledVersion = "2.47.0" },
				new ChocoApplicationUi { PackageId = 33, Name = "vlc", Version = "3.0.21", InstalledVersion = " " }
			}),
			nameof(IRdsController.UpgradeChocoPackageOnRdsServer) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rds);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/settings/rds-servers/application-updates?id=9");

		var cut = context.Render<Updates>();
		cut.WaitForAssertion(() => Assert.Contains("vlc", cut.Markup));
		var upgrade = Assert.Single(cut.FindAll(".rup-row-upgrade"));
		Assert.Contains("7zip", upgrade.Closest("tr")!.TextContent);
		await upgrade.ClickAsync(new());

		var call = Assert.Single(fake.Calls, c => c.Name == nameof(IRdsController.UpgradeChocoPackageOnRdsServer));
		Assert.Equal([9, 31], call.Args);
	}
}
