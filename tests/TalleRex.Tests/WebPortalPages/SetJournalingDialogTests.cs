using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The distribution list's journaling dialog and its journaling selector (part 065): the rule picker shows
/// only when the space has journaling quota, offers the organization's journaling mailboxes, and hands the dialog's
/// parent a newly picked rule once, not a pick of the rule it already holds.</summary>
public class SetJournalingDialogTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task ThePickerNeedsQuota_AndOnlyANewRuleReachesTheParent(bool hasQuota)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (shared, fake) = ControllerFake.Create<IExchangeOnlineSharedController>((name, _) => name switch
		{
			nameof(IExchangeOnlineSharedController.CheckJournalingQuota) => Task.FromResult(hasQuota),
			nameof(IExchangeOnlineSharedController.GetAccounts) => Task.FromResult(new[]
			{
				new ExchangeAccountUi { AccountId = 12, DisplayName = "Journal A" },
				new ExchangeAccountUi { AccountId = 1500, DisplayName = "Journal B" },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(shared);
		var picked = new List<int>();

		var cut = context.Render<SetJournalingDialog>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2)
			.Add(x => x.JournalingRuleId, 12)
			.Add(x => x.JournalingRuleIdChanged, (int id) => picked.Add(id)));

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineSharedController.GetAccounts)));
		Assert.Equal([2], fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineSharedController.CheckJournalingQuota)).Args);
		Assert.Equal([4, ExchangeAccountType.JournalingMailbox], fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineSharedController.GetAccounts)).Args);
		if (!hasQuota)
		{
			cut.WaitForAssertion(() => Assert.Empty(cut.FindComponents<Select2<Select2Item, int>>()));
			return;
		}
		cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<Select2<Select2Item, int>>()));
		var rules = cut.FindComponent<Select2<Select2Item, int>>();
		Assert.Equal(["12", "1500"], rules.Instance.Items!.Select(i => i.Value));
		Assert.Equal(12, rules.Instance.SelectedValue);

		await cut.InvokeAsync(() => rules.Instance.SelectedValueChanged.InvokeAsync(12));
		await cut.InvokeAsync(() => rules.Instance.SelectedValueChanged.InvokeAsync(1500));

		Assert.Equal([1500], picked);
	}
}
