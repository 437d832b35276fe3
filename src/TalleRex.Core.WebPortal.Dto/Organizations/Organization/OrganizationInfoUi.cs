/*
 * Links one record id to a user id and a package id.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationInfoUi
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public int PackageId { get; set; }
    }
}
