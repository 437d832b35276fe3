using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The DVD tab of a Hyper-V virtual machine (part 064): an empty drive offers the library's images and can't
/// be ejected; inserting an image puts its path in the drive and hides the images, ejecting it offers them again.</summary>
public class VirtualMachineDvdTests
{
	[Fact]
	public async Task ImagesAreOfferedOnlyWhileTheDriveIsEmpty()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<EditTabs>();
		string? inserted = null;
		var (controller, fake) = ControllerFake.Create<IVirtualMachinesController>((name, args) =>
		{
			switch (name)
			{
				case nameof(IVirtualMachinesController.GetInsertedDvdDisk): return Task.FromResult(new LibraryItemUi { Name = inserted! });
				case nameof(IVirtualMachinesController.GetLibraryDisks): return Task.FromResult(new[] { new LibraryItemUi { Name = "Windows Server", Path = @"C:\iso\ws.iso" } });
				case nameof(IVirtualMachinesController.InsertDvdDisk): inserted = "ws.iso"; return Task.CompletedTask;
				case nameof(IVirtualMachinesController.EjectDvdDisk): inserted = null; return Task.CompletedTask;
				default: throw new InvalidOperationException(name);
			}
		});
		context.Services.AddSingleton(controller);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("hyper-v/virtual-machines/dvd?id=5&packageId=2");
		AngleSharp.Dom.IElement Button(IRenderedComponent<Dvd> cut, string text) => cut.FindAll("button").First(b => b.TextContent.Contains(text));

		var cut = context.Render<Dvd>();
		cut.WaitForAssertion(() => Button(cut, "InsertDisk"));
		Assert.True(Button(cut, "Eject").HasAttribute("disabled"));
		await cut.InvokeAsync(() => Button(cut, "InsertDisk").Click());

		cut.WaitForAssertion(() => Assert.DoesNotContain(cut.FindAll("button"), b => b.TextContent.Contains("InsertDisk")));
		Assert.Equal(new object?[] { 5, @"C:\iso\ws.iso" }, fake.Calls.Single(c => c.Name == nameof(IVirtualMachinesController.InsertDvdDisk)).Args);
		Assert.Equal("ws.iso", cut.Find("input").GetAttribute("value"));
		Assert.False(Button(cut, "Eject").HasAttribute("disabled"));
		await cut.InvokeAsync(() => Button(cut, "Eject").Click());

		cut.WaitForAssertion(() => Button(cut, "InsertDisk"));
		Assert.Equal(new object?[] { 5 }, fake.Calls.Single(c => c.Name == nameof(IVirtualMachinesController.EjectDvdDisk)).Args);
	}
}
