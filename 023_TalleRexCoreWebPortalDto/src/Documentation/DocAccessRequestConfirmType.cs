namespace TalleRex.Core.WebPortal.Dto.Documentation;

/// <summary>
/// Email is 0.
/// </summary>
public enum DocAccessRequestConfirmType
{
    Email,
    Sms,
    AuthenticatorOtp
}
