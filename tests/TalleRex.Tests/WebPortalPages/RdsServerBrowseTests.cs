using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An RDS server's browse tab (016): each package row offers install when nothing is installed, upgrade
/// when the installed version is not the feed's, and uninstall when anything is installed; an uninstall is sent
/// for the page's server only once the user confirms it.</summary>
public class RdsServerBrowseTests
{
	[Fact]
	public async Task RowsOfferWhatTheirVersionsAllow_AndUninstallWaitsForConfirmation()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (rds, fake) = ControllerFake.Create<IRdsController>((name, _) => name switch
		{
			nameof(IRdsController.GetRdsSrever) => Task.FromResult<RdsServerUi?>(new RdsServerUi { Id = 9 }),
			nameof(IRdsController.GetRDSCustomApplicationsUnistalled) => Task.FromResult(new[]
			{
				new ChocoApplicationUi { PackageId = 31, Name = "a-7zip", Version = "24.08", InstalledVersion = "23.01" },
				new ChocoApplicationUi { PackageId = 32, Name = "b-git", Version = "2.47.0", InstalledVersion = "2.47.0" },
				new ChocoApplicationUi { PackageId = 33, Name = "c-vlc", Version = "3.0.21", InstalledVersion = " " }
			}),
			nameof(IRdsController.UninstallChocoPackageOnRdsServer) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rds);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/settings/rds-servers/browse-application?id=9");

		var cut = context.Render<Browse>();
		cut.WaitForAssertion(() => Assert.Contains("c-vlc", cut.Markup));
		string Actions(string name) => string.Join(",", cut.FindAll("tr").Single(r => r.TextContent.Contains(name))
			.QuerySelectorAll(".rbr-row-install, .rbr-row-upgrade, .rbr-row-trash").Select(b => b.ClassList.First(c => c.StartsWith("rbr-row-"))));
		Assert.Equal("rbr-row-upgrade,rbr-row-trash", Actions("a-7zip"));
		Assert.Equal("rbr-row-trash", Actions("b-git"));
		Assert.Equal("rbr-row-install", Actions("c-vlc"));

		var trash = () => cut.FindAll("tr").Single(r => r.TextContent.Contains("b-git")).QuerySelector(".rbr-row-trash")!;
		await trash().ClickAsync(new());
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IRdsController.UninstallChocoPackageOnRdsServer));
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		await trash().ClickAsync(new());

		var call = Assert.Single(fake.Calls, c => c.Name == nameof(IRdsController.UninstallChocoPackageOnRdsServer));
		Assert.Equal([9, 32], call.Args);
	}
}
