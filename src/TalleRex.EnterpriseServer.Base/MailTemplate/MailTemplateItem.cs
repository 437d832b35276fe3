namespace TalleRex.EnterpriseServer.Base.MailTemplate;

/// <summary>
/// One mail template (by name) of a user: the stored template text and the parts it is sent with.
/// </summary>
public class MailTemplateItem
{
    public string Name { get; set; }
    public string Template { get; set; }
    public string Subject { get; set; }
    public string HtmlBody { get; set; }
    public string TextBody { get; set; }
    public string AipLabelId { get; set; }
    public bool IsDocumentProtected { get; set; }
    /// <summary>The letter's sender; none: the SMTP settings' own.</summary>
    public string From { get; set; }
    /// <summary>Addresses the letter is copied to, beside the recipient's own (comma-separated).</summary>
    public string CC { get; set; }
}
