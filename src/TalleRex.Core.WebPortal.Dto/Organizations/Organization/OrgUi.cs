/*
 * Holds an organization item's id, name, organization id, creation date and package id; both
 * boolean flags start true, so a new instance keeps them on unless cleared.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrgUi
    {
        public int OrgItemId { get; set; }

        public string Name { get; set; } = "";
        public string OrganizationId { get; set; }

        public DateTime CreatedDate { get; set; }

        public bool LiveUsersInO365 { get; set; } = true;

        public bool RemovePartnerRelationship { get; set; } = true;

        public int PackageId { get; set; }
    }
}
