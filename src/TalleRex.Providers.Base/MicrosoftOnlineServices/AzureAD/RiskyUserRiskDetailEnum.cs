namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Why a risk was last changed; member names are Graph's values (parsed ignoring case).
/// </summary>
public enum RiskyUserRiskDetailEnum
{
    none,
    adminGeneratedTemporaryPassword,
    userPerformedSecuredPasswordChange,
    userPerformedSecuredPasswordReset,
    adminConfirmedSigninSafe,
    aiConfirmedSigninSafe,
    userPassedMFADrivenByRiskBasedPolicy,
    adminDismissedAllRiskForUser,
    adminConfirmedSigninCompromised,
    hidden,
    adminConfirmedUserCompromised,
    unknownFutureValue
}
