namespace TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

/// <summary>
/// A link to the editor of one mail template (its Url carries the template's settingsName), with
/// the badges of the list: which parts the user customised, whether it has an SMS body, and
/// whether it sends a document attachment and protects it. Items are visible unless hidden.
/// </summary>
public class SettingsMailTemplateItemUi
{
    public string Name { get; set; }
    public string Url { get; set; }
    public bool IsVisible { get; set; } = true;
    public bool IsSubjectCustomised { get; set; }
    public bool IsHtmlCustomised { get; set; }
    public bool IsTextCustomised { get; set; }
    public bool IsSmsCustomised { get; set; }
    public bool HasSmsBody { get; set; }
    public bool SendsAttachment { get; set; }
    public bool IsDocumentProtected { get; set; }
}
