/*
 * Holds the send-as and send-on-behalf accounts for a group identified by Id.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups
{
    public class ExchangeOnlineGroupDelegationUi
    {
        public Guid Id { get; set; }
        public EOAccount[] SendAs { get; set; }
        public EOAccount[] SendOnBehalf { get; set; }
    }
}
