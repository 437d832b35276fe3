using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineDistributionGroupMemberOfUpdate
{
    public List<ExchangeOnlineAccount> GroupsToAdd { get; set; }
    public List<ExchangeOnlineAccount> GroupsToRemove { get; set; }
}
