using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft 365 backup policies page (part 044): policies are listed in workload order (Exchange,
/// OneDrive, SharePoint), and with one policy for every workload no further policy can be created.</summary>
public class M365BackupPoliciesPageTests
{
	[Fact]
	public async Task PoliciesFollowTheWorkloadOrder_AndCreateIsOffOnceEveryWorkloadHasOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name switch
		{
			nameof(IMenuController.GetDefaults) => Task.FromResult(new MenuDefaults { UserId = 1, PackageId = 2, OrgId = 4 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var overview = new M365BackupProtectionOverviewUi
		{
			Succeeded = true,
			IsServiceEnabled = true,
			Policies =
			[
				new() { Id = "p-sites", Workload = "SharePoint", DisplayName = "Sites", Status = "active" },
				new() { Id = "p-files", Workload = "OneDriveForBusiness", DisplayName = "Files", Status = "active" },
				new() { Id = "p-mail", Workload = "Exchange", DisplayName = "Mail", Status = "active" },
			]
		};
		context.Services.AddSingleton(ControllerFake.Create<IMicrosoft365BackupController>((name, _) => name switch
		{
			nameof(IMicrosoft365BackupController.GetM365BackupProtectionOverview) => Task.FromResult<M365BackupProtectionOverviewUi?>(overview),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		var cut = context.Render<Policies>();

		cut.WaitForAssertion(() => Assert.Contains("p-sites", cut.Markup));
		var ids = cut.FindAll(".mbp-muted").Select(e => e.TextContent.Trim()).Where(t => t.StartsWith("p-")).ToList();
		Assert.Equal(["p-mail", "p-files", "p-sites"], ids);
		Assert.True(cut.Find(".mbp-toolbar button").HasAttribute("disabled"));
	}
}
