namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;

/// <summary>
/// Written from its callers: how often a recipient gets the email protection report. The server maps it to and
/// from the provider's enum by numeric value, so the two hold the same values (the day counts for daily and weekly).
/// </summary>
public enum EmailSecurityRecipientProtectionReportFrequencyEnumUi
{
    None = -2,
    Unspecified = -1,
    Disabled = 0,
    Report_Enabled = 2,
    DailyProtectionSummaryOnly = 1,
    MondayProtectionSummaryOnly = 7
}
