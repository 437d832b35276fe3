/*
 * Describes one organization object by id, optional name enum, display name, raw int type and
 * owner id.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationObjectUi
    {
        public int ObjectId { get; set; }
        public OrganizationObjectNamesUi? ObjectName { get; set; }
        public string DisplayName { get; set; }
        public int ObjectType { get; set; }
        public int OwnerId { get; set; }
    }
}
