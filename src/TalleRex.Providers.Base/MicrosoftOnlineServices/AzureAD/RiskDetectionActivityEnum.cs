namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Activity a risk detection is about; member names are Graph's values (parsed ignoring case).
/// </summary>
public enum RiskDetectionActivityEnum
{
    signin,
    user,
    unknownFutureValue
}
