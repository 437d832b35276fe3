/*
 * Pairs a username with the Exchange account object it is linked to.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Users;

public interface IUserLinkedToOrgUser
{
    string Username { get; set; }
    ExchangeAccountUi ExchangeAccount { get; set; }
}
