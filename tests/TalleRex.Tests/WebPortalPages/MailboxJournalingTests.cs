using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A mailbox's journaling section (part 065), as the new user's Exchange section draws it (hidden when there
/// is no journaling): with no journaling rule in the organization it shows nothing; with rules it shows journaling on
/// for a mailbox that has a rule (rule id 0 included), with that rule and its scope picked.</summary>
public class MailboxJournalingTests
{
	[Theory]
	[InlineData(false, -1)]
	[InlineData(true, 0)]
	public async Task HiddenWithoutRules_AndTheMailboxRuleIsShownPicked(bool hasRules, int ruleId)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (shared, fake) = ControllerFake.Create<IExchangeOnlineSharedController>((name, _) => name switch
		{
			nameof(IExchangeOnlineSharedController.CheckJournalingQuota) => Task.FromResult(true),
			nameof(IExchangeOnlineSharedController.GetAccounts) => Task.FromResult(hasRules
				? new[] { new ExchangeAccountUi { AccountId = 0, DisplayName = "All mail" }, new ExchangeAccountUi { AccountId = 9, DisplayName = "Outgoing" } }
				: []),
			nameof(IExchangeOnlineSharedController.GetExchangeAccountJournalingRuleId) => Task.FromResult(ruleId),
			nameof(IExchangeOnlineSharedController.GetExchangeAccountJournalingRule) => Task.FromResult<JournalingEmailRuleUi?>(hasRules
				? new JournalingEmailRuleUi { Scope = JournalingRuleScopeUi.External }
				: null),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(shared);

		var cut = context.Render<MailboxJournaling>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2)
			.Add(x => x.AccountId, 31).Add(x => x.HideIfNoJournaling, true));

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineSharedController.GetExchangeAccountJournalingRule)));
		Assert.Equal([4, 31], fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineSharedController.GetExchangeAccountJournalingRuleId)).Args);
		if (!hasRules)
		{
			Assert.Empty(cut.FindComponents<CheckBoxFor<bool>>());
			return;
		}
		cut.WaitForAssertion(() => Assert.True(cut.FindComponent<CheckBoxFor<bool>>().Instance.Checked));
		var rule = cut.FindComponent<Select2<Select2Item, int>>();
		Assert.Equal(["0", "9"], rule.Instance.Items!.Select(i => i.Value));
		Assert.Equal(0, rule.Instance.SelectedValue);
		Assert.Equal(JournalingRuleScopeUi.External, cut.FindComponent<Select2Enum<JournalingRuleScopeUi>>().Instance.SelectedValue);
	}
}
