/*
 * Pairs a user's display name with whether that user is disabled.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public sealed class OrganizationUserStateUi
    {
        public string DisplayName { get; set; }

        public bool Disabled { get; set; }
    }
}
