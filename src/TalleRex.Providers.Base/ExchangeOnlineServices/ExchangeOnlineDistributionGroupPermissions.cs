using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineDistributionGroupPermissions
{
    public List<ExchangeOnlineAccount> SendAs { get; set; }
    public List<ExchangeOnlineAccount> SendOnBehalf { get; set; }
}
