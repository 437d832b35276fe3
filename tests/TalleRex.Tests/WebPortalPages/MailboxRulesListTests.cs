using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The mailbox rules of an organization (part 065): a new rule can be added only while the organization's
/// rules stay below the space's mailbox rules quota.</summary>
public class MailboxRulesListTests
{
	[Theory]
	[InlineData(4, true)]
	[InlineData(5, false)]
	public async Task AddIsOfferedOnlyBelowTheQuota(int orgRules, bool offered)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<QuotaViewer>();
		var (rules, fake) = ControllerFake.Create<IMailboxRulesController>((name, _) => name switch
		{
			nameof(IMailboxRulesController.GetExchangeMailboxOrgRulesCount) => Task.FromResult(orgRules),
			nameof(IMailboxRulesController.GetExchangeMailboxGlobalRulesCount) => Task.FromResult(orgRules + 1),
			nameof(IMailboxRulesController.GetExchangeMailboxRules) => Task.FromResult<ExchangeMailboxRuleUi[]?>([new() { MailboxRuleId = 1, MailboxRuleName = "Out of office", ItemId = 9 }]),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rules);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeServerMailboxController>((name, _) =>
			name == nameof(IExchangeServerMailboxController.GetMailboxRulesQuota) ? Task.FromResult(new QuotaValueInfoUi { QuotaAllocatedValue = 5 }) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<MailboxRules>(p => p
			.Add(x => x.OrgItemId, 9)
			.Add(x => x.PackageId, 2)
			.Add(x => x.Control, Control.SpaceExchangeServer_MailboxRules)
			.Add(x => x.AddControl, Control.SpaceExchangeServer_MailboxRules)
			.Add(x => x.EditControl, Control.SpaceExchangeServer_MailboxRules));

		cut.WaitForAssertion(() => Assert.Contains("Out of office", cut.Markup));
		Assert.Equal(9, fake.Calls.Single(c => c.Name == nameof(IMailboxRulesController.GetExchangeMailboxOrgRulesCount)).Args[0]);
		Assert.Equal(offered, cut.Markup.Contains("Button.AddNew"));
	}
}
