namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;

/// <summary>
/// What an email threat submission did: whether the message was found (and its details),
/// whether Microsoft took the submission, or the error, with the HTTP status (0 when there was
/// no HTTP answer) and whether a Graph permission is missing.
/// </summary>
public class EmailThreatSubmissionOutcome
{
    public bool Submitted { get; set; }
    public bool MessageFound { get; set; }
    public int MatchingMessages { get; set; }
    public string Subject { get; set; }
    public string Sender { get; set; }
    public DateTime? ReceivedUtc { get; set; }
    public string SubmissionId { get; set; }
    public string Status { get; set; }
    public string ResultCategory { get; set; }
    public string ResultDetail { get; set; }
    public int StatusCode { get; set; }
    public bool PermissionMissing { get; set; }
    public string Error { get; set; }
}
