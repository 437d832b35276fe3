using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An application's devices (053): the devices of the loaded application are listed, a device leads to its
/// details in its own customer, space and organization, and the export is saved under the application's id.</summary>
public class ApplicationDevicesTests
{
	[Fact]
	public async Task ADeviceLeadsToItsDetails_AndTheExportIsNamedForTheApplication()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var guid = Guid.Parse("6f1c2d3e-0000-4000-8000-00000000abcd");
		var (apps, fake) = ControllerFake.Create<IApplicationsController>((name, _) => name switch
		{
			nameof(IApplicationsController.GetApplication) => Task.FromResult(new ApplicationUi { Id = 42, Name = "7-Zip" }),
			nameof(IApplicationsController.GetApplicationDevicesPaged) => Task.FromResult(new TablePagedDataUi<ApplicationDeviceUi>
			{
				Total = 1,
				Data = [new() { DeviceId = 17, DeviceGuid = guid, DeviceName = "PC-17", DeviceConnectStatus = DeviceConnectStatusUi.Online, UserId = 3, PackageId = 4, OrgItemId = 5, LoadedUsers = [] }]
			}),
			nameof(IApplicationsController.ExportApplicationDevices) => Task.FromResult(new byte[] { 1, 2, 3 }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(apps);
		var navigation = context.Services.GetRequiredService<NavigationManager>();

		var cut = context.Render<ApplicationDevices>(p => p.Add(x => x.OrgItemId, 5).Add(x => x.AppId, 7).Add(x => x.ParentControl, Control.DevicesApplications_Index));
		cut.WaitForAssertion(() => Assert.Contains("PC-17", cut.Markup));
		Assert.Equal(42, fake.Calls.First(c => c.Name == nameof(IApplicationsController.GetApplicationDevicesPaged)).Args[1]);

		await cut.FindAll("a").First(a => a.TextContent.Trim() == "PC-17").ClickAsync(new());
		var details = UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails, 3, 4, 5, new()
		{
			{ QueryParam.SpaceExchangeServer_All_AccountId, guid.ToString() },
			{ QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, "17" }
		});
		Assert.Equal(navigation.ToAbsoluteUri(details).ToString(), navigation.Uri);

		await cut.FindAll("button").First(b => b.TextContent.Contains("ExportToExcel")).ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "saveAsFile"));
		var save = context.JSInterop.Invocations.Single(i => i.Identifier == "saveAsFile");
		Assert.Equal("Application_42_Devices.xlsx", save.Arguments[0]);
		Assert.Equal([5, 42], fake.Calls.Single(c => c.Name == nameof(IApplicationsController.ExportApplicationDevices)).Args);
	}
}
