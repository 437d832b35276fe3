/*
 * Holds one FileZilla flag, BuildUncFilesPath, with no other settings.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class FileZillaSettingsUi
    {
        public bool BuildUncFilesPath { get; set; }
    }
}
