namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// When a risk was detected; member names are Graph's values (parsed ignoring case).
/// </summary>
public enum RiskDetectionTimingTypeEnum
{
    notDefined,
    realtime,
    nearRealtime,
    offline,
    unknownFutureValue
}
