using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An Exchange Online mailbox's mail flow tab (part 055): a stored SMTP forwarding address wins over a
/// forwarding account, so the tab opens with forwarding on and the external target; choosing to accept mail from
/// all senders saves an empty accepted-senders list.</summary>
public class ExchangeOnlineMailboxMailFlowTests
{
	[Fact]
	public async Task AnSmtpTargetOpensAsExternal_AndAllSendersSavesNoAcceptList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (mailboxes, fake) = ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.GetMailboxMailFlow) => Task.FromResult(new ExchangeOnlineMailboxMailFlowUi
			{
				ForwardingAddress = "shared-desk",
				ForwardingSmtpAddress = "desk@partner.test",
				AcceptAccounts = [new ExchangeOnlineAccountUi { DisplayName = "Bob" }],
			}),
			nameof(IExchangeOnlineMailboxController.GetAccounts) => Task.FromResult(Array.Empty<ExchangeOnlineAccountUi>()),
			nameof(IExchangeOnlineMailboxController.SetMailboxMailFlow) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<MailboxTabs>();
		context.ComponentFactories.AddStub<MailFlowAccountsList>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-online/mailboxes/mailflow?orgItemId=3&name=ann");

		var cut = context.Render<MailFlow>();
		cut.WaitForAssertion(() => cut.Find("form"));
		Assert.Equal(ExchangeOnlineForwardingTargetTypeUi.External, cut.FindComponent<RadioEnum<ExchangeOnlineForwardingTargetTypeUi>>().Instance.SelectedItem);
		Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "desk@partner.test");
		var accept = cut.FindComponent<RadioEnum<AcceptMessagesOption>>();
		Assert.Equal(AcceptMessagesOption.OnlySendersInTheList, accept.Instance.SelectedItem);
		await cut.InvokeAsync(() => accept.Instance.SelectedItemChanged.InvokeAsync(AcceptMessagesOption.AllSenders));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineMailboxController.SetMailboxMailFlow)));
		var save = fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineMailboxController.SetMailboxMailFlow)).Args;
		Assert.Equal((3, "ann", true), ((int)save[0]!, (string)save[1]!, (bool)save[2]!));
		var model = (ExchangeOnlineMailboxMailFlowUi)save[3]!;
		Assert.Empty(model.AcceptAccounts);
		Assert.Equal("desk@partner.test", model.ForwardingSmtpAddress);
	}
}
