using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The remote access tab of a device: when saving the device's remote access users fails, the error is shown
/// and the tab goes on working.</summary>
public class DeviceRemoteAccessTests
{
	[Fact]
	public async Task AFailedRemoval_ShowsAnErrorAndTheTabStaysUsable()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>(_ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name == nameof(IAuthController.CurrentUserInfo)
			? Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin", Role = UserRoleUi.Administrator })
			: throw new InvalidOperationException(name)).Controller);
		var ann = new OrganizationUserUi { AccountId = 11, DisplayName = "Ann Smith", UserPrincipalName = "ann@contoso.test" };
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetDeviceRemoteAccessUsers) => Task.FromResult(new[] { ann }),
			nameof(IDevicesController.SetDeviceRemoteAccessUsers) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		context.Services.AddSingleton(ControllerFake.Create<IRdsCollectionController>((name, _) => name == nameof(IRdsCollectionController.GetOrganizationUsersSimple)
			? Task.FromResult(new[] { ann })
			: throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<RemoteAccess>(p => p.Add(x => x.OrgItemId, 3).Add(x => x.DeviceId, 7));
		cut.WaitForAssertion(() => Assert.Contains("Ann Smith", cut.Markup));
		await cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Ann Smith")).QuerySelector(".icon-button")!.ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error")));
		Assert.Equal([7, Array.Empty<int>()], fake.Calls.Single(c => c.Name == nameof(IDevicesController.SetDeviceRemoteAccessUsers)).Args);
	}
}
