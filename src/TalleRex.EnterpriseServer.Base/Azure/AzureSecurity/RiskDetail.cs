namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// Entra ID risk detail (why a risk was set or cleared), as the risk detection policy stores it.
/// </summary>
public enum RiskDetail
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
