namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;

/// <summary>
/// The Log Analytics table that receives security events (UseEventTableForSecurityEvents picks Event).
/// </summary>
public enum SecurityEventTables
{
    SecurityEvent,
    Event
}
