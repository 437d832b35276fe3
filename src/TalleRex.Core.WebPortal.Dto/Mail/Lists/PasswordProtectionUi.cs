namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

/// <summary>
/// NoProtection is zero, so posting needs no password by default.
/// </summary>
public enum PasswordProtectionUi
{
    NoProtection = 0,
    ClientModerated = 1,
    ServerModerated = 2,
    /// <summary>The list's own password (IceWarp), which the password field appears for.</summary>
    Dedicated = 3
}
