using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's local users tab: once a confirmed delete has gone through, the list is read again.</summary>
public class DeviceLocalUsersTests
{
	[Fact]
	public async Task AConfirmedDelete_ReloadsTheList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var deleted = false;
		context.Services.AddSingleton(ControllerFake.Create<IDevicesController>((name, _) =>
		{
			if (name == nameof(IDevicesController.DeleteLocalUserCommand))
			{
				deleted = true;
				return Task.CompletedTask;
			}
			return name == nameof(IDevicesController.DeviceLocalUsersPaged)
				? Task.FromResult(new TablePagedDataUi<DeviceLocalUserUi>
				{
					Total = deleted ? 0 : 1,
					Data = deleted ? [] : [new() { Id = Guid.NewGuid(), Name = "olduser", LocalAccount = true }]
				})
				: throw new InvalidOperationException(name);
		}).Controller);

		var cut = context.Render<LocalUsers>(p => p.Add(x => x.DeviceId, 3));
		cut.WaitForAssertion(() => Assert.Contains("olduser", cut.Markup));

		await cut.Find("a[title=Delete]").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.DoesNotContain("olduser", cut.Markup));
	}
}
