using System.Net.Mail;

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
    /// <summary>The template's switch (<c>UserSettings.MAIL_TEMPLATE_ENABLED</c> of its group), which the create-customer page reads.</summary>
    public bool Enable { get; set; }
    public MailPriority? Priority { get; set; }
    public string SmsBody { get; set; }
    /// <summary>The days before the event that the letter goes out (the editor's name).</summary>
    public string NoitificationDays { get; set; }
}
