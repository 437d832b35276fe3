using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachines.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The virtual machines grid of a customer's plan (part 053): the bulk actions leave out those the plan
/// does not allow (start/shut down, and pause/resume, which also takes backup away), and in an inactive plan every
/// power and backup action goes, leaving only the snapshot.</summary>
public class VirtualMachinesGridTests
{
	[Theory]
	[InlineData(true, new[] { VmActionTypes.TurnOffVm, VmActionTypes.Reset, VmActionTypes.ShutdownSaveState, VmActionTypes.ShutdownSaveStateAndBackup, VmActionTypes.CreateSnapshot })]
	[InlineData(false, new[] { VmActionTypes.CreateSnapshot })]
	public async Task TheActionsOfferedFollowThePlansPermissions(bool packageActive, VmActionTypes[] offered)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult<QuotaValueInfoUi>(null!)).Controller);
		var (machines, fake) = ControllerFake.Create<IVirtualMachinesController>((name, _) => name switch
		{
			nameof(IVirtualMachinesController.GetVirtualMachinesGridOptions) => Task.FromResult(new VirtualMachinesGridOptions
			{
				IsPackageActive = packageActive, IsStartShutdownAllowed = false, IsPauseResumeAllowed = false, IsResetAllowed = true
			}),
			nameof(IVirtualMachinesController.GetVirtualMachines) => Task.FromResult(new TablePagedDataUi<VirtualMachineMetaItemUi> { Data = [], Total = 0 }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(machines);

		var cut = context.Render<VirtualMachinesGrid>(p => p.Add(x => x.PackageId, 5));

		cut.WaitForAssertion(() => Assert.Equal(offered.Cast<VmActionTypes?>(), cut.FindComponent<Dropdown<VmActionTypes?>>().Instance.Items.Select(i => i.Key)));
		Assert.Equal([5], fake.Calls.First(c => c.Name == nameof(IVirtualMachinesController.GetVirtualMachinesGridOptions)).Args);
	}

	[Fact]
	public async Task DeletingFromTheAllSpacesGridOpensTheDeletePageInTheRowsSpace()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (machines, _) = ControllerFake.Create<IVirtualMachinesController>((name, _) => name switch
		{
			nameof(IVirtualMachinesController.GetVirtualMachinesGridOptions) => Task.FromResult(new VirtualMachinesGridOptions()),
			nameof(IVirtualMachinesController.GetVirtualMachines) => Task.FromResult(new TablePagedDataUi<VirtualMachineMetaItemUi>
			{
				Data = [new VirtualMachineMetaItemUi { ItemId = 12, ItemName = "vm-12", PackageId = 7 }], Total = 1
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(machines);
		var navigation = context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>();

		var cut = context.Render<VirtualMachinesGrid>();
		cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<LinkButton>(), b => b.Instance.Access == AuthAccessType.Delete));
		cut.FindComponents<LinkButton>().Single(b => b.Instance.Access == AuthAccessType.Delete).Find("a").Click();

		var deletePage = UrlInfo.BuildUrl(Control.SpaceVPS2016_VpsToolsDelete, packageId: 7, queryParams: new QueryParams { { QueryParam.SpaceVPS2016_ItemId, "12" } });
		cut.WaitForAssertion(() => Assert.EndsWith(deletePage, navigation.Uri, StringComparison.OrdinalIgnoreCase));
	}
}
