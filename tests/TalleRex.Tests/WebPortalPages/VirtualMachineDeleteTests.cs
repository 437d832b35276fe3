using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Hyper-V virtual machine pages (part 064): the delete page deletes the machine only once its
/// confirmation box is ticked, then returns to the package's machine list.</summary>
public class VirtualMachineDeleteTests
{
	[Fact]
	public async Task NothingIsDeletedUntilTheBoxIsTicked()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) =>
			Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "ann", Role = UserRoleUi.Customer })).Controller);
		var (controller, fake) = ControllerFake.Create<IVirtualMachinesController>((name, _) => name switch
		{
			nameof(IVirtualMachinesController.GetVirtualMachineItem) => Task.FromResult(new VirtualMachineUi()),
			nameof(IVirtualMachinesController.DeleteVirtualMachine) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("hyper-v/virtual-machines/delete?id=5&packageId=2");

		var cut = context.Render<Delete>();
		await cut.Find("form").SubmitAsync();
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IVirtualMachinesController.DeleteVirtualMachine));

		cut.Find("input[type=checkbox]").Change(true);
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Equal(5, fake.Calls.Single(c => c.Name == nameof(IVirtualMachinesController.DeleteVirtualMachine)).Args[0]));
		Assert.Equal(navigation.ToAbsoluteUri(UrlInfo.BuildUrl(Control.SpaceVPS2016_Index, packageId: 2)).ToString(), navigation.Uri);
	}
}
