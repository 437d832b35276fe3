namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

/// <summary>
/// DoNotAllowUserConsent is zero, the most restrictive choice and the default.
/// </summary>
public enum AuthorizationPolicyUserConsentUi
{
    DoNotAllowUserConsent = 0,
    AllowUserConsentLowImpact = 1,
    MicrosoftManagedRecommended = 2
}
