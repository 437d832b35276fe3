namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// Activity log event status an alert matches, sent by name; numbers match ActivityLogStatusUi
/// (whose All means no status condition and has no member here).
/// </summary>
public enum AlertStatus
{
    Failed = 1,
    Started,
    Succeeded
}
