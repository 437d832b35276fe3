namespace TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

/// <summary>
/// The footer appended to a user's mails, as HTML and as plain text.
/// </summary>
public class SettingMailTemplateFooterEditUi
{
    public string HtmlBody { get; set; }
    public string TextBody { get; set; }
}
