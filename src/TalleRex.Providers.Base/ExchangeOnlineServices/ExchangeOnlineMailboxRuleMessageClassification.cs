namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxRuleMessageClassification
{
    public string DisplayName { get; set; }
    public string Identity { get; set; }
}
