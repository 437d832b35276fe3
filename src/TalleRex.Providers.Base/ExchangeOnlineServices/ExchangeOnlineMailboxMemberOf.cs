using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxMemberOf
{
    public List<string> DistributionGroups { get; set; }
}
