namespace TalleRex.EnterpriseServer.Base.MailTemplate;

/// <summary>
/// Which parts of a named mail template a user has changed from the inherited default.
/// </summary>
public class MailTemplateCustomisationStatus
{
    public string? Name { get; set; }
    public bool IsSubjectCustomised { get; set; }
    public bool IsHtmlCustomised { get; set; }
    public bool IsTextCustomised { get; set; }
    public bool IsSmsCustomised { get; set; }
}
