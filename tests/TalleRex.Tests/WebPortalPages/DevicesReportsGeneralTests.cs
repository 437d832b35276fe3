using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The devices' report menu (part 053): a user who is no administrator is not offered the local accounts
/// report (nor the universal or BitLocker ones), and the missing-updates report asks for an address and is sent
/// to it.</summary>
public class DevicesReportsGeneralTests
{
	[Fact]
	public async Task ANonAdministratorIsNotOfferedLocalAccounts_AndMissingUpdatesGoToTheTypedAddress()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "res", Role = UserRoleUi.Reseller }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.SendMissingUpdatesReport) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);

		var cut = context.Render<DevicesReportsGeneral>();
		var menu = cut.FindComponent<DropdownSelector<DeviceReportType?>>();
		cut.WaitForAssertion(() => Assert.Contains(menu.Instance.Items, i => i.Key == DeviceReportType.MissingUpdates));
		var offered = menu.Instance.Items.Select(i => i.Key).ToList();
		Assert.DoesNotContain(DeviceReportType.LocalUsers, offered);
		Assert.DoesNotContain(DeviceReportType.Universal, offered);
		Assert.DoesNotContain(DeviceReportType.BitLocker, offered);
		Assert.DoesNotContain(DeviceReportType.Unknown, offered);

		await cut.InvokeAsync(() => menu.Instance.OnItemSelected.InvokeAsync(DeviceReportType.MissingUpdates));
		cut.Find(".drg-dialog input").Change("ops@contoso.com");
		await cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("SendReport")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDevicesController.SendMissingUpdatesReport)));
		Assert.Equal(["ops@contoso.com"], fake.Calls.Single().Args);
	}
}
