/*
 * A policy that holds the dashboard layout as two grid template strings and one settings object
 * per widget, with DisplaySettings choosing which widgets appear. It derives from PolicyUiBase.
 * None of the nested objects is initialised here, so each stays null until assigned.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class WidgetSettingsUi : PolicyUiBase
{
    /// <summary>
    /// The two grid templates are stored side by side; this type does not choose which one applies.
    /// </summary>
    public string GridTemplate12 { get; set; }
    public string GridTemplate24 { get; set; }

    public DisplaySettingsUi DisplaySettings { get; set; }
    public AccountsSettingsUi AccountsSettings { get; set; }
    public AccountSettingsUi AccountSettings { get; set; }
    public TicketSettingsUi TicketSettings { get; set; }
    public DocumentationSettingsUi DocumentationSettings { get; set; }
    public AccountInformationSettingsUi AccountInformationSettings { get; set; }
    public SmileBackSettingsUi SmileBackSettings { get; set; }
    public HyperVSettingsUi HyperVSettings { get; set; }
    public ScheduledTasksSettingsUi ScheduledTasksSettings { get; set; }
    public WebSettingsUi WebSettings { get; set; }
    /// <summary>
    /// The property name is plural, DatabasesSettings, while its type, DatabaseSettingsUi, is
    /// singular.
    /// </summary>
    public DatabaseSettingsUi DatabasesSettings { get; set; }
    public MailSettingsUi MailSettings { get; set; }
    public DomainsSettingsUi DomainsSettings { get; set; }
    public ServiceWatchSettingsUi ServiceWatchSettings { get; set; }
}
