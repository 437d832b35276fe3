namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// Report period of the Graph usage reports; the member name is the period value sent (D7 = 7 days).
/// </summary>
public enum M365AppUsagePeriod
{
    D7,
    D30,
    D90,
    D180
}
