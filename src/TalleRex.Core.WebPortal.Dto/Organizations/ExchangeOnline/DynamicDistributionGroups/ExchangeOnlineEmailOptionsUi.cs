/*
 * Holds the email addresses of a group identified by Id, using the address model from the active
 * users area.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups
{
    public class ExchangeOnlineEmailOptionsUi
    {
        public Guid Id { get; set; }
        public ExchangeOnlineEmailAddressUi[] EmailAddresses { get; set; }
    }
}
