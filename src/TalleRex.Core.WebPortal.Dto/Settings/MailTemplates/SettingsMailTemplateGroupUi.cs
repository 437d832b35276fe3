namespace TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

/// <summary>
/// A titled group of mail template links on the mail templates settings page.
/// </summary>
public class SettingsMailTemplateGroupUi
{
    public string Name { get; set; }
    public bool IsVisible { get; set; }
    public List<SettingsMailTemplateItemUi> MailTemplateItems { get; set; } = new List<SettingsMailTemplateItemUi>();
}
