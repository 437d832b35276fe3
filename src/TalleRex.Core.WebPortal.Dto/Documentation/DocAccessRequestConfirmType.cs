namespace TalleRex.Core.WebPortal.Dto.Documentation;

/// <summary>
/// Email is 0.
/// </summary>
public enum DocAccessRequestConfirmType
{
    Email,
    Sms,
    AuthenticatorOtp,
    /// <summary>No confirmation: the PAM request page sends no code. Appended so the others keep their numbers.</summary>
    None
}
