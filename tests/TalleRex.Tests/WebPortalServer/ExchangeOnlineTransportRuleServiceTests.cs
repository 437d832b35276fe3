using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Exchange Online transport rules: up and down move a rule the way their names say, and the form's
/// error switch is on for any error action but Ignore and saves as Block when on, Ignore when off.
/// </summary>
public class ExchangeOnlineTransportRuleServiceTests
{
	[Fact]
	public async Task Moves_go_the_named_way_and_the_error_switch_maps_to_block_or_ignore()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetTransportRule"] = args => new ExchangeOnlineTransportRule
		{
			Identity = (string)args[1], Mode = ExchangeOnlineTransportRuleModeEnum.Audit,
			RuleErrorAction = (string)args[1] == "strict" ? ExchangeOnlineTransportRuleErrorActionModeEnum.Defer : ExchangeOnlineTransportRuleErrorActionModeEnum.Ignore,
		};
		var service = new ExchangeOnlineTransportRuleService(fakes.Provider);

		// The flag is "move down".
		await service.MoveUp(1, "r");
		await service.MoveDown(1, "r");
		Assert.Equal([false, true], fakes.Calls.Where(c => c.Name == "MoveTransportRule").Select(c => (bool)c.Args[2]));

		// Read: only Ignore is off; the mode keeps its name.
		var strict = await service.Get(1, "strict");
		Assert.Equal((true, ExchangeOnlineTransportRuleMode.Audit), (strict.RuleErrorAction, strict.Mode));
		Assert.False((await service.Get(1, "lenient")).RuleErrorAction);

		// Saved: on is Block, off is Ignore.
		await service.Update(1, strict);
		await service.Create(1, new ExchangeOnlineTransportRuleUi { Name = "new", RuleErrorAction = false });
		Assert.Equal(ExchangeOnlineTransportRuleErrorActionModeEnum.Block, ((ExchangeOnlineTransportRule)fakes.ArgsOf("UpdateTransportRule")[1]).RuleErrorAction);
		Assert.Equal(ExchangeOnlineTransportRuleErrorActionModeEnum.Ignore, ((ExchangeOnlineTransportRule)fakes.ArgsOf("CreateTransportRule")[1]).RuleErrorAction);
	}
}
