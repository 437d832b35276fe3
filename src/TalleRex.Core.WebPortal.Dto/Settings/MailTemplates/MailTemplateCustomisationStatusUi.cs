namespace TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

/// <summary>
/// Which parts of a named mail template a user has changed from the default.
/// </summary>
public class MailTemplateCustomisationStatusUi
{
    public string? Name { get; set; }
    public bool IsHtmlCustomised { get; set; }
    public bool IsTextCustomised { get; set; }
    public bool IsSmsCustomised { get; set; }
}
