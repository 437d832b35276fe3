using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's transport rules are listed in the mail server's order, each numbered by its
/// place; a rule read for editing and saved again keeps its mode and the rest of what it had, and a
/// new rule sends the conditions and actions it leaves unset as none.
/// </summary>
public class TransportRulesServiceTests
{
	[Fact]
	public async Task Rules_are_numbered_by_place_and_a_rule_keeps_its_mode_through_the_form()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetTransportRules", new List<ExchangeTransportRule> { new() { Name = "b", Priority = 7 }, new() { Name = "a", Priority = 3 }, new() { Name = "c", Priority = 3 } })
			.On("GetTransportRule", new ExchangeTransportRule { Identity = "r1", Mode = ExchangeTransportRuleModeEnum.Enforce, RuleErrorAction = ExchangeTransportRuleErrorActionModeEnum.Ignore });
		var service = new TransportRulesService(fakes.Provider);

		// The place in the list, from 0, not the stored priority; the list asks for the basic fields only.
		var rows = await service.GetTransportRules(2);
		Assert.Equal([("b", 0), ("a", 1), ("c", 2)], rows.Select(r => (r.Name, r.Priority)));
		Assert.Equal(true, fakes.ArgsOf("GetTransportRules")[1]);

		// An enforced rule shows as enforced and is saved as enforced.
		var rule = await service.GetTransportRule(2, "r1");
		Assert.Equal(ExchangeTransportRuleModeEnumUi.Enforce, rule.Mode);
		await service.UpdateRule(2, rule);
		var saved = (ExchangeTransportRule)fakes.ArgsOf("UpdateTransportRule")[1];
		Assert.Equal(("r1", ExchangeTransportRuleModeEnum.Enforce, ExchangeTransportRuleErrorActionModeEnum.Ignore), (saved.Identity, saved.Mode, saved.RuleErrorAction));

		// A new rule made in the form's default mode is enforced, not audited; the conditions and
		// actions it leaves unset (null lists, no incident report) are sent as none.
		await service.CreateRule(2, new TransportRuleUi { Name = "new", Mode = ExchangeTransportRuleModeEnumUi.Enforce });
		var created = (ExchangeTransportRule)fakes.ArgsOf("CreateTransportRule")[1];
		Assert.Equal(ExchangeTransportRuleModeEnum.Enforce, created.Mode);
		Assert.Empty(created.ApplyIfFrom);
		Assert.Null(created.ActionGenerateIncidentReport);
	}
}
