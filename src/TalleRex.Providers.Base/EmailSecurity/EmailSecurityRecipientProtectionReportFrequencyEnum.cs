namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>
/// How often a recipient gets the protection report. The WebPortal casts this to and from
/// EmailSecurityRecipientProtectionReportFrequencyEnumUi and the organization settings' frequency (Disabled 0, Daily 1,
/// Weekly 7) by number, and the create-user page gives it the day count ("1", "7"), so the two keep these values.
/// </summary>
public enum EmailSecurityRecipientProtectionReportFrequencyEnum
{
    None = -2,
    NotSet = -1,
    Disabled = 0,
    Report_Enabled = 2,
    DailyProtectionSummaryOnly = 1,
    MondayProtectionSummaryOnly = 7
}
