/*
 * Requests saving a user's group memberships; the options and account array start non-null, with
 * the array empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

public class SaveOrganizationUserMemberOfRequest
{
    public int OrgItemId { get; set; }
    public int AccountId { get; set; }
    public ExchangeAccountOptions Options { get; set; } = new();
    public ExchangeAccountUi[] Accounts { get; set; } = [];
}
