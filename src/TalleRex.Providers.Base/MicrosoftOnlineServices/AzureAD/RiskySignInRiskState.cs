namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Risk state of a sign-in; member names are Graph's riskState values, written into $filter as they are.
/// </summary>
public enum RiskySignInRiskState
{
    none,
    confirmedSafe,
    remediated,
    dismissed,
    atRisk,
    confirmedCompromised
}
