using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

public class ExchangeOnlineContactMailFlow : ExchangeOnlineMailFlow
{
    public bool AllAcceptAccountsAllowed { get; set; }
}
