using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;

public class ExchangeOnlineDistributionGroupMemberOfUpdate
{
    public List<string> GroupsToAdd { get; set; }
    public List<string> GroupsToRemove { get; set; }
}
