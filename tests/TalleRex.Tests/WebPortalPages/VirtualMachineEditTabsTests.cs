using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.Services;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Hyper-V virtual machine edit tabs (part 064): the configuration tab saves the edited configuration
/// only while the package allows managing its machines, and then returns to the machine's configuration page; the
/// network tab's external panel shows a spinner while the addresses load, then the primary address.</summary>
public class VirtualMachineEditTabsTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task TheConfigurationIsSavedOnlyWhenManagementIsAllowed(bool allowed)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<EditTabs>();
		context.ComponentFactories.AddStub<VirtualMachineTemplateInfo>();
		var configuration = new VirtualMachineTemplateUi { CpuCores = 2, RamSize = 2048, HddSize = 40, Generation = GenerationType.Generation1 };
		var (controller, fake) = ControllerFake.Create<IVirtualMachinesController>((name, _) => name switch
		{
			nameof(IVirtualMachinesController.GetVirtualMachineConfigurationDetails) => Task.FromResult(configuration),
			nameof(IVirtualMachinesController.IsVirtualMachineManagementAllowed) => Task.FromResult(allowed),
			nameof(IVirtualMachinesController.UpdateVirtualMachineConfiguration) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		var page = navigation.ToAbsoluteUri("hyper-v/virtual-machines/edit-config?id=5&packageId=2").ToString();
		navigation.NavigateTo(page);

		var cut = context.Render<EditConfiguration>();
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IVirtualMachinesController.IsVirtualMachineManagementAllowed) && (int)c.Args[0]! == 2));
		var updates = fake.Calls.Where(c => c.Name == nameof(IVirtualMachinesController.UpdateVirtualMachineConfiguration)).ToList();
		var back = UrlInfo.BuildUrl(Control.SpaceVPS2016_VpcConfig, packageId: 2, queryParams: new QueryParams { { QueryParam.SpaceVPS2016_ItemId, "5" } });
		if (allowed)
		{
			Assert.Equal(new object?[] { 5, configuration }, Assert.Single(updates).Args);
			Assert.Equal(navigation.ToAbsoluteUri(back).ToString(), navigation.Uri);
		}
		else
		{
			Assert.Empty(updates);
			Assert.Equal(page, navigation.Uri);
		}
	}

	[Fact]
	public async Task AMachineWhoseSetupDidNotFailGetsItsConfigurationTab()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IVirtualMachinesController>((name, _) => name switch
		{
			// No mapper sets the status: the machine's item comes with the default one.
			nameof(IVirtualMachinesController.GetVirtualMachineItem) => Task.FromResult(new VirtualMachineUi { Id = 5 }),
			nameof(IVirtualMachinesController.GetVirtualMachinesGridOptions) => Task.FromResult<VirtualMachinesGridOptions>(null!),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<TalleRex.Core.WebPortal.Controllers.Packages.IPackageQuotasController>((_, _) =>
			Task.FromResult(new TalleRex.Core.WebPortal.Dto.Packages.QuotaValueInfoUi { QuotaAllocatedValue = -1 })).Controller);

		var cut = context.Render<EditTabs>(p => p.Add(x => x.Id, 5).Add(x => x.PackageId, 2));

		cut.WaitForAssertion(() => Assert.Contains(Tabs.Configuration,
			cut.FindComponents<TalleRex.Core.WebPortal.Components.Tabs.Tab<Tabs>>().Select(t => t.Instance.Id)));
	}

	[Fact]
	public async Task TheExternalPanelSpinsWhileLoading_ThenShowsThePrimaryAddress()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<AddExternalNetwork>();
		var addresses = new TaskCompletionSource<NetworkAdapterIPAddressUi[]>();
		var (controller, fake) = ControllerFake.Create<IVirtualMachinesController>((name, _) =>
			name == nameof(IVirtualMachinesController.GetExternalNetworkAdapterIpAddresses) ? addresses.Task : throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);

		var cut = context.Render<ExternalNetwork>(p => p.Add(x => x.Id, 5).Add(x => x.PackageId, 2));
		Assert.Equal(5, Assert.Single(fake.Calls).Args[0]);
		Assert.Single(cut.FindComponents<Spinner>());

		addresses.SetResult([new() { AddressId = 1, IPAddress = "203.0.113.9" }, new() { AddressId = 2, IPAddress = "203.0.113.7", IsPrimary = true }]);

		cut.WaitForAssertion(() => Assert.Empty(cut.FindComponents<Spinner>()));
		Assert.Equal("203.0.113.7", cut.Find("input[readonly]").GetAttribute("value"));
	}

	[Fact]
	public async Task SwitchingAReplicaToTheLatestPointOnly_SavesNoAdditionalPointsOrShadowCopies()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<EditTabs>();
		var (controller, fake) = ControllerFake.Create<IVirtualMachinesController>((name, _) => name switch
		{
			nameof(IVirtualMachinesController.GetVirtualMachineItem) => Task.FromResult(new VirtualMachineUi { Id = 5, ServiceId = 3, VirtualMachineId = "vm-5" }),
			nameof(IVirtualMachinesController.GetReplicationInfo) => Task.FromResult(new ReplicationDetailInfoUi()),
			nameof(IVirtualMachinesController.GetVirtualMachineExtendedInfo) => Task.FromResult(new VirtualMachineUi { Id = 5, Disks = [] }),
			nameof(IVirtualMachinesController.GetReplication) => Task.FromResult(new VmReplicationUi { AdditionalRecoveryPoints = 4, VssSnapshotFrequencyHour = 2 }),
			nameof(IVirtualMachinesController.GetServiceSettingServerName) => Task.FromResult<string>(null!),
			nameof(IVirtualMachinesController.SetVmReplication) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.Services.AddSingleton(ControllerFake.Create<TalleRex.Core.WebPortal.Controllers.Packages.IPackageQuotasController>((_, _) =>
			Task.FromResult(new TalleRex.Core.WebPortal.Dto.Packages.QuotaValueInfoUi { QuotaAllocatedValue = 1 })).Controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("hyper-v/virtual-machines/replication?id=5&packageId=2");

		var cut = context.Render<Replication>();
		cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<RadioEnum<RecoveryPoints>>()));
		var recoveryPoints = cut.FindComponent<RadioEnum<RecoveryPoints>>().Instance;
		await cut.InvokeAsync(() => recoveryPoints.SelectedItemChanged.InvokeAsync(RecoveryPoints.LatestRecoveryPointOnly));
		await cut.Find("form").SubmitAsync();

		var saved = (VmReplicationUi)Assert.Single(fake.Calls, c => c.Name == nameof(IVirtualMachinesController.SetVmReplication)).Args[1]!;
		Assert.Equal(0, saved.AdditionalRecoveryPoints);
		Assert.Equal(0, saved.VssSnapshotFrequencyHour);
	}
}
