/*
 * For an invited user name, reports whether the user is a peer and which password policy applies,
 * or gives an error name.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class InviteUserPasswordPolicyResultUi
    {
        public string UserName { get; set; } = string.Empty;

        public bool? IsPeer { get; set; }

        public PasswordPolicy? Policy { get; set; }

        public string? ErrorName { get; set; }
    }
}
