/*
 * Lists the groups to add and the groups to remove in one membership change.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups
{
    public class EODistributionGroupMemberOfUpdate
    {
        public List<EOAccount> GroupsToAdd { get; set; }
        public List<EOAccount> GroupsToRemove { get; set; }
    }
}
