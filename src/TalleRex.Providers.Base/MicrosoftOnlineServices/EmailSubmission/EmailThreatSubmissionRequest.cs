namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;

/// <summary>
/// A message to report to Microsoft: the mailbox holding it, its Internet Message-ID (with or
/// without the angle brackets) and the category ("notJunk", "spam" or "phishing").
/// </summary>
public class EmailThreatSubmissionRequest
{
    public string Mailbox { get; set; }
    public string InternetMessageId { get; set; }
    public string Category { get; set; }
}
