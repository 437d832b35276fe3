/*
 * Show flags for mail accounts, aliases, groups, lists and domains in the mail widget.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class MailSettingsUi
{
    public bool ShowAccounts { get; set; }
    public bool ShowMailAliases { get; set; }
    public bool ShowGroups { get; set; }
    public bool ShowLists { get; set; }
    public bool ShowDomains { get; set; }
}
