namespace TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

/// <summary>
/// The style sheet shared by a user's mail templates.
/// </summary>
public class SettingMailTemplateCssEditUi
{
    public string CSS { get; set; }
}
