using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailFlow
{
    public List<ExchangeOnlineAccount> AcceptAccounts { get; set; }
    public List<ExchangeOnlineAccount> RejectAccounts { get; set; }
    public bool RequireSenderAuthenticationEnabled { get; set; }
}
