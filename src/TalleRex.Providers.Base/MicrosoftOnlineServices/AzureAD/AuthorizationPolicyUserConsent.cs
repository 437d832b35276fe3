namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// What users may consent to for applications (the portal's AuthorizationPolicyUserConsentUi).
/// </summary>
public enum AuthorizationPolicyUserConsent
{
    DoNotAllowUserConsent = 0,
    AllowUserConsentLowImpact = 1,
    MicrosoftManagedRecommended = 2
}
