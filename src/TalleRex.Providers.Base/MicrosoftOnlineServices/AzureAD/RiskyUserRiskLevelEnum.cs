namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Risk level of a user, sign-in or detection; member names are Graph's values (parsed ignoring case).
/// </summary>
public enum RiskyUserRiskLevelEnum
{
    low,
    medium,
    high,
    hidden,
    none,
    unknownFutureValue
}
