/*
 * Holds a server URL and an API key for Renvedor PBX, unvalidated.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class RenvedorPbxSettingsUi
    {
        public string ServerUrl { get; set; }
        public string ApiKey { get; set; }
    }
}
