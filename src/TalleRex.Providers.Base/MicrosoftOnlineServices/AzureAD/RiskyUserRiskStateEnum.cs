namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Risk state of a user, sign-in or detection; member names are Graph's values (parsed ignoring case).
/// </summary>
public enum RiskyUserRiskStateEnum
{
    none,
    confirmedSafe,
    remediated,
    dismissed,
    atRisk,
    confirmedCompromised,
    unknownFutureValue
}
