/*
 * Holds the bot's admin and debug switches and its installation state and version.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;

public class BotSettingsModel
{
    public bool IsBotAdminEnabled { get; set; }

    public bool IsBotDebugEnabled { get; set; }

    public bool IsInstalled { get; set; }

    public string InstalledVersion { get; set; }
}
