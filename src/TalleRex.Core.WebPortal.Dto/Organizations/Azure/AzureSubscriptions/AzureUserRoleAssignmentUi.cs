/*
 * Pairs one user, given by principal name and display name, with a role name and a locked flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions
{
    public class AzureUserRoleAssignmentUi
    {
        public string UserPrincipalName { get; set; }
        public string UserDisplayName { get; set; }
        public string RoleName { get; set; }
        public bool Locked { get; set; }
    }
}
