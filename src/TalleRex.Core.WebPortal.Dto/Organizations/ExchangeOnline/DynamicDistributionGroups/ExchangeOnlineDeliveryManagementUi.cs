/*
 * Holds the delivery restrictions for a group identified by Id: sender authentication and the
 * arrays of accepted and rejected accounts.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups

{
    public class ExchangeOnlineDeliveryManagementUi
    {
        public Guid Id { get; set; }
        public bool RequireSenderAuthenticationEnabled { get; set; }
        public EOAccount[] AcceptAccounts { get; set; }
        public EOAccount[] RejectAccounts { get; set; }
    }
}
