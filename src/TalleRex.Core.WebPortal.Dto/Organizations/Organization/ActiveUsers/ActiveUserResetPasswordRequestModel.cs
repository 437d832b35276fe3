/*
 * Extends the base user request with the organization item and account whose password is reset.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class ActiveUserResetPasswordRequestModel : UserRequestModel
    {
        public int OrgItemId { get; set; }

        public int AccountId { get; set; }
    }
}
