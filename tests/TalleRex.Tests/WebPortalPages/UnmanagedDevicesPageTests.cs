using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Unmanaged devices (066): where the organization's Microsoft 365 app permissions are read-only, the page
/// offers no delete, profile or resync actions; otherwise it does.</summary>
public class UnmanagedDevicesPageTests
{
	[Theory]
	[InlineData(true, 0)]
	[InlineData(false, 1)]
	public async Task ReadOnlyAppPermissions_HideTheDeviceActions(bool readOnly, int deleteButtons)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetOrganizationO365SettingsCashed)
			? Task.FromResult(new OrganizationO365SettingsUi { AppPermissionsReadOnly = readOnly })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDevicesController>((name, _) => name == nameof(IDevicesController.GetUnmanagedDevices)
			? Task.FromResult(new TablePagedDataUi<ManagedDeviceUi> { Total = 1, Data = [new ManagedDeviceUi { DisplayName = "phone-1", ObjectId = "o1" }] })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IScheduledTasksController>((name, _) => throw new InvalidOperationException(name)).Controller);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=9&packageId=2");
		var cut = context.Render<Unmanaged>();

		cut.WaitForAssertion(() => Assert.Contains("phone-1", cut.Markup));
		Assert.Equal(deleteButtons, cut.FindAll("button").Count(b => b.TextContent.Trim() == "Button.Delete"));
		Assert.Equal(deleteButtons, cut.FindAll("button").Count(b => b.TextContent.Trim() == "Button.Resync"));
		Assert.Equal(deleteButtons, cut.FindAll(".fa-trash").Count(i => i.Closest("tbody") is not null));
	}

	[Fact]
	public async Task AResyncThatFailsToStart_LeavesTheResyncButtonUsable()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetOrganizationO365SettingsCashed)
			? Task.FromResult(new OrganizationO365SettingsUi())
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetUnmanagedDevices) => Task.FromResult(new TablePagedDataUi<ManagedDeviceUi> { Total = 1, Data = [new ManagedDeviceUi { DisplayName = "phone-1", ObjectId = "o1" }] }),
			nameof(IDevicesController.StartResyncUnmanagedDevicesTask) => Task.FromException<int>(new InvalidOperationException("the task could not be scheduled")),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IScheduledTasksController>((name, _) => throw new InvalidOperationException(name)).Controller);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=9&packageId=2");
		var cut = context.Render<Unmanaged>();
		cut.WaitForAssertion(() => Assert.Contains("phone-1", cut.Markup));

		await cut.FindAll("button").Single(b => b.TextContent.Trim() == "Button.Resync").ClickAsync(new());

		var resync = cut.FindAll("button").Single(b => b.TextContent.Trim() == "Button.Resync");
		Assert.DoesNotContain("btn-loading", resync.ClassName);
		Assert.False(resync.HasAttribute("disabled"));
	}
}
