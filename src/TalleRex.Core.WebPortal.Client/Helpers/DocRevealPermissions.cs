/*
 * Decides whether a user may reveal protected documentation values, each check asking for read
 * access on one permission key.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class DocRevealPermissions
{
    public static bool CanShowPasswordValue(this AuthUser user)
    {
        return user.HasPermission(PeerPerm.DocumentationPasswordsAllowShowPassword, RoleAccessTypeUi.Read);
    }

    public static bool CanShowMfaCode(this AuthUser user)
    {
        return user.HasPermission(PeerPerm.DocumentationPasswordsAllowShowTotPassword, RoleAccessTypeUi.Read);
    }

    public static bool CanShowMfaSecret(this AuthUser user)
    {
        // Revealing the MFA secret requires both the password permission and the MFA code
        // permission.
        return user.CanShowPasswordValue() && user.CanShowMfaCode();
    }

    public static bool CanShowCertificatePassword(this AuthUser user)
    {
        return user.HasPermission(PeerPerm.DocumentationCertificatesAllowShowPassword, RoleAccessTypeUi.Read);
    }
}
