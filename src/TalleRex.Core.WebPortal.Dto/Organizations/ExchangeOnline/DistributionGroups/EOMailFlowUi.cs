/*
 * Holds a distribution group's sender authentication flag and the lists of accepted and rejected
 * sender accounts.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups
{
    public class EOMailFlowUi
    {
        public bool RequireSenderAuthenticationEnabled { get; set; }
        public List<EOAccount> AcceptAccounts { get; set; }
        public List<EOAccount> RejectAccounts { get; set; }
    }
}
