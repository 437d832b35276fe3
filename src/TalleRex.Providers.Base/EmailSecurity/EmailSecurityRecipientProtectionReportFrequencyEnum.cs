namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>
/// How often a recipient gets the protection report. The WebPortal casts this to and from
/// EmailSecurityRecipientProtectionReportFrequencyEnumUi by number, so the two keep the same order.
/// </summary>
public enum EmailSecurityRecipientProtectionReportFrequencyEnum
{
    None,
    NotSet,
    Disabled,
    Report_Enabled,
    DailyProtectionSummaryOnly,
    MondayProtectionSummaryOnly
}
