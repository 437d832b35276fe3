/*
 * Lists the accounts holding send-as and send-on-behalf rights on a distribution group.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups
{
    public class EODistributionGroupPermissions
    {
        public List<EOAccount> SendAs { get; set; }
        public List<EOAccount> SendOnBehalf { get; set; }
    }
}
