namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

/// <summary>
/// NoProtection is zero, so posting needs no password by default.
/// </summary>
public enum PasswordProtectionUi
{
    NoProtection = 0,
    ClientModerated = 1,
    ServerModerated = 2
}
