/*
 * Login response whose Result is an AuthResultCodeUi, plus the user name, issued token and the
 * available two-factor providers.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Users;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class AuthResultUi : AuthResultBaseUi<AuthResultCodeUi>
    {
        public string? UserName { get; set; }

        [WriteOnlySecret]
        public string? AuthToken { get; set; }
        public List<TwoFactorProviderUi>? TwoFactorProviders { get; set; }
    }
}
