namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;

/// <summary>
/// Windows event log levels collected by a data collection rule; the numbers are the ones stored
/// in SystemEventsLogsLevels / ApplicationEventsLogsLevels.
/// </summary>
public enum LogLevels
{
    Critical = 1,
    Error = 2,
    Warning = 3,
    Information = 4,
    Verbose = 5
}
