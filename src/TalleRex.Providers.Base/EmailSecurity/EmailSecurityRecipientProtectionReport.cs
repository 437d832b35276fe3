namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>The protection report settings of one recipient of a protected domain.</summary>
public class EmailSecurityRecipientProtectionReport
{
    public string Domain { get; set; }
    public string Recipient { get; set; }
    public string Destination { get; set; }
    public EmailSecurityRecipientProtectionReportFrequencyEnum Frequency { get; set; }
    public string LanguageCode { get; set; }
    public bool IncludeExtraSpamTable { get; set; }
    public string ReportFormat { get; set; }
    public string ReportTemplate { get; set; }
}
