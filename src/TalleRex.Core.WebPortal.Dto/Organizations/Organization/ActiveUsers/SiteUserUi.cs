/*
 * Describes one site user by login name, principal name, title and email address.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class SiteUserUi
    {
        public string LoginName { get; set; }
        public string UserPrincipalName { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
    }
}
