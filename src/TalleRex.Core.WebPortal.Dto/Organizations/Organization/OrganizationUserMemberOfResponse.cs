/*
 * Bundles account options with an account array; both start non-null, and the array starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationUserMemberOfResponse
    {
        public ExchangeAccountOptions Options { get; set; } = new();
        public ExchangeAccountUi[] Accounts { get; set; } = [];
    }
}
