/*
 * Adds a typed Result to the inherited captcha flag for auth responses.
 */
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class AuthResultBaseUi<T> : AuthRecaptchaResultUi
    {
        public T Result { get; set; }
    }
}
