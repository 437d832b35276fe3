using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxMemberOfUpdate
{
    public List<string> DistributionGroups { get; set; }
    public List<string> NewDistributionGroups { get; set; }
}
