/*
 * Describes one Exchange Online forward from an old user address to a new primary address; the
 * recipient type starts as Undefined.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser
{
    public class ExchangeOnlineMailForwardingModel
    {
        public ExchangeOnlineRecipientTypeUi RecipientType { get; set; } = ExchangeOnlineRecipientTypeUi.Undefined;
        public string NewUserPrimaryEmailAddress { get; set; }
        public string OldUserEmailAddress { get; set; }
    }
}
