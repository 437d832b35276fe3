namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// The Windows event log levels and custom logs a data collection rule collects.
/// </summary>
public class EventLogsModel
{
    public int[] ApplicationEventsLogsLevels { get; set; }
    public int[] SystemEventsLogsLevels { get; set; }
    public bool IncludeSecurityEvents { get; set; }
    public string[] Custom { get; set; }
    public bool UseEventTableForSecurityEvents { get; set; }
}
