/*
 * Base result flag that tells the client whether a captcha is required.
 */
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class AuthRecaptchaResultUi
    {
        public bool IsRecaptchaRequired { get; set; }
    }
}
