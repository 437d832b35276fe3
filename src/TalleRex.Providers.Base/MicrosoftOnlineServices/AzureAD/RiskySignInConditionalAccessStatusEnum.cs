namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Result of conditional access for a sign-in; member names are Graph's values (parsed ignoring case).
/// </summary>
public enum RiskySignInConditionalAccessStatusEnum
{
    success,
    failure,
    notApplied,
    unknownFutureValue
}
