namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

/// <summary>
/// Why a risk detection reached its state; the names are Microsoft Graph's riskDetail values, which the
/// provider compares with the detections it reads.
/// </summary>
public enum RiskDetailUi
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
    adminConfirmedUserCompromised
}
