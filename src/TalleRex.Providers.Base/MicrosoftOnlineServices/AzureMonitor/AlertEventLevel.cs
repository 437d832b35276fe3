namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// Activity log event level an alert matches, sent by name; numbers match ActivityLogEventLevelUi
/// (whose All means no level condition and has no member here).
/// </summary>
public enum AlertEventLevel
{
    Critical = 1,
    Error,
    Warning,
    Informational,
    Verbose
}
