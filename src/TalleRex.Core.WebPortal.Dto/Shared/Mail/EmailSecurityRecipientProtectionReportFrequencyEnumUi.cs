namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;

/// <summary>
/// Written from its callers: how often a recipient gets the email protection report. The server maps it to and
/// from the provider's enum by numeric value.
/// </summary>
public enum EmailSecurityRecipientProtectionReportFrequencyEnumUi
{
    None,
    Unspecified,
    Disabled,
    Report_Enabled,
    DailyProtectionSummaryOnly,
    MondayProtectionSummaryOnly
}
