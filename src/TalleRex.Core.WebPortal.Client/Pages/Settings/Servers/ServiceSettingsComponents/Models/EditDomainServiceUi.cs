/*
 * Holds only a name string for the edit domain service form.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class EditDomainServiceUi
    {
        public string Name { get; set; }
    }
}
