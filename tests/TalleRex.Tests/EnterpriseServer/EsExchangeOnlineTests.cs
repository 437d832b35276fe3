using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esExchangeOnline reaches the Exchange Online service through esExchangeOnlineController.
/// </summary>
public class EsExchangeOnlineTests
{
    [Fact]
    public async Task Mailbox_rules_reach_the_service_as_a_list_and_its_count_comes_back()
    {
        var service = Recorder<IExchangeOnlineController>.Create(2);
        var rules = new[] { new ExchangeOnlineAssociateMailboxRuleModel { MailboxRuleId = 4, IsExchangeGlobalRule = true } };

        var result = await new esExchangeOnline(service, null!, null!, new SecurityContext()).AssociateExchangeOnlineMailboxRulesAsync(9, rules);

        Assert.Equal(2, result);
        var call = Assert.Single(((Recorder<IExchangeOnlineController>)(object)service).Calls);
        Assert.Equal("AssociateExchangeOnlineMailboxRules", call.Name);
        Assert.Equal(9, call.Args[0]);
        Assert.Equal(rules, Assert.IsType<List<ExchangeOnlineAssociateMailboxRuleModel>>(call.Args[1]));
    }
}
