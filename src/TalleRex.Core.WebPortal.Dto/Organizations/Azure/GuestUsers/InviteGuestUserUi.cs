/*
 * Holds the input for inviting a guest user: the email, display name, invite message and an
 * optional expiration in days.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers
{
    public class InviteGuestUserUi
    {
        public string EmailAddress { get; set; }
        public int? ExpirationTimeInDays { get; set; }
        public bool IsExpirationDefined { get; set; }
        public string InviteMessage { get; set; }
        public string DisplayName { get; set; }
    }
}
