using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A mailbox's mobile devices: the Exchange Online tab (055) lists the mailbox's devices by user agent, a
/// device awaiting approval marked as such; its details page offers a wipe for a device in order and sends it; the
/// Exchange Server tab (061) lists its mailbox's devices.</summary>
public class MailboxMobileDevicesTests
{
	[Fact]
	public async Task TheOnlineTab_ListsTheMailboxDevices()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (mailboxes, fake) = ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.GetMobileDevices) => Task.FromResult(new[]
			{
				new ExchangeOnlineMobileDeviceUi { Id = "d1", DeviceUserAgent = "Outlook-iOS/2.0", DeviceType = "iPhone", Status = ExchangeOnlineMobileDeviceStatusUi.ApprovalPending },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<MailboxTabs>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-online/mailboxes/mobile?orgItemId=3&name=ann");

		var cut = context.Render<Mobile>();

		cut.WaitForAssertion(() => Assert.Contains("Outlook-iOS/2.0", cut.Markup));
		Assert.NotNull(cut.Find(".mobile-status--danger"));
		Assert.Equal([3, "ann"], fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineMailboxController.GetMobileDevices)).Args);
	}

	[Fact]
	public async Task TheDetails_WipeADeviceInOrder()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (mailboxes, fake) = ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.GetMobileDevice) => Task.FromResult(new ExchangeOnlineMobileDeviceUi { Id = "d1", DeviceModel = "iPhone 15", Status = ExchangeOnlineMobileDeviceStatusUi.Ok }),
			nameof(IExchangeOnlineMailboxController.WipeDataFromDevice) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<MailboxTabs>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-online/mailboxes/mobile/details?orgItemId=3&name=ann&deviceId=d1");

		var cut = context.Render<MobileDetails>();

		cut.WaitForAssertion(() => Assert.Contains("iPhone 15", cut.Markup));
		cut.Find(".mobile-details-actions button").Click();
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineMailboxController.WipeDataFromDevice)));
		Assert.Equal([3, "d1"], fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineMailboxController.WipeDataFromDevice)).Args);
	}

	[Fact]
	public async Task TheServerTab_ListsTheMailboxDevices()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (mailboxes, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => name switch
		{
			nameof(IExchangeServerMailboxController.GetMobileDevices) => Task.FromResult(new[]
			{
				new MobileDeviceUi { Id = "d7", DeviceUserAgent = "Android-Mail/9", DeviceType = "Android", Status = ExchangeOnlineMobileDeviceStatusUi.Ok },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<EditMailboxTabs>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-server/mailboxes/mobile?orgItemId=3&packageId=2&accountId=12");

		var cut = context.Render<MobileDevices>();

		cut.WaitForAssertion(() => Assert.Contains("Android-Mail/9", cut.Markup));
		Assert.Equal([3, 12], fake.Calls.Single(c => c.Name == nameof(IExchangeServerMailboxController.GetMobileDevices)).Args);
	}
}
