using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The quotas under the Exchange Server mailboxes list (part 061): the mailboxes gauge counts this
/// organization's mailboxes against the space's, with the rest of the space's allocation as available (none shown for
/// an unlimited one), and the journaling rules gauge shows only when the space has a journaling quota.</summary>
public class ExchangeServerMailboxesQuotasTests
{
	[Theory]
	[InlineData(10, true, 3)]
	[InlineData(-1, false, 0)]
	public async Task TheGaugesFollowTheSpacesAllocations(int allocated, bool journaling, int available)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<QuotaViewer>();
		context.Services.AddSingleton(ControllerFake.Create<IMailboxesController>((_, _) => Task.FromResult(false)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineSharedController>((_, _) => Task.FromResult(journaling)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeServerMailboxController>((_, _) => Task.FromResult(new OrganizationStatisticsUi
		{
			AllocatedMailboxes = allocated, CreatedMailboxes = 7, CreatedMailboxesCurrentOrganization = 4,
			AllocatedJournalingRules = 5, CreatedJournalingRules = 1, CreatedJournalingRulesCurrentOrganization = 1,
		})).Controller);

		var cut = context.Render<MailboxesQuotas>(p => p.Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 4));

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponents<Stub<QuotaViewer>>()));
		var gauges = cut.FindComponents<Stub<QuotaViewer>>().Select(s => s.Instance.Parameters).ToList();
		Assert.Equal(journaling ? 2 : 1, gauges.Count);
		Assert.Equal((allocated, 4, 3, available), (gauges[0].Get(x => x.QuotaValue), gauges[0].Get(x => x.QuotaUsedValue), gauges[0].Get(x => x.QuotaUsedOthersValue), gauges[0].Get(x => x.QuotaAvailable)));
	}
}
