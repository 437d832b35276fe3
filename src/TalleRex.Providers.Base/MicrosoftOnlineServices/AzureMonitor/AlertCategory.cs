namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// Activity log category an activity log alert matches, sent by name; numbers match
/// ActivityLogCategoryUi.
/// </summary>
public enum AlertCategory
{
    Administrative = 0,
    Security,
    Recommendation,
    Policy,
    Autoscale,
    ResourceHealth,
    ServiceHealth
}
