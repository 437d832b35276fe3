using System.Net.Mail;

namespace TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

/// <summary>
/// One mail template in its editor: the sender and recipients, subject, priority, bodies (HTML,
/// text, SMS) and the variables the bodies may use. The Is*Visible flags say which of the
/// optional fields this template offers. IsDocumentProtected is saved as the AIP label "Protect".
/// </summary>
public class SettingMailTemplateItemEditUi
{
    public string Name { get; set; }
    public bool Enable { get; set; }
    public bool ResellerEnable { get; set; }
    public string From { get; set; }
    public string To { get; set; }
    public string CC { get; set; }
    public string Subject { get; set; }
    public MailPriority? Priority { get; set; }
    public string HtmlBody { get; set; }
    public string TextBody { get; set; }
    public string SmsBody { get; set; }
    public string NoitificationDays { get; set; }
    public string AipLabelId { get; set; }
    public bool IsDocumentProtected { get; set; }

    public bool IsResellerEnableVisible { get; set; }
    public bool IsToVisible { get; set; }
    public bool IsDocumentProtectedVisible { get; set; }
    public bool IsNotificationDaysVisible { get; set; }
    public bool IsSmsBodyVisible { get; set; }

    public List<string> AvailableVariables { get; set; } = new List<string>();

    public string? DataContext { get; set; }
    public string? SmsNotificationTemplateRow { get; set; }
    public string? EmailNotificationTemplateRow { get; set; }
}
