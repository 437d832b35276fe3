/*
 * Returns the Entra user state for an Azure object id, with the user's display name and user
 * principal name.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers
{
    public class RiskyUserEntraStateUi
    {
        public string AzureObjectId { get; set; }

        public EntraUserStateUi EntraUserState { get; set; }
        public string DisplayName { get; set; }
        public string UserPrincipalName { get; set; }
    }
}
