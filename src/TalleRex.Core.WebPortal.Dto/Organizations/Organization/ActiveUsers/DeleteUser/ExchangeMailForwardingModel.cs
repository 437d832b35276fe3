/*
 * Pairs an account's old email with a new one for forwarding on deletion.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser
{
    public class ExchangeMailForwardingModel
    {
        public int AccountId { get; set; }
        public string OldEmail { get; set; }
        public string NewEmail { get; set; }
    }
}
