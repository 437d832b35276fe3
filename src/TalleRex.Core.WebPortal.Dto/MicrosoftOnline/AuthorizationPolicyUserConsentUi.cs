namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

/// <summary>
/// DoNotAllowUserConsent is zero, the most restrictive choice and the default.
/// </summary>
public enum AuthorizationPolicyUserConsentUi
{
    DoNotAllowUserConsent = 0,
    AllowUserConsentLowImpact = 1,
    MicrosoftManagedRecommended = 2,
    /// <summary>The names the security and compliance policy editor uses for the three choices above.</summary>
    NoUserConsent = DoNotAllowUserConsent,
    AllowUserConsentForLowImpactApps = AllowUserConsentLowImpact,
    ManagedByMicrosoft = MicrosoftManagedRecommended
}
