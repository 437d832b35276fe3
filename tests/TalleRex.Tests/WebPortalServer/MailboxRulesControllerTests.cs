using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Mailbox rules: enabling or disabling several rules tries every one and then reports one error if
/// any failed, and a negative answer to a save is thrown with its code.
/// </summary>
public class MailboxRulesControllerTests
{
	[Fact]
	public async Task Every_rule_is_tried_before_one_error_and_a_negative_save_answer_throws()
	{
		var fakes = new OrganizationServiceFakes().On("AddExchangeMailboxRule", 6);
		fakes.Table["EnableMailboxRule"] = args => (string)args[1] != "b";
		fakes.Table["DisableMailboxRule"] = _ => true;
		var controller = new MailboxRulesController(fakes.Provider, null!);

		// b fails: a, b and c are all tried, then one error.
		var error = await Assert.ThrowsAsync<ApiException>(() => controller.EnableMailboxRules(4, ["a", "b", "c"]));
		Assert.Equal("RuleEnabledError", Assert.Single(error.Errors).Message);
		Assert.Equal(["a", "b", "c"], fakes.Calls.Where(c => c.Name == "EnableMailboxRule").Select(c => (string)c.Args[1]));

		// All disabled, or none asked: no error.
		await controller.DisableMailboxRules(4, ["a", "b"]);
		await controller.EnableMailboxRules(4, []);

		// A save answers the new rule's id, or an error code.
		Assert.Equal(6, await controller.AddExchangeMailboxRule(new ExchangeMailboxRuleUi { MailboxRuleName = "Archive" }));
		fakes.On("AddExchangeMailboxRule", -3001);
		Assert.Equal(-3001, Assert.Single((await Assert.ThrowsAsync<ApiException>(() => controller.AddExchangeMailboxRule(new ExchangeMailboxRuleUi()))).Errors).Code);
	}
}
