using System.Web;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.CreateByTemplate;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.Steps;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The new virtual machine wizard (part 064): it offers a network step only for the networks whose quota
/// the space has (none when the space uses virtual networks), sends the others as skipped, and after the create goes
/// to the new machine's task with a way back to the machine; its private network panel asks for the network's
/// details only under private network quota, and then starts the random address count at one.</summary>
public class CreateVmWizardTests
{
	[Fact]
	public async Task OnlyNetworksUnderQuotaAreOffered_AndTheCreateLeadsToItsTask()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<AddExternalNetwork>();
		context.ComponentFactories.AddStub<AddPrivateNetwork>();
		context.ComponentFactories.AddStub<Configuration>();
		var (machines, fake) = ControllerFake.Create<IVirtualMachinesController>((name, _) => name switch
		{
			nameof(IVirtualMachinesController.GetNetworkPolicies) => Task.FromResult(new NetworkPoliciesModel
			{
				IsExternalNetworkQuotaEnabled = true,
				IsPrivateNetworkQuotaEnabled = false,
				IsManagementNetworkQuotaEnabled = true,
			}),
			nameof(IVirtualMachinesController.CreateVirtualMachine) => Task.FromResult(new VirtualMachineUi { Id = 55, CurrentTaskId = "task-7" }),
			nameof(IVirtualMachinesController.GetVmTemplatesDataSource) => Task.FromResult(new[] { new IntKeyValueUi { Key = 3, Value = "Windows 2022 small" } }),
			nameof(IVirtualMachinesController.GetVmTemplateById) => Task.FromResult(new VirtualMachineTemplateUi { FileTemplateName = "win2022.vhdx" }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(machines);
		context.Services.AddSingleton(ControllerFake.Create<IServerController>((_, _) => Task.FromResult(new[] { "cust01.test" })).Controller);

		var cut = context.Render<CreateVm>(p => p.Add(x => x.PackageId, 2));
		// The first step (NameAndOs) offers the space's VM templates; the one chosen gives the machine its OS file.
		var templates = cut.FindComponent<NameAndOs>().FindComponent<Dropdown<int>>();
		await cut.InvokeAsync(() => templates.Instance.SelectedKeyChanged.InvokeAsync(3));

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".done-button")));
		var offered = cut.FindAll("li").Where(li => li.GetAttribute("style") != "display: none").Select(li => li.TextContent.Trim());
		Assert.Equal(["NameAndOs", "Configuration", "ExternalNetwork", "ManagementNetwork", "Summary"], offered);

		var steps = cut.FindComponent<Steps<string>>();
		await cut.InvokeAsync(() => steps.Instance.SelectedStepIdChanged.InvokeAsync("Summary"));
		await cut.Find(".done-button").ClickAsync(new());

		var sent = (CreateVirtualMachineModel)fake.Calls.Single(c => c.Name == nameof(IVirtualMachinesController.CreateVirtualMachine)).Args[0]!;
		Assert.Equal((2, false, true, false), (sent.PackageId, sent.ExternalNetwork.Skip, sent.PrivateNetwork.Skip, sent.SkipAddManagementNetwork));
		Assert.Equal((3, "win2022.vhdx"), (sent.TemplateId, sent.Template.FileTemplateName));
		var task = new Uri(context.Services.GetRequiredService<NavigationManager>().Uri);
		var query = HttpUtility.ParseQueryString(task.Query);
		Assert.Equal(("task-7", "2"), (query["id"], query["packageId"]));
		var back = HttpUtility.ParseQueryString(new Uri(new Uri("http://localhost/"), query["returnUrl"]).Query);
		Assert.Equal(("55", "2"), (back["id"], back["packageId"]));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task ThePrivateNetworkPanelNeedsItsQuota(bool hasQuota)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (machines, fake) = ControllerFake.Create<IVirtualMachinesController>((name, _) => name switch
		{
			nameof(IVirtualMachinesController.GetNetworkPolicies) => Task.FromResult(new NetworkPoliciesModel { IsPrivateNetworkQuotaEnabled = hasQuota, PrivateIpAddressesCount = 4 }),
			nameof(IVirtualMachinesController.GetPrivateNetworkDetails) => Task.FromResult(new NetworkAdapterDetailsUi { IsDhcp = false, NetworkFormat = "10.8.0.0/24", SubnetMask = "255.255.255.0" }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(machines);
		var model = new PrivateNetworkEditModel();

		var cut = context.Render<AddPrivateNetwork>(p => p.Add(x => x.PackageId, 2).Add(x => x.Model, model));

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IVirtualMachinesController.GetNetworkPolicies)));
		cut.WaitForAssertion(() => Assert.Equal(hasQuota, cut.Markup.Contains("255.255.255.0")));
		Assert.Equal(hasQuota, fake.Calls.Any(c => c.Name == nameof(IVirtualMachinesController.GetPrivateNetworkDetails)));
		Assert.Equal(hasQuota ? 1 : null, model.RandomAddressesCount);
	}
}
