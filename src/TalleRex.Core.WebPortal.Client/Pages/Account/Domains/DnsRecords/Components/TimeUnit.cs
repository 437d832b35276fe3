namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;

/// <summary>
/// The unit in which TimeIntervalInput shows a number of seconds.
/// </summary>
public enum TimeUnit
{
    Days,
    Hours,
    Minutes,
    Seconds
}
