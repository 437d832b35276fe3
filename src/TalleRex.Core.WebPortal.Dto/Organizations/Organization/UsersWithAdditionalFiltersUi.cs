/*
 * Pairs an array of users with one IsAdmin flag for the whole set.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public sealed class UsersWithAdditionalFiltersUi
    {
        public bool IsAdmin { get; set; }

        public OrganizationUserUi[] Users { get; set; }
    }
}
