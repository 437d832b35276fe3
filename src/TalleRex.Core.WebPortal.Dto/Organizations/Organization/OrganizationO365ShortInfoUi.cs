/*
 * Pairs an integer organization id with its display name.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationO365ShortInfoUi
    {
        public int OrganizationId { get; set; }

        public string OrganizationName { get; set; }
    }
}
