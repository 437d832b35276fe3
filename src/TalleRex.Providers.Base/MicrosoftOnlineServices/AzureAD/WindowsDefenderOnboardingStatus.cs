namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A device's onboarding state in Defender for Endpoint (the onboardingStatus text of api/machines).
/// </summary>
public enum WindowsDefenderOnboardingStatus
{
    Onboarded,
    CanBeOnboarded,
    Unsupported,
    InsufficientInfo
}
