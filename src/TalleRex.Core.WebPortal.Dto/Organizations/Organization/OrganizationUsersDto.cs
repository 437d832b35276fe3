/*
 * Returns one page of users plus a draw counter and filtered and total record counts.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationUsersDto
    {
        public OrganizationUserUi[] Data { get; set; }

        public int Draw { get; set; }

        public int RecordsFiltered { get; set; }

        public int RecordsTotal { get; set; }
    }
}
