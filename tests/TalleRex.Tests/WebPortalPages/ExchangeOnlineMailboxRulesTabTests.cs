using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An Exchange Online mailbox's rules tab (part 055): the rule choice offers the organization's rules less
/// those the mailbox already has (matched by name, whatever the case), and adding the chosen one attaches it to the
/// mailbox, marked global when it belongs to no organization.</summary>
public class ExchangeOnlineMailboxRulesTabTests
{
	[Fact]
	public async Task TheChoiceLeavesOutAttachedRules_AndAddingAttachesTheChosenOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.GetExchangeOnlineMailboxAssociatedRules) => Task.FromResult(new[]
			{
				new ExchangeOnlineMailboxRuleInstanceUi { Identity = "r-1", MailboxRuleName = "ARCHIVE OLD" },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (rules, fake) = ControllerFake.Create<IMailboxRulesController>((name, _) => name switch
		{
			nameof(IMailboxRulesController.GetExchangeMailboxRules) => Task.FromResult<ExchangeMailboxRuleUi[]?>(
			[
				new() { MailboxRuleId = 4, MailboxRuleName = "Archive old", ItemId = 3 },
				new() { MailboxRuleId = 6, MailboxRuleName = "Junk filter" },
				new() { MailboxRuleId = 8, MailboxRuleName = "Forward", ItemId = 3 },
			]),
			nameof(IMailboxRulesController.GetExchangeOnlineMessageClassification) => Task.FromResult<MailboxrRuleMessageClassificationUi[]?>([]),
			nameof(IMailboxRulesController.AssociateExchangeOnlineMailboxRules) => Task.FromResult(1),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rules);
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<MailboxTabs>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-online/mailboxes/rules?orgItemId=3&accountId=12&name=ann");

		var cut = context.Render<Rules>();
		cut.WaitForAssertion(() => Assert.Equal([6, 8], cut.FindComponent<DropdownSelector<int>>().Instance.Items!.Select(i => i.Key)));

		cut.FindAll("button").First(b => b.TextContent.Contains("AddRule")).Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMailboxRulesController.AssociateExchangeOnlineMailboxRules)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IMailboxRulesController.AssociateExchangeOnlineMailboxRules)).Args;
		Assert.Equal(12, sent[0]);
		var attached = Assert.Single((ExchangeOnlineAssociateMailboxRuleModelUi[])sent[1]!);
		Assert.Equal((6, true), (attached.MailboxRuleId, attached.IsExchangeGlobalRule));
	}
}
