using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An Exchange Online mailbox's edit tabs (part 055): on the out-of-office tab a scheduled reply keeps its
/// schedule on saving only when the server gave both its start and its end, without an end it is saved as a plain
/// enabled reply; the usage tab shows the archive's quota and size only for an active archive; the addresses tab's
/// buttons are components that call back: "Set as primary" saves the selected address as the only primary one.</summary>
public class ExchangeOnlineMailboxEditTabsTests
{
	[Theory]
	[InlineData(true, MailboxOutOfOfficeState.Scheduled)]
	[InlineData(false, MailboxOutOfOfficeState.Enabled)]
	public async Task AScheduledReply_StaysScheduledOnlyWithBothBounds(bool hasEnd, MailboxOutOfOfficeState saved)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (mailboxes, fake) = ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.GetMailboxOofSettings) => Task.FromResult(new ExchangeOnlineOutOfOfficeUi
			{
				AutoReplyState = MailboxOutOfOfficeState.Scheduled,
				StartTime = new DateTime(2026, 7, 1, 8, 0, 0),
				EndTime = hasEnd ? new DateTime(2026, 7, 15, 8, 0, 0) : null,
				ExternalMessage = "Away",
			}),
			nameof(IExchangeOnlineMailboxController.SetMailboxOofSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<MailboxTabs>();
		context.ComponentFactories.AddStub<CustomizedHtmlEditor>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-online/mailboxes/outofoffice?orgItemId=3&name=ann");

		var cut = context.Render<OutOfOffice>();
		cut.WaitForAssertion(() => cut.Find("form"));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineMailboxController.SetMailboxOofSettings)));
		var save = fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineMailboxController.SetMailboxOofSettings)).Args;
		Assert.Equal((3, "ann"), ((int)save[0]!, (string)save[1]!));
		Assert.Equal(saved, ((ExchangeOnlineOutOfOfficeUi)save[2]!).AutoReplyState);
	}

	[Theory]
	[InlineData("Active", true)]
	[InlineData("None", false)]
	public async Task TheArchiveCards_ShowOnlyForAnActiveArchive(string archiveStatus, bool shown)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.GetMailboxUsage) => Task.FromResult(new ExchangeOnlineMailboxUsageUi
			{
				StorageUsageSize = "2 GB", ArchiveStatus = archiveStatus, ArchiveQuota = "100 GB", ArchivingTotalSize = "7 GB",
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<MailboxTabs>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-online/mailboxes/usage?orgItemId=3&name=ann");

		var cut = context.Render<Usage>();

		cut.WaitForAssertion(() => Assert.Contains("2 GB", cut.Markup));
		var values = cut.FindAll(".usage-card__value").Select(v => v.TextContent.Trim()).ToList();
		Assert.Equal(shown, values.Contains("100 GB"));
		Assert.Equal(shown, values.Contains("7 GB"));
	}

	[Fact]
	public async Task TheAddressesTab_SetsTheSelectedAddressPrimary()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (mailboxes, fake) = ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.IsOnPremiseSyncEnabled) => Task.FromResult(false),
			nameof(IExchangeOnlineMailboxController.GetMailboxEmailAddress) => Task.FromResult(new[]
			{
				new ExchangeOnlineEmailAddressUi { EmailAddress = "ann@acme.test", IsPrimary = true },
				new ExchangeOnlineEmailAddressUi { EmailAddress = "sales@acme.test" },
			}),
			nameof(IExchangeOnlineMailboxController.GetAccountByIdWithOnlineTypes) => Task.FromResult(new ExchangeAccountUi { UserPrincipalName = "ann@acme.test" }),
			nameof(IExchangeOnlineMailboxController.SaveMailBoxAddresses) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<MailboxTabs>();
		context.ComponentFactories.AddStub<UserPrincipalNameEditor>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-online/mailboxes/addresses?orgItemId=3&accountId=5&name=ann");

		var cut = context.Render<Addresses>();
		cut.WaitForAssertion(() => Assert.Contains("sales@acme.test", cut.Markup));
		Assert.Single(cut.FindComponents<ActiveUserLayout>());
		Assert.Equal(4, cut.FindComponents<Button>().Count);
		var table = cut.FindComponent<SimpleTable<ExchangeOnlineEmailAddressUi>>();
		await table.InvokeAsync(() => table.Instance.SelectWhere(a => a.EmailAddress == "sales@acme.test"));
		cut.FindComponents<Button>()[1].Find("button").Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineMailboxController.SaveMailBoxAddresses)));
		var save = fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineMailboxController.SaveMailBoxAddresses)).Args;
		Assert.Equal((3, 5, "ann"), ((int)save[0]!, (int)save[1]!, (string)save[2]!));
		Assert.Equal(["sales@acme.test"], ((ExchangeOnlineEmailAddressUi[])save[3]!).Where(a => a.IsPrimary).Select(a => a.EmailAddress));
	}
}
