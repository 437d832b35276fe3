/*
 * Holds a ServU domain id string and the BuildUncFilesPath flag.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class ServUSettingsUi
    {
        public string DomainId { get; set; }
        public bool BuildUncFilesPath { get; set; }
    }
}
