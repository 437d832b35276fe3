/*
 * User verification request extending the shared user request with org item and account ids, plus
 * flags for SMS, simple validation and Verified ID.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification
{
    public class UserVerificationRequestModel : UserRequestModel
    {
        public bool EnableSmsVerification { get; set; }
        public int OrgItemId { get; set; }
        public int AccountId { get; set; }
        public bool SimpleValidation { get; set; }
        public bool AllowVerifiedId { get; set; }
        public bool CanOfferVerifiedId { get; set; }
    }
}
